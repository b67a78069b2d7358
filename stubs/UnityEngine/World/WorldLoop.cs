// Stand-in helper for Unity's physics/animation/audio/navigation update (Unity engine internals): registries and the per-frame hooks.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // Components of one kind that have been seen (created, awoken or enabled); live ones are filtered at use.
    internal sealed partial class LiveSet<T> where T : Component
    {
        readonly List<T> m_Items = new List<T>();
        readonly HashSet<T> m_Seen = new HashSet<T>(ReferenceEqualityComparer.Instance);

        public LiveSet() { WorldLoop.Ensure(); WorldLoop.Resets += Clear; }

        public void Add(T c)
        {
            if (!ReferenceEquals(c, null) && m_Seen.Add(c)) m_Items.Add(c);
        }
        public void Clear() { m_Items.Clear(); m_Seen.Clear(); }

        // Fills 'into' with the components that are not destroyed and pass 'live' (in the order first seen).
        public List<T> Snapshot(List<T> into, Func<T, bool> live)
        {
            into.Clear();
            for (int i = 0; i < m_Items.Count; i++)
            {
                T c = m_Items[i];
                if (c.m_Destroyed) { m_Seen.Remove(c); m_Items.RemoveAt(i); i--; continue; }
                if (c.gameObject != null && c.gameObject.m_IsAsset) continue;
                if (live(c)) into.Add(c);
            }
            return into;
        }
    }

    internal static partial class WorldLoop
    {
        static bool s_Hooked;
        internal static event Action Resets;

        internal static void Ensure()
        {
            if (s_Hooked) return;
            s_Hooked = true;
            EngineHost.OnReset += Physics.ResetState;
            EngineHost.OnReset += () => Resets?.Invoke();
            EngineHost.OnFixedUpdate += Physics.Step;
            EngineHost.OnUpdate += AI.NavMeshAgent.TickAll;
            EngineHost.OnUpdate += Animator.TickAll;
            EngineHost.OnUpdate += AudioSource.TickAll;
            EngineHost.OnUpdate += ParticleSystem.TickAll;
        }

        // A native component works while enabled on an active scene object (its OnEnable may still be queued).
        internal static bool Live(Behaviour b) => !b.m_Destroyed && b.m_Enabled && b.m_GameObject != null && !b.m_GameObject.m_IsAsset && b.m_GameObject.activeInHierarchy;

        // Calls a parameterless message on the enabled MonoBehaviours of an object; true when one had it.
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool CallOnScripts(GameObject go, string message)
        {
            bool any = false;
            foreach (var mb in go.GetComponents<MonoBehaviour>())
            {
                if (mb == null || !mb.enabled) continue;
                var key = (mb.GetType(), message);
                if (!s_Methods.TryGetValue(key, out var m))
                {
                    for (Type t = key.Item1; t != null && m == null; t = t.BaseType)
                        m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    s_Methods[key] = m;
                }
                if (m == null) continue;
                any = true;
                try { m.Invoke(mb, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
            return any;
        }
    }
}
