/*
 * Maps a prev_quest XML element, reading its id attribute into id.
 */
using System.Xml.Serialization;

[XmlRoot("prev_quest")]
public class PrevQuest
{
    [XmlAttribute("id")]
    public int id;
}
