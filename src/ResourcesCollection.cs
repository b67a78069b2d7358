/*
 * XML-mapped reward data for resource templates, plus the collection that loads them from a text
 * asset in Resources. ResourcesAddItemList is a weighted roulette: GetReward rolls once over the
 * combined weights of its moneys and items and returns at most one award. ResourcesCollection
 * looks up templates by name or numeric id and returns null when none matches.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("add_item_raa")]
public class ResourcesActionAddItem
{
	[XmlAttribute("item_name")]
	public string item_name;
	[XmlAttribute("amount")]
	public int amount = -1;
	[XmlAttribute("weight")]
	public int weight;

	public override string ToString()
	{
		string str = string.Empty;
		str += " item_name " + item_name;
		str += " amount " + amount;
		str += " weight " + weight;

		return str;
	}
}

[XmlType("add_money_raa")]
public class ResourcesActionAddMoney
{
	[XmlAttribute("currency")]
	public Currency currency;
	[XmlAttribute("amount")]
	public int amount;
	[XmlAttribute("weight")]
	public int weight;

	public override string ToString()
	{
		string str = string.Empty;
		str += " currency " + currency;
		str += " amount " + amount;
		str += " weight " + weight;

		return str;
	}
}

[XmlType("list")]
public class ResourcesAddItemList
{
	[XmlElement("add_item_raa")]
	public ResourcesActionAddItem[] items;
	[XmlElement("add_money_raa")]
	public ResourcesActionAddMoney[] moneys;

	public override string ToString()
	{
		string result = string.Empty;

		if (items != null)
		{
			foreach (ResourcesActionAddItem item in items)
			{
				result += item.ToString();
			}
		}

		if (moneys != null)
		{
			foreach (ResourcesActionAddMoney item in moneys)
			{
				result += item.ToString();
			}
		}

		return result;
	}

	public bool FindItem(string item_name)
	{
		if (items == null)
		{
			return false;
		}
		foreach (ResourcesActionAddItem item in items)
		{
			// Exact, ordinal-style match via CompareTo; a null item_name on an entry would throw.
			if (item.item_name.CompareTo(item_name) == 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Moneys are scanned before items. Example with one money weighing 2 and items weighing 3 and
	/// 5: a roll of 1–2 picks the money, 3–5 the first item, 6–10 the second.
	/// </summary>
	public RouletteAwards GetReward()
	{
		int maxChance = GetWeight();
		// Int Random.Range excludes the upper bound, hence the +1 to include maxChance.
		int rewardChance = UnityEngine.Random.Range(1, maxChance + 1);

		RouletteAwards result = new RouletteAwards();

		// When all weights are zero the roll stays at 1, nothing reaches zero, and the result is
		// empty.
		if (rewardChance > 0 && moneys != null)
		{
			foreach (ResourcesActionAddMoney money in moneys)
			{
				rewardChance -= money.weight;
				if (rewardChance <= 0)
				{
					result.AddMoney(money.currency, money.amount);
					break;
				}
			}
		}

		if (rewardChance > 0 && items != null)
		{
			foreach (ResourcesActionAddItem item in items)
			{
				rewardChance -= item.weight;
				if (rewardChance <= 0)
				{
					result.AddItem(item.item_name, item.amount);
					break;
				}
			}
		}

		return result;
	}

	int GetWeight()
	{
		int result = 0;

		if (items != null)
		{
			foreach (ResourcesActionAddItem item in items)
			{
				result += item.weight;
			}
		}

		if (moneys != null)
		{
			foreach (ResourcesActionAddMoney item in moneys)
			{
				result += item.weight;
			}
		}

		return result;
	}
}

[XmlType("resource_templates")]
public class ResourcesCollection
{
	[XmlElement("resource_template")]
	public ResourcesTemplate[] Resources;

	public static ResourcesCollection LoadFromTextAsset(string path)
	{
		TextAsset textAsset = UnityEngine.Resources.Load<TextAsset>(path);

		// The explicit root attribute matches the XmlType name so the document root deserializes.
		XmlSerializer serializer = new XmlSerializer(typeof(ResourcesCollection), new XmlRootAttribute("resource_templates"));
		// Throws if no TextAsset exists at path, since Resources.Load returns null.
		return serializer.Deserialize(new StringReader(textAsset.text)) as ResourcesCollection;
	}


	public ResourcesTemplate GetResource(string ResourcesName)
	{
		// Returns the first template whose name matches, or null.
		return Array.Find<ResourcesTemplate>(Resources, (r) => { return r.name.CompareTo(ResourcesName) == 0; });
	}

	public ResourcesTemplate GetResource(int id)
	{
		return Array.Find<ResourcesTemplate>(Resources, (r) => { return r.resource_id == id; });
	}

	public bool IsResource(string ResourcesName)
	{
		return GetResource(ResourcesName) != null;
	}

	public override string ToString()
	{
		string s = string.Empty;

		foreach (ResourcesTemplate res in Resources)
		{
			s += res.ToString() + "\n";
		}
		return s;
	}
}
