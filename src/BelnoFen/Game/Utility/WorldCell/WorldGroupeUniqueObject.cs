/*
 * Empty marker; WorldCellSave saves active children having UniqueObject as unique templates.
 */
using UnityEngine;

namespace BelnoFen.Game.Utility.WorldCell
{
    public class WorldGroupeUniqueObject : MonoBehaviour
    {
    }
}
