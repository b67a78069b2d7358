/*
 * Maps a chains XML element to a chain name, a minimum and maximum time, and the chain's current
 * timestamp.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using Survival;

namespace Survival.Interface.Game.Offer
{
    [XmlType("chains")]
    public class ChainParams
    {
        [XmlAttribute("chain")] public string ChainName;
        [XmlAttribute("time_min")] public float TimeMin;
        [XmlAttribute("time_max")] public float TimeMax;
        [XmlAttribute("current_chain_time")] public DateTime CurrentChainTime;
    }
}
