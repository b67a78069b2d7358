/*
 * Treats offer collections as equal when their Name matches, so sets and Distinct keep one
 * collection per name.
 */
using System.Collections.Generic;

namespace Survival.Interface.Game.Offer
{
    public class IndividualOffersCollectionComparer : IEqualityComparer<IndividualOffersCollection>
    {
        public bool Equals(IndividualOffersCollection x, IndividualOffersCollection y)
        {
            // A null on either side is never equal, even when both are null.
            return x != null && y != null && x.Name == y.Name;
        }

        public int GetHashCode(IndividualOffersCollection coll)
        {
            if (ReferenceEquals(coll, null)) return 0;
            // Null collections and null names hash to 0.
            return ReferenceEquals(coll.Name, null) ? 0 : coll.Name.GetHashCode();
        }
    }
}
