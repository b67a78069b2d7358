using System.Xml.Serialization;

namespace Survival.Interface.Game.Sales
{
    /// <summary>
    /// Category discount sale. (Sample classes for android. Because platform C# 4.0 not support new).
    /// </summary>
    [XmlType("category_discount")]
    public sealed class CategoryDiscountSale : Sale
    {
        /// <summary>
        /// List of categories with sales.
        /// </summary>
        [XmlArray("list")]
        public CategoryDiscountSaleParams[] CategoriesSale;
    }
}
