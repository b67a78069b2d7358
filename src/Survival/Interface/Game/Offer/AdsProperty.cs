/*
 * Holds the ad timing settings and counters read from and written to an ads_property XML element.
 * Each field maps to one attribute, so changing an attribute string stops existing data from
 * matching.
 */
using System.Xml.Serialization;
using System;
using UnityEngine;
using Survival;

namespace Survival.Interface.Game.Offer
{
    [XmlType("ads_property")]
    public class AdsProperty
    {
        [XmlAttribute("period")] public float Period = 0f;
        [XmlAttribute("delay")] public float Delay = 0f;
        [XmlAttribute("delay_max")] public float DelayMax = 0f;
        /// <summary>
        /// Count has no initializer. When the attribute is absent it stays 0, and ResetTime stays
        /// at DateTime's default value.
        /// </summary>
        [XmlAttribute("count")] public float Count;
        [XmlAttribute("current_count")] public float CurrentCount = 0f;
        [XmlAttribute("next_reset")] public DateTime ResetTime;
        [XmlAttribute("set_time")] public DateTime SetTime = DateTime.MinValue;
        [XmlAttribute("delay_stop")] public DateTime DelayStop = DateTime.MinValue;
        [XmlAttribute("view_offer")] public bool ViewOffer = true;
    }
}
