// Stand-in for UnityEngine.Rigidbody, ForceMode, RigidbodyConstraints, RigidbodyInterpolation (Unity engine), written from the calls src/ makes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }

    public partial class Rigidbody : Component
    {
        internal static readonly LiveSet<Rigidbody> s_All = new LiveSet<Rigidbody>();

        [NonSerialized] Vector3 m_Velocity, m_AngularVelocity, m_Acceleration, m_AngularAcceleration;
        [NonSerialized] bool m_Sleeping, m_HasMovePosition, m_HasMoveRotation;
        [NonSerialized] Vector3 m_MovePosition;
        [NonSerialized] Quaternion m_MoveRotation;
        float m_Mass = 1f;

        public Rigidbody() { s_All.Add(this); }
        void Awake() { s_All.Add(this); }
        void OnEnable() { s_All.Add(this); }

        internal bool IsLive => !m_Destroyed && m_GameObject != null && !m_GameObject.m_IsAsset && m_GameObject.activeInHierarchy;

        public Vector3 velocity { get => m_Velocity; set { m_Velocity = value; m_Sleeping = false; } }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;

        /// <summary>
        /// These read and write the transform directly, whereas in Unity they are the physics
        /// body's pose, which the transform follows only at the physics step.
        /// </summary>
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            m_Sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: m_Acceleration += force / m_Mass; break;
                case ForceMode.Acceleration: m_Acceleration += force; break;
                // Impulse and VelocityChange change velocity at once, so a read of velocity right
                // after includes them, whereas Unity applies them at the next physics step.
                case ForceMode.Impulse: m_Velocity += force / m_Mass; break;
                case ForceMode.VelocityChange: m_Velocity += force; break;
            }
        }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            m_Sleeping = false;
            switch (mode)
            {
                // Torque is divided by mass here, whereas Unity divides it by the inertia tensor.
                case ForceMode.Force: m_AngularAcceleration += torque / m_Mass; break;
                case ForceMode.Acceleration: m_AngularAcceleration += torque; break;
                case ForceMode.Impulse: m_AngularVelocity += torque / m_Mass; break;
                case ForceMode.VelocityChange: m_AngularVelocity += torque; break;
            }
        }

        // Applied at the next physics step, as Unity does.
        public void MoveRotation(Quaternion rot) { m_MoveRotation = rot; m_HasMoveRotation = true; }

        /// <summary>
        /// Empty here, whereas Unity recomputes the tensor from the colliders.
        /// </summary>
        public void ResetInertiaTensor() { }
        public void Sleep() { m_Sleeping = true; m_Velocity = Vector3.zero; m_AngularVelocity = Vector3.zero; }

        // Own solid colliders: live, non-trigger colliders in this body's hierarchy that report this body.
        List<Collider> OwnColliders()
        {
            var l = new List<Collider>();
            foreach (var c in GetComponentsInChildren<Collider>())
                if (c.IsLive && !c.isTrigger && ReferenceEquals(c.attachedRigidbody, this)) l.Add(c);
            return l;
        }

        internal void Step(float dt)
        {
            Transform t = transform;
            if (m_HasMovePosition) { t.position = m_MovePosition; m_HasMovePosition = false; }
            if (m_HasMoveRotation) { t.rotation = m_MoveRotation; m_HasMoveRotation = false; }
            if (isKinematic || m_Sleeping || dt <= 0f)
            {
                m_Acceleration = m_AngularAcceleration = Vector3.zero;
                return;
            }
            var own = detectCollisions ? OwnColliders() : null;
            Bounds before = BodyBounds(own, t);

            Vector3 v = m_Velocity + (m_Acceleration + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            v *= Mathf.Clamp01(1f - drag * dt);
            var cons = constraints;
            if ((cons & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((cons & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((cons & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            Vector3 w = m_AngularVelocity + m_AngularAcceleration * dt;
            w *= Mathf.Clamp01(1f - angularDrag * dt);
            if ((cons & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((cons & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((cons & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            m_Acceleration = m_AngularAcceleration = Vector3.zero;

            Vector3 delta = v * dt;
            t.position += delta;
            if (w.sqrMagnitude > 0f) t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * t.rotation;

            // Only the ground is met here: the body is lifted onto the height that
            // Physics.GroundBelow returns and loses its downward speed, whereas Unity's solver
            // also blocks sideways and upward motion.
            if (own != null)
            {
                Bounds after = before;
                after.center += delta;
                float top = Physics.GroundBelow(after, before.min.y + 0.05f, t, null, own);
                if (after.min.y < top)
                {
                    t.position += new Vector3(0f, top - after.min.y, 0f);
                    if (v.y < 0f) v.y = 0f;
                }
            }
            m_Velocity = v;
            m_AngularVelocity = w;
        }

        static Bounds BodyBounds(List<Collider> own, Transform t)
        {
            if (own == null || own.Count == 0) return new Bounds(t.position, Vector3.zero);
            Bounds b = own[0].bounds;
            for (int i = 1; i < own.Count; i++) b.Encapsulate(own[i].bounds);
            return b;
        }
    }
}
