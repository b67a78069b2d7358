// Stand-in for UnityEngine.AI.NavMesh, NavMeshHit, NavMeshPath, NavMeshPathStatus (Unity engine), written from the calls src/ makes. No mesh is baked: the whole world is walkable, paths are straight lines.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public partial struct NavMeshHit
    {
        internal Vector3 m_Position, m_Normal;
        internal float m_Distance;
        internal int m_Mask;
        internal bool m_Hit;

        public Vector3 position { get => m_Position; set => m_Position = value; }
        public Vector3 normal { get => m_Normal; set => m_Normal = value; }
        public float distance { get => m_Distance; set => m_Distance = value; }
        public int mask { get => m_Mask; set => m_Mask = value; }
        public bool hit { get => m_Hit; set => m_Hit = value; }
    }

    public sealed partial class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];

        public NavMeshPath() { }

        public Vector3[] corners => (Vector3[])m_Corners.Clone();
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        public int GetCornersNonAlloc(Vector3[] results)
        {
            if (results == null) return 0;
            int n = Math.Min(results.Length, m_Corners.Length);
            Array.Copy(m_Corners, results, n);
            return n;
        }
        public void ClearCorners() { m_Corners = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }

        internal void SetStraight(Vector3 from, Vector3 to)
        {
            m_Corners = new[] { from, to };
            status = NavMeshPathStatus.PathComplete;
        }
    }

    public static partial class NavMesh
    {
        public const int AllAreas = -1;

        // Unity's built-in areas; the project's own area names are not in the checkout (unknown names give -1, as in Unity).
        static readonly Dictionary<string, int> s_Areas = new Dictionary<string, int> { { "Walkable", 0 }, { "Not Walkable", 1 }, { "Jump", 2 } };

        public static int GetAreaFromName(string areaName) => areaName != null && s_Areas.TryGetValue(areaName, out int a) ? a : -1;

        // Every point is on the walkable world, so the nearest point is the position itself (when the mask allows any area).
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default;
            if (areaMask == 0 || maxDistance < 0f) { hit.m_Position = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity); hit.m_Distance = float.PositiveInfinity; return false; }
            hit.m_Position = sourcePosition;
            hit.m_Normal = Vector3.up;
            hit.m_Distance = 0f;
            hit.m_Mask = LowestArea(areaMask);
            hit.m_Hit = true;
            return true;
        }

        static int LowestArea(int mask)
        {
            for (int i = 0; i < 32; i++) if ((mask & (1 << i)) != 0) return 1 << i;
            return 0;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            if (path == null) throw new ArgumentNullException(nameof(path));
            if (areaMask == 0) { path.ClearCorners(); return false; }
            path.SetStraight(sourcePosition, targetPosition);
            return true;
        }
    }
}
