// Player loop and object lifecycle of the engine stand-in (internal part of EngineHost, not Unity API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Component> s_Behaviours = new List<Component>();
        static readonly List<Component> s_StartQueue = new List<Component>();
        static readonly List<Component> s_DeferQueue = new List<Component>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<double, Object>> s_TimedDestroy = new List<KeyValuePair<double, Object>>();
        static int s_DeferDepth;
        static int s_AssetDepth;
        static bool s_InFrame;
        static bool s_InEndOfFrame;
        static int s_CreationCounter;
        static double s_FixedAccumulator;
        static bool s_NeedsCompact;

        static void Compact()
        {
            if (!s_NeedsCompact) return;
            s_NeedsCompact = false;
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(c => c.m_Destroyed);
        }

        sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Name;
            public double Due;
            public float Rate;
            public bool Cancelled;
        }

        static void Raise(Action a)
        {
            if (a == null) return;
            foreach (Action d in a.GetInvocationList())
            {
                try { d(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void ClearAll()
        {
            foreach (var go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (var c in go.m_Components) c.m_Destroyed = true;
            }
            s_Objects.Clear(); s_Behaviours.Clear(); s_NeedsCompact = false; s_StartQueue.Clear(); s_DeferQueue.Clear();
            foreach (var co in s_Coroutines) co.m_Done = true;
            s_Coroutines.Clear(); s_Invokes.Clear(); s_PendingDestroy.Clear(); s_TimedDestroy.Clear();
            s_DeferDepth = 0; s_AssetDepth = 0; s_InFrame = false; s_InEndOfFrame = false; s_FixedAccumulator = 0;
            ResetScenes();
            Time.ResetTime();
            Input.ResetState();
            Resources.ClearCache();
        }

        // ---- registration -------------------------------------------------------------------------

        internal static void RegisterGameObject(GameObject go)
        {
            go.m_CreationOrder = ++s_CreationCounter;
            if (s_AssetDepth > 0) { go.m_IsAsset = true; return; }
            s_Objects.Add(go);
            var scene = CurrentTargetScene();
            go.m_Scene = scene;
            scene.m_Roots.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            Compact();
            var snapshot = s_Objects.ToArray();
            foreach (var go in snapshot) if (!go.m_Destroyed) yield return go;
        }

        static List<Component> LiveComponentsSnapshot()
        {
            var l = new List<Component>();
            foreach (var go in s_Objects)
                if (!go.m_Destroyed && go.activeInHierarchy)
                    foreach (var c in go.m_Components) if (c is MonoBehaviour && !c.m_Destroyed && c.m_Awoken) l.Add(c);
            return l;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go == null) throw new NullReferenceException();
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters)
            {
                Debug.LogError("AddComponent asking for invalid type " + (type == null ? "null" : type.FullName));
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (typeof(RectTransform).IsAssignableFrom(type) && !(go.m_Transform is RectTransform)) return ReplaceWithRectTransform(go);
                return go.m_Transform;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (req == null || req == type) continue;
                    if (typeof(RectTransform).IsAssignableFrom(req)) { if (!(go.m_Transform is RectTransform)) ReplaceWithRectTransform(go); continue; }
                    if (req.IsAbstract || go.GetComponent(req) != null) continue;
                    AddComponent(go, req);
                }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true))
                foreach (var c0 in go.m_Components)
                    if (c0.GetType() == type) { Debug.LogError("Can't add component '" + type.Name + "' to " + go.name + " because such a component is already added to the game object!"); return null; }
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (!go.m_IsAsset && !go.m_Destroyed)
            {
                if (c is MonoBehaviour) s_Behaviours.Add(c);
                Refresh(c);
            }
            return c;
        }

        static RectTransform ReplaceWithRectTransform(GameObject go)
        {
            var old = go.m_Transform;
            var rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            rt.m_Children.AddRange(old.m_Children);
            foreach (var ch in rt.m_Children) ch.m_Parent = rt;
            rt.CopyLocalFrom(old);
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Children.Clear();
            old.m_Destroyed = true;
            return rt;
        }

        // ---- lifecycle ------------------------------------------------------------------------------

        internal static void Refresh(Component c)
        {
            if (c.m_Destroyed) return;
            var go = c.m_GameObject;
            if (go == null || go.m_IsAsset || go.m_Destroyed) return;
            if (go.activeInHierarchy)
            {
                if (s_DeferDepth > 0)
                {
                    if (!c.m_Queued) { c.m_Queued = true; s_DeferQueue.Add(c); }
                    return;
                }
                var table = Messages(c.GetType());
                if (!c.m_Awoken)
                {
                    c.m_Awoken = true;
                    Call(c, table.Awake);
                    if (c.m_Destroyed || !go.activeInHierarchy) return;
                }
                bool en = !(c is Behaviour b) || b.m_Enabled;
                if (en && !c.m_EnableCalled)
                {
                    c.m_EnableCalled = true;
                    if (!c.m_Started && c is MonoBehaviour) s_StartQueue.Add(c);
                    Call(c, table.OnEnable);
                }
                else if (!en && c.m_EnableCalled)
                {
                    c.m_EnableCalled = false;
                    Call(c, table.OnDisable);
                }
            }
            else
            {
                if (c.m_EnableCalled)
                {
                    c.m_EnableCalled = false;
                    Call(c, Messages(c.GetType()).OnDisable);
                }
                if (c is MonoBehaviour mb) StopCoroutines(mb, null);
            }
        }

        static void FlushDeferred()
        {
            while (s_DeferQueue.Count > 0)
            {
                var batch = s_DeferQueue.ToArray();
                s_DeferQueue.Clear();
                foreach (var c in batch) { c.m_Queued = false; Refresh(c); }
            }
        }

        static List<Component> SubtreeComponents(GameObject root)
        {
            var l = new List<Component>();
            void Walk(Transform t)
            {
                l.AddRange(t.m_GameObject.m_Components);
                foreach (var ch in t.m_Children) Walk(ch);
            }
            Walk(root.m_Transform);
            return l;
        }

        internal static void HierarchyActivationChanged(GameObject go)
        {
            if (go.m_IsAsset) return;
            foreach (var c in SubtreeComponents(go)) Refresh(c);
        }

        internal static void ParentChanged(Transform t, bool wasActive)
        {
            var go = t.m_GameObject;
            if (go.m_IsAsset || go.m_Destroyed) return;
            var oldScene = go.m_Scene;
            oldScene?.m_Roots.Remove(go);
            if (t.m_Parent != null)
            {
                var ps = t.m_Parent.m_GameObject.m_Scene;
                if (ps != oldScene) SetSceneOfSubtree(go, ps);
            }
            else if (oldScene != null) oldScene.m_Roots.Add(go);
            if (wasActive != go.activeInHierarchy) HierarchyActivationChanged(go);
        }

        static void SetSceneOfSubtree(GameObject go, SceneData scene)
        {
            go.m_Scene = scene;
            foreach (var ch in go.m_Transform.m_Children) SetSceneOfSubtree(ch.m_GameObject, scene);
        }

        internal static void MoveToDontDestroyOnLoad(GameObject go)
        {
            if (go.m_IsAsset || go.m_Destroyed) return;
            var dd = DontDestroyScene();
            if (go.m_Scene == dd) return;
            go.m_Scene?.m_Roots.Remove(go);
            SetSceneOfSubtree(go, dd);
            dd.m_Roots.Add(go);
        }

        internal static int RootSiblingIndex(Transform t)
        {
            var s = t.m_GameObject.m_Scene;
            return s == null ? 0 : Math.Max(0, s.m_Roots.IndexOf(t.m_GameObject));
        }
        internal static void SetRootSiblingIndex(Transform t, int index)
        {
            var s = t.m_GameObject.m_Scene;
            if (s == null) return;
            s.m_Roots.Remove(t.m_GameObject);
            s.m_Roots.Insert(Math.Clamp(index, 0, s.m_Roots.Count), t.m_GameObject);
        }

        // ---- destruction -------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0f) s_TimedDestroy.Add(new KeyValuePair<double, Object>(Time.s_Time + t, obj));
            else if (!s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            var comps = SubtreeComponents(go);
            if (!go.m_IsAsset)
            {
                foreach (var c in comps)
                    if (!c.m_Destroyed && c.m_EnableCalled) { c.m_EnableCalled = false; Call(c, Messages(c.GetType()).OnDisable); }
                foreach (var c in comps)
                {
                    if (c.m_Destroyed) continue;
                    if (c is MonoBehaviour mb) { StopCoroutines(mb, null); CancelInvoke(mb, null); }
                    if (c.m_Awoken) Call(c, Messages(c.GetType()).OnDestroy);
                }
            }
            if (go.m_Destroyed) return;
            var t = go.m_Transform;
            if (t.m_Parent != null) { t.m_Parent.m_Children.Remove(t); t.m_Parent = null; }
            go.m_Scene?.m_Roots.Remove(go);
            void Mark(Transform x)
            {
                var g = x.m_GameObject;
                g.m_Destroyed = true;
                foreach (var c in g.m_Components) c.m_Destroyed = true;
                s_NeedsCompact = true;
                foreach (var ch in x.m_Children) Mark(ch);
            }
            Mark(t);
        }

        static void DestroyComponent(Component c)
        {
            var go = c.m_GameObject;
            if (go != null && !go.m_IsAsset)
            {
                if (c.m_EnableCalled) { c.m_EnableCalled = false; Call(c, Messages(c.GetType()).OnDisable); }
                if (c is MonoBehaviour mb) { StopCoroutines(mb, null); CancelInvoke(mb, null); }
                if (c.m_Awoken && !c.m_Destroyed) Call(c, Messages(c.GetType()).OnDestroy);
            }
            if (c.m_Destroyed) return;
            c.m_Destroyed = true;
            go?.m_Components.Remove(c);
            s_NeedsCompact = true;
        }

        static void ProcessDestroys()
        {
            for (int i = s_TimedDestroy.Count - 1; i >= 0; i--)
                if (s_TimedDestroy[i].Key <= Time.s_Time + 1e-6)
                {
                    if (!s_PendingDestroy.Contains(s_TimedDestroy[i].Value)) s_PendingDestroy.Add(s_TimedDestroy[i].Value);
                    s_TimedDestroy.RemoveAt(i);
                }
            int guard = 0;
            while (s_PendingDestroy.Count > 0 && guard++ < 100)
            {
                var batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        // ---- messages ------------------------------------------------------------------------------

        internal sealed class MessageTable
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;
        }

        static readonly Dictionary<Type, MessageTable> s_Tables = new Dictionary<Type, MessageTable>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MessageTable Messages(Type t)
        {
            if (s_Tables.TryGetValue(t, out var m)) return m;
            m = new MessageTable
            {
                Awake = FindMethod(t, "Awake", 0), OnEnable = FindMethod(t, "OnEnable", 0), Start = FindMethod(t, "Start", 0),
                Update = FindMethod(t, "Update", 0), LateUpdate = FindMethod(t, "LateUpdate", 0), FixedUpdate = FindMethod(t, "FixedUpdate", 0),
                OnDisable = FindMethod(t, "OnDisable", 0), OnDestroy = FindMethod(t, "OnDestroy", 0),
            };
            s_Tables[t] = m;
            return m;
        }

        static bool IsEngineBase(Type t)
            => t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object) || t == typeof(Transform);

        // Finds an instance method by name on the type or its bases (private or public); paramCount -1 = any.
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (s_Methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
                    if (paramCount >= 0 && mi.GetParameters().Length != paramCount) continue;
                    found = mi;
                    break;
                }
                if (found != null) break;
            }
            s_Methods[key] = found;
            return found;
        }

        internal static object Call(Component c, MethodInfo m, object[] args = null)
        {
            if (m == null) return null;
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, c); }
            catch (Exception e) { Debug.LogException(e, c); }
            return null;
        }

        static void CallMessage(Component c, string name, params object[] args)
        {
            var m = FindMethod(c.GetType(), name, args.Length);
            if (m != null) Call(c, m, args.Length == 0 ? null : args);
        }

        internal static bool SendMessageTo(GameObject go, string methodName, object value)
        {
            bool any = false;
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                var t = c.GetType();
                var m = value != null ? (FindMethod(t, methodName, 1) ?? FindMethod(t, methodName, 0)) : (FindMethod(t, methodName, 0) ?? FindMethod(t, methodName, 1));
                if (m == null) continue;
                any = true;
                var ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    object v = value;
                    if (v == null && ps[0].ParameterType.IsValueType) v = Activator.CreateInstance(ps[0].ParameterType);
                    args = new[] { v };
                }
                Call(c, m, args);
            }
            return any;
        }

        // ---- finding ----------------------------------------------------------------------------------

        internal static List<Object> FindObjects(Type type, bool includeInactive, bool firstOnly)
        {
            var result = new List<Object>();
            Compact();
            foreach (var go in s_Objects.ToArray())
            {
                if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) { result.Add(go); if (firstOnly) return result; continue; }
                foreach (var c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) { result.Add(c); if (firstOnly) return result; }
            }
            return result;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name == null) return null;
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var go in s_Objects.ToArray())
            {
                if (go.m_Destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                var t = go.m_Transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0; i--)
                {
                    t = t.m_Parent;
                    if (t == null || t.m_GameObject.name != parts[i]) { ok = false; break; }
                }
                if (ok && rooted && t.m_Parent != null) ok = false;
                if (ok) return go;
            }
            return null;
        }

        // ---- coroutines ----------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = name };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var co in s_Coroutines)
                if (!co.m_Done && ReferenceEquals(co.m_Owner, owner) && (match == null || match(co))) co.m_Done = true;
        }

        static void Step(Coroutine co)
        {
            int guard = 0;
            while (!co.m_Done)
            {
                if (++guard > 100000) { Debug.LogError("Coroutine yielded nested enumerators without end; stopped."); co.m_Done = true; return; }
                var top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.m_Owner); co.m_Done = true; return; }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { co.m_Done = true; return; }
                    continue;
                }
                object y = top.Current;
                co.m_WaitObject = null;
                switch (y)
                {
                    case null:
                        co.m_WaitKind = 0; co.m_WaitFrame = Time.frameCount + 1; return;
                    case WaitForSeconds ws:
                        co.m_WaitKind = 1; co.m_WaitUntil = Time.s_Time + ws.m_Seconds; co.m_WaitFrame = Time.frameCount + 1; return;
                    case WaitForEndOfFrame _:
                        co.m_WaitKind = 2; co.m_WaitFrame = s_InFrame && !s_InEndOfFrame ? Time.frameCount : Time.frameCount + 1; return;
                    case WaitForFixedUpdate _:
                        co.m_WaitKind = 3; return;
                    case AsyncOperation op:
                        co.m_WaitKind = 5; co.m_WaitObject = op; co.m_WaitFrame = Time.frameCount + 1; return;
                    case Coroutine other:
                        if (other.m_Done) continue;
                        co.m_WaitKind = 6; co.m_WaitObject = other; co.m_WaitFrame = Time.frameCount; return;
                    case IEnumerator nested:
                        co.m_Stack.Push(nested); continue;
                    default:
                        co.m_WaitKind = 0; co.m_WaitFrame = Time.frameCount + 1; return;
                }
            }
        }

        static bool OwnerAlive(Coroutine co)
        {
            var o = co.m_Owner;
            return o != null && !o.m_Destroyed && o.m_GameObject != null && o.m_GameObject.activeInHierarchy;
        }

        static void RunCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (!OwnerAlive(co)) { co.m_Done = true; continue; }
                if (ready(co)) Step(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        static bool ReadyAfterUpdate(Coroutine co)
        {
            switch (co.m_WaitKind)
            {
                case 0: return Time.frameCount >= co.m_WaitFrame;
                case 1: return Time.frameCount >= co.m_WaitFrame && Time.s_Time >= co.m_WaitUntil - 1e-5;
                case 5: return Time.frameCount >= co.m_WaitFrame && ((AsyncOperation)co.m_WaitObject).isDone;
                case 6: return ((Coroutine)co.m_WaitObject).m_Done;
                default: return false;
            }
        }

        // ---- invoke ---------------------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            if (owner == null || owner.m_Destroyed) return;
            s_Invokes.Add(new InvokeEntry { Owner = owner, Name = name, Due = Time.s_Time + Math.Max(0f, time), Rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            foreach (var e in s_Invokes) if (ReferenceEquals(e.Owner, owner) && (name == null || e.Name == name)) e.Cancelled = true;
            s_Invokes.RemoveAll(e => e.Cancelled);
        }
        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            foreach (var e in s_Invokes) if (!e.Cancelled && ReferenceEquals(e.Owner, owner) && (name == null || e.Name == name)) return true;
            return false;
        }

        static void RunInvokes()
        {
            foreach (var e in s_Invokes.ToArray())
            {
                int n = 0;
                while (!e.Cancelled && e.Due <= Time.s_Time + 1e-6 && n++ < 100)
                {
                    if (e.Owner.m_Destroyed) { e.Cancelled = true; break; }
                    if (e.Rate < 0f) e.Cancelled = true; else e.Due += e.Rate;
                    var m = FindMethod(e.Owner.GetType(), e.Name, 0);
                    if (m == null) { Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Name + " couldn't be called."); e.Cancelled = true; break; }
                    Call(e.Owner, m);
                }
            }
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        // ---- the frame -------------------------------------------------------------------------------

        static void RunFrame()
        {
            if (s_InFrame) throw new InvalidOperationException("EngineHost.Frame() called from inside a frame.");
            s_InFrame = true;
            try
            {
                Time.BeginFrame();
                Compact();

                var starting = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                foreach (var c in starting)
                {
                    if (c.m_Destroyed || c.m_Started || !c.m_EnableCalled) continue;
                    c.m_Started = true;
                    var start = Messages(c.GetType()).Start;
                    if (start == null) continue;
                    var r = Call(c, start);
                    if (r is IEnumerator e && c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) StartCoroutine(mb, e, "Start");
                }

                s_FixedAccumulator += Time.deltaTime;
                int fixedSteps = 0;
                // At most 10 fixed steps run in one frame, and any time left over stays in the
                // accumulator for later frames, whereas Unity bounds this catch-up with
                // Time.maximumDeltaTime instead of a step count.
                while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6 && Time.fixedDeltaTime > 0f && fixedSteps++ < 10)
                {
                    s_FixedAccumulator -= Time.fixedDeltaTime;
                    Time.s_InFixed = true;
                    try
                    {
                        Time.s_FixedTime += Time.fixedDeltaTime;
                        foreach (var c in s_Behaviours.ToArray())
                            if (c.m_Started && c.m_EnableCalled && !c.m_Destroyed) Call(c, Messages(c.GetType()).FixedUpdate);
                        Raise(OnFixedUpdate);
                        RunCoroutines(co => co.m_WaitKind == 3);
                    }
                    finally { Time.s_InFixed = false; }
                }
                if (s_FixedAccumulator < 0) s_FixedAccumulator = 0;

                foreach (var c in s_Behaviours.ToArray())
                    if (c.m_Started && c.m_EnableCalled && !c.m_Destroyed) Call(c, Messages(c.GetType()).Update);
                Raise(OnUpdate);

                RunCoroutines(ReadyAfterUpdate);
                RunInvokes();

                foreach (var c in s_Behaviours.ToArray())
                    if (c.m_Started && c.m_EnableCalled && !c.m_Destroyed) Call(c, Messages(c.GetType()).LateUpdate);
                Raise(OnLateUpdate);

                s_InEndOfFrame = true;
                RunCoroutines(co => co.m_WaitKind == 2 && Time.frameCount >= co.m_WaitFrame);
                s_InEndOfFrame = false;

                ProcessDestroys();
                ProcessSceneLoads();
                Input.EndFrame();
            }
            finally
            {
                s_InFrame = false;
                s_InEndOfFrame = false;
            }
        }
    }
}
