/*
 * XML entry that replaces the price of the named shop item with ShopNewCost.
 */
namespace Survival.Interface.Game.Sales
{
    using System.Xml.Serialization;

    [XmlType("discount_sdg")]
    public sealed class SoleDiscountGoodSale : SoleGoodSale
    {
        [XmlAttribute("new_cost")]
        public float ShopNewCost;
    }
}
