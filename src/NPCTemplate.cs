/*
 * One NPC definition read from XML: id and name, drop tables, tame data, and the AI, stats and
 * properties sections, plus helpers that build localization keys and sprite paths and roll random
 * rewards. The arrays and tame start initialized, so a template without those elements can still
 * be looped over and read. ai, stats and properties carry no attribute, so XmlSerializer maps them
 * to elements named after the fields.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;


	[XmlTypeAttribute("npc_template")]
	public class NPCTemplate
	{

		[XmlAttributeAttribute("npc_id")]
		public int npc_id;

		[XmlAttributeAttribute("name")]
		public string name;

		[XmlAttributeAttribute("take")]
		public NPCTakeEnum take = NPCTakeEnum.crystal_gacha;

		[XmlElementAttribute("list")]
		public NPCTemplateDropItemList[] list = new NPCTemplateDropItemList[0];

		[XmlElementAttribute("drop_item")]
		public NPCTemplateDropItem[] drop_item = new NPCTemplateDropItem[0];

		[XmlElementAttribute("tame")]
		public NPCTemplateTame tame = new NPCTemplateTame();
		
		public NPCAI ai;
		public NPCStats stats;
		public NPCSProperties properties;


		public int GetColorCost(NPCColorEnum color)
		{
			// Returns the cost of the first tame color that matches, or 0 when the color isn't
			// listed.
			foreach(NPCTemplateTameColor col in tame.colors)
			{
				if(col.color == color)
				{
					return col.cost;
				}
			}
			return 0;
		}

		public string GetNameLocalization()
		{
			// Localization keys are the template name prefixed with '#'.
			return Localization.GetText("#" + name);
		}

		public Sprite GetIcon()
		{
			return MyLoad.sprite(string.Format("UI/Dinosaurs/icon/{0}_icon", name));
		}
		public Sprite GetColorSprite(NPCColorEnum color)
		{
			return MyLoad.sprite(string.Format("UI/Dinosaurs/{0}_{1}", name, color.ToString()));
		}

		public Sprite GetColorSkin(NPCColorEnum color)
		{
			// Color skins are keyed by tame.skin rather than by the template name.
			return MyLoad.sprite(string.Format("UI/Dinosaurs/Color/{0}_{1}", tame.skin, color.ToString()));
		}
		
		public override string ToString ()
		{
			string result = string.Empty;
			result += " id " + npc_id;
			result += " name " + name;
			foreach (NPCTemplateDropItem item in drop_item)
			{
				result += item.ToString();
			}

			return result;
		}

		public RouletteAwards GetReward()
		{
			RouletteAwards rAwards = new RouletteAwards();
			if(drop_item != null)
			{
				foreach (NPCTemplateDropItem item in drop_item)
				{
					// Each drop rolls on its own: with random = 0.25 the item drops when the roll
					// between 0 and 100 is at most 25, about one time in four, and the default of
					// 1 always drops.
					float rand = UnityEngine.Random.Range(0, 100f);
					
					float remainder = item.random*100f;
					
					if(rand>remainder) continue;
					
					rAwards.AddItem(item.name,item.amount);
				}
			}
			return rAwards;
		}
	}
