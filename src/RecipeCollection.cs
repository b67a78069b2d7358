/*
 * Loads crafting recipe templates from an XML text asset under Resources and offers lookups over
 * the deserialized Recipes array by recipe name, by tab type, and by ingredient item name. The
 * types array holds the fixed tab names that IsStaticTypes checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("recipe_templates")]
public class RecipeCollection
{
    [XmlElement("recipe_template")]
    public RecipeTemplate[] Recipes;

    public static string[] types = new string[] { "Resources", "Weapon", "Buildings", "Clothes", "Other" };

    public static RecipeCollection LoadFromTextAsset(string path)
    {
        TextAsset _xml = Resources.Load<TextAsset>(path);
        XmlSerializer serializer = new XmlSerializer(typeof(RecipeCollection), new XmlRootAttribute("recipe_templates"));
        StringReader reader = new StringReader(_xml.text);
        RecipeCollection _item = serializer.Deserialize(reader) as RecipeCollection;
        return _item;
    }

    public RecipeTemplate GetRecipe(string name)
    {
        // CompareTo uses a culture-sensitive comparison; the result is the first recipe whose name
        // compares equal, or null.
        return Array.Find(Recipes, r => r.recipe_name.CompareTo(name) == 0);
    }

    public List<RecipeTemplate> GetRecipeTemplate(string craft_place, string type)
    {
        IsStaticTypes(type);

        List<RecipeTemplate> rt = new List<RecipeTemplate>();
        foreach (var rec in Recipes)
        {
                // Filters on type alone using ordinal == equality, unlike the CompareTo lookups
                // elsewhere in this class.
                if (rec.type == type)
                {
                    rt.Add(rec);
                }
        }
        return rt;
    }

    public void PrintArray()
    {
        Debug.Log("ItemCollection Count:" + Recipes.Length);
        foreach (var rec in Recipes)
        {
            Debug.Log(string.Empty +
                " recipe_name " + rec.recipe_name +
                " product_item_count " + rec.product_item_count +
                " ingredient " + rec.ingredient.Length);
        }
    }

    public RecipeTemplate FindItemIdInRecipe(string name)
    {
        // This is the same search as GetRecipe, because recipe_name also serves as the product
        // item name, which is how RecipeTemplate.itemInfo looks the item up.
        return Array.Find(Recipes, r => r.recipe_name.CompareTo(name) == 0);
    }

    public RecipeTemplate FindItemIdInIngredients(string name)
    {
        // Returns the first recipe in array order that lists the item as any ingredient, or null;
        // later recipes that also use it are not reported.
        foreach (var rec in Recipes)
        {
            foreach (var ing in rec.ingredient)
            {
                if(ing.item_name.CompareTo(name) == 0)
                {
                    return rec;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// True only when type compares equal to one of the five names in types.
    /// </summary>
    public static bool IsStaticTypes(string type)
    {
        foreach (var str in types)
        {
            if(str.CompareTo(type) == 0)
            {
                return true;
            }
        }
        return false;
    }
}
