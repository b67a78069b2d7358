/*
 * Reads and writes the per-slot action log as XML under the root atomic_actions_log. Loading
 * creates the folder, and a file with three empty slots, when either is missing, then deserializes
 * that file. Saving removes AtomicTime entries from the log object itself before writing, so
 * callers keep a log without them afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace Survival.Obritra
{
    [Serializable]
    [XmlType("atomic_actions_log")]
    public class AtomicActionsLog
    {
        /// <summary>
        /// The outer index is the save slot, and each inner list holds that slot's events in the
        /// order they were appended.
        /// </summary>
        [XmlArray("actions")]
        public List<List<AtomicAction>> AtomicActionsSlot;

        static void NewTestCollections(string path)
        {
            AtomicActionsLog log = new AtomicActionsLog();
            log.AtomicActionsSlot = new List<List<AtomicAction>>();
            log.AtomicActionsSlot.Add(new List<AtomicAction>());
            log.AtomicActionsSlot.Add(new List<AtomicAction>());
            log.AtomicActionsSlot.Add(new List<AtomicAction>());

            XmlSerializer serializer = new XmlSerializer(typeof(AtomicActionsLog),
                new XmlRootAttribute("atomic_actions_log"));

            // Opened without append, so an existing file is replaced.
            TextWriter writer = new StreamWriter(path + "/atomicActionsLog.xml", false);
            serializer.Serialize(writer, log);
            writer.Close();
        }

        public static AtomicActionsLog LoadFromPersistentData(string path)
        {
            DirectoryInfo ObritrasFolder = new DirectoryInfo(path);

            if (!ObritrasFolder.Exists)
            {
                ObritrasFolder.Create();
            }

            FileInfo dataFile = new FileInfo(path + "/atomicActionsLog.xml");

            if (!dataFile.Exists)
            {
                NewTestCollections(path);
            }

            // The root name must match the one used when writing, or Deserialize fails on the root
            // element.
            XmlSerializer serializer = new XmlSerializer(typeof(AtomicActionsLog),
                new XmlRootAttribute("atomic_actions_log"));

            XmlReader reader = XmlReader.Create(path + "/atomicActionsLog.xml");
            AtomicActionsLog log = (AtomicActionsLog) serializer.Deserialize(reader);

            reader.Close();
            return log;
        }


        public static void SaveCurrentObritras(AtomicActionsLog log)
        {
            if (log == null)
                return;

            if (log.AtomicActionsSlot == null) return;
            XmlSerializer serializer = new XmlSerializer(typeof(AtomicActionsLog),
                new XmlRootAttribute("atomic_actions_log"));

            TextWriter writer = new StreamWriter(Application.persistentDataPath + "/data/atomicActionsLog.xml");

            // Assumes at least three slots, since fewer throws ArgumentOutOfRangeException. Slots
            // past the third keep their AtomicTime entries.
            for (int i = 0; i < 3; i++)
            {
                // The matches are copied into a list first because removing from a list while
                // enumerating it throws.
                var asd = log.AtomicActionsSlot[i].Where(q => q is AtomicTime).ToList();
                foreach (var s in asd)
                {
                    log.AtomicActionsSlot[i].Remove(s);
                }
            }

            serializer.Serialize(writer, log);
            writer.Close();
        }

        public static void DeleteCurrentLog()
        {
            // Only the file in the data subfolder is removed, and nothing happens if it is absent.
            FileInfo dataFile = new FileInfo(Application.persistentDataPath + "/data/atomicActionsLog.xml");

            if (dataFile.Exists)
            {
                dataFile.Delete();
            }
        }
    }
}
