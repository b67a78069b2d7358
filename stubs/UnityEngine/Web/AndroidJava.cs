// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass (Unity engine), written from the calls src/ makes.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public partial class AndroidJavaObject
    {
        internal readonly string className;

        internal AndroidJavaObject(string className, bool isClass) { this.className = className; }

        public void CallStatic(string methodName, params object[] args) => AndroidJavaHost.Invoke(className, methodName, args);

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => AndroidJavaHost.Convert<ReturnType>(AndroidJavaHost.Invoke(className, methodName, args));
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }

    // Host API (not Unity's): hands a Java call to a C# stand-in registered for that Java class name.
    public static partial class AndroidJavaHost
    {
        static readonly Dictionary<string, Func<string, object[], object>> handlers = new Dictionary<string, Func<string, object[], object>>();
        static readonly HashSet<string> logged = new HashSet<string>();

        static AndroidJavaHost() { EngineHost.OnReset += Clear; }

        public static void Register(string className, Func<string, object[], object> handler)
        {
            if (handler == null) handlers.Remove(className);
            else handlers[className] = handler;
        }

        public static void Clear()
        {
            handlers.Clear();
            logged.Clear();
        }

        /// <summary>
        /// A call to a class with no registered handler is logged once per class and method and
        /// returns null, so CallStatic&lt;T&gt; gives default. Unity on a device throws
        /// AndroidJavaException for a class or method it cannot find.
        /// </summary>
        internal static object Invoke(string className, string methodName, object[] args)
        {
            if (handlers.TryGetValue(className ?? "", out var handler)) return handler(methodName, args ?? Array.Empty<object>());
            if (logged.Add(className + "." + methodName))
                Debug.Log("AndroidJavaClass " + className + "." + methodName + ": no stand-in is registered for this Java class; the call does nothing.");
            return null;
        }

        internal static T Convert<T>(object value)
        {
            if (value == null) return default;
            if (value is T t) return t;
            if (typeof(T) == typeof(string)) return (T)(object)System.Convert.ToString(value, CultureInfo.InvariantCulture);
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target.IsEnum) return (T)Enum.ToObject(target, value);
            return (T)System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}
