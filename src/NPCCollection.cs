/*
 * Holds every NPC template deserialized from an XML text asset under Resources, with root element
 * npc_templates, and offers lookups by id, by name and by tameability over that array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Xml.Serialization;
using UnityEngine;



	[XmlTypeAttribute("npc_templates")]
		public class NPCCollection
		{
			[XmlElementAttribute("npc_template")]
		public NPCTemplate[] NPCs;
			
			
			/// <summary>
			/// Resources.Load takes a path relative to a Resources folder, without the file
			/// extension.
			/// </summary>
			public static NPCCollection LoadFromTextAsset(string path)
			{
				TextAsset textAsset = Resources.Load<TextAsset>( path );
				
				XmlSerializer ser = new XmlSerializer(typeof(NPCCollection), new XmlRootAttribute("npc_templates"));
				StringReader reader = new StringReader(textAsset.text);
				
				return ser.Deserialize(reader) as NPCCollection;
				
			}
			
			
			public NPCTemplate GetTemplateById(int id)
		{
			// Returns the first template with this id, or null when none matches.
			return Array.Find<NPCTemplate>(NPCs, r => r.npc_id == id);
		}
		
		public NPCTemplate GetTemplateByName(string name)
		{
			// CompareTo is a culture-sensitive comparison, and 0 means the names are equal.
			return Array.Find<NPCTemplate>(NPCs, r => r.name.CompareTo(name) == 0);
		}

		public List<NPCTemplate> GetTame()
		{
			List<NPCTemplate> list = new List<NPCTemplate>();
			foreach (NPCTemplate temp in NPCs) {
				// tame is initialised by default, so a template without the tame element has no egg item.
				if(temp.tame != null && temp.tame.item != null){
					list.Add(temp);
				}
			}
			return list;
		}
			
			public void PrintArray()
			{
				Debug.Log("NPCCollection Count:" + NPCs.Length);
				foreach (NPCTemplate npcTemplate in NPCs)
				{
					Debug.Log(npcTemplate.ToString());
				}
				
				
			}
		}
