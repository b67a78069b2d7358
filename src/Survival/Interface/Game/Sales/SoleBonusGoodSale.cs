/*
 * XML entry that grants AddItemsAmount extra units to the shop item named in ShopName.
 */
namespace Survival.Interface.Game.Sales
{
    using System.Xml.Serialization;

    [XmlType("bonus_sbg")]
    public sealed class SoleBonusGoodSale : SoleGoodSale
    {
        [XmlAttribute("amount")]
        public int AddItemsAmount;
    }
}
