// Stand-in for UnityEngine.Physics, Ray, RaycastHit, QueryTriggerInteraction (Unity engine), written from the calls src/ makes.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public partial struct Ray
    {
        Vector3 m_Origin;
        Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get => m_Origin; set => m_Origin = value; }
        public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
        public Vector3 GetPoint(float distance) => m_Origin + m_Direction * distance;
        public override string ToString() => "Origin: " + m_Origin + ", Dir: " + m_Direction;
    }

    public partial struct RaycastHit
    {
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal float m_Distance;
        internal Vector2 m_UV;
        internal Collider m_Collider;

        public Vector3 point { get => m_Point; set => m_Point = value; }
        public Vector3 normal { get => m_Normal; set => m_Normal = value; }
        public float distance { get => m_Distance; set => m_Distance = value; }
        public Collider collider => m_Collider;
        public Transform transform => m_Collider == null ? null : (m_Collider.attachedRigidbody is Rigidbody rb ? rb.transform : m_Collider.transform);
        public Rigidbody rigidbody => m_Collider == null ? null : m_Collider.attachedRigidbody;
        public Vector2 textureCoord => m_UV;
    }

    public static partial class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        static Physics() { WorldLoop.Ensure(); }

        static Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);
        public static Vector3 gravity { get => s_Gravity; set => s_Gravity = value; }
        public static bool queriesHitTriggers { get; set; } = true;

        static readonly uint[] s_LayerIgnore = new uint[32];
        static readonly HashSet<(Collider, Collider)> s_IgnoredPairs = new HashSet<(Collider, Collider)>(PairComparer.Instance);
        static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>(PairComparer.Instance);
        static readonly List<(Collider, Collider)> s_TouchingOrder = new List<(Collider, Collider)>();

        internal static void ResetState()
        {
            s_Gravity = new Vector3(0f, -9.81f, 0f);
            queriesHitTriggers = true;
            Array.Clear(s_LayerIgnore, 0, 32);
            s_IgnoredPairs.Clear();
            s_Touching.Clear();
            s_TouchingOrder.Clear();
        }

        sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public static readonly PairComparer Instance = new PairComparer();
            public bool Equals((Collider, Collider) x, (Collider, Collider) y)
                => (ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2)) || (ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1));
            public int GetHashCode((Collider, Collider) p) => RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
        }

        // ---- collision settings ----

        public static void IgnoreCollision(Collider collider1, Collider collider2) => IgnoreCollision(collider1, collider2, true);
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
            if (collider1 == null || collider2 == null) return;
            if (ignore) s_IgnoredPairs.Add((collider1, collider2)); else s_IgnoredPairs.Remove((collider1, collider2));
        }

        public static void IgnoreLayerCollision(int layer1, int layer2) => IgnoreLayerCollision(layer1, layer2, true);
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if ((uint)layer1 > 31 || (uint)layer2 > 31) { Debug.LogError("layer numbers must be between 0 and 31"); return; }
            if (ignore) { s_LayerIgnore[layer1] |= 1u << layer2; s_LayerIgnore[layer2] |= 1u << layer1; }
            else { s_LayerIgnore[layer1] &= ~(1u << layer2); s_LayerIgnore[layer2] &= ~(1u << layer1); }
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
            => (uint)layer1 <= 31 && (uint)layer2 <= 31 && (s_LayerIgnore[layer1] & (1u << layer2)) != 0;

        internal static bool Ignored(Collider a, Collider b)
            => GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || s_IgnoredPairs.Contains((a, b));

        // ---- queries ----

        internal static List<Collider> LiveColliders() => Collider.s_All.Snapshot(new List<Collider>(), c => c.IsLive);

        static bool Accepts(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            int layer = c.gameObject.layer;
            if (layer < 0 || layer > 31 || (layerMask & (1 << layer)) == 0) return false;
            if (c.isTrigger && !(q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers))) return false;
            return true;
        }

        // Casts a ray (radius 0) or a sphere against the world bounds of the live colliders; hits sorted nearest first.
        // A collider the ray starts inside (or the sphere starts overlapping) is not hit.
        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f || float.IsNaN(maxDistance) || maxDistance < 0f) return hits;
            Vector3 dir = direction.normalized;
            radius = Math.Max(radius, 0f);
            foreach (var c in LiveColliders())
            {
                if (!Accepts(c, layerMask, q)) continue;
                Bounds b = c.bounds;
                if (b.SqrDistance(origin) <= radius * radius) continue;
                Bounds e = b;
                if (radius > 0f) e.Expand(2f * radius);
                if (!e.IntersectRayAt(origin, dir, out float t) || t > maxDistance) continue;
                Vector3 at = origin + dir * t;
                Vector3 point = radius > 0f ? b.ClosestPoint(at) : at;
                var hit = new RaycastHit { m_Point = point, m_Normal = FaceNormal(e, at), m_Distance = t, m_Collider = c };
                // textureCoord here is the hit point's fraction of the way across the bounds in x
                // and in z. For example, a point at x = 2.5 in bounds spanning x 2 to 4 gives u =
                // 0.25. Unity reads it from the mesh UVs at the hit triangle.
                if (c is MeshCollider)
                {
                    Vector3 size = b.size, min = b.min;
                    hit.m_UV = new Vector2(size.x > 0f ? (point.x - min.x) / size.x : 0f, size.z > 0f ? (point.z - min.z) / size.z : 0f);
                }
                hits.Add(hit);
            }
            // Unity leaves the order of RaycastAll and SphereCastAll results undefined; here every
            // result list is sorted by distance.
            hits.Sort((x, y) => x.m_Distance.CompareTo(y.m_Distance));
            return hits;
        }

        /// <summary>
        /// The normal is the outward normal of the face of the bounds nearest the hit, not Unity's
        /// normal of the shape's surface. On a tie the first face found wins, checking x before y
        /// before z and the min face before the max face.
        /// </summary>
        static Vector3 FaceNormal(Bounds b, Vector3 p)
        {
            Vector3 min = b.min, max = b.max;
            float best = float.PositiveInfinity;
            Vector3 n = Vector3.up;
            for (int i = 0; i < 3; i++)
            {
                float dl = Math.Abs(p[i] - min[i]), dh = Math.Abs(p[i] - max[i]);
                if (dl < best) { best = dl; n = Vector3.zero; n[i] = -1f; }
                if (dh < best) { best = dh; n = Vector3.zero; n[i] = 1f; }
            }
            return n;
        }

        static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => First(Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => First(Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction).ToArray();

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => First(Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        public static bool SphereCast(Ray ray, float radius, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => First(Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction).ToArray();

        /// <summary>
        /// Only each collider's world AABB is tested, so a point near a corner of a
        /// SphereCollider's box counts as overlapping it, where Unity tests the real shape.
        /// </summary>
        static List<Collider> Overlap(Func<Bounds, bool> touches, int layerMask, QueryTriggerInteraction q)
        {
            var result = new List<Collider>();
            foreach (var c in LiveColliders())
                if (Accepts(c, layerMask, q) && touches(c.bounds)) result.Add(c);
            return result;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(b => b.SqrDistance(position) <= radius * radius, layerMask, queryTriggerInteraction).ToArray();
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(b => b.SqrDistance(position) <= radius * radius, layerMask, queryTriggerInteraction).Count > 0;

        // The oriented box is taken as its world AABB.
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Quaternion r = orientation.x == 0f && orientation.y == 0f && orientation.z == 0f && orientation.w == 0f ? Quaternion.identity : orientation;
            Vector3 ax = r * new Vector3(halfExtents.x, 0f, 0f), ay = r * new Vector3(0f, halfExtents.y, 0f), az = r * new Vector3(0f, 0f, halfExtents.z);
            var ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            var box = new Bounds(center, ext * 2f);
            return Overlap(b => b.Intersects(box), layerMask, queryTriggerInteraction).ToArray();
        }

        public static int OverlapCapsuleNonAlloc(Vector3 point0, Vector3 point1, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            if (results == null) return 0;
            var found = Overlap(b => SegmentSqrDistance(b, point0, point1) <= radius * radius, layerMask, queryTriggerInteraction);
            int n = Math.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = found[i];
            return n;
        }

        // Squared distance from a segment to a box (convex in t, so a ternary search finds the minimum).
        static float SegmentSqrDistance(Bounds b, Vector3 p0, Vector3 p1)
        {
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 40; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (b.SqrDistance(Vector3.LerpUnclamped(p0, p1, m1)) <= b.SqrDistance(Vector3.LerpUnclamped(p0, p1, m2))) hi = m2; else lo = m1;
            }
            return b.SqrDistance(Vector3.LerpUnclamped(p0, p1, (lo + hi) * 0.5f));
        }

        // ---- ground for movers (CharacterController.Move, Rigidbody) ----

        // Highest top of a solid live collider under the footprint of 'moved' whose top is at most maxTop,
        // skipping the mover's own hierarchy and ignored pairs; 0 (the ground plane) when there is none.
        internal static float GroundBelow(Bounds moved, float maxTop, Transform root, Collider self, List<Collider> own)
        {
            float best = float.NegativeInfinity;
            Vector3 min = moved.min, max = moved.max;
            foreach (var c in LiveColliders())
            {
                if (c.isTrigger || ReferenceEquals(c, self)) continue;
                if (root != null && c.transform.IsChildOf(root)) continue;
                if (self != null && Ignored(self, c)) continue;
                bool skip = false;
                if (own != null) foreach (var o in own) if (ReferenceEquals(o, c) || Ignored(o, c)) { skip = true; break; }
                if (skip) continue;
                Bounds b = c.bounds;
                Vector3 bmin = b.min, bmax = b.max;
                if (bmax.x < min.x || bmin.x > max.x || bmax.z < min.z || bmin.z > max.z) continue;
                if (bmax.y <= maxTop && bmax.y > best) best = bmax.y;
            }
            // Unity has no built-in ground plane: with no collider below, its movers keep falling,
            // while these stop at y = 0.
            return float.IsNegativeInfinity(best) ? 0f : best;
        }

        // ---- the physics step (after the components' FixedUpdate) ----

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (var rb in Rigidbody.s_All.Snapshot(new List<Rigidbody>(), r => r.IsLive)) rb.Step(dt);
            UpdateTriggers();
        }

        static bool IsMover(Collider c) => c is CharacterController || c.attachedRigidbody != null || c.gameObject.GetComponent<CharacterController>() != null;

        static void UpdateTriggers()
        {
            var live = LiveColliders();
            var now = new HashSet<(Collider, Collider)>(PairComparer.Instance);
            var nowOrder = new List<(Collider, Collider)>();
            var bounds = new Dictionary<Collider, Bounds>(ReferenceEqualityComparer.Instance);
            foreach (var c in live) bounds[c] = c.bounds;
            foreach (var d in live)
            {
                if (!IsMover(d)) continue;
                Rigidbody drb = d.attachedRigidbody;
                Bounds bd = bounds[d];
                foreach (var c in live)
                {
                    // Pairs where neither collider is a trigger are dropped, so this pass sends no
                    // OnCollisionEnter, Stay or Exit message, though Unity sends those for solid
                    // contacts involving a Rigidbody.
                    if (ReferenceEquals(c, d) || !(d.isTrigger || c.isTrigger)) continue;
                    if (drb != null && ReferenceEquals(drb, c.attachedRigidbody)) continue;
                    if (Ignored(d, c) || !bd.Intersects(bounds[c])) continue;
                    if (now.Add((d, c))) nowOrder.Add((d, c));
                }
            }
            var exits = new List<(Collider, Collider)>();
            foreach (var p in s_TouchingOrder)
                if (!now.Contains(p) && p.Item1.IsLive && p.Item2.IsLive) exits.Add(p);
            var enters = new List<(Collider, Collider)>();
            var stays = new List<(Collider, Collider)>();
            foreach (var p in nowOrder) (s_Touching.Contains(p) ? stays : enters).Add(p);
            s_Touching.Clear();
            s_TouchingOrder.Clear();
            foreach (var p in nowOrder) { s_Touching.Add(p); s_TouchingOrder.Add(p); }
            foreach (var p in exits) SendTrigger("OnTriggerExit", p);
            foreach (var p in enters) SendTrigger("OnTriggerEnter", p);
            foreach (var p in stays) SendTrigger("OnTriggerStay", p);
        }

        static void SendTrigger(string message, (Collider a, Collider b) p)
        {
            SendTo(message, p.a, p.b);
            SendTo(message, p.b, p.a);
        }

        // The message goes to the collider's object and, when different, to its Rigidbody's object.
        static void SendTo(string message, Collider self, Collider other)
        {
            if (self.m_Destroyed || other.m_Destroyed) return;
            GameObject go = self.gameObject;
            go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go && !self.m_Destroyed && !other.m_Destroyed)
                rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }
    }
}
