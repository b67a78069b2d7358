// Stand-in for UnityEngine.Mesh (Unity engine), written from the calls src/ makes. The arrays are kept and copied in and out.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector2[] m_UV = new Vector2[0];
        Vector2[] m_UV2 = new Vector2[0];
        Color[] m_Colors = new Color[0];
        readonly List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        Bounds m_Bounds;

        public Mesh() { }

        static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

        public Vector3[] vertices { get => Copy(m_Vertices); set => m_Vertices = Copy(value); }
        public Vector3[] normals { get => Copy(m_Normals); set => m_Normals = Copy(value); }
        public Vector2[] uv { get => Copy(m_UV); set => m_UV = Copy(value); }
        public Vector2[] uv2 { get => Copy(m_UV2); set => m_UV2 = Copy(value); }
        public Color[] colors { get => Copy(m_Colors); set => m_Colors = Copy(value); }
        public int vertexCount => m_Vertices.Length;
        public Bounds bounds { get => m_Bounds; set => m_Bounds = value; }

        // All sub-meshes' indices together; setting makes one sub-mesh and recalculates the bounds, as Unity does.
        public int[] triangles
        {
            get
            {
                var all = new List<int>();
                foreach (var s in m_SubMeshes) all.AddRange(s);
                return all.ToArray();
            }
            // Unity rejects an index count that is not a multiple of three, or an index past the
            // vertex array, and logs an error; this setter stores any indices as given.
            set
            {
                m_SubMeshes.Clear();
                m_SubMeshes.Add(Copy(value));
                RecalculateBounds();
            }
        }

        public int subMeshCount
        {
            get => m_SubMeshes.Count;
            set
            {
                int n = Math.Max(0, value);
                while (m_SubMeshes.Count < n) m_SubMeshes.Add(new int[0]);
                if (m_SubMeshes.Count > n) m_SubMeshes.RemoveRange(n, m_SubMeshes.Count - n);
            }
        }

        public int[] GetTriangles(int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Count) { Debug.LogError("Failed getting triangles. Submesh index is out of bounds."); return new int[0]; }
            return Copy(m_SubMeshes[submesh]);
        }
        public void SetTriangles(int[] triangles, int submesh) => SetTriangles(triangles, submesh, true);
        public void SetTriangles(int[] triangles, int submesh, bool calculateBounds)
        {
            if (submesh < 0) { Debug.LogError("Failed setting triangles. Submesh index is out of bounds."); return; }
            // An index past the last sub-mesh grows subMeshCount here; Unity logs the
            // out-of-bounds error instead, so subMeshCount has to be raised first.
            if (submesh >= m_SubMeshes.Count) subMeshCount = submesh + 1;
            m_SubMeshes[submesh] = Copy(triangles);
            if (calculateBounds) RecalculateBounds();
        }
        public void SetTriangles(List<int> triangles, int submesh) => SetTriangles(triangles?.ToArray(), submesh, true);

        public void Clear() => Clear(true);
        /// <summary>
        /// keepVertexLayout is ignored here; in Unity it decides whether the vertex attribute
        /// layout is kept.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_UV = new Vector2[0]; m_UV2 = new Vector2[0]; m_Colors = new Color[0];
            for (int i = 0; i < m_SubMeshes.Count; i++) m_SubMeshes[i] = new int[0];
            m_Bounds = default;
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = default; return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            m_Bounds = b;
        }

        // Per-vertex normals from the area-weighted faces of every sub-mesh.
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            foreach (var tris in m_SubMeshes)
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                    if ((uint)a >= n.Length || (uint)b >= n.Length || (uint)c >= n.Length) continue;
                    Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                    n[a] += f; n[b] += f; n[c] += f;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        internal override Object CloneAsset() => Copy();

        internal Mesh Copy()
        {
            var m = new Mesh
            {
                name = name, m_Vertices = Copy(m_Vertices), m_Normals = Copy(m_Normals), m_UV = Copy(m_UV), m_UV2 = Copy(m_UV2),
                m_Colors = Copy(m_Colors), m_Bounds = m_Bounds
            };
            m.m_SubMeshes.Clear();
            foreach (var s in m_SubMeshes) m.m_SubMeshes.Add(Copy(s));
            return m;
        }
    }
}
