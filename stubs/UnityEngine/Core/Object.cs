// Stand-in for UnityEngine.Object (Unity engine), written from the calls src/ makes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Object
    {
        static int s_NextInstanceID;
        readonly int m_InstanceID;
        internal bool m_Destroyed;
        string m_Name = "";

        public Object() { m_InstanceID = System.Threading.Interlocked.Increment(ref s_NextInstanceID); }

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) { m_Name = value ?? ""; }
        public HideFlags hideFlags { get; set; }

        public override int GetHashCode() => m_InstanceID;
        /// <summary>
        /// In this stub a destroyed object is not Equal even to itself. Unity compares two live or
        /// destroyed references by instance ID, so there x.Equals(x) is true.
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == null) return IsNullObject(this);
            if (other is Object o) return ReferenceEquals(this, o) && !m_Destroyed;
            return false;
        }
        public override string ToString() => IsNullObject(this) ? "null" : name + " (" + GetType().FullName + ")";

        static bool IsNullObject(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        /// <summary>
        /// Here any two destroyed objects compare equal, because both count as null. In Unity two
        /// distinct destroyed objects still compare by instance ID and are unequal.
        /// </summary>
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNullObject(x), yn = IsNullObject(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNullObject(exists);

        // Assets that are not game objects are cloned as a copy of their fields.
        internal virtual Object CloneAsset()
        {
            var c = (Object)MemberwiseClone();
            typeof(Object).GetField(nameof(m_InstanceID), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(c, System.Threading.Interlocked.Increment(ref s_NextInstanceID));
            c.m_Destroyed = false;
            return c;
        }

        public static Object Instantiate(Object original) => ObjectCloner.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => ObjectCloner.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => ObjectCloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => ObjectCloner.Instantiate(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => ObjectCloner.Instantiate(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)ObjectCloner.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)ObjectCloner.Instantiate(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)ObjectCloner.Instantiate(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)ObjectCloner.Instantiate(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)ObjectCloner.Instantiate(original, parent, true, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNullObject(obj)) return;
            EngineHost.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// allowDestroyingAssets is ignored here. Unity refuses to destroy an asset, with an error,
        /// unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNullObject(obj)) return;
            EngineHost.DestroyNow(obj);
        }
        public static void DestroyObject(Object obj) => Destroy(obj);
        public static void DestroyObject(Object obj, float t) => Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNullObject(target)) return;
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            EngineHost.MoveToDontDestroyOnLoad(go);
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = EngineHost.FindObjects(typeof(T), false, false);
            var arr = new T[list.Count];
            for (int i = 0; i < arr.Length; i++) arr[i] = (T)list[i];
            return arr;
        }
        public static Object FindObjectOfType(Type type)
        {
            var list = EngineHost.FindObjects(type, false, true);
            return list.Count > 0 ? list[0] : null;
        }
        public static Object[] FindObjectsOfType(Type type) => EngineHost.FindObjects(type, false, false).ToArray();
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            var list = EngineHost.FindObjects(typeof(T), includeInactive, true);
            return list.Count > 0 ? (T)list[0] : null;
        }
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var list = EngineHost.FindObjects(typeof(T), includeInactive, false);
            var arr = new T[list.Count];
            for (int i = 0; i < arr.Length; i++) arr[i] = (T)list[i];
            return arr;
        }
    }

    [Flags]
    public enum HideFlags
    {
        None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
        DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
    }
}
