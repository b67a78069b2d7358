/*
 * Writes XML saves through a temporary file and keeps the previous good copy as a backup. On load
 * it picks whichever of the current or backup file still deserializes. SaveWithBackup starts a
 * background thread that serializes into the Temp file; MoveTempSave then reads that file back
 * before rotating current to Old and Temp to current. One static lock covers every save path.
 */
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace Survival
{
    public class LoadSaveHelper
    {
        private static object _lock = new object();

        private static void SaveData(XmlSerializer serializer, string path, object toSaveObj)
        {
            TextWriter tw = new StreamWriter(path);
            serializer.Serialize(tw, toSaveObj);
            tw.Close();
        }

        /// <summary>
        /// File.Move throws when its target exists, so each target is deleted first, and
        /// File.Delete on a missing file does nothing. A Temp file that fails to read back is
        /// deleted, leaving the current and Old files untouched, and a localized message is queued
        /// through DoOnMainThread.
        /// </summary>
        private static void MoveTempSave(XmlSerializer serializer, string tempSavePath, string pathData,
            string pathOldData)
        {
            lock (_lock)
            {
                if (CheckData(tempSavePath, serializer))
                {
                    if (File.Exists(pathData))
                    {
                        File.Delete(pathOldData);
                        File.Move(pathData, pathOldData);
                    }

                    File.Delete(pathData);
                    File.Move(tempSavePath, pathData);
                }
                else
                {
                    File.Delete(tempSavePath);
                    DoOnMainThread.AddAction(() => { WorldEvents.BigSystemMsg(Localization.GetText("#FileSaveErrorMessage")); });
                }
            }
        }

        /// <summary>
        /// path is relative to persistentDataPath and has no extension: "data/balance" gives
        /// data/balance.xml, data/balanceTemp.xml and data/balanceOld.xml. The serializer is built
        /// from dataObj's runtime type, so a null dataObj throws.
        /// </summary>
        public static void SaveWithBackup<T>(string xmlRoot, T dataObj, string path) where T : class, new()
        {
            var serializer = new XmlSerializer(dataObj.GetType(), new XmlRootAttribute(xmlRoot));
            var tempSavePath = string.Format("{0}/{1}Temp.xml", Application.persistentDataPath, path);
            var pathOldData = string.Format("{0}/{1}Old.xml", Application.persistentDataPath, path);
            path = string.Format("{0}/{1}.xml", Application.persistentDataPath, path);
            // The write and the swap run in order on a background thread, under the lock as one,
            // so two saves of the same file do not write its temp file at the same time.
            new Thread(() => { lock (_lock) { SaveData(serializer, tempSavePath, dataObj); MoveTempSave(serializer, tempSavePath, path, pathOldData); } })
            {
                IsBackground = true
            }.Start();
        }

        /// <summary>
        /// Any exception while opening or deserializing the file counts as an unreadable file.
        /// </summary>
        private static bool CheckData(string path, XmlSerializer serializer)
        {
            var isCollectionsCheck = false;
            try
            {
                using (XmlReader reader = XmlReader.Create(path))
                {
                    serializer.Deserialize(reader);
                }
                isCollectionsCheck = true;
            }
            catch
            {
                isCollectionsCheck = false;
            }

            return isCollectionsCheck;
        }

        /// <summary>
        /// The current file is used when it exists and reads back, otherwise the Old file. When
        /// neither works the method returns false and leaves actualPath as the current file's full
        /// path, where callers then write a fresh file.
        /// </summary>
        public static bool CheckCurrentAndOld(string path, out string actualPath, XmlSerializer serializer)
        {
            var oldPath = string.Format("{0}/{1}Old.xml", Application.persistentDataPath, path);
            path = string.Format("{0}/{1}.xml", Application.persistentDataPath, path);
            var dataDirectory = new FileInfo(path);
            actualPath = path;
            if (!dataDirectory.Exists || !CheckData(path, serializer))
            {
                if (!new FileInfo(oldPath).Exists || !CheckData(oldPath, serializer))
                {
                    return false;
                }

                actualPath = oldPath;
            }

            return true;
        }
    }
}
