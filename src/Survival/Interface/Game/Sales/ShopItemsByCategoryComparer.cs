/*
 * Compares category sale parameters by their category alone, so two entries for the same category
 * count as equal whatever their coefficients are.
 */
namespace Survival.Interface.Game.Sales
{
    using System.Collections.Generic;

    public class ShopItemsByCategoryComparer : IEqualityComparer<CategorySaleParams>
    {
        public bool Equals(CategorySaleParams x, CategorySaleParams y) => 
            (x.SaleCategory == y.SaleCategory);

        public int GetHashCode(CategorySaleParams saleParams)
        {
            int hashCode;
            // A null entry hashes to 0. Equals reads both categories, so it expects non-null
            // arguments.
            if (saleParams == null)
            {
                hashCode = 0;
            }
            else
            {
                ShopCategory saleCategory = saleParams.SaleCategory;
                hashCode = saleCategory.GetHashCode();
            }
            return hashCode;
        }
    }
}
