/*
 * Orders actions so that unchecked ones come before checked ones. Ties return 0, and List.Sort is
 * unstable, so actions with equal Check may change order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Obritra
{
    public class ActionSorter : IComparer<Action>
    {
        public int Compare(Action x, Action y)
        {
            if (x.Check && !y.Check)
            {
                return 1;
            }

            if (!x.Check && y.Check)
            {
                return -1;
            }

            return 0;
        }
    }
}
