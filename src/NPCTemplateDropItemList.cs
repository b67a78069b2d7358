/*
 * Picks one drop from a weighted list read from XML. GetWeight sums the weights of all entries.
 * GetReward rolls a number between 1 and that sum and walks the entries, subtracting each weight,
 * until one is reached. ToString joins the entries' own strings.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("list")]
public class NPCTemplateDropItemList
{
  [XmlElement("drop_item")]
  public NPCTemplateDropItem[] items;

  public override string ToString() {
    string __result__ = String.Empty;
    foreach (NPCTemplateDropItem npcTemplateDropItem in items) {
      __result__ += npcTemplateDropItem.ToString();
    }

    return __result__;
  }

  public RouletteAwards GetReward() {
    int weight = GetWeight();
    // Unity's int Range excludes its maximum, so the roll runs from 1 to weight inclusive.
    int weight_condition = UnityEngine.Random.Range(1, weight + 1);
    RouletteAwards awards = new RouletteAwards();
    if (items != null) {
      foreach (NPCTemplateDropItem item in items) {
        // For weights 3, 5, 2 and a roll of 4: after the first entry 4-3=1, after the second
        // 1-5=-4, so the second entry is awarded.
        weight_condition -= item.weight;
        if (weight_condition <= 0) {
          awards.AddItem(item.name, item.amount);
          break;
        }
      }
    }

    return awards;
  }

  int GetWeight() {
    int __result__ = 0;
    if (items != null) {
      foreach (NPCTemplateDropItem item in items) {
        __result__ += item.weight;
      }
    }

    return __result__;
  }
}
