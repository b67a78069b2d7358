/*
 * Base for each entry in the player's action log. Every event carries where and when it happened,
 * and subtypes add what, where-from and where-with details.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace Survival.Obritra
{
    /// <summary>
    /// Listing every subtype here lets the log's List&lt;AtomicAction&gt; round-trip through XML
    /// using xsi:type.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(AtomicDestruction))]
    [XmlInclude(typeof(AtomicUse))]
    [XmlInclude(typeof(AtomicGet))]
    [XmlInclude(typeof(AtomicAccustom))]
    [XmlInclude(typeof(AtomicCallPet))]
    [XmlInclude(typeof(AtomicResurrect))]
    [XmlInclude(typeof(AtomicDrop))]
    [XmlInclude(typeof(AtomicImplement))]
    [XmlInclude(typeof(AtomicSpend))]
    [XmlInclude(typeof(AtomicTime))]
    [XmlInclude(typeof(AtomicEnter))]
    [XmlInclude(typeof(AtomicExit))]
    [XmlInclude(typeof(AtomicDeath))]
    [XmlInclude(typeof(AtomicButton))]
    public abstract class AtomicAction
    {
        [XmlElement("position")] public Coordinate Position;
        [XmlAttribute("time")] public DateTime Time;
    }
}
