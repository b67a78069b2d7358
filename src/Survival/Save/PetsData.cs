/*
 * Holds the player's pet and pet collection as XML elements under a pets_data root, loaded from
 * persistent data with a fallback to the Old backup copy. When neither copy reads back, an empty
 * PetsData is written and then loaded, so both fields come back null.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace Survival.Save
{
    [XmlTypeAttribute ("pets_data")]
    public class PetsData
    {
        /// <summary>
        /// These element names are the XML names that are read and written; renaming them stops
        /// existing files from loading.
        /// </summary>
        [XmlElementAttribute("player_pet")]
        public SavePlayerPet PlayerPet;
        [XmlElementAttribute("playet_pets_collection")]
        public SavePlayerPetCollection PetCollection;

        private static void NewTestCollections(string path)
        {
            PetsData offers = new PetsData();
            XmlSerializer serializer = new XmlSerializer(typeof(PetsData), new XmlRootAttribute("pets_data"));
            // path is the full path of the file to write.
            TextWriter tw = new StreamWriter(path, false);
            serializer.Serialize(tw, offers);
            tw.Close();
        }

        /// <summary>
        /// Creates the directory named by path if it is missing. The out argument then replaces
        /// path with the chosen data/pets_data file.
        /// </summary>
        public static PetsData LoadFromPersistentData(string path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(PetsData), new XmlRootAttribute("pets_data"));
            DirectoryInfo data = new DirectoryInfo(path);
            if (!data.Exists)
                data.Create();
            if (!LoadSaveHelper.CheckCurrentAndOld("data/pets_data", out path, serializer))
                NewTestCollections(path);
            XmlReader reader = XmlReader.Create(path);
            var res = serializer.Deserialize(reader) as PetsData;
            reader.Close();
            return res;
        }

        public static void SaveCurrentBalance(BalanceDataCollection balance)
        {
            LoadSaveHelper.SaveWithBackup(nameof(balance), balance, "data/balance");
        }

        public static void DeleteBalance()
        {
            var info = new FileInfo(Application.persistentDataPath + "/" + @"data/" + "balance" + ".xml");

            if (info.Exists)
            {
                info.Delete();
            }
        }

    }
}
