using System.Xml.Serialization;

namespace Survival.Interface.Game.Sales
{
    /// <summary>
    /// Category discount sale params. (Sample classes for android. Because platform C# 4.0 not support new).
    /// </summary>
    [XmlType("discount")]
    public sealed class CategoryDiscountSaleParams : CategorySaleParams
    {
        /// <summary>
        /// Sale for cost currency in shop slot.
        /// </summary>
        [XmlAttribute("cost")]
        public float SaleCostCoef;
    }
}
