// Stand-in for UnityEngine.AnimationCurve and UnityEngine.Keyframe (Unity engine), written from the calls src/ makes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public partial struct Keyframe
    {
        float m_Time, m_Value, m_InTangent, m_OutTangent;
        public Keyframe(float time, float value) { m_Time = time; m_Value = value; m_InTangent = 0f; m_OutTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent; }
        public float time { get => m_Time; set => m_Time = value; }
        public float value { get => m_Value; set => m_Value = value; }
        public float inTangent { get => m_InTangent; set => m_InTangent = value; }
        public float outTangent { get => m_OutTangent; set => m_OutTangent = value; }
    }

    [Serializable]
    public partial class AnimationCurve : IEquatable<AnimationCurve>
    {
        List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { if (keys != null) { m_Keys.AddRange(keys); Sort(); } }

        void Sort() => m_Keys.Sort((a, b) => a.time.CompareTo(b.time));

        public Keyframe[] keys { get => m_Keys.ToArray(); set { m_Keys = new List<Keyframe>(value ?? new Keyframe[0]); Sort(); } }
        public int length => m_Keys.Count;
        public Keyframe this[int index] => m_Keys[index];

        // Evaluated by linear interpolation between keys (clamped outside the keys).
        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
            for (int i = 1; i < n; i++)
            {
                var b = m_Keys[i];
                if (time > b.time) continue;
                var a = m_Keys[i - 1];
                float span = b.time - a.time;
                // Tangents are ignored. An EaseInOut curve therefore evaluates as a straight line
                // here, while Unity's curve with the same zero tangents eases in and out.
                return span <= 0f ? b.value : Mathf.LerpUnclamped(a.value, b.value, (time - a.time) / span);
            }
            return m_Keys[n - 1].value;
        }

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe key)
        {
            foreach (var k in m_Keys) if (k.time == key.time) return -1;
            m_Keys.Add(key);
            Sort();
            return m_Keys.IndexOf(key);
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float t = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
            => new AnimationCurve(new Keyframe(timeStart, value, 0f, 0f), new Keyframe(timeEnd, value, 0f, 0f));

        public bool Equals(AnimationCurve other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (other.m_Keys.Count != m_Keys.Count) return false;
            for (int i = 0; i < m_Keys.Count; i++) if (!m_Keys[i].Equals(other.m_Keys[i])) return false;
            return true;
        }
        public override bool Equals(object o) => o is AnimationCurve c && Equals(c);
        public override int GetHashCode() => m_Keys.Count;
    }
}
