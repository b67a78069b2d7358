using UnityEngine;

namespace DigitalOpus.MB.Core
{
    /// <summary>
    /// Marked serializable so Unity stores these public fields with their owner. The initializers
    /// give the values for a newly created instance.
    /// </summary>
    [System.Serializable]
    public class GrouperData
    {
        public bool clusterOnLMIndex = false;
        public bool clusterByLODLevel = false;
        public Vector3 origin;

        //Cell units when used as spatial index
        //Angular cell size in degrees
        public Vector3 cellSize;
        /// <summary>
        /// Used when grouping by angular slices around pieAxis. The default is 4 segments.
        /// </summary>
        public int pieNumSegments = 4;

        //arc axis
        public Vector3 pieAxis = Vector3.up;

        //how high the cell is in units
        public int height = 1;

        //Max dist between
        public float maxDistBetweenClusters = 1f;
    }
}
