/*
 * Base entry of group sales, matched to a shop item by its name.
 */
namespace Survival.Interface.Game.Sales
{
    using System.Xml.Serialization;

    public class SoleGoodSale
    {
        [XmlAttribute("shop_name")]
        public string ShopName;
    }

}
