/*
 * Serializable quest record mapped to an XML quest element with properties and claimed/looked
 * attributes.
 */
using System.Xml.Serialization;

namespace Survival.Obritra
{
	[System.Serializable]
	[XmlType("quest")]
	public class Quest
	{
		[XmlElement("properties")]
		public QuestProperties Properties;

		[XmlAttribute("claimed")]
		public bool Claimed;

		[XmlAttribute("looked")]
		public bool Looked;

	}

}
