using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace Survival.Interface.Game.Sales
{
    /// <summary>
    /// Current user sales. (Sample classes for android. Because platform C# 4.0 not support new).
    /// </summary>
    [XmlType("current_user_sales")]
    public class CurrentUserSale
    {
        /// <summary>
        /// Active sale to user.
        /// </summary>
        [XmlElement("active_sale")]
        public Sale ActiveSale;

        /// <summary>
        /// Attribute names are the on-disk format; renaming them makes older saves load with
        /// default values.
        /// </summary>
        [XmlAttribute("current_down_time")]
        public float CurrentDownTime;
        [XmlAttribute("current_down_time_start")]
        public DateTime CurrentDownTimeStart;

        /// <summary>
        /// Start new test collection.
        /// </summary>
        /// <param name="path">Save (stream writer) location.</param>
        private static void NewTestCollections(string path)
        {
            // Writes a default file holding no active sale, so the deserialize that follows always
            // has a file to read.
            CurrentUserSale c = new CurrentUserSale();
            c.CurrentDownTime = 0;
            c.CurrentDownTimeStart = DateTime.MinValue;

            // The root name must match the one used when loading, or deserialization fails.
            XmlSerializer f = new XmlSerializer(typeof(CurrentUserSale), new XmlRootAttribute("current_user_sales"));

            //Save
            TextWriter tw = new StreamWriter(path, false);
            f.Serialize(tw, c);
            tw.Close();
        }

        /// <summary>
        /// Load from path example: Application.streamingAssetsPath. || Application.persistentDataPath.
        /// </summary>
        /// <param name="path">Application.persistentDataPath + subpath. for example: Application.persistentDataPath + "/data/currentSales"</param>
        /// <returns></returns>
        public static CurrentUserSale LoadFromPersistentData(string path)
        {
            XmlSerializer f = new XmlSerializer(typeof(CurrentUserSale), new XmlRootAttribute("current_user_sales"));

            //Load
            DirectoryInfo dir = new DirectoryInfo(path);
            // Only the directory is created here; the file itself is resolved by
            // CheckCurrentAndOld, which also rewrites path.
            if (!dir.Exists)
            {
                dir.Create();
            }
            if (!LoadSaveHelper.CheckCurrentAndOld("data/currentSales", out path, f))
            {
                // When neither the current nor the old file passes the check, a fresh default file
                // is written at the resolved path.
                NewTestCollections(path);
            }
            XmlReader r = XmlReader.Create(path);
            CurrentUserSale c = (f.Deserialize(r) as CurrentUserSale);

            r.Close();
            return c;
        }

        /// <summary>
        /// Save in file with backup (reserve copy).
        /// </summary>
        /// <param name="sales">Current user sales. If null execute only delete function.</param>
        public static void SaveCurrentUserSales(CurrentUserSale sales)
        {
            LoadSaveHelper.SaveWithBackup("current_user_sales", sales, "/data/currentSales");
        }

        /// <summary>
        /// Delete current user sales save (if needed).
        /// </summary>
        public static void DeleteCurrentSales()
        {
            // Removes both the main file and the Old backup so that a later load falls back to a
            // fresh default.
            FileInfo whereIsFile = new FileInfo(Application.persistentDataPath + "/" + "data/currentSales" + ".xml");
            if (whereIsFile.Exists)
            {
                whereIsFile.Delete();
            }
            whereIsFile = new FileInfo(Application.persistentDataPath + "/" + "data/currentSalesOld" + ".xml");
            if (whereIsFile.Exists)
            {
                whereIsFile.Delete();
            }
        }
    }
}
