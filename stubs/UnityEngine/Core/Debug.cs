// Stand-in for UnityEngine.Debug (Unity engine), written from the calls src/ makes.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static partial class Debug
    {
        // Unity's "Development Build" flag: off in every build and start; only a test's own call switches it on (and back).
        public static bool isDebugBuild { get; private set; }
        public static void SetDevelopmentBuildForTest(bool value) { isDebugBuild = value; }

        static void Write(LogType type, string text, string stack)
        {
            var w = type == LogType.Log ? Console.Out : Console.Error;
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
            lock (w) w.WriteLine(prefix + text);
            Application.RaiseLog(text, stack ?? "", type);
        }

        static string Str(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Write(LogType.Log, Str(message), null);
        /// <summary>
        /// The context object is ignored here and in every other overload that takes one, whereas
        /// Unity ties the console entry to that object so it can be picked out in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, Str(message), null);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
        public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
        public static void LogWarning(object message) => Write(LogType.Warning, Str(message), null);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, Str(message), null);
        public static void LogError(object message) => Write(LogType.Error, Str(message), null);
        public static void LogError(object message, Object context) => Write(LogType.Error, Str(message), null);
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
            => Write(LogType.Exception, exception == null ? "Null" : exception.ToString(), exception?.StackTrace);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, Str(message), null); }

        /// <summary>
        /// DrawLine and DrawRay draw nothing in this stub, whereas Unity draws the lines in the
        /// editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
    }
}
