/*
 * Serializes the timers and game-start Guids of every save slot to XML. Loading reads timers.xml
 * under a given directory and first creates an empty file there if none exists. Saving and
 * deleting use data/timers.xml under persistentDataPath directly, without LoadSaveHelper's backup
 * rotation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace Survival.Timer
{
    [XmlTypeAttribute("timers_collection")]
    public class TimerCollection
    {
        /// <summary>
        /// The outer list is indexed by save slot, and each inner list holds that slot's timers.
        /// </summary>
        [XmlArrayAttribute("collection")] public List<List<TimerDataModel>> Timers;

        [XmlElementAttribute("game_start_timers")]
        public Guid[] GamestartTimers;

        /// <summary>
        /// path is a directory. The new file has both fields null, so loading it leaves Timers and
        /// GamestartTimers null.
        /// </summary>
        private static void NewTestCollections(string path)
        {
            TimerCollection timers = new TimerCollection();
            XmlSerializer serializer =
                new XmlSerializer(typeof(TimerCollection), new XmlRootAttribute("timers_collection"));
            TextWriter tw = new StreamWriter(path + "/" + "timers.xml", false);
            serializer.Serialize(tw, timers);
            tw.Close();
        }

        public static TimerCollection LoadFromPersistentData(string path)
        {
            DirectoryInfo data = new DirectoryInfo(path);
            if (!data.Exists)
                data.Create();
            FileInfo timersFile = new FileInfo(path + "/" + "timers.xml");
            if (!timersFile.Exists)
                NewTestCollections(path);
            XmlSerializer serializer =
                new XmlSerializer(typeof(TimerCollection), new XmlRootAttribute("timers_collection"));
            XmlReader reader = XmlReader.Create(path + "/" + "timers.xml");
            var res = serializer.Deserialize(reader) as TimerCollection;
            reader.Close();
            return res;
        }

        /// <summary>
        /// The file is created or truncated and written in place, not through a Temp file.
        /// </summary>
        public static void SaveTimers(TimerCollection offers)
        {
            XmlSerializer serializer =
                new XmlSerializer(typeof(TimerCollection), new XmlRootAttribute("timers_collection"));
            TextWriter tw = new StreamWriter(Application.persistentDataPath + "/" + @"data/" + "timers" + ".xml");
            serializer.Serialize(tw, offers);
            tw.Close();
        }

        public static void DeleteCurrentOffers()
        {
            var info = new FileInfo(Application.persistentDataPath + "/" + @"data/" + "timers" + ".xml");

            if (info.Exists)
            {
                info.Delete();
            }
        }
    }
}
