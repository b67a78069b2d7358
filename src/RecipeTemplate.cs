/*
 * Holds one recipe read from XML: its name, output count, craft place, tab type and ingredients.
 * It also caches item info and an icon, each looked up by recipe_name on first access.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlType("recipe_template")]
public class RecipeTemplate
{
    [NonSerialized]
    private ItemTemplate _itemInfo = null;
    public ItemTemplate itemInfo
    {
        get
        {
            // A null result from the lookup is not cached, so a missing item is looked up again on
            // every access.
            if(_itemInfo == null)
            {
                _itemInfo = ParseObjects.instance.items.GetTemplate(recipe_name);
            }
            return _itemInfo;
        }
        set
        {
            _itemInfo = value;
        }
    }

    private Sprite _icon = null;
    public Sprite GetIcon()
    {
        if(_icon == null)
        {
            _icon = MyLoad.GetIcon(recipe_name, false);
        }
        return _icon;
    }

    [XmlAttribute("name")]
    public string recipe_name;
    [XmlAttribute("product_item_count")]
    public int product_item_count = 1;
    [XmlAttribute("craft_place")]
    public string craft_place = string.Empty;
    [XmlAttribute("type_tabs")]
    public string type;

    [XmlElement("ingredient")]
    public Ingredients[] ingredient;
}
