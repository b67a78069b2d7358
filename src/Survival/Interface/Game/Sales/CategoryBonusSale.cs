using System.Xml.Serialization;

namespace Survival.Interface.Game.Sales
{
    /// <summary>
    /// Category bonus sale. (Sample classes for android. Because platform C# 4.0 not support new).
    /// </summary>
    [XmlType("category_bonus")]
    public sealed class CategoryBonusSale : Sale
    {
        /// <summary>
        /// List of categories with sales.
        /// </summary>
        [XmlArray("list")]
        public CategoryBonusSaleParams[] CategoriesSale;
    }
}
