/*
 * XML-mapped reference to a follow-up quest by id, 0 when the attribute is absent.
 */
using System.Xml.Serialization;
using UnityEngine;


[XmlRootAttribute("next_quest")]
public class NextQuest 
{
	[XmlAttribute("id")]
	public int id = 0;
}
