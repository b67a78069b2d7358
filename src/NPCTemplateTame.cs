/*
 * XML mapping for taming data: the item and count needed, resurrect and respawn time, movement and
 * attack flags, a skin, and a list of colors with their costs.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlType("tame")]
public class NPCTemplateTame
{
  [XmlAttribute("item")] 
  public string item;

  [XmlAttribute("count")] 
  public int count;
  
  [XmlAttribute("resurrect")] 
  public int resurrect;

  /// <summary>
  /// Attacking and riding default to allowed when the attribute is absent, while flying, swimming,
  /// underwater and bottom movement default to off.
  /// </summary>
  [XmlAttribute("can_attack")] 
  public bool can_attack = true;
  
  [XmlAttribute("can_ride")]
  public bool can_ride = true;

  [XmlAttribute("can_fly")]
  public bool can_fly = false;
  [XmlAttribute("can_swim")]
  public bool canSwim = false;
  [XmlAttribute("can_underwater")]
  public bool canUnderwater = false;
  [XmlAttribute("can_bottom")]
  public bool canBottom = false;
  
  [XmlAttribute("res_time")]
  public float ResTime;

  [XmlAttribute("skin")]
  public NPCSkinEnum skin;
  
  /// <summary>
  /// Each repeated "colors" element becomes one entry here.
  /// </summary>
  [XmlElement("colors")] 
  public NPCTemplateTameColor[] colors;
}

[XmlType("colors")]
public class NPCTemplateTameColor
{
  [XmlAttribute("color")] 
  public NPCColorEnum color;

  [XmlAttribute("cost")] 
  public int cost;
}
