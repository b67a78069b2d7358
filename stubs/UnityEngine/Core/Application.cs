// Stand-in for UnityEngine.Application, RuntimePlatform, SystemLanguage and NetworkReachability (Unity engine), written from the calls src/ makes.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8,
        Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17,
        Hugarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25,
        Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33,
        Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40,
        ChineseTraditional = 41, Unknown = 42, Hungarian = 18
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static partial class Application
    {
        static string s_PersistentDataPath;

        internal static void SetPersistentDataPath(string path)
        {
            // With no path given, data goes under a userdata folder of the working directory, not
            // the per-app folder Unity picks for the platform.
            if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.CurrentDirectory, "userdata");
            s_PersistentDataPath = Path.GetFullPath(path);
            Directory.CreateDirectory(s_PersistentDataPath);
        }

        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null) SetPersistentDataPath(null);
                else if (!Directory.Exists(s_PersistentDataPath)) Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
        }
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string temporaryCachePath
        {
            get { var p = Path.Combine(persistentDataPath, "cache"); Directory.CreateDirectory(p); return p; }
        }
        /// <summary>
        /// Unlike Unity's read-only value, the platform is settable and reports Android until set.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isPlaying => true;
        public static bool isFocused { get; internal set; } = true;
        public static string version { get; set; } = "1.0";
        public static string productName { get; set; } = "Survival";
        public static string companyName { get; set; } = "Company";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event Action quitting;
        public static event Action<bool> focusChanged;

        [ThreadStatic] static bool s_InLog;
        internal static void RaiseLog(string condition, string stack, LogType type)
        {
            if (s_InLog) return;
            s_InLog = true;
            try
            {
                if (EngineHost.IsMainThread) logMessageReceived?.Invoke(condition, stack, type);
                logMessageReceivedThreaded?.Invoke(condition, stack, type);
            }
            catch { }
            finally { s_InLog = false; }
        }
        internal static void RaiseQuitting() { try { quitting?.Invoke(); } catch (Exception e) { Debug.LogException(e); } }
        internal static void RaiseFocus(bool f) { isFocused = f; try { focusChanged?.Invoke(f); } catch (Exception e) { Debug.LogException(e); } }

        // The phone would open the URL in its browser or store: the log says which.
        public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); Debug.Log("OpenURL: " + url); }
        public static void Quit() { EngineHost.QuitRequested = true; }
        /// <summary>
        /// Both overloads only set a flag for the host to read, and the exit code is dropped; Unity
        /// ends the player.
        /// </summary>
        public static void Quit(int exitCode) { EngineHost.QuitRequested = true; }
        /// <summary>
        /// Nothing is written, unlike Unity, which saves a PNG file.
        /// </summary>
        public static void CaptureScreenshot(string filename) { }
        public static void CaptureScreenshot(string filename, int superSize) { }
    }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
}
