using System.Xml.Serialization;

namespace Survival.Interface.Game.Sales
{
    /// <summary>
    /// Category bonus sale params. (Sample classes for android. Because platform C# 4.0 not support new).
    /// </summary>
    [XmlType("bonus")]
    public sealed class CategoryBonusSaleParams : CategorySaleParams
    {
        /// <summary>
        /// Sale for quantity currency in shop slot.
        /// </summary>
        [XmlAttribute("quantity")]
        public float SaleQuantityCoef;
    }
}
