/*
 * XML-mapped named group of auto offers, with its minimum and maximum down time and the time of
 * its next start.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Survival.Interface.Game.Offer
{
    [XmlTypeAttribute("auto_offer_list")]
    public class IndividualOffersCollection
    {
        [XmlElementAttribute("Offer")]
        public List<AutoOffer> IndividualAutoOffers;
        [XmlAttributeAttribute("Down_time_max")]
        public float DownTimeMax;
        [XmlAttributeAttribute("Down_time_min")]
        public float DownTimeMin;
        [XmlAttributeAttribute("Name")]
        public string Name;
        [XmlAttributeAttribute("next_start")]
        public DateTime NextStart = DateTime.MinValue;
    }
}
