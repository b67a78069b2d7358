// Stand-in for UnityEngine.GameObject (Unity engine), written from the calls src/ makes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal SceneManagement.SceneData m_Scene;
        internal int m_CreationOrder;
        string m_GoName;
        string m_Tag = "Untagged";
        int m_Layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            m_GoName = name ?? "";
            bool rect = false;
            if (components != null) foreach (var t in components) if (t != null && typeof(RectTransform).IsAssignableFrom(t)) rect = true;
            EngineHost.RegisterGameObject(this);
            var tr = rect ? new RectTransform() : new Transform();
            tr.m_GameObject = this;
            m_Transform = tr;
            m_Components.Add(tr);
            if (components != null)
                foreach (var t in components)
                    if (t != null && !typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal override string GetName() => m_GoName;
        internal override void SetName(string value) { m_GoName = value ?? ""; }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed) return false;
                for (var t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }
        [Obsolete] public bool active { get => activeInHierarchy; set => SetActive(value); }
        public bool isStatic { get; set; }
        /// <summary>
        /// Any string is stored, and null or empty becomes Untagged; Unity accepts only tags
        /// defined in its tag manager and raises an error for any other.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        /// <summary>
        /// Any integer is stored here; Unity keeps a layer in the range 0 to 31 and reports an
        /// error for values outside it.
        /// </summary>
        public int layer { get => m_Layer; set => m_Layer = value; }
        public SceneManagement.Scene scene => new SceneManagement.Scene(m_Scene);

        public bool CompareTag(string tag) => m_Tag == tag;

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy) EngineHost.HierarchyActivationChanged(this);
        }
        [Obsolete] public void SetActiveRecursively(bool state)
        {
            foreach (Transform c in m_Transform) c.gameObject.SetActiveRecursively(state);
            SetActive(state);
        }

        public Component AddComponent(Type componentType) => EngineHost.AddComponent(this, componentType);
        public T AddComponent<T>() where T : Component => (T)EngineHost.AddComponent(this, typeof(T));

        public T GetComponent<T>() { var c = GetComponent(typeof(T)); return c == null ? default : (T)(object)c; }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in m_Components) if ((c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public bool TryGetComponent(Type type, out Component component) { component = GetComponent(type); return component != null; }

        public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (var c in m_Components) if (c is T t) results.Add(t);
        }
        public Component[] GetComponents(Type type)
        {
            var l = new List<Component>();
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) l.Add(c);
            return l.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) { var c = GetComponentInChildren(typeof(T), includeInactive); return c == null ? default : (T)(object)c; }
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            var c = GetComponent(type);
            if (c != null) return c;
            foreach (var child in m_Transform.m_Children)
            {
                var r = child.m_GameObject.GetComponentInChildren(type, includeInactive);
                if (r != null) return r;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); GetComponentsInChildren(includeInactive, l); return l.ToArray(); }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            var all = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, all, true);
            foreach (var c in all) results.Add((T)(object)c);
        }
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var all = new List<Component>();
            CollectInChildren(type, includeInactive, all, true);
            return all.ToArray();
        }
        // The object called on is always searched (as Unity's documentation says), its children by their own active flag:
        // the game's tutorial turns the HUD's buttons back on through GetComponentsInChildren while a full-screen canvas
        // hides the HUD, and its players go on with those buttons.
        void CollectInChildren(Type type, bool includeInactive, List<Component> into, bool calledOn = false)
        {
            if (!calledOn && !includeInactive && !m_ActiveSelf) return;
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) into.Add(c);
            foreach (var child in m_Transform.m_Children) child.m_GameObject.CollectInChildren(type, includeInactive, into);
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) { var c = GetComponentInParent(typeof(T), includeInactive); return c == null ? default : (T)(object)c; }
        public Component GetComponentInParent(Type type) => GetComponentInParent(type, false);
        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                var go = t.m_GameObject;
                if (!includeInactive && !go.activeInHierarchy) continue;
                var c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var l = new List<T>();
            foreach (var c in GetComponentsInParent(typeof(T), includeInactive)) l.Add((T)(object)c);
            return l.ToArray();
        }
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var l = new List<Component>();
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                var go = t.m_GameObject;
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (var c in go.m_Components) if (type.IsInstanceOfType(c)) l.Add(c);
            }
            return l.ToArray();
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!EngineHost.SendMessageTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (var t = m_Transform; t != null; t = t.m_Parent)
                any |= EngineHost.SendMessageTo(t.m_GameObject, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            var list = new List<GameObject>();
            void Walk(GameObject g) { if (!g.m_ActiveSelf) return; list.Add(g); foreach (var c in g.m_Transform.m_Children) Walk(c.m_GameObject); }
            Walk(this);
            foreach (var g in list) any |= EngineHost.SendMessageTo(g, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) => EngineHost.FindGameObject(name);
        /// <summary>
        /// A tag that no live active object carries simply gives null here, and an empty array from
        /// FindGameObjectsWithTag; Unity throws for a tag not defined in its tag manager.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in EngineHost.LiveObjects()) if (go.m_Tag == tag && go.activeInHierarchy) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (var go in EngineHost.LiveObjects()) if (go.m_Tag == tag && go.activeInHierarchy) l.Add(go);
            return l.ToArray();
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
