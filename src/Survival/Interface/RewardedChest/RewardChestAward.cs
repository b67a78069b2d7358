/*
 * XML-serializable root holding the award groups for the rewarded chest. LoadFromTextAsset reads a
 * TextAsset from Resources and deserializes it with "rewarded_box_templates" as the root element,
 * with DTD processing ignored and no XML resolver. NewTestCollections builds a sample with one egg
 * group and serializes it to a file under persistentDataPath.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

namespace Survival.Interface.RewardedChest
{
    [XmlType("rewarded_box_templates")]
    public class RewardChestAward
    {
        [XmlElement("awards")]
        public List<ParachuteAwards> Awards;

        public static RewardChestAward LoadFromTextAsset(string path)
        {
            var text = Resources.Load<TextAsset>(path);
            // The root name is given explicitly because XmlType sets only the type name, not the
            // root element name.
            var serializer = new XmlSerializer(typeof(RewardChestAward), new XmlRootAttribute("rewarded_box_templates"));
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            // The "as" cast yields null rather than throwing if the result is not a
            // RewardChestAward.
            return serializer.Deserialize(XmlReader.Create(new StringReader(text.text), settings)) as RewardChestAward;
        }

        private static void NewTestCollections(string path)
        {
            var box = new RewardChestAward();
            box.Awards = new List<ParachuteAwards>();
            box.Awards.Add(new ParachuteAwards()
            {
                Name = ParachuteAwardType.Egg,
                RewardItems = new List<ParachuteRewardItem>()
                {
                    new ParachuteRewardItem() { amount = 1, name = "egg", weight = 1 }
                }
            });

            var serializer = new XmlSerializer(typeof(RewardChestAward), new XmlRootAttribute("rewarded_box_templates"));

            var fullPath = Application.persistentDataPath + "sdata";
            var dirInfo = new DirectoryInfo(fullPath);
            if (!dirInfo.Exists)
            {
                dirInfo.Create();
            }
            // The file name is persistentDataPath, "s" and path joined with no separator; append
            // false overwrites any existing file.
            StreamWriter writer = new StreamWriter(Application.persistentDataPath + "s" + path, false);
            serializer.Serialize(writer, box);
            writer.Close();
        }

    }
}
