using System.Xml.Serialization;

namespace Survival.Interface.Game.Sales
{
    /// <summary>
    /// Group good discount sale. (Sample classes for android. Because platform C# 4.0 not support new).
    /// </summary>
    [XmlType("group_discount")]
    public sealed class GroupDiscountGoodSale : Sale
    {
        /// <summary>
        /// Same list element name as the other sale types; the XmlType decides which class is read.
        /// </summary>
        [XmlArray("list")]
        public SoleDiscountGoodSale[] SaleGoods;
    }
}
