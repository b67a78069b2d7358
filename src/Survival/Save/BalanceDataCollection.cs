/*
 * Holds the player's currency amounts and purchase flags as XML attributes of a balance root
 * element. It loads them from a backed-up file and writes changes through LoadSaveHelper. When no
 * readable file exists, the first load seeds a new one from PlayerPrefs values.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UniRx;
using UnityEngine;
using Zenject;

namespace Survival.Save
{
    [XmlTypeAttribute("balance")]
    public class BalanceDataCollection
    {
        [XmlAttributeAttribute("golds")]
        public float Golds;
        [XmlAttributeAttribute("crystal_eggs")]
        public float CrystalEggs;
        [XmlAttributeAttribute("ancillary")]
        public float Ancillary;
        [XmlAttributeAttribute("noads")]
        public bool NoAds;
        [XmlAttributeAttribute("pixelmod")]
        public bool PixelMod;

        /// <summary>
        /// Writes straight to path, replacing any file there. A missing noAds key is stored as 0
        /// first, so NoAds starts false.
        /// </summary>
        private static void NewTestCollections(string path)
        {
            BalanceDataCollection offers = new BalanceDataCollection();
            offers.CrystalEggs = PlayerPrefs.GetFloat("BalanceCrystalEgg", 0f);
            offers.Golds = PlayerPrefs.GetFloat("BalanceGold", 0f);
            offers.Ancillary = PlayerPrefs.GetFloat("BalanceAncillary", 0);
            if (!PlayerPrefs.HasKey("Balance.noAds"))
            {
                PlayerPrefs.SetInt("Balance.noAds", 0);
                PlayerPrefs.Save();
            }

            offers.NoAds = PlayerPrefs.GetInt("Balance.noAds") == 1;
            offers.PixelMod = false;
            XmlSerializer serializer = new XmlSerializer(typeof(BalanceDataCollection), new XmlRootAttribute("balance"));
            TextWriter tw = new StreamWriter(path, false);
            serializer.Serialize(tw, offers);
            tw.Close();
        }

        /// <summary>
        /// Makes sure the directory named by path exists. It then replaces path with the file
        /// CheckCurrentAndOld chose, seeds that file when neither copy reads back, and deserializes
        /// it.
        /// </summary>
        public static BalanceDataCollection LoadFromPersistentData(string path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(BalanceDataCollection), new XmlRootAttribute("balance"));
            DirectoryInfo data = new DirectoryInfo(path);
            if (!data.Exists)
                data.Create();
            if (!LoadSaveHelper.CheckCurrentAndOld("data/balance", out path, serializer))
                NewTestCollections(path);
            XmlReader reader = XmlReader.Create(path);
            var res = serializer.Deserialize(reader) as BalanceDataCollection;
            reader.Close();
            return res;
        }

        public static void SaveCurrentBalance(BalanceDataCollection balance)
        {
            // nameof(balance) evaluates to "balance", which matches the root element the loader
            // expects.
            LoadSaveHelper.SaveWithBackup(nameof(balance), balance, "data/balance");
        }

        public static void DeleteBalance()
        {
            // Only the current file is removed; balanceOld.xml and any Temp file stay in place.
            var info = new FileInfo(Application.persistentDataPath + "/" + @"data/" + "balance" + ".xml");

            if (info.Exists)
            {
                info.Delete();
            }
        }
    }
}
