// Stand-in for UnityEngine.CharacterController and CollisionFlags (Unity engine), written from the calls src/ makes.
using System;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }

    public partial class CharacterController : Collider
    {
        [NonSerialized] bool m_Grounded;
        [NonSerialized] CollisionFlags m_Flags;
        [NonSerialized] Vector3 m_Velocity;
        [NonSerialized] float m_FallSpeed;

        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float stepOffset { get; set; } = 0.3f;
        public bool detectCollisions { get; set; } = true;

        public bool isGrounded => m_Grounded;
        public Vector3 velocity => m_Velocity;

        internal override Bounds ComputeBounds()
        {
            Vector3 s = AbsScale(transform);
            float r = Math.Abs(radius) * Math.Max(s.x, s.z);
            float h = Math.Max(Math.Abs(height) * s.y, 2f * r);
            return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, h, 2f * r));
        }

        // Moves the transform by motion; the bottom stops on the top of the highest solid collider beneath
        // (one whose top was at most stepOffset above the bottom before the move), or on y = 0 when there is none.
        public CollisionFlags Move(Vector3 motion)
        {
            if (!IsLive) { Debug.LogWarning("CharacterController.Move called on inactive controller"); return CollisionFlags.None; }
            Transform t = transform;
            Vector3 before = t.position;
            Bounds b0 = bounds;
            t.position = before + motion;
            m_Flags = CollisionFlags.None;
            m_Grounded = false;
            Bounds b1 = b0;
            b1.center += motion;
            float top = Physics.GroundBelow(b1, b0.min.y + Math.Max(stepOffset, 0f) + 1e-4f, t, this, null);
            if (b1.min.y <= top + 1e-4f)
            {
                t.position += new Vector3(0f, top - b1.min.y, 0f);
                m_Grounded = true;
                m_Flags |= CollisionFlags.Below;
            }
            float dt = Time.deltaTime;
            m_Velocity = dt > 0f ? (t.position - before) / dt : Vector3.zero;
            return m_Flags;
        }

        // Moves at speed (y ignored) with gravity building up while not grounded; answers isGrounded.
        public bool SimpleMove(Vector3 speed)
        {
            float dt = Time.deltaTime;
            m_FallSpeed = (m_Grounded ? 0f : m_FallSpeed) + Physics.gravity.y * dt;
            Move(new Vector3(speed.x, m_FallSpeed, speed.z) * dt);
            return m_Grounded;
        }
    }
}
