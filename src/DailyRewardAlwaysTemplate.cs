/*
 * An XML-mapped list of add_money awards with one weighted random pick. GetReward draws rand in
 * 1..total-1, subtracts each weight in order, returns the entry that brings it to zero or below
 * and falls back to the first entry.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("ads_reward_always")]
public class DailyRewardAlwaysTemplate
{
    /// <summary>
    /// With no wrapper element, each add_money child directly under ads_reward_always becomes one
    /// array item.
    /// </summary>
    [XmlElement("add_money")]
    public RouletteAwardsMoney[] money = new RouletteAwardsMoney[0];

    public RouletteAwardsMoney GetReward()
    {
        int weight = GetWeight();
        int rand = UnityEngine.Random.Range(1, weight);
        if (rand > 0 && money != null)
        {
            foreach (var rouletteAward in money)
            {
                rand -= rouletteAward.weight;
                if (rand <= 0) { return rouletteAward; }
            }
        }
        return money[0];
    }

    private int GetWeight()
    {
        int weight = 0;
        if (money != null)
        {
            foreach (var rouletteAward in money)
            {
                weight += rouletteAward.weight;
            }
        }
        return weight;
    }
}
