/*
 * Deserializes a Resources text asset into daily reward templates, one per daily_reward element,
 * and can log them.
 */
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

[XmlType("daily_rewards")]
public class DailyRewardCollection
{
    /// <summary>
    /// DailyRewardManager indexes this array by reward day minus one.
    /// </summary>
    [XmlElement("daily_reward")]
    public DailyRewardTemplate[] Templates;

    public static DailyRewardCollection LoadFromTextAsset(string path)
    {
        // The path is relative to a Resources folder, without extension; a missing asset makes
        // asset.text throw.
        TextAsset asset = Resources.Load<TextAsset>(path);
        XmlSerializer serializer = new XmlSerializer(typeof(DailyRewardCollection), new XmlRootAttribute("daily_rewards"));
        return serializer.Deserialize(new StringReader(asset.text)) as DailyRewardCollection;
    }

    public void PrintArray()
    {
        Debug.Log("DailyRewardCollection Count:" + Templates.Length);
        foreach (var template in Templates)
        {
            Debug.Log(template.ToString());
        }
    }
}
