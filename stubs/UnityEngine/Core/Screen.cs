// Stand-in for UnityEngine.Screen, Resolution, ScreenOrientation and SleepTimeout (Unity engine), written from the calls src/ makes.
namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    public partial struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public sealed partial class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed partial class Screen
    {
        static int s_Width = 1280, s_Height = 720;

        public static int width { get => s_Width; set => s_Width = value; }
        public static int height { get => s_Height; set => s_Height = value; }
        public static float dpi { get; set; } = 320f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static Resolution currentResolution => new Resolution { width = s_Width, height = s_Height, refreshRate = 60 };

        /// <summary>
        /// The new size applies at once here, whereas Unity applies a resolution change only after
        /// the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { s_Width = width; s_Height = height; fullScreen = fullscreen; }
        /// <summary>
        /// preferredRefreshRate is ignored here, and currentResolution always reports 60.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) => SetResolution(width, height, fullscreen);
        public static void SetResolution(int width, int height, FullScreenMode mode) { s_Width = width; s_Height = height; fullScreenMode = mode; }
    }
}
