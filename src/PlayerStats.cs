/*
 * Keeps the player's stats in two dictionaries: playerStats holds current HP, FOOD and OXYGEN, and
 * itemsStats holds their maximums plus the combat stats. Reads fall back to
 * ParseObjects.instance.defaultValue when a key is unset, and current values fall back to their
 * maximum. SetStats rebuilds itemsStats from the defaults plus a bonus dictionary. CalculateStats
 * builds that dictionary by summing each equipped item's stats after modifiers from every equipped
 * item have been applied to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerStats
{
    //Ststs if item
    public Dictionary<StatEnum, float> itemsStats;

    //Current player stats
    public Dictionary<StatEnum, float> playerStats;

    public PlayerStats()
    {
        itemsStats = new Dictionary<StatEnum, float>();
        playerStats = new Dictionary<StatEnum, float>();
    }

    /// <summary>
    /// Writes only itemsStats keys; current HP, FOOD and OXYGEN in playerStats keep their values.
    /// ATTACK is set to 0 here and replaced by DEFAULT_ATTACK at the end of SetStats.
    /// </summary>
    public void SetDefault()
    {
        SetStatValue(StatEnum.MAX_HP, ParseObjects.instance.defaultValue.DEFAULT_HP);
        SetStatValue(StatEnum.MAX_FOOD, ParseObjects.instance.defaultValue.DEFAULT_FOOD);
        SetStatValue(StatEnum.MAX_OXYGEN, ParseObjects.instance.defaultValue.DEFAULT_OXYGEN);
        SetStatValue(StatEnum.ATTACK, 0);
        SetStatValue(StatEnum.ATTACK_SPEED, ParseObjects.instance.defaultValue.DEFAULT_ATTACK_SPEED);
        SetStatValue(StatEnum.ATTACK_RANGE, ParseObjects.instance.defaultValue.DEFAULT_ATTACK_RANGE);
        SetStatValue(StatEnum.DEFENSE, ParseObjects.instance.defaultValue.DEFAULT_DEFENSE);
    }

    public float GetStatValue(StatEnum stat)
    {
        float result = 0;
        switch (stat)
        {
            case StatEnum.HP:
                // An unset current value reads as its maximum, so a fresh player starts full: with
                // no HP entry and MAX_HP 120, HP reads 120.
                if (!playerStats.TryGetValue(stat, out result))
                {
                    return GetStatValue(StatEnum.MAX_HP);
                }
                return result;
            case StatEnum.FOOD:
                if (!playerStats.TryGetValue(stat, out result))
                {
                    return GetStatValue(StatEnum.MAX_FOOD);
                }
                return result;
            case StatEnum.OXYGEN:
                if (!playerStats.TryGetValue(stat, out result))
                {
                    return GetStatValue(StatEnum.MAX_OXYGEN);
                }
                return result;
            case StatEnum.MAX_HP:
                if (!itemsStats.TryGetValue(stat, out result))
                {
                    return ParseObjects.instance.defaultValue.DEFAULT_HP;
                }
                return result;
            case StatEnum.MAX_FOOD:
                if (!itemsStats.TryGetValue(stat, out result))
                {
                    return ParseObjects.instance.defaultValue.DEFAULT_FOOD;
                }
                return result;
            case StatEnum.MAX_OXYGEN:
                if (!itemsStats.TryGetValue(stat, out result))
                {
                    return ParseObjects.instance.defaultValue.DEFAULT_OXYGEN;
                }
                return result;
            case StatEnum.ATTACK:
                if (!itemsStats.TryGetValue(stat, out result))
                {
                    return 0;
                }
                return result;
            case StatEnum.ATTACK_SPEED:
                if (!itemsStats.TryGetValue(stat, out result))
                {
                    return ParseObjects.instance.defaultValue.DEFAULT_ATTACK_SPEED;
                }
                return result;
            case StatEnum.ATTACK_RANGE:
                if (!itemsStats.TryGetValue(stat, out result))
                {
                    return ParseObjects.instance.defaultValue.DEFAULT_ATTACK_RANGE;
                }
                return result;
            case StatEnum.DEFENSE:
                if (!itemsStats.TryGetValue(stat, out result))
                {
                    return ParseObjects.instance.defaultValue.DEFAULT_DEFENSE;
                }
                return result;
        }
        // Any StatEnum value without a case above reads as 0.
        return 0;
    }

    public void SetStatValue(StatEnum stat, float value)
    {
        // Stats without a case here are ignored without any error, and GetStatValue keeps
        // returning its fallback for them.
        switch (stat)
        {
            case StatEnum.HP:
            case StatEnum.FOOD:
            case StatEnum.OXYGEN:
                if (playerStats.ContainsKey(stat))
                {
                    playerStats[stat] = value;
                }
                else
                {
                    playerStats.Add(stat, value);
                }
                break;
            case StatEnum.MAX_HP:
            case StatEnum.MAX_FOOD:
            case StatEnum.MAX_OXYGEN:
            case StatEnum.ATTACK:
            case StatEnum.ATTACK_SPEED:
            case StatEnum.ATTACK_RANGE:
            case StatEnum.DEFENSE:
                if (itemsStats.ContainsKey(stat))
                {
                    itemsStats[stat] = value;
                }
                else
                {
                    itemsStats.Add(stat, value);
                }
                break;
        }
    }

    public void SetStats(Dictionary<StatEnum, float> newStats)
    {
        // Starting from the defaults keeps bonuses from piling up across calls: with DEFAULT_HP
        // 100, passing MAX_HP 20 twice still gives 120.
        SetDefault();

        foreach (StatEnum item in newStats.Keys)
        {
            // GetStatValue supplies the base, so a key that SetDefault does not write, such as HP,
            // is added to the current value (or its max fallback) and does accumulate across
            // calls.
            float val = GetStatValue(item);
            val += newStats[item];
            SetStatValue(item, val);
        }

        // The int cast truncates, so an attack total below 1, such as 0.6, counts as none and is
        // replaced with DEFAULT_ATTACK.
        if (((int)GetStatValue(StatEnum.ATTACK)) <= 0)
        {
            SetStatValue(StatEnum.ATTACK, ParseObjects.instance.defaultValue.DEFAULT_ATTACK);
        }

    }

    ///<summary>
    ///Подсчет статов от одного слота
    ///</summary>
    public Dictionary<StatEnum, float> CalculateStats(List<PlayerItemsTemplate> eqipItems)
    {
        // Covers every item in the list, not one slot: each item's already-modified stats are
        // summed with add set.
        Dictionary<StatEnum, float> result = new Dictionary<StatEnum, float>();

        foreach (PlayerItemsTemplate item in eqipItems)
        {
            Dictionary<StatEnum, float> dictByItem = CalculateStatsFromItem(eqipItems, item);

            foreach (StatEnum stat in dictByItem.Keys)
            {
                AddValueInDict(result, stat, dictByItem[stat], true);
            }
        }

        return result;
    }

    public float GetStatFromItem(List<PlayerItemsTemplate> eqipItems, PlayerItemsTemplate curItem, StatEnum stat)
    {
        float result = 0;
        // TryGetValue leaves result at 0 when the item has no such stat.
        CalculateStatsFromItem(eqipItems, curItem).TryGetValue(stat, out result);
        return result;
    }

    public Dictionary<StatEnum, float> CalculateStatsFromItem(List<PlayerItemsTemplate> eqipItems, PlayerItemsTemplate curItem)
    {
        // Modifiers on the equipped items are matched against this type and name.
        WeaponType curItemType = curItem.itemInfo.type;
        string curItemName = curItem.itemInfo.itemName;

        Dictionary<StatEnum, float> result = new Dictionary<StatEnum, float>();

        //First get  item stat 
        if (curItem.itemInfo.stats != null)
            foreach (ItemStat item in curItem.itemInfo.stats)
            {
                // Base stats are added as they are, before the modifiers.
                AddValueInDict(result, item.name, item.value, true);
            }

        //Secound look at other item - they can add modificator to stat
        foreach (PlayerItemsTemplate item in eqipItems)
        {
            // Every item in eqipItems is scanned, including curItem if it is in the list, so an
            // item can modify its own stats. Modifiers apply in list order, and order matters:
            // base 10 with +5 then 0.5 gives 7.5, but 0.5 then +5 gives 10.
            if (item.itemInfo.stats_modify != null)
                foreach (ItemStatModify modify in item.itemInfo.stats_modify)
                {
                    // A multiplying modifier on a stat the item has no base for acts on 0 and
                    // leaves it at 0, while an adding one creates the stat.
                    if (modify.CanModifyType(curItemType) || modify.CanModifyItem(curItemName))
                    {
                        //Add or mul value to result stat
                        AddValueInDict(result, modify.name, modify.value);
                    }
                }
        }

        return result;
    }

    /// <summary>
    /// A missing key starts at 0 before the add or multiply. A modifier of exactly 1 or -1
    /// multiplies, so 1 changes nothing and -1 flips the sign; 0 zeroes the stat.
    /// </summary>
    private void AddValueInDict(Dictionary<StatEnum, float> dict, StatEnum name, float value, bool add = false)
    {
        if (!dict.ContainsKey(name))
        {
            dict.Add(name, 0);
        }

        // A value that is added (a base stat, or an item's total) always adds. For a modifier a
        // magnitude above 1 adds and anything else multiplies: 10 then 1.2 gives 12.
        dict[name] = (add || Mathf.Abs(value) > 1) ? dict[name] + value : dict[name] * value;
    }

    public override string ToString()
    {
        // Lists itemsStats entries before playerStats entries, one per line.
        string result = "Player stats \n";

        foreach (StatEnum stat in itemsStats.Keys)
        {
            result += string.Format("{0} {1} \n", stat, itemsStats[stat]);
        }
        foreach (StatEnum stat in playerStats.Keys)
        {
            result += string.Format("{0} {1} \n", stat, playerStats[stat]);
        }
        return result;
    }
}
