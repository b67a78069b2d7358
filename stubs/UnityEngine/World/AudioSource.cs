// Stand-in for UnityEngine.AudioSource (Unity engine), written from the calls src/ makes. Nothing sounds; play state and time are kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class AudioSource : Behaviour
    {
        internal static readonly LiveSet<AudioSource> s_All = new LiveSet<AudioSource>();

        [NonSerialized] bool m_Playing, m_Paused;
        [NonSerialized] float m_Time, m_Delay;
        readonly List<float> m_OneShots = new List<float>();

        public AudioSource() { s_All.Add(this); }
        void Awake() { s_All.Add(this); }
        void OnEnable()
        {
            s_All.Add(this);
            if (playOnAwake && clip != null && !m_Playing) Play();
        }
        void OnDisable() { m_Playing = false; m_Paused = false; m_Time = 0f; m_OneShots.Clear(); }

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public float maxDistance { get; set; } = 500f;

        public bool isPlaying => (m_Playing && !m_Paused) || m_OneShots.Count > 0;
        public float time
        {
            get => m_Time;
            set => m_Time = Math.Max(0f, value);
        }

        static float Length(AudioClip c) => c == null ? 0f : c.length;

        public void Play()
        {
            if (!WorldLoop.Live(this)) return;
            if (clip == null) { m_Playing = false; return; }
            m_Playing = true; m_Paused = false; m_Delay = 0f; m_Time = 0f;
        }
        public void Play(ulong delay) => PlayDelayed(delay / 44100f);
        public void PlayDelayed(float delay)
        {
            Play();
            if (m_Playing) m_Delay = Math.Max(0f, delay);
        }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!WorldLoop.Live(this) || clip == null) return;
            m_OneShots.Add(Length(clip));
        }
        public void Stop() { m_Playing = false; m_Paused = false; m_Delay = 0f; m_Time = 0f; m_OneShots.Clear(); }
        public void Pause() { if (m_Playing) m_Paused = true; }
        public void UnPause() { m_Paused = false; }

        // ---- advancing with real (unscaled) time, after the components' Update ----

        internal static void TickAll()
        {
            float dt = Time.unscaledDeltaTime;
            foreach (var s in s_All.Snapshot(new List<AudioSource>(), WorldLoop.Live)) s.Tick(dt);
        }

        void Tick(float dt)
        {
            if (dt <= 0f) return;
            // Unity plays a clip backwards under a negative pitch; this stub takes the pitch's
            // absolute value, so play time only ever moves forward, and a pitch of 0 leaves it
            // where it is.
            float step = dt * Math.Abs(pitch);
            for (int i = m_OneShots.Count - 1; i >= 0; i--)
                if ((m_OneShots[i] -= step) <= 0f) m_OneShots.RemoveAt(i);
            if (!m_Playing || m_Paused) return;
            if (m_Delay > 0f)
            {
                m_Delay -= dt;
                if (m_Delay >= 0f) return;
                step = -m_Delay * Math.Abs(pitch);
                m_Delay = 0f;
            }
            float len = Length(clip);
            m_Time += step;
            if (m_Time < len) return;
            if (loop) m_Time = len > 0f ? m_Time % len : 0f;
            else { m_Playing = false; m_Time = 0f; }
        }
    }
}
