/*
 * Persists the player's obritra lists as one XML file, currentObritras.xml, using a
 * load-or-create, save and delete flow. Load takes a directory and creates both it and a starter
 * file if they are missing, then deserializes with the "current_obritras" root. Save and delete
 * always target Application.persistentDataPath + "/data", so they match the loaded file only when
 * Load used that directory.
 */
namespace Survival.Obritra
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;
    using UniRx;
    using UnityEngine;


    /// <summary>
    /// Saved state of the player's obritras, grouped into started, completed and failed, each
    /// holding lists of reactive collections.
    /// </summary>
    [XmlType("current_obritras")]
    public class CurrentObritrasCollection
    {
        [XmlArray("started")]
        public List<ReactiveCollection<Obritra>> Started;
        [XmlArray("completed")]
        public List<ReactiveCollection<Obritra>> Completed;
        [XmlArray("failed")]
        public List<ReactiveCollection<Obritra>> Failed;

        static void NewTestCollections(string path)
        {
            CurrentObritrasCollection newIncCol = new CurrentObritrasCollection();
            // Only Started gets a list; Completed and Failed stay null in the starter file.
            newIncCol.Started = new List<ReactiveCollection<Obritra>>();

            XmlSerializer serializer = new XmlSerializer(
                typeof(CurrentObritrasCollection), new XmlRootAttribute("current_obritras"));
            // Passing false overwrites rather than appends.
            TextWriter file = new StreamWriter(path + "/currentObritras.xml", false);
            serializer.Serialize(file, newIncCol);
            file.Close();
        }

        public static CurrentObritrasCollection LoadFromPersistentData(string path)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            if (!dir.Exists)
            {
                dir.Create();
            }

            FileInfo file = new FileInfo(path + "/currentObritras.xml");
            if (!file.Exists)
            {
                NewTestCollections(path);
            }

            XmlSerializer serializer = new XmlSerializer(
                typeof(CurrentObritrasCollection), new XmlRootAttribute("current_obritras"));
            XmlReader stream = XmlReader.Create(path + "/currentObritras.xml");
            CurrentObritrasCollection incidents = serializer.Deserialize(stream) as CurrentObritrasCollection;
            stream.Close();

            return incidents;
        }

        public static void SaveCurrentObritras(CurrentObritrasCollection offers)
        {
            XmlSerializer serializer = new XmlSerializer(
                typeof(CurrentObritrasCollection), new XmlRootAttribute("current_obritras"));
            // Throws if the data directory does not exist yet; a prior Load of that directory
            // creates it.
            TextWriter file = new StreamWriter(Application.persistentDataPath + "/data/currentObritras.xml");
            serializer.Serialize(file, offers);
            file.Close();
        }

        public static void DeleteCurrentObritras()
        {
            // Nothing happens when there is no file, so repeated deletes are harmless.
            FileInfo file = new FileInfo(Application.persistentDataPath + "/data/currentObritras.xml");
            if (file.Exists)
            {
                file.Delete();
            }
        }
    }
}
