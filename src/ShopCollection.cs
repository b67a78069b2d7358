/*
 * Loads shop templates from an XML text asset in Resources and answers queries over them. These
 * queries filter by type, category or currency, or look up a template by name or by an item it
 * contains. Type-based queries drop templates marked isIgnore unless the build is in debug mode.
 * The item and currency lookups build on those rules in different ways.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("shop_templates")]
public class ShopCollection
{
    [XmlElement("shop_template")]
    public ShopTemplate[] Templates;

    public static ShopCollection LoadFromTextAsset(string path)
    {
        TextAsset xmlFile = Resources.Load<TextAsset>(path);
        // The root name is passed explicitly so the root element "shop_templates" matches the
        // XmlType name.
        XmlSerializer serializer = new XmlSerializer(typeof(ShopCollection), new XmlRootAttribute("shop_templates"));
        return serializer.Deserialize(new StringReader(xmlFile.text)) as ShopCollection;
    }
    /// <summary>
    /// Templates flagged isIgnore are included only in debug builds; matches keep the order of the
    /// XML file.
    /// </summary>
    public List<ShopTemplate> GetTemplatesType(ShopItemType type)
    {
        var result = new List<ShopTemplate>();

        foreach (var item in Templates)
        {
            if (item.type == type)
            {
                if (BuildSettings.isDebug || !item.isIgnore)
                {
                    result.Add(item);
                }
            }
        }
        return result;
    }

    public List<ShopTemplate> GetTemplatesType(ShopItemType type, ShopCategory category)
    {
        return GetTemplatesType(type).FindAll(r => r.Category.CompareTo(category) == 0);
    }

    /// <summary>
    /// Unlike the type queries, this returns ignored templates as well.
    /// </summary>
    public ShopTemplate[] GetTemplatesFrom(Currency currency)
    {
        return Array.FindAll(Templates, match => match.currency == currency);
    }

    /// <summary>
    /// Returns the first template with that exact name, or null.
    /// </summary>
    public ShopTemplate GetTemplate(string name)
    {
        return Array.Find(Templates, item => item.name == name);
    }

    /// <summary>
    /// Only ITEM templates that pass the ignore filter are searched, and the first template listing
    /// the item is returned. HasItem inherits the same rules.
    /// </summary>
    public ShopTemplate GetTemplateWithItem(string item_name)
    {
        var templates = GetTemplatesType(ShopItemType.ITEM);

        int length = templates.Count;
        for (int i = 0; i < length; i++)
        {
            int itemLength = templates[i].items.Length;
            for (int u = 0; u < itemLength; u++)
            {
                if (templates[i].items[u].name.CompareTo(item_name) == 0)
                {
                    return templates[i];
                }
            }
        }
        return null;
    }

    public ShopTemplate GetTemplateWithItemCount(string item_name, int minCount)
    {
        var templates = GetTemplatesType(ShopItemType.ITEM);

        int length = templates.Count;
        for (int i = 0; i < length; i++)
        {
            int itemLength = templates[i].items.Length;
            for (int u = 0; u < itemLength; u++)
            {
                // A template matches only if its entry has at least minCount units; for example,
                // an amount of 5 satisfies minCount 3 but not 6.
                if (templates[i].items[u].name.CompareTo(item_name) == 0 && templates[i].items[u].amount >= minCount)
                {
                    return templates[i];
                }
            }
        }
        return null;
    }

    public bool HasItem(string item_name)
    {
        return GetTemplateWithItem(item_name) != null;
    }

    public void PrintArray()
    {
        Debug.Log("ShopCollection Count:" + Templates.Length);
        foreach (var i in Templates)
        {
            // Each line reads properties.icon, so every template needs a properties element.
            Debug.Log("" + string.Empty
                                         + " name " + i.name
                                         + " type " + i.type
                                         + " cost " + i.cost
                                         + " icon " + i.properties.icon
                                         );
        }
    }
}
