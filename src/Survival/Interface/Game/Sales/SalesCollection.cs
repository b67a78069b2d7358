/*
 * XML model of the automatic sales configuration, holding the list of sales and the down time
 * range, loaded from a Resources text asset.
 */
namespace Survival.Interface.Game.Sales
{
    using System.IO;
    using System.Xml.Serialization;
    using UnityEngine;

    [XmlType("actions_collections")]
    public class SalesCollection
    {
        [XmlArray("auto_collections")]
        public Sale[] AutoSales;
        [XmlAttribute("Down_time_max")]
        public float DownTimeMax;
        [XmlAttribute("Down_time_min")]
        public float DownTimeMin;

        public static SalesCollection LoadFromTextAsset(string path)
        {
            TextAsset asset = Resources.Load<TextAsset>(path);
            // The root element must be named Actions_Collections, and the path follows
            // Resources.Load rules.
            return (new XmlSerializer(typeof(SalesCollection), new XmlRootAttribute("Actions_Collections")).Deserialize(new StringReader(asset.text)) as SalesCollection);
        }
    }

}
