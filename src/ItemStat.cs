/*
 * One fixed item stat, read from XML name and value attributes.
 */
using System.Xml.Serialization;

public class ItemStat
{
    [XmlAttribute("name")] 
    public StatEnum name;
    
    [XmlAttribute("value")] 
    public float value;
        
}
