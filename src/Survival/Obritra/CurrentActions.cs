/*
 * Stores one list of actions of type T in an XML file whose name comes from T's type name; for
 * example, T = Get uses "currentGets.xml". LoadFromPersistentData takes a directory and creates it
 * when it is missing. It also writes a file with an empty list when none exists, then deserializes
 * that file. SaveCurrentActions and DeleteCurrentActions always use Application.persistentDataPath
 * + "/data", so they reach the loaded file only when Load was given that directory. Every
 * serializer uses the same "current_actions" root, which is what lets written files read back.
 */
namespace Survival.Obritra
{
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;
    using UnityEngine;


    [System.Serializable]
    [XmlType("current_actions")]
    public class CurrentActions<T> where T : Action, new()
    {
        [XmlArray("actions")]
        public System.Collections.Generic.List<T> Actions;

        static void NewTestCollections(string path)
        {
            CurrentActions<T> newIncCol = new CurrentActions<T>();
            newIncCol.Actions = new System.Collections.Generic.List<T>();

            XmlSerializer serializer = new XmlSerializer(
                typeof(CurrentActions<T>), new XmlRootAttribute("current_actions"));
            // Passing false overwrites any existing file rather than appending to it.
            TextWriter file = new StreamWriter(path + "/current" + typeof(T).Name + "s.xml",false);
            serializer.Serialize(file, newIncCol);
            file.Close();
        }

        public static CurrentActions<T> LoadFromPersistentData(string path)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            if (!dir.Exists)
            {
                dir.Create();
            }

            FileInfo file = new FileInfo(path + "/current" + typeof(T).Name + "s.xml");
            if (!file.Exists)
            {
                NewTestCollections(path);
            }

            XmlSerializer serializer = new XmlSerializer(
                typeof(CurrentActions<T>), new XmlRootAttribute("current_actions"));
            XmlReader stream = XmlReader.Create(path + "/current" + typeof(T).Name + "s.xml");
            CurrentActions<T> incidents = serializer.Deserialize(stream) as CurrentActions<T>;
            stream.Close();

            return incidents;
        }

        public static void SaveCurrentActions(CurrentActions<T> offers)
        {
            XmlSerializer serializer = new XmlSerializer(
                typeof(CurrentActions<T>), new XmlRootAttribute("current_actions"));
            // StreamWriter throws if the data directory does not exist; a prior Load with that
            // directory creates it.
            TextWriter file = new StreamWriter(Application.persistentDataPath + "/data/current" + typeof(T).Name + "s.xml");
            serializer.Serialize(file, offers);
            file.Close();
        }

        public static void DeleteCurrentActions()
        {
            // A missing file is not an error, so calling this twice is harmless.
            FileInfo file = new FileInfo(Application.persistentDataPath + "/data/current" + typeof(T).Name + "s.xml");
            if (file.Exists)
            {
                file.Delete();
            }
        }
    }
}
