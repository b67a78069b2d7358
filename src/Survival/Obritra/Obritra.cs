/*
 * Data model of one obritra as read from XML: a name attribute, properties, an optional weight, a
 * quest, start and complete conditions, and aftermaths. With IsNullable set, a null Weight is
 * written as a nil element rather than omitted. Start and complete conditions appear as repeated
 * elements directly under the obritra, while aftermaths sit inside one "aftermath" wrapper
 * element.
 */
namespace Survival.Obritra
{
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Serialization;

    public class Obritra
    {
        [XmlAttribute("name")]
        public string Name;

        [XmlElement("properties")]
        public ObritraProperties Properties;
        [XmlElement("weight", IsNullable = true)]
        public float? Weight;

        [XmlElement("quest")]
        public Quest Quest;

        [XmlElement("start")]
        public List<Condition> Starts;
        [XmlElement("complete")]
        public List<Condition> Completes;
        [XmlArray("aftermath")]
        public List<Aftermath> Aftermaths;
    }
}
