// Stand-in for UnityEngine.Animator, AnimatorStateInfo, AnimatorClipInfo, AnimationClip, RuntimeAnimatorController (Unity engine), written from the calls src/ makes.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public partial class AnimationClip : Object
    {
        public float length { get; set; }
    }

    // Unity fills animationClips from the controller asset; here the host sets them (matched to states by clip name).
    public partial class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        // Host hook (not Unity): the asset's transitions (e.g. a parameter value that cross-fades into a state), checked
        // at each update of an animator using it and when an int, bool or trigger parameter is set (input comes between
        // frames here, so Unity's animator update of that frame would have seen the value); null gives none.
        public Action<Animator> transitions { get; set; }
    }

    public partial struct AnimatorClipInfo
    {
        internal AnimationClip m_Clip;
        internal float m_Weight;
        public AnimationClip clip => m_Clip;
        public float weight => m_Weight;
    }

    public partial struct AnimatorStateInfo
    {
        internal int m_FullPath, m_ShortName;
        internal float m_NormalizedTime, m_Length, m_Speed;

        public bool IsName(string name)
        {
            if (name == null || (m_FullPath == 0 && m_ShortName == 0)) return false;
            int h = Animator.StringToHash(name);
            return h == m_FullPath || h == m_ShortName;
        }
        public float normalizedTime => m_NormalizedTime;
        public float length => m_Length;
        public float speed => m_Speed;
    }

    public partial class Animator : Behaviour
    {
        internal static readonly LiveSet<Animator> s_All = new LiveSet<Animator>();

        // Host hook (not Unity): the root motion of one animator update; null gives no root motion.
        public static Func<Animator, Vector3> rootMotionSource;

        sealed class State
        {
            public string name;
            public int fullPath, shortName;
            public float time;
        }
        sealed class Layer
        {
            public State current = new State();
            public State next;
            public float transitionDuration, transitionTime;
        }

        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        readonly Dictionary<int, float> m_FloatSpeeds = new Dictionary<int, float>();
        readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        readonly List<Layer> m_Layers = new List<Layer>();
        [NonSerialized] Vector3 m_DeltaPosition;

        public Animator() { s_All.Add(this); }
        void Awake() { s_All.Add(this); }
        void OnEnable() { s_All.Add(this); }

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public Vector3 deltaPosition => m_DeltaPosition;

        // ---- hashes (CRC-32 of the UTF-8 name, as Unity uses) ----

        static uint[] s_Crc;
        public static int StringToHash(string name)
        {
            if (s_Crc == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                s_Crc = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return (int)(crc ^ 0xFFFFFFFFu);
        }

        // ---- parameters (kept and read back; a name and its hash share the value) ----

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        /// <summary>
        /// Any id is stored and read back here, including names the controller never declared;
        /// Unity keeps only the controller's own parameters and warns about others, which read back
        /// as 0.
        /// </summary>
        public void SetFloat(int id, float value) { m_Floats[id] = value; m_FloatSpeeds.Remove(id); }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(StringToHash(name), value, dampTime, deltaTime);
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            if (dampTime <= 0f || deltaTime <= 0f) { if (dampTime <= 0f) SetFloat(id, value); return; }
            m_Floats.TryGetValue(id, out float current);
            m_FloatSpeeds.TryGetValue(id, out float vel);
            // Critically damped spring towards the target (the smoothing Unity's damped setter gives).
            float omega = 2f / dampTime, x = omega * deltaTime;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - value;
            float temp = (vel + omega * change) * deltaTime;
            m_FloatSpeeds[id] = (vel - omega * temp) * exp;
            m_Floats[id] = value + (change + temp) * exp;
        }
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => m_Floats.TryGetValue(id, out float v) ? v : 0f;

        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) { m_Ints[id] = value; Transitions(); }
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => m_Ints.TryGetValue(id, out int v) ? v : 0;

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) { m_Bools[id] = value; Transitions(); }
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => m_Bools.TryGetValue(id, out bool v) && v;

        // No state machine consumes a trigger here, so it stays set until ResetTrigger.
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) { m_Bools[id] = true; Transitions(); }
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => m_Bools[id] = false;

        // ---- states ----

        Layer GetLayer(int layer)
        {
            if (layer < 0) layer = 0;
            while (m_Layers.Count <= layer) m_Layers.Add(new Layer());
            return m_Layers[layer];
        }

        static State MakeState(string name, int hash, int layer)
        {
            var s = new State { name = name };
            if (name == null) { s.fullPath = s.shortName = hash; return s; }
            int dot = name.LastIndexOf('.');
            s.shortName = StringToHash(dot >= 0 ? name.Substring(dot + 1) : name);
            // Unity builds the full path from the layer's name in the controller asset; here the
            // first layer, or any layer index up to 0, is "Base Layer" and layer n is "Layer n".
            s.fullPath = StringToHash(dot >= 0 ? name : (layer <= 0 ? "Base Layer" : "Layer " + layer) + "." + name);
            return s;
        }

        AnimationClip ClipOf(State s)
        {
            var clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : null;
            if (clips == null || s == null || (s.shortName == 0 && s.fullPath == 0)) return null;
            foreach (var c in clips)
                if (c != null && (StringToHash(c.name) == s.shortName || StringToHash(c.name) == s.fullPath)) return c;
            return null;
        }
        float LengthOf(State s) { var c = ClipOf(s); return c != null && c.length > 0f ? c.length : 1f; }

        void Begin(string name, int hash, int layer, float normalizedTime, float transitionSeconds)
        {
            var l = GetLayer(layer);
            var s = MakeState(name, hash, layer);
            if (float.IsNegativeInfinity(normalizedTime) && transitionSeconds <= 0f && l.next == null && l.current.fullPath == s.fullPath && l.current.shortName == s.shortName) return;
            if (!float.IsInfinity(normalizedTime) && !float.IsNaN(normalizedTime)) s.time = normalizedTime * LengthOf(s);
            if (transitionSeconds > 0f)
            {
                l.next = s;
                l.transitionDuration = transitionSeconds;
                l.transitionTime = 0f;
            }
            else { l.current = s; l.next = null; }
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Begin(stateName, 0, layer, normalizedTime, 0f);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => Begin(null, stateNameHash, layer, normalizedTime, 0f);

        /// <summary>
        /// The normalizedTransitionTime argument is ignored here; Unity starts the transition that
        /// far into it.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
            => Begin(stateName, 0, layer, normalizedTimeOffset, normalizedTransitionDuration * LengthOf(GetLayer(layer).current));
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
            => Begin(null, stateHashName, layer, normalizedTimeOffset, normalizedTransitionDuration * LengthOf(GetLayer(layer).current));
        /// <summary>
        /// fixedTimeOffset and normalizedTransitionTime are both ignored here, so the target state
        /// starts at time 0; Unity starts it fixedTimeOffset seconds in.
        /// </summary>
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f, float normalizedTransitionTime = 0f)
            => Begin(stateName, 0, layer, float.NegativeInfinity, fixedTransitionDuration);
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f, float normalizedTransitionTime = 0f)
            => Begin(null, stateHashName, layer, float.NegativeInfinity, fixedTransitionDuration);

        public bool IsInTransition(int layerIndex) => layerIndex >= 0 && layerIndex < m_Layers.Count && m_Layers[layerIndex].next != null;

        AnimatorStateInfo Info(State s)
        {
            if (s == null) return default;
            float len = LengthOf(s);
            return new AnimatorStateInfo { m_FullPath = s.fullPath, m_ShortName = s.shortName, m_Length = len, m_NormalizedTime = s.time / len, m_Speed = 1f };
        }
        AnimatorClipInfo[] Clips(State s)
        {
            var c = ClipOf(s);
            return c == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { m_Clip = c, m_Weight = 1f } };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Info(GetLayer(layerIndex).current);
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => Info(GetLayer(layerIndex).next);
        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) => Clips(GetLayer(layerIndex).next);

        void Transitions() => runtimeAnimatorController?.transitions?.Invoke(this);

        // ---- the animation update (after the components' Update) ----

        internal static void TickAll()
        {
            foreach (var a in s_All.Snapshot(new List<Animator>(), WorldLoop.Live)) a.Tick(Time.deltaTime);
        }

        void Tick(float dt)
        {
            float step = dt * speed;
            if (m_Layers.Count == 0) GetLayer(0);
            Transitions();
            foreach (var l in m_Layers)
            {
                l.current.time += step;
                if (l.next == null) continue;
                l.next.time += step;
                l.transitionTime += step;
                if (l.transitionTime >= l.transitionDuration) { l.current = l.next; l.next = null; }
            }
            m_DeltaPosition = dt > 0f && rootMotionSource != null ? rootMotionSource(this) : Vector3.zero;
            if (m_GameObject == null) return;
            if (!WorldLoop.CallOnScripts(m_GameObject, "OnAnimatorMove") && applyRootMotion && m_DeltaPosition != Vector3.zero)
                transform.position += m_DeltaPosition;
        }
    }
}
