/*
 * An XML-mapped ad reward entry with day, delay, count and repeat attributes and two weighted
 * lists of money awards. GetValuableReward draws from money_valuable and GetMoreValuableReward
 * from money_simple. Both use the same roulette pick: sum the weights, draw a random integer, then
 * subtract each entry's weight in order until the remainder is zero or below.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("ads_reward")]
public class DailyAdsReward 
    {
        [XmlAttribute("day")]
        public int day = 0;
        [XmlAttribute("delay")]
        public int delay = 0;
        [XmlAttribute("count")]
        public int count = 0;
        [XmlAttribute("repeat")]
        public int repeat = 0;

        [XmlArray("valuable")]
        [XmlArrayItem("add_money_ram")]
        public RouletteAwardsMoney[] money_valuable = new RouletteAwardsMoney[0];

        [XmlArray("simple")]
        [XmlArrayItem("add_money_ram")]
        public RouletteAwardsMoney[] money_simple = new RouletteAwardsMoney[0];

        public RouletteAwardsMoney GetValuableReward()
        {
            int weight = GetValuableWeight();
            // With int arguments Random.Range excludes the maximum, so rand is 1..weight-1.
            // Example: weights 3 and 2 give a total of 5 and rand 1..4; values 1–3 stop at the
            // first entry, and 4 reaches the second (4-3=1, 1-2=-1).
            int rand = UnityEngine.Random.Range(1, weight);
            if (rand > 0 && money_valuable != null)
            {
                foreach (var rouletteAward in money_valuable)
                {
                    rand -= rouletteAward.weight;
                    if (rand <= 0) { return rouletteAward; }
                }
            }
            // Reached when the loop ends with the remainder still above zero; the first entry is
            // the fallback, so the array must not be empty.
            return money_valuable[0];

        }

        /// <summary>
        /// Zero when the array is null or empty.
        /// </summary>
        private int GetValuableWeight()
        {
            int weight = 0;
            if (money_valuable != null)
            {
                foreach (var rouletteAward in money_valuable)
                {
                    weight += rouletteAward.weight;
                }
            }
            return weight;
        }


        public RouletteAwardsMoney GetMoreValuableReward()
        {
            int weight = GetMoreValuableWeight();
            // Same draw as GetValuableReward, with rand in 1..total-1, over the money_simple list.
            int rand = UnityEngine.Random.Range(1, weight);
            if (rand > 0 && money_simple != null)
            {
                foreach (var rouletteAward in money_simple)
                {
                    rand -= rouletteAward.weight;
                    if (rand <= 0) { return rouletteAward; }
                }
            }
            return money_simple[0];
        }

        private int GetMoreValuableWeight()
        {
            int weight = 0;
            if (money_simple != null)
            {
                foreach (var rouletteAward in money_simple)
                {
                    weight += rouletteAward.weight;
                }
            }
            return weight;
        }

    }
