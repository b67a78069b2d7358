/*
 * XML-bound pair of a stat and an integer amount, read from heal elements.
 */
using System.Xml.Serialization;

[XmlType("heal")]
public class ItemActions
{
	[XmlAttribute("stat")]
	public StatEnum stat;

	[XmlAttribute("value")]
	public int value;
}
