/*
 * XML-mapped "rect" element with four float attributes: ax, ay, bx and by. It has no logic.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace Survival.Obritra
{
  [XmlTypeAttribute("rect")]
  public sealed class RectCoords  {
    
    [XmlAttributeAttribute("ax")]
    public float AX;
    
    [XmlAttributeAttribute("ay")]
    public float AY;
    
    [XmlAttributeAttribute("bx")]
    public float BX;
    
    [XmlAttributeAttribute("by")]
    public float BY;
  }
}
