// Stand-in for UnityEngine.Events (UnityAction delegates, UnityEvent) (Unity engine), written from the calls src/ makes.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract partial class UnityEventBase
    {
        // Runtime listeners are not serialized, so a cloned event starts without them (as in Unity).
        [NonSerialized] private List<Delegate> m_Calls;

        private List<Delegate> Calls { get { return m_Calls ??= new List<Delegate>(); } }

        protected void AddCall(Delegate call) { if (call != null) Calls.Add(call); }
        protected void RemoveCall(Delegate call) { if (call != null) Calls.RemoveAll(d => d.Equals(call)); }
        // A snapshot, so listeners added or removed while invoking take effect from the next Invoke.
        protected Delegate[] Snapshot() { return m_Calls == null || m_Calls.Count == 0 ? Array.Empty<Delegate>() : m_Calls.ToArray(); }

        public void RemoveAllListeners() { m_Calls?.Clear(); }

        // Calls wired in the inspector (persistent calls): serialized, so in a clone they point at the clone's objects.
        [SerializeField] private List<PersistentCall> m_PersistentCalls;


        internal void AddPersistentCall(Object target, string method) { (m_PersistentCalls ??= new List<PersistentCall>()).Add(new PersistentCall { m_Target = target, m_MethodName = method }); }

        // Each persistent call, before the runtime listeners: the target's public method of that name, given the event's
        // arguments when it takes them (a dynamic call), else none.
        protected void InvokePersistent(object[] args)
        {
            if (m_PersistentCalls == null) return;
            foreach (var c in m_PersistentCalls.ToArray())
            {
                if (c.m_Target == null) continue;
                MethodInfo m = null;
                foreach (var x in c.m_Target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
                    if (x.Name == c.m_MethodName && (x.GetParameters().Length == args.Length || x.GetParameters().Length == 0) && (m == null || x.GetParameters().Length > 0)) m = x;
                if (m == null) throw new MissingMethodException(c.m_Target.GetType().Name, c.m_MethodName);
                try { m.Invoke(c.m_Target, m.GetParameters().Length == 0 ? null : args); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
    }

    [Serializable]
    internal sealed class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_MethodName;
    }

    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { InvokePersistent(Array.Empty<object>()); foreach (var d in Snapshot()) ((UnityAction)d)(); }
    }

    [Serializable]
    public partial class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { InvokePersistent(new object[] { arg0 }); foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }

    [Serializable]
    public partial class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokePersistent(new object[] { arg0, arg1 }); foreach (var d in Snapshot()) ((UnityAction<T0, T1>)d)(arg0, arg1); }
    }
}
