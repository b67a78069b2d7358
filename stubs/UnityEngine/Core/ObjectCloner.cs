// Instantiate of the engine stand-in: clones an object tree and its serialized fields (internal, not Unity API).
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            EngineHost.BeginDefer();
            try
            {
                var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                GameObject clone = CloneTree(srcGo, map);
                clone.name = srcGo.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component sc && !(sc is Transform)) CopyComponent(sc, (Component)pair.Value, map);
                var t = clone.m_Transform;
                if (parent != null) t.SetParent(parent, worldSpace);
                if (position.HasValue) t.position = position.Value;
                if (rotation.HasValue) t.rotation = rotation.Value;
                return map[original];
            }
            finally { EngineHost.EndDefer(); }
        }

        // Creates the game objects and components first (no fields copied yet), keeping the source's active state.
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = src.m_Transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.isStatic = src.isStatic;
            go.hideFlags = src.hideFlags;
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            go.m_Transform.CopyLocalFrom(src.m_Transform);
            foreach (var c in src.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed) continue;
                var existing = FindUnmapped(go, c.GetType(), map);
                Component nc = existing ?? EngineHost.AddComponent(go, c.GetType());
                if (nc == null) continue;
                map[c] = nc;
                if (c is Behaviour sb && nc is Behaviour nb) nb.m_Enabled = sb.m_Enabled;
            }
            foreach (var child in src.m_Transform.m_Children.ToArray())
            {
                var cc = CloneTree(child.m_GameObject, map);
                var ct = cc.m_Transform;
                ct.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(ct);
                cc.m_Scene?.m_Roots.Remove(cc);
                cc.m_Scene = go.m_Scene;
                ct.CopyLocalFrom(child);
            }
            return go;
        }

        // A component added already by RequireComponent on the clone is reused for the source's component of that type.
        static Component FindUnmapped(GameObject go, Type type, Dictionary<Object, Object> map)
        {
            foreach (var c in go.m_Components)
            {
                if (c.GetType() != type || c is Transform) continue;
                bool used = false;
                foreach (var v in map.Values) if (ReferenceEquals(v, c)) { used = true; break; }
                if (!used) return c;
            }
            return null;
        }

        static readonly Dictionary<(Type, bool), FieldInfo[]> s_Fields = new Dictionary<(Type, bool), FieldInfo[]>();

        static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        // Fields copied for a type: the serialized ones (public or [SerializeField], not [NonSerialized], not readonly,
        // of a type Unity serializes); for an engine stand-in component every such instance field, private ones too,
        // except the engine's own bookkeeping in Object/Component/Behaviour/MonoBehaviour.
        static FieldInfo[] FieldsOf(Type type, bool component)
        {
            if (s_Fields.TryGetValue((type, component), out var r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral) continue;
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false) || (component && IsEngineType(t));
                    if (!serialized || !IsSerializableType(f.FieldType, 0)) continue;
                    list.Add(f);
                }
            }
            r = list.ToArray();
            s_Fields[(type, component)] = r;
            return r;
        }

        static bool IsListType(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool IsSerializableType(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t == typeof(object) || t.IsPointer) return false;
            if (t.IsArray) return depth == 0 && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), depth + 1);
            if (IsListType(t)) return depth == 0 && IsSerializableType(t.GetGenericArguments()[0], depth + 1);
            if (t.IsValueType) return IsEngineType(t) || (t.Attributes & TypeAttributes.Serializable) != 0;
            if (t.IsAbstract || typeof(IEnumerable).IsAssignableFrom(t)) return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
        {
            foreach (var f in FieldsOf(src.GetType(), true))
            {
                object nv = CopyValue(f.FieldType, f.GetValue(src), map, 0);
                try { f.SetValue(dst, nv); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        // Copies a field value the way Unity's serializer would: value types and strings as they are, object references
        // re-pointed into the clone, arrays and lists into new ones, [Serializable] classes and structs deep.
        static object CopyValue(Type declared, object v, Dictionary<Object, Object> map, int depth)
        {
            // A null field value stays null in the clone. Unity's serializer keeps no null for a
            // field of a [Serializable] class, array or list, so in Unity the clone gets an empty
            // instance there instead.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            // The value's runtime type decides how it is copied, so a subclass instance in a field
            // declared as its base class keeps its subclass here. Unity's serializer, without
            // [SerializeReference], copies by the declared field type and drops the subclass part.
            Type actual = v.GetType();
            if (actual.IsPrimitive || actual.IsEnum || v is string || v is decimal) return v;
            // Past depth 10 the value silently becomes null. Unity also stops at a depth of 10 but
            // logs a warning about the serialization depth limit.
            if (depth > 10) return null;
            if (actual.IsValueType)
            {
                if (IsEngineType(actual)) return v;
                object boxed = RuntimeHelpers.GetUninitializedObject(actual);
                CopyFields(v, boxed, map, depth + 1);
                return boxed;
            }
            if (actual.IsArray)
            {
                var src = (Array)v;
                var et = actual.GetElementType();
                var arr = Array.CreateInstance(et, src.Length);
                for (int i = 0; i < src.Length; i++) arr.SetValue(CopyValue(et, src.GetValue(i), map, depth + 1), i);
                return arr;
            }
            if (IsListType(actual))
            {
                var et = actual.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(actual);
                foreach (var item in (IList)v) list.Add(CopyValue(et, item, map, depth + 1));
                return list;
            }
            if (!IsSerializableType(actual, 1)) return v;
            object copy;
            try { copy = Activator.CreateInstance(actual, true); }
            catch { copy = RuntimeHelpers.GetUninitializedObject(actual); }
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in FieldsOf(src.GetType(), false))
            {
                object nv = CopyValue(f.FieldType, f.GetValue(src), map, depth);
                try { f.SetValue(dst, nv); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
