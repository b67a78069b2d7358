/*
 * Deserializes the item XML resource into shared global properties and an array of ItemTemplate,
 * then answers lookups by name or id. Each lookup is a linear Array.Find over Items that returns
 * the first match, so LoadFromTextAsset has to run before any lookup. GetIdByName and GetNameById
 * turn a missed lookup into 0 or an empty string instead of null.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;


[XmlType("item_templates")]
public class ItemCollection
{
    // Stores a list of items
    [XmlElement("properties")]
    public ItemGlobalProperties Properties;
    
    [XmlElement("item_template")] 
    public ItemTemplate[] Items;
    
    public static ItemCollection LoadFromTextAsset(string path)
    {
        var str = Resources.Load<TextAsset>(path);

        // The explicit root lets the serializer accept an item_templates document element; without
        // it the expected root would be the class name.
        var serializer = new XmlSerializer(typeof(ItemCollection), new XmlRootAttribute("item_templates"));
        
        // Resources.Load gives null when no TextAsset exists at path, so str is null here for a
        // wrong path; the as cast yields null rather than throwing.
        return serializer.Deserialize(new StringReader(str.text)) as ItemCollection;
    }

    public ItemTemplate GetTemplate(string name)
    {
        // CompareTo returning 0 picks the first template whose name compares equal, or null when
        // none does.
        return Array.Find(Items, r => r.itemName.CompareTo(name) == 0);
    }

    public ItemTemplate GetTemplate(int id)
    {
        return Array.Find(Items, r => r.itemId == id);
    }
    
    public int GetIdByName(string name)
    {
        ItemTemplate data = Array.Find(Items, r => r.itemName == name);
        if (data != null)
        {
            return data.itemId;
        }
        
        // 0 is the not-found result, so it cannot be told apart from a template whose itemId is 0.
        return 0;
    }
    
    public string GetNameById(int id)
    {
        ItemTemplate data = GetTemplate(id);
        if (data != null)
        {
            return data.itemName;
        }
        
        return string.Empty;
    }
    
 
    public override string ToString()
    {
        string outStr = string.Empty;
        foreach (ItemTemplate items in Items)
        {
            string s = string.Empty;
            s += " itemId " + items.itemId;
            s += " itemName " + items.itemName;
            s += " slot " + items.slot;
            s += " max_stack " + items.max_stack;
            // A template without an actions element keeps its empty-array initializer and prints 0
            // here.
            s += " actions " + items.actions.Length;
            foreach (var act in items.actions)
            {
                s += act.stat;
            }
            outStr += s + "\n";
        }
        return outStr;
    }
}
