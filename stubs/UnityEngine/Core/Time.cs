// Stand-in for UnityEngine.Time (Unity engine), written from the calls src/ makes.
namespace UnityEngine
{
    public static partial class Time
    {
        internal static double s_Time, s_Unscaled, s_SinceLevelLoad, s_FixedTime;
        internal static bool s_InFixed;
        static float s_DeltaTime = EngineHost.FrameStep;
        static float s_UnscaledDeltaTime = EngineHost.FrameStep;
        static float s_TimeScale = 1f;
        static float s_FixedDeltaTime = EngineHost.FrameStep;
        static int s_FrameCount;

        internal static void ResetTime()
        {
            s_Time = s_Unscaled = s_SinceLevelLoad = s_FixedTime = 0;
            s_InFixed = false;
            s_TimeScale = 1f;
            s_DeltaTime = EngineHost.FrameStep;
            s_UnscaledDeltaTime = EngineHost.FrameStep;
            s_FixedDeltaTime = EngineHost.FrameStep;
            s_FrameCount = 0;
        }

        internal static void BeginFrame()
        {
            s_FrameCount++;
            // Each frame advances by the fixed EngineHost.FrameStep scaled by timeScale, not by
            // measured elapsed time as in Unity.
            s_DeltaTime = EngineHost.FrameStep * s_TimeScale;
            s_UnscaledDeltaTime = EngineHost.FrameStep;
            s_Time += s_DeltaTime;
            s_SinceLevelLoad += s_DeltaTime;
            s_Unscaled += EngineHost.FrameStep;
        }

        public static float time => s_InFixed ? (float)s_FixedTime : (float)s_Time;
        public static float deltaTime => s_InFixed ? s_FixedDeltaTime : s_DeltaTime;
        public static float unscaledTime => (float)s_Unscaled;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        /// <summary>
        /// This counts those same frame steps, so unlike Unity it does not follow wall-clock time.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_Unscaled;
        public static float fixedDeltaTime { get => s_FixedDeltaTime; set => s_FixedDeltaTime = value > 0.0001f ? value : 0.0001f; }
        public static int frameCount => s_FrameCount;
        public static float timeScale
        {
            get => s_TimeScale;
            set
            {
                if (value < 0f || float.IsNaN(value)) { Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100."); return; }
                s_TimeScale = value > 100f ? 100f : value;
            }
        }
    }
}
