/*
 * XML template describing one harvestable resource: its identity, tool type, hit-point kind, base
 * value used for random drop counts, count range, despawn and respawn settings, and its rewards.
 * Rewards come in two forms: weighted sub-lists picked from by ResourceManager, and fixed items
 * and moneys always granted by GetReward here. ResourcesTemplateAction is the mutable per-object
 * state created from count_min and count_max.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlType("resource_template")]
public class ResourcesTemplate
{
	[XmlAttribute("resource_id")]
	public int resource_id;
	[XmlAttribute("name")]
	public string name;
	[XmlAttribute("type")]
	public WeaponType type = WeaponType.Hand;
	[XmlAttribute("type_hp")]
	public ResourcesTypeHP type_hp = ResourcesTypeHP.hp;
	/// <summary>
	/// Used by ResourceManager as the divisor and threshold for random drop counts; zero or less
	/// disables replacing unset amounts.
	/// </summary>
	[XmlAttribute("base")]
	public float baseValue;
	[XmlAttribute("count_min")]
	public int count_min = 1;
	[XmlAttribute("count_max")]
	public int count_max = 1;
	[XmlAttribute("despawn")]
	public bool despawn = true;
	/// <summary>
	/// Seconds added to the player clock before respawn; 0 means the resource never comes back.
	/// </summary>
	[XmlAttribute("respawn")]
	public int respawn = 0;
	[XmlElement("list")]
	public ResourcesAddItemList[] list = new ResourcesAddItemList[0];
	[XmlElement("add_item_raa")]
	public ResourcesActionAddItem[] items = new ResourcesActionAddItem[0];
	[XmlElement("add_money_raa")]
	public ResourcesActionAddMoney[] moneys = new ResourcesActionAddMoney[0];

	public override string ToString()
	{
		string str = string.Empty;
		str += " resource_id " + resource_id;
		str += " name " + name;
		str += " type " + type;
		str += " type_hp " + type_hp;
		str += " baseValue " + baseValue;
		str += " count_min " + count_min;
		str += " count_max " + count_max;
		str += " despawn " + despawn.ToString();
		str += " respawn " + respawn;

		if (list != null)
		{
			foreach (ResourcesAddItemList magic_drop in list)
			{
				str += "\n List: \n";
				str += magic_drop.ToString();
			}
		}

		if (items != null)
		{
			str += "\n items: \n";
			foreach (ResourcesActionAddItem item in items)
			{
				str += item.ToString();
			}
		}

		if (moneys != null)
		{
			str += "\n moneys: \n";
			foreach (ResourcesActionAddMoney item in moneys)
			{
				str += item.ToString();
			}
		}

		return str;
	}

	/// <summary>
	/// Searches the weighted sub-lists first, then the fixed items; true on the first exact name
	/// match.
	/// </summary>
	public bool FindItem(string item_name)
	{
		if (list != null)
		{
			foreach (ResourcesAddItemList item in list)
			{
				if (item.FindItem(item_name))
				{
					return true;
				}
			}
		}

		if (items != null)
		{
			foreach (ResourcesActionAddItem item in items)
			{
				if (item.item_name.CompareTo(item_name) == 0)
				{
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Grants every fixed money and item with no randomness, merging repeats of the same name or
	/// currency.
	/// </summary>
	public RouletteAwards GetReward()
	{
		RouletteAwards awards = new RouletteAwards();

		if (moneys != null)
		{
			foreach (ResourcesActionAddMoney item in moneys)
			{
				awards.AddMoney(item.currency, item.amount);
			}
		}

		if (items != null)
		{
			foreach (ResourcesActionAddItem item in items)
			{
				awards.AddItem(item.item_name, item.amount);
			}
		}

		return awards;
	}
}

public class ResourcesTemplateAction
{
	/// <summary>
	/// Starting count, kept so hit reports can show current against maximum.
	/// </summary>
	public int count_max;
	public int count;

	public ResourcesTemplateAction(int newCount)
	{
		count = newCount;
		count_max = newCount;
	}
}
