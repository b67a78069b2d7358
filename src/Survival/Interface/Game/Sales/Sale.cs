using System;
using System.Xml.Serialization;

namespace Survival.Interface.Game.Sales
{
    /// <summary>
    /// Base sale. (Sample classes for android. Because platform C# 4.0 not support new).
    /// </summary>
    [XmlInclude(typeof(CategoryBonusSale))]
    [XmlInclude(typeof(CategoryDiscountSale))]
    [XmlInclude(typeof(GroupBonusGoodSale))]
    [XmlInclude(typeof(GroupDiscountGoodSale))]
    [XmlType("action")]
    public class Sale
    {
        /// <summary>
        /// XmlInclude above lets a field of type Sale serialize and deserialize each listed
        /// subtype; a new subtype must be added there.
        /// </summary>
        [XmlAttribute("start_time")]
        public DateTime StartTime;
        [XmlAttribute("duration")]
        public float Duration;
        [XmlAttribute("name")]
        public string Name;
        /// <summary>
        /// Relative weight, so it is meaningful only against the weights of other sales.
        /// </summary>
        [XmlAttribute("weight")]
        public float Weight; //Chance of appearance.
        [XmlAttribute("active_now")]
        public bool ActiveNow;
    }
}
