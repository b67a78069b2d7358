/*
 * XML attribute flags for building and use, plus a despawn time.
 */
using System.Xml.Serialization;

public class ItemProperties
{
    [XmlAttribute("is_for_building")]
    public bool is_for_build;

    [XmlAttribute("is_for_use")] 
    public bool is_for_use;

    [XmlAttribute("despawn_time")] 
    public long despawn_time;
}
