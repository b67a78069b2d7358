using System.Xml.Serialization;

namespace Survival.Interface.Game.Sales
{
    /// <summary>
    /// Base category sale params. (Sample classes for android. Because platform C# 4.0 not support new).
    /// </summary>
    public class CategorySaleParams
    {
        /// <summary>
        /// For what category apply sale.
        /// </summary>
        [XmlAttribute("category")]
        public ShopCategory SaleCategory;
    }
}
