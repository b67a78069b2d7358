// Stand-in for UnityEngine.AI.NavMeshAgent, NavMeshObstacle, ObstacleAvoidanceType, NavMeshObstacleShape (Unity engine), written from the calls src/ makes. The agent walks straight lines between path corners.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2, GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4 }
    public enum NavMeshObstacleShape { Capsule = 0, Box = 1 }

    public partial class NavMeshAgent : Behaviour
    {
        internal static readonly LiveSet<NavMeshAgent> s_All = new LiveSet<NavMeshAgent>();

        [NonSerialized] Vector3[] m_Corners = new Vector3[0];
        [NonSerialized] int m_Next;
        [NonSerialized] bool m_HasPath, m_Stopped;
        [NonSerialized] Vector3 m_Velocity, m_Destination, m_NextPosition;
        [NonSerialized] NavMeshPathStatus m_Status = NavMeshPathStatus.PathInvalid;

        public NavMeshAgent() { s_All.Add(this); }
        void Awake() { s_All.Add(this); m_NextPosition = m_Destination = transform.position; }
        void OnEnable() { s_All.Add(this); m_NextPosition = transform.position; }
        void OnDisable() { ClearPath(); }

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public int areaMask { get; set; } = NavMesh.AllAreas;

        // The whole world is walkable, so an active and enabled agent is always on it.
        public bool isOnNavMesh => WorldLoop.Live(this);
        public bool hasPath => m_HasPath;
        public bool isStopped { get => m_Stopped; set { m_Stopped = value; if (value) m_Velocity = Vector3.zero; } }
        /// <summary>
        /// A velocity set here does not move the agent, and the next tick overwrites it; in Unity,
        /// setting it steers the agent.
        /// </summary>
        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        public Vector3 destination { get => m_Destination; set => SetDestination(value); }
        public Vector3 nextPosition
        {
            get => updatePosition ? transform.position : m_NextPosition;
            set { m_NextPosition = value; if (updatePosition) transform.position = value; }
        }

        Vector3 Position => updatePosition ? transform.position : m_NextPosition;

        public float remainingDistance
        {
            get
            {
                if (!m_HasPath) return 0f;
                float d = 0f;
                Vector3 p = Position;
                for (int i = m_Next; i < m_Corners.Length; i++) { d += Vector3.Distance(p, m_Corners[i]); p = m_Corners[i]; }
                return d;
            }
        }

        bool Check(string what)
        {
            if (isOnNavMesh) return true;
            Debug.LogError("\"" + what + "\" can only be called on an active agent that has been placed on a NavMesh.");
            return false;
        }

        void Follow(Vector3[] corners, Vector3 destination)
        {
            m_Corners = corners;
            m_Next = corners.Length > 1 ? 1 : 0;
            m_HasPath = corners.Length > 0;
            m_Destination = destination;
            m_Status = m_HasPath ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid;
        }

        void ClearPath()
        {
            m_Corners = new Vector3[0];
            m_Next = 0;
            m_HasPath = false;
            m_Velocity = Vector3.zero;
        }

        public bool SetDestination(Vector3 target)
        {
            if (!Check("SetDestination")) return false;
            // The path is a straight two-corner line that is ready at once, so hasPath is true on
            // return; Unity computes the path over later frames and reports pathPending until
            // then.
            Follow(new[] { Position, target }, target);
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            if (path == null) throw new ArgumentNullException(nameof(path));
            if (!Check("CalculatePath")) return false;
            return NavMesh.CalculatePath(Position, targetPosition, areaMask, path);
        }

        public bool SetPath(NavMeshPath path)
        {
            if (path == null) throw new ArgumentNullException(nameof(path));
            if (!Check("SetPath")) return false;
            if (path.status == NavMeshPathStatus.PathInvalid || path.m_Corners.Length == 0) return false;
            var corners = (Vector3[])path.m_Corners.Clone();
            Follow(corners, corners[corners.Length - 1]);
            return true;
        }

        public NavMeshPath path
        {
            get
            {
                var p = new NavMeshPath();
                if (m_HasPath)
                {
                    var l = new List<Vector3> { Position };
                    for (int i = m_Next; i < m_Corners.Length; i++) l.Add(m_Corners[i]);
                    p.m_Corners = l.ToArray();
                    p.status = m_Status;
                }
                return p;
            }
            set => SetPath(value);
        }

        public void ResetPath() { if (Check("ResetPath")) ClearPath(); }
        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }

        public bool Warp(Vector3 newPosition)
        {
            if (!WorldLoop.Live(this)) { Debug.LogWarning("Failed to warp: the agent is not active and enabled."); return false; }
            ClearPath();
            m_NextPosition = newPosition;
            transform.position = newPosition;
            return true;
        }

        // ---- movement, after the components' Update ----

        internal static void TickAll()
        {
            float dt = Time.deltaTime;
            foreach (var a in s_All.Snapshot(new List<NavMeshAgent>(), WorldLoop.Live)) a.Tick(dt);
        }

        void Tick(float dt)
        {
            if (!m_HasPath || m_Stopped || dt <= 0f) { if (m_Stopped || !m_HasPath) m_Velocity = Vector3.zero; return; }
            Vector3 start = Position, pos = start;
            float remaining = remainingDistance;
            if (stoppingDistance > 0f && remaining <= stoppingDistance) { m_Velocity = Vector3.zero; return; }
            // The agent reaches full speed in its first frame and stops dead; acceleration is
            // ignored and no other agents or obstacles are avoided, unlike Unity.
            float budget = speed * dt;
            if (stoppingDistance > 0f) budget = Math.Min(budget, remaining - stoppingDistance + 1e-3f);
            while (budget > 0f && m_Next < m_Corners.Length)
            {
                Vector3 target = m_Corners[m_Next];
                float d = Vector3.Distance(pos, target);
                if (d <= budget) { pos = target; budget -= d; m_Next++; }
                else { pos += (target - pos) * (budget / d); budget = 0f; }
            }
            Vector3 moved = pos - start;
            m_Velocity = moved / dt;
            m_NextPosition = pos;
            if (updatePosition) transform.position = pos;
            var flat = new Vector3(moved.x, 0f, moved.z);
            if (updateRotation && flat.sqrMagnitude > 1e-10f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
            if (m_Next >= m_Corners.Length) ClearPath();
        }
    }

    public partial class NavMeshObstacle : Behaviour
    {
        /// <summary>
        /// These values are plain data here: agents never steer or path around an obstacle, as they
        /// do in Unity.
        /// </summary>
        public NavMeshObstacleShape shape { get; set; } = NavMeshObstacleShape.Box;
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 1f;
        public Vector3 velocity { get; set; }
    }
}
