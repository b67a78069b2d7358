/*
 * Describes one reward card in XML: an interval length, an optional quantity, the card's start
 * time, the indices of intervals already claimed, and the items, money and pets it grants.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace Survival.Interface.Game.Offer
{
    [XmlType("card")]
    public class Card
    {
        [XmlAttribute("interval")]
        public float IntervalDuration;

        /// <summary>
        /// Because IsNullable is set, a null Quantity is written as a nil element instead of being
        /// dropped.
        /// </summary>
        [XmlElement("quantity", IsNullable = true)]
        public int? Quantity;

        [XmlAttribute("card_start")]
        public DateTime CardStart;

        [XmlArray("claimed_intervals")]
        public List<int> ClaimedIntervals;

        /// <summary>
        /// The reward arrays start empty, so a newly constructed Card never has null reward lists.
        /// </summary>
        [XmlElement("add_item")]
        public ShopTemplateActionsItems[] Items = new ShopTemplateActionsItems[0];

        [XmlElement("add_money")]
        public ShopTemplateActionsMoney[] Money = new ShopTemplateActionsMoney[0];

        [XmlElement("add_pet")]
        public ShopTemplateActionsPet[] Pet = new ShopTemplateActionsPet[0];
    }
}
