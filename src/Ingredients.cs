/*
 * One ingredient read from XML, with its name and count taken from attributes.
 */
using System.Xml.Serialization;

[XmlType("ingredient")]
public class Ingredients
{
	[XmlAttribute("item_name")]
	public string item_name;
	
	[XmlAttribute("item_count")]
	public int item_count;
}
