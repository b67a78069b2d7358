/*
 * An equality comparer that treats two ResourceDespawed entries as equal when their id fields
 * match, for use in hash-based collections.
 */
using System.Collections.Generic;
using UnityEngine;

public class DespawnResourcesNameComparer : IEqualityComparer<ResourceDespawed>
{
    public bool Equals(ResourceDespawed x, ResourceDespawed y)
    {
        // A null on either side, even two nulls, counts as unequal, while GetHashCode maps null to
        // 0.
        return x != null && y != null && x.id == y.id;
    }

    public int GetHashCode(ResourceDespawed coll)
    {
        if (coll == null) { return 0; }
        return coll.id.GetHashCode();
    }
}
