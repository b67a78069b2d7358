/*
 * Describes one item as read from the item_templates XML and builds its player-facing text.
 * Durability and the extra-stat text read the shared ParseObjects.instance data, so item XML and
 * default values must be loaded before those members are used. The localization methods compose
 * text from keys built out of itemName and stat names; GetInfoLocalization joins description,
 * actions, stats, extras and durability into one trimmed block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;


[XmlType("item_template")]
public class ItemTemplate
{
    [XmlAttribute("item_id")] 
    public int itemId;
    
    [XmlAttribute("name")] 
    public string itemName;
    
    [XmlAttribute("slot")] 
    public EquipedSlot slot;

    [XmlAttribute("type")] 
    public WeaponType type;
    
    [XmlAttribute("max_stack")] 
    public int max_stack;

    [XmlAttribute("durability")] 
    public short m_durability;
    
    /// <summary>
    /// Armor lists are checked before weapon lists, so a type in both gets ArmorK; a type in
    /// neither keeps a factor of 1.
    /// </summary>
    public float durabilityMultiK
    {
        get
        {
            if (ParseObjects.instance.items.Properties.ContainsInList(ItemGlobalPropertiesListType.armor, type))
            {
                return ParseObjects.instance.defaultValue.ArmorK;
            }
            
            if (ParseObjects.instance.items.Properties.ContainsInList(ItemGlobalPropertiesListType.weapon, type))
            {
                return ParseObjects.instance.defaultValue.WeaponK;
            }
            
            return 1;
        }
    }
    
    public short durability
    {
        get
        {
            // The cast truncates toward zero: m_durability 100 with factor 1.5 gives 150, with
            // factor 0.333 gives 33.
            return (short)(m_durability * durabilityMultiK);
        }
    }
    
    public ItemProperties properties = new ItemProperties();

    [XmlArray("stats"), XmlArrayItem("stat")] 
    public ItemStat[] stats = new ItemStat[] { };
    
    [XmlArray("extra"), XmlArrayItem("stat")] 
    public ItemStatModify[] stats_modify = new ItemStatModify[] { };
    
    [XmlArray("actions"), XmlArrayItem("heal")] 
    public ItemActions[] actions = new ItemActions[] { };
    
    public static Dictionary<ItemInventoryType, List<WeaponType>> ItemInventoryCategory;
    
    
    public override string ToString()
    {
        return  string.Empty +
                "\n itemId: " + itemId + 
                "\n itemName: " + itemName+ 
                "\n slot: " + slot+ 
                "\n type: " + type+
                "\n max_stack: " + max_stack + 
                "\n max_stack: " + max_stack+
                "\n m_durability: " + m_durability+
                "\n durabilityMultiK: " + durabilityMultiK+
                "\n durability: " + durability;
    }

    public float getStatValue(StatEnum name)
    {
        // The first stat with that name wins; an item without it reports 0.
        ItemStat data = Array.Find(stats, r => r.name == name);
        if (data != null)
        {
            return data.value;
        }
        
        
        return 0;
    }

    public string GetNameLocalization()
    {
        // Name and description share the #GameIcon prefix plus itemName and differ only in the
        // Info or Info2 suffix.
        return Localization.GetText("#GameIcon" + itemName + "Info");
    }
    
    public string GetDescriptionLocalization()
    {
        return Localization.GetText("#GameIcon" + itemName + "Info2");
    }
    
    public string GetActionsLocalization()
    {
        string outActions = String.Empty;
        foreach (var act in actions)
        {
            // Only positive amounts are listed, each on its own line after the localized stat
            // name.
            if (act.value > 0)
            {
                outActions += Localization.GetText("#Stat_" + act.stat) + " +" + act.value + "\n";   
            }
        }

        return outActions;
    }
    
    public string GetStatsLocalization()
    {
        string outStats = String.Empty;
        // Range and speed stats are kept off this text.
        List<StatEnum> nonDisplayStats = new List<StatEnum>() {StatEnum.ATTACK_RANGE, StatEnum.ATTACK_SPEED};
        foreach (var stat in stats)
        {
            if (stat.value > 0 && !nonDisplayStats.Contains(stat.name))
            {
                // Values above 1 print as plain numbers and values up to 1 as percentages: 25
                // prints "25", 0.5 prints "50%", and exactly 1 prints "100%".
                var format = stat.value > 1 ? string.Format("{0}", stat.value) : string.Format("{0}%", stat.value * 100);
                outStats += Localization.GetText("#Stat_" + stat.name) + " " + format + "\n";
            }
        }
        
        
        // Extra modifiers follow the plain stats in the same block.
        outStats += GetExtraLocalization(); 
        return outStats;
    }
    
    public string GetExtraLocalization()
    {
        string outStats = String.Empty;
        List<StatEnum> nonDisplayStats = new List<StatEnum>() {StatEnum.ATTACK_RANGE, StatEnum.ATTACK_SPEED};
        foreach (var stat in stats_modify)
        {
            if (stat.value > 0 && !nonDisplayStats.Contains(stat.name))
            {
                var format = stat.value > 1 ? string.Format("{0}", stat.value) : string.Format("{0}%", stat.value * 100);
                // No newline yet, because the list of what the bonus applies to is appended first.
                outStats += Localization.GetText("#Stat_" + stat.name) + " " + format;
                var strType = "";
                
                // Weapon types named in modify become localized #ItemType_ labels.
                var types = ItemStatModify.PaseToWeaponTypeList(stat.modify);
                if (types.Count > 0)
                {
                    for(var i = 0; i < types.Count; i++)
                    {
                        if (i != 0)
                        {
                            strType += ", ";
                        }
                        strType += (Localization.GetText("#ItemType_" + (types[i]).ToString()));
                    }
                }
                
                // Each remaining token is read as an item name, and its label comes from the
                // loaded template with that name.
                var items = ItemStatModify.PaseToStringList(stat.modify);
                if (items.Count > 0)
                {
                    for(var i = 0; i < items.Count; i++)
                    {
                        if (i != 0)
                        {
                            strType += ", ";
                        }

                        var localizedName = ParseObjects.instance.items.GetTemplate(items[i]).GetNameLocalization();
                        strType += localizedName;
                    }
                }

                // Parentheses are added only when something was listed.
                if (strType.Length > 0)
                {
                    strType = " (" + strType +  ")";
                }
                
                
                
                outStats += strType + "\n";
            }
        }
        
        return outStats;
    }

    public string GetDurabilityLocalization()
    {
        // This shows the raw XML value, not the scaled durability property.
        if (m_durability > 0)
        {
            return string.Format("{0} {1}", Localization.GetText("#GameDurability"), m_durability);
        }

        // Equippable items without durability get the indestructible text; other items get
        // nothing.
        if (is_for_equip)
        {
            return Localization.GetText("#GameDurabilityNotDestroy");
        }
        
        return String.Empty;
    }
    
    public string GetDurabilityLocalization(int itemDurability)
    {
        if (m_durability > 0)
        {
            // Current durability is divided back by the factor so it reads on the m_durability
            // scale: current 75 with factor 1.5 and m_durability 100 shows "50/100".
            return string.Format("{0} {1}/{2}", Localization.GetText("#GameDurability"), (int) ((itemDurability) / ( durabilityMultiK)), m_durability);
        }
        
        if (is_for_equip)
        {
            return Localization.GetText("#GameDurabilityNotDestroy");
        }
        
        return String.Empty;
    }
    

    public string GetInfoLocalization()
    {
        // Trim removes the trailing newlines left by the section builders and the blank line that
        // remains when actions and stats are empty.
        return (GetDescriptionLocalization() + "\n" + GetActionsLocalization() + GetStatsLocalization() + GetDurabilityLocalization()).Trim();  
    }

    private Sprite _icon;

    public Sprite GetIcon()
    {
        // The icon is loaded on first use and cached; a null result is tried again on the next
        // call.
        if (_icon == null)
        {
            string name = this.itemName;
            _icon = MyLoad.GetIcon(name, false);
        }

        return _icon;
    }

    public bool forShooting
    {
        get { return type == WeaponType.Bow; }
    }

    public bool is_for_equip
    {
        // Any slot other than the enum's zero value counts as equippable.
        get { return slot != 0; }
    }
}
