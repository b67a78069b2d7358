// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider, MeshCollider (Unity engine), written from the calls src/ makes.
using System;

namespace UnityEngine
{
    public partial class Collider : Component
    {
        internal static readonly LiveSet<Collider> s_All = new LiveSet<Collider>();
        bool m_Enabled = true;

        public Collider() { s_All.Add(this); }
        void Awake() { s_All.Add(this); }
        void OnEnable() { s_All.Add(this); }

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => m_GameObject == null ? null : m_GameObject.GetComponentInParent<Rigidbody>();
        /// <summary>
        /// Unlike Unity, bounds are computed here even when the collider is disabled or its object
        /// inactive; Unity returns an empty box then.
        /// </summary>
        public Bounds bounds => ComputeBounds();

        // A live collider takes part in queries and triggers: enabled, on an active object, not destroyed.
        internal bool IsLive => !m_Destroyed && m_Enabled && m_GameObject != null && !m_GameObject.m_IsAsset && m_GameObject.activeInHierarchy;

        internal virtual Bounds ComputeBounds() => BoxBounds(transform, Vector3.zero, Vector3.one);

        // World AABB of a box given in the local space of t.
        internal static Bounds BoxBounds(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 h = size * 0.5f;
            Vector3 first = t.TransformPoint(center - h);
            var b = new Bounds(first, Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                var corner = new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z);
                b.Encapsulate(t.TransformPoint(center + corner));
            }
            return b;
        }

        internal static Vector3 AbsScale(Transform t)
        {
            Vector3 s = t.lossyScale;
            return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds ComputeBounds() => BoxBounds(transform, center, size);
    }

    public partial class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        internal override Bounds ComputeBounds()
        {
            Vector3 s = AbsScale(transform);
            float r = Math.Abs(radius) * Math.Max(s.x, Math.Max(s.y, s.z));
            return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, 2f * r, 2f * r));
        }
    }

    public partial class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override Bounds ComputeBounds()
        {
            Vector3 s = AbsScale(transform);
            int d = Math.Clamp(direction, 0, 2);
            float across = d == 0 ? Math.Max(s.y, s.z) : d == 1 ? Math.Max(s.x, s.z) : Math.Max(s.x, s.y);
            float r = Math.Abs(radius) * across;
            Vector3 axis = d == 0 ? Vector3.right : d == 1 ? Vector3.up : Vector3.forward;
            float half = Math.Max(0f, height * 0.5f - Math.Abs(radius));
            Vector3 a = transform.TransformPoint(center + axis * half), b = transform.TransformPoint(center - axis * half);
            var bounds = new Bounds(a, Vector3.zero);
            bounds.Encapsulate(b);
            bounds.Expand(2f * r);
            return bounds;
        }
    }

    public partial class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        internal override Bounds ComputeBounds()
        {
            if (sharedMesh != null && sharedMesh.vertexCount > 0)
            {
                Bounds mb = sharedMesh.bounds;
                return BoxBounds(transform, mb.center, mb.size);
            }
            return base.ComputeBounds();
        }
    }
}
