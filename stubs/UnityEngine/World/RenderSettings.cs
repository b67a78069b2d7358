// Stand-in for UnityEngine.RenderSettings, FogMode, QualitySettings, ShadowQuality (Unity engine), written from the calls src/ makes. Settings are kept and read back.
using System;

namespace UnityEngine
{
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
    public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }

    public static partial class RenderSettings
    {
        static RenderSettings() { ResetState(); WorldLoop.Ensure(); WorldLoop.Resets += ResetState; }

        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }
        public static FogMode fogMode { get; set; }
        public static Color ambientLight { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
        public static float ambientIntensity { get; set; }
        public static float reflectionIntensity { get; set; }
        public static Material skybox { get; set; }
        public static Light sun { get; set; }

        /// <summary>
        /// These settings go back to fixed values at each WorldLoop reset, whereas in Unity they
        /// come from the loaded scene's lighting settings.
        /// </summary>
        static void ResetState()
        {
            fog = false;
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            fogDensity = 0.01f;
            fogStartDistance = 0f;
            fogEndDistance = 300f;
            fogMode = FogMode.ExponentialSquared;
            ambientLight = new Color(0.212f, 0.227f, 0.259f, 1f);
            ambientEquatorColor = new Color(0.114f, 0.125f, 0.133f, 1f);
            ambientGroundColor = new Color(0.047f, 0.043f, 0.035f, 1f);
            ambientIntensity = 1f;
            reflectionIntensity = 1f;
            skybox = null;
            sun = null;
        }
    }

    // The project's quality levels are not in the checkout; Unity's default list stands in for them.
    public static partial class QualitySettings
    {
        static readonly string[] s_Names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        const int DefaultLevel = 2;
        static int s_Level = DefaultLevel;

        static QualitySettings() { WorldLoop.Ensure(); WorldLoop.Resets += ResetState; }

        public static string[] names => (string[])s_Names.Clone();
        public static int GetQualityLevel() => s_Level;
        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            if (index < 0 || index >= s_Names.Length) return;
            // Only the index is kept and applyExpensiveChanges is ignored, whereas Unity also
            // applies the chosen level's shadow, LOD and other settings.
            s_Level = index;
        }

        public static float shadowDistance { get; set; } = 40f;
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static float lodBias { get; set; } = 1f;
        public static int pixelLightCount { get; set; } = 2;
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static int masterTextureLimit { get; set; }

        static void ResetState()
        {
            s_Level = DefaultLevel;
            shadowDistance = 40f; shadows = ShadowQuality.All; lodBias = 1f; pixelLightCount = 2; vSyncCount = 1; antiAliasing = 0; masterTextureLimit = 0;
        }
    }
}
