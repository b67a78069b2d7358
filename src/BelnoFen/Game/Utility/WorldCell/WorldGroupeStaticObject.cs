/*
 * Empty marker; WorldCellSave saves its active children as static templates.
 */
using UnityEngine;

namespace BelnoFen.Game.Utility.WorldCell
{
    public class WorldGroupeStaticObject : MonoBehaviour
    {
    }
}
