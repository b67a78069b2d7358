/*
 * XML-mapped AI behaviour setting for an NPC template, which defaults to AGGRESSIVE when the type
 * attribute is absent.
 */
using System.Xml.Serialization;




		public class NPCAI
		{
			[XmlAttribute("type")]
		public NPCAIEnum type = NPCAIEnum.AGGRESSIVE;
			
			public override string ToString ()
			{
				string result = string.Empty;
				result += "AI:" + " "+
					"type " + type.ToString ();
				
				return result;
			}
		}
