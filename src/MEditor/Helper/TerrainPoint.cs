/*
 * Plain holder pairing a position with a normal vector, both set by the constructor.
 */
using UnityEngine;

namespace MEditor.Helper
{
    public class TerrainPoint
    {
        public Vector3 point;
        public Vector3 normal;

        public TerrainPoint(Vector3 point, Vector3 normal)
        {
            this.point = point;
            this.normal = normal;
        }
    }
}
