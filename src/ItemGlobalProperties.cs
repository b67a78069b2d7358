/*
 * Holds the named weapon-type lists from the XML properties section and answers each query from
 * the first list whose id matches, falling back to false, a new empty list or 0 when no list has
 * that id.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlType("properties")]
public class ItemGlobalProperties
{
    [XmlElement("type_list")]
    public ItemGlobalPropertiesList[] list;

    public bool ContainsInList(ItemGlobalPropertiesListType listName, WeaponType type)
    {
        foreach (var g in list)
        {
            if (g.id == listName)
            {
                return g.ContainsInList(type);
            }
        }
        return false;
    }
    
    public List<WeaponType> GetWeaponType(ItemGlobalPropertiesListType listName)
    {
        foreach (var g in list)
        {
            if (g.id == listName)
            {
                // This is the list's cached instance, so a caller that changes it changes every
                // later query too.
                return g.GetWeaponType();
            }
        }
        return new List<WeaponType>();
    }
    
    public float GetK(ItemGlobalPropertiesListType listName)
    {
        foreach (var g in list)
        {
            if (g.id == listName)
            {
                return g.k;
            }
        }
        return 0;
    }
    
    
}
