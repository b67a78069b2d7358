// Stand-in for Zenject (dependency injection for Unity), written from the calls src/ makes.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
        public bool Optional;
    }

    public class DiContainer
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        readonly Dictionary<Type, object> _bindings = new Dictionary<Type, object>();
        readonly HashSet<object> _injected = new HashSet<object>(ReferenceEqualityComparer.Instance);
        readonly HashSet<object> _queued = new HashSet<object>(ReferenceEqualityComparer.Instance);
        readonly HashSet<object> _injecting = new HashSet<object>(ReferenceEqualityComparer.Instance);

        public DiContainer() { _bindings[typeof(DiContainer)] = this; }

        /// <summary>
        /// Binding the same contract again replaces the earlier instance, and nothing is returned;
        /// Zenject returns a binder and keeps every binding of a contract.
        /// </summary>
        public void BindInstance<TContract>(TContract instance) { _bindings[typeof(TContract)] = instance; }

        // Bound to something live: a binding to null (or to a destroyed object) does not count.
        bool CanResolve(Type contract)
        {
            if (!_bindings.TryGetValue(contract, out var v) || v == null) return false;
            return !(v is UnityEngine.Object o) || o != null;
        }

        public object Resolve(Type contract)
        {
            // An unbound contract gives null here, unlike Zenject, which throws when a required
            // contract has no binding.
            if (!_bindings.TryGetValue(contract, out var instance)) return null;
            // A bound instance still waiting for its own injection is injected before it is handed on.
            if (instance != null && _queued.Contains(instance) && !_injected.Contains(instance) && !_injecting.Contains(instance))
                TryInject(instance);
            return instance;
        }

        public TContract Resolve<TContract>() => (TContract)Resolve(typeof(TContract));

        public bool IsInjected(object target) => _injected.Contains(target);

        public void Inject(object target)
        {
            if (!TryInject(target))
                throw new InvalidOperationException("Zenject: unresolved dependencies of " + target.GetType().FullName);
        }

        // Injects every target that can be satisfied; targets with unresolved dependencies stay pending for a later run.
        public void InjectAll(IList<object> targets)
        {
            foreach (var t in targets) if (t != null) _queued.Add(t);
            foreach (var t in targets)
            {
                if (t == null || _injected.Contains(t)) continue;
                if (!TryInject(t))
                    Debug.LogWarning("Zenject: " + t.GetType().FullName + " not injected yet, missing " + string.Join(", ", Missing(t)));
            }
        }

        bool TryInject(object target)
        {
            if (_injected.Contains(target)) return true;
            if (Missing(target).Count > 0) return false;
            _injecting.Add(target);
            try
            {
                var chain = Chain(target.GetType());
                foreach (var type in chain)
                {
                    foreach (var f in type.GetFields(Members))
                        if (IsInject(f, out var opt)) f.SetValue(target, Resolve(f.FieldType));
                    foreach (var p in type.GetProperties(Members))
                        if (p.CanWrite && IsInject(p, out var opt)) p.SetValue(target, Resolve(p.PropertyType));
                }
                var called = new HashSet<MethodInfo>();
                foreach (var type in chain)
                    foreach (var m in type.GetMethods(Members))
                    {
                        if (!IsInject(m, out var opt) || !called.Add(m.GetBaseDefinition())) continue;
                        var ps = m.GetParameters();
                        var args = new object[ps.Length];
                        for (int i = 0; i < ps.Length; i++) args[i] = Resolve(ps[i].ParameterType);
                        InvokeMember(m, target, args);
                    }
                _injected.Add(target);
                return true;
            }
            finally { _injecting.Remove(target); }
        }

        static void InvokeMember(MethodInfo m, object target, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        List<string> Missing(object target)
        {
            var missing = new List<string>();
            foreach (var type in Chain(target.GetType()))
            {
                foreach (var f in type.GetFields(Members))
                    if (IsInject(f, out var opt) && !opt && !CanResolve(f.FieldType)) missing.Add(f.FieldType.Name);
                foreach (var p in type.GetProperties(Members))
                    if (p.CanWrite && IsInject(p, out var opt) && !opt && !CanResolve(p.PropertyType)) missing.Add(p.PropertyType.Name);
                foreach (var m in type.GetMethods(Members))
                    if (IsInject(m, out var opt))
                        foreach (var ps in m.GetParameters())
                        {
                            var pa = ps.GetCustomAttribute<InjectAttribute>();
                            if ((pa == null || !pa.Optional) && !CanResolve(ps.ParameterType)) missing.Add(ps.ParameterType.Name);
                        }
            }
            return missing;
        }

        static bool IsInject(MemberInfo m, out bool optional)
        {
            var a = m.GetCustomAttribute<InjectAttribute>(false);
            optional = a != null && a.Optional;
            return a != null;
        }

        // Base types first, as Zenject fills base members before derived ones.
        static List<Type> Chain(Type t)
        {
            var list = new List<Type>();
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) list.Insert(0, t);
            return list;
        }
    }

    public abstract class MonoInstallerBase : MonoBehaviour
    {
        [Inject] protected DiContainer Container { get; set; }

        internal void SetContainer(DiContainer container) { Container = container; }

        public virtual void InstallBindings() { throw new NotImplementedException(GetType().Name + ".InstallBindings"); }
    }

    public class MonoInstaller : MonoInstallerBase { }

    public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived> { }

    public class SceneContext : MonoBehaviour
    {
        public bool autoRun = true;

        public DiContainer Container { get; private set; }
        public bool HasRun { get; private set; }

        void Awake()
        {
            if (autoRun) Run();
        }

        // Installs every MonoInstaller of the loaded scenes, then injects every MonoBehaviour there (inactive ones too).
        // The game runs it once its additive UI scenes are in and binds objects of those scenes, so the scope is
        // all loaded scenes, not only this one.
        // Running again re-installs and injects what was still pending.
        public void Run()
        {
            if (Container == null) Container = new DiContainer();
            var behaviours = CollectBehaviours();
            var installers = new List<MonoInstallerBase>();
            foreach (var b in behaviours)
                if (b is MonoInstallerBase i) { i.SetContainer(Container); installers.Add(i); }
            foreach (var i in installers) i.InstallBindings();
            var targets = new List<object>();
            foreach (var b in behaviours)
                if (!(b is SceneContext) && !(b is MonoInstallerBase)) targets.Add(b);
            Container.InjectAll(targets);
            HasRun = true;
        }

        static List<MonoBehaviour> CollectBehaviours()
        {
            var result = new List<MonoBehaviour>();
            foreach (var b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true))
                if (b != null) result.Add(b);
            return result;
        }
    }
}
