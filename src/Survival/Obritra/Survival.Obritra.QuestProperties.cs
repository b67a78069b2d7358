/*
 * XML "properties" element with icon and description string attributes. It has no logic.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace Survival.Obritra
{
  [XmlTypeAttribute("properties")]
  public class QuestProperties {
    
    [XmlAttributeAttribute("icon")]
    public string Icon;

    [XmlAttributeAttribute("description")]
    public string Description;
  }
}
