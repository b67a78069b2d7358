/*
 * An extra stat bonus whose type attribute limits what it applies to: a comma-separated mix of
 * WeaponType names and item names, or empty for no limit. The two static parsers split that string
 * the same way and sort each token into a weapon type or, when it does not parse as one, an item
 * name; ItemTemplate and ItemGlobalPropertiesList call them as well.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

public class ItemStatModify
{
        [XmlAttribute("name")] 
        public StatEnum name;
        
        [XmlAttribute("value")] 
        public float value;

        [XmlAttribute("type")] 
        public string modify = string.Empty;

        public bool CanModifyType(WeaponType type)
        {
            
            // Empty means no restriction, so every weapon type matches.
            if (modify == string.Empty)
            {
                return true;
            }
            
            var items = PaseToWeaponTypeList(this.modify);
            foreach (var it in items)
            {
                if (it == type)
                {
                    return true;
                }
            }
            return false;
        }
        
        public bool CanModifyItem(string itemName)
        {
            if (modify == string.Empty)
            {
                return true;
            }
            
            var items = PaseToStringList(this.modify);
            foreach (var it in items)
            {
                if (it.CompareTo(itemName) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public static List<WeaponType> PaseToWeaponTypeList(string str)
        {
            var modifyTypes = new List<WeaponType>();
            string[] types = str.Split(',');
            
            foreach (string type in types)
            {
                // Tokens that are not WeaponType members, including an empty token from an empty
                // string or ",,", raise ArgumentException, which is swallowed so the token is
                // skipped.
                try
                {
                    WeaponType category = (WeaponType)Enum.Parse(typeof(WeaponType), type);
                    // Enum.Parse also accepts numeric text such as "99", giving an undefined
                    // value; IsDefined drops those.
                    if (Enum.IsDefined(typeof(WeaponType), category))
                    {
                        modifyTypes.Add(category);   
                    }
                }
                catch (ArgumentException)
                {
                }
            }
            
            return modifyTypes;
        }
        
        public static List<string> PaseToStringList(string str)
        {
            var list = new List<string>();
            string[] types = str.Split(',');
            
            foreach (string type in types)
            {
                try
                {
                    // Example: "Bow,Stone Axe" gives ["Stone Axe"], because Bow parses to a
                    // defined weapon type and is skipped while "Stone Axe" cannot parse.
                    var category = (WeaponType)Enum.Parse(typeof(WeaponType), type);
                    if (Enum.IsDefined(typeof(WeaponType), category))
                    {
                        continue;
                    }
                    // Reached for numeric text outside the enum, such as "99", which is kept as an
                    // item name.
                    list.Add(type);   
                }
                catch (ArgumentException)
                {
                    list.Add(type);   
                }
            }
            
            return list;
        }
    
    
}
