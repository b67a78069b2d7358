/*
 * Empty component with no fields or methods of its own.
 */
using UnityEngine;

namespace BelnoFen.Game.Utility.WorldCell
{
    public class WorldToCellGroupe : MonoBehaviour
    {
    }
}
