/*
 * Empty marker; WorldCellSave saves its active children as animal templates.
 */
using UnityEngine;

namespace BelnoFen.Game.Utility.WorldCell
{
    public class WorldGroupeAnimalObject : MonoBehaviour
    {

    }
}
