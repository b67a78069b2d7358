using System.Xml.Serialization;

namespace Survival.Interface.Game.Sales
{
    /// <summary>
    /// Group bonus good sale. (Sample classes for android. Because platform C# 4.0 not support new).
    /// </summary>
    [XmlType("group_bonus")]
    public sealed class GroupBonusGoodSale : Sale
    {
        /// <summary>
        /// Each sale subtype keeps its own element type under the same list name; the XmlType names
        /// tell them apart.
        /// </summary>
        [XmlArray("list")]
        public SoleBonusGoodSale[] SaleGoods;
    }
}
