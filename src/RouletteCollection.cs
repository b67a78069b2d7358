/*
 * Defines XML-mapped roulette award tables and loads them from a Unity text resource.
 * RouletteCollection.LoadFromTextAsset deserializes a roulette_templates document into an array of
 * RouletteAwardsTemplate, and GetAwardType picks the template for a currency. That template's
 * GetAwards draws weighted random rewards from GetWeight's total by walking its money entries and
 * then its item entries. GetDaylyCountMax reports the largest count among its daily entries.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// One daily entry: a count plus item and money rewards that reuse the shop action types, with
/// arrays that start empty rather than null.
/// </summary>
[XmlType("daily_rad")]
public class RouletteAwardsDaily
{
    [XmlAttribute("count")] public int count;
    [XmlElement("add_item")] public ShopTemplateActionsItems[] add_item = new ShopTemplateActionsItems[0];
    [XmlElement("add_money")] public ShopTemplateActionsMoney[] add_money = new ShopTemplateActionsMoney[0];
}

[XmlType("add_item_rai")]
public class RouletteAwardsItems
{
    [XmlAttribute("name")] public string name;
    [XmlAttribute("amount")] public int amount;
    /// <summary>
    /// Relative chance of this entry in GetAwards; its share is this weight divided by GetWeight's
    /// total.
    /// </summary>
    [XmlAttribute("weight")] public int weight;
    [XmlAttribute("special")] public bool special;
}

[XmlType("add_money_ram")]
public class RouletteAwardsMoney
{
    [XmlAttribute("currency")] public Currency currency;
    [XmlAttribute("amount")] public int amount;
    [XmlAttribute("weight")] public int weight;
    [XmlAttribute("special")] public bool special;
}

[XmlType("awards")]
public class RouletteAwardsTemplate
{
    [XmlAttribute("type")] public Currency type;
    [XmlAttribute("cost_1")] public int cost1;
    [XmlAttribute("cost_10")] public int cost10;

    [XmlElement("add_item_rai")] public RouletteAwardsItems[] items = new RouletteAwardsItems[0];
    [XmlElement("add_money")] public RouletteAwardsMoney[] money = new RouletteAwardsMoney[0];
    [XmlElement("daily_rad")] public RouletteAwardsDaily[] daily = new RouletteAwardsDaily[0];


    /// <summary>
    /// Makes count independent draws. Each draw picks value in 1..total weight, because the int
    /// overload of Range excludes its upper bound. It then subtracts weights, money entries first
    /// and items after, until value reaches zero, and awards that entry. Example: money weights
    /// [3], item weights [5, 2], total 10, value 4: money leaves 1, the first item leaves -4, so
    /// the first item is awarded. Daily entries take no part.
    /// </summary>
    public RouletteAwards GetAwards(int count)
    {
        RouletteAwards awards = new RouletteAwards();
        int weight = GetWeight();

        for (int k = 0; k < count; k++)
        {
            int value = UnityEngine.Random.Range(1, weight + 1);
            if (value > 0 && money != null)
            {
                foreach (var itm in money)
                {
                    value -= itm.weight;
                    if (value <= 0)
                    {
                        awards.AddMoney(itm.currency, itm.amount);
                        break;
                    }
                }
            }
            if (value > 0 && items != null)
            {
                foreach (var itm in items)
                {
                    value -= itm.weight;
                    if (value <= 0)
                    {
                        awards.AddItem(itm.name, itm.amount);
                        break;
                    }
                }
            }
        }

        return awards;
    }

    /// <summary>
    /// Returns the largest daily count, or 0 when there are no entries or none is positive, since
    /// result starts at 0.
    /// </summary>
    public int GetDaylyCountMax()
    {
        if (daily == null || daily.Length == 0)
        {
            return 0;
        }
        int result = 0;
        foreach (var rd in daily)
        {
            if (rd.count <= result)
            {
                continue;
            }
            result = rd.count;
        }

        return result;
    }

    public int GetWeight()
    {
        int result = 0;

        if (items != null)
        {
            foreach (var i in items)
            {
                result += i.weight;
            }
        }

        if (money != null)
        {
            foreach (var i in money)
            {
                result += i.weight;
            }
        }

        return result;
    }
}

[XmlType("roulette_templates")]
public class RouletteCollection
{
    [XmlElement("awards")]
    public RouletteAwardsTemplate[] Awards;
    
    public static RouletteCollection LoadFromTextAsset(string path)
    {
        var textAsset = Resources.Load<TextAsset>(path);
        var serializer = new XmlSerializer(typeof(RouletteCollection), new XmlRootAttribute("roulette_templates"));
        var reader = new StringReader(textAsset.text);
        return serializer.Deserialize(reader) as RouletteCollection;
    }

    /// <summary>
    /// Returns the first template whose type matches, or null when none does.
    /// </summary>
    public RouletteAwardsTemplate GetAwardType(Currency type)
    {
        return Array.Find(Awards, (match) => match.type == type);
    }

    /// <summary>
    /// Builds one line per template with its type and the lengths of items, money and daily; a null
    /// array is left out, so a line may carry fewer numbers.
    /// </summary>
    public override string ToString()
    {
        string result = string.Empty;
        foreach (var ra in Awards)
        {
            result += ra.type + " ";
            if (ra.items != null)
            {
                result += ra.items.Length + " ";
            }

            if (ra.money != null)
            {
                result += ra.money.Length + " ";
            }

            if (ra.daily != null)
            {
                result += ra.daily.Length + " ";
            }

            result += "\n";
        }

        return result;
    }
}
