// Stand-in for UnityEngine.ParticleSystem, its EmissionModule and MinMaxCurve (Unity engine), written from the calls src/ makes. Nothing is drawn; play state and settings are kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

    public partial class ParticleSystem : Component
    {
        internal static readonly LiveSet<ParticleSystem> s_All = new LiveSet<ParticleSystem>();

        [NonSerialized] bool m_Playing, m_Paused;
        [NonSerialized] float m_Time;
        bool m_EmissionEnabled = true;
        MinMaxCurve m_Rate = new MinMaxCurve(10f);

        public ParticleSystem() { s_All.Add(this); }
        void Awake() { s_All.Add(this); }
        void OnEnable()
        {
            s_All.Add(this);
            if (playOnAwake) Play(false);
        }
        void OnDisable() { m_Playing = false; m_Paused = false; }

        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float time { get => m_Time; set => m_Time = Math.Max(0f, value); }
        public bool isPlaying => m_Playing && !m_Paused;
        public bool isStopped => !m_Playing && !m_Paused;

        public EmissionModule emission => new EmissionModule(this);
        public float emissionRate { get => m_Rate.constant; set => m_Rate = new MinMaxCurve(value); }

        bool Live => !m_Destroyed && m_GameObject != null && !m_GameObject.m_IsAsset && m_GameObject.activeInHierarchy;

        IEnumerable<ParticleSystem> Family(bool withChildren)
        {
            if (!withChildren) { yield return this; yield break; }
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) yield return p;
        }

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var p in Family(withChildren))
            {
                if (!p.Live) continue;
                if (!p.m_Playing) p.m_Time = 0f;
                p.m_Playing = true; p.m_Paused = false;
            }
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            foreach (var p in Family(withChildren)) { p.m_Playing = false; p.m_Paused = false; p.m_Time = 0f; }
        }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren)
        {
            foreach (var p in Family(withChildren)) if (p.m_Playing) p.m_Paused = true;
        }
        public void Clear() => Clear(true);
        /// <summary>
        /// The body is empty because no particles are kept; Unity removes the system's live
        /// particles.
        /// </summary>
        public void Clear(bool withChildren) { }
        public bool IsAlive() => IsAlive(true);
        /// <summary>
        /// This is true only while a system in the family is playing or paused; Unity also counts a
        /// stopped system whose particles are still alive.
        /// </summary>
        public bool IsAlive(bool withChildren)
        {
            foreach (var p in Family(withChildren)) if (p.m_Playing) return true;
            return false;
        }

        // A system that does not loop stops when its duration has passed.
        internal static void TickAll()
        {
            float dt = Time.deltaTime;
            foreach (var p in s_All.Snapshot(new List<ParticleSystem>(), x => x.Live && x.isPlaying))
            {
                p.m_Time += dt;
                if (!p.loop && p.m_Time >= p.duration) { p.m_Playing = false; p.m_Time = 0f; }
            }
        }

        public partial struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }

            public bool enabled { get => m_System.m_EmissionEnabled; set => m_System.m_EmissionEnabled = value; }
            public MinMaxCurve rate { get => m_System.m_Rate; set => m_System.m_Rate = value; }
        }

        public partial struct MinMaxCurve
        {
            ParticleSystemCurveMode m_Mode;
            float m_Min, m_Max;

            public MinMaxCurve(float constant) { m_Mode = ParticleSystemCurveMode.Constant; m_Min = 0f; m_Max = constant; }
            public MinMaxCurve(float min, float max) { m_Mode = ParticleSystemCurveMode.TwoConstants; m_Min = min; m_Max = max; }

            public ParticleSystemCurveMode mode { get => m_Mode; set => m_Mode = value; }
            public float constant { get => m_Max; set => m_Max = value; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }
}
