// Builds the objects of a scene or prefab and fills what the inspector would have filled (DESIGN.md, "The Player").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The objects one scene (or prefab) builder makes; its roots are wired together when the builder is done.
public sealed class Build
{
    public readonly List<GameObject> Roots = new List<GameObject>();

    public GameObject Root(string name, params Type[] types)
    {
        var go = Wiring.New(name, types);
        Roots.Add(go);
        return go;
    }

    public static Action Scene(Action<Build> body) => () =>
    {
        var b = new Build();
        body(b);
        Wiring.Wire(b.Roots);
    };

    public static Func<GameObject> Prefab(Action<Build> body) => () =>
    {
        var b = new Build();
        body(b);
        Wiring.Wire(b.Roots);
        return b.Roots[0];
    };
}

public static class BuildExtensions
{
    public static GameObject Add(this GameObject parent, string name, params Type[] types)
    {
        var go = Wiring.New(name, types, parent.GetComponent<RectTransform>() != null);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    // n children named prefix1..prefixN, each with the types given; their first component of type T, as an inspector array holds them.
    public static T[] Many<T>(this GameObject parent, string prefix, int n, params Type[] types) where T : Component
    {
        var r = new T[n];
        for (int i = 0; i < n; i++) r[i] = parent.Add(prefix + (i + 1), types.Length == 0 ? new[] { typeof(T) } : types).GetComponent<T>();
        return r;
    }

    // Inspector arrays of n entries each: objects (children under a holder named after the field) or blank art.
    public static GameObject Arrays<T>(this GameObject go, int n, params string[] fields) where T : Component
    {
        var c = go.GetComponent<T>();
        foreach (var name in fields)
        {
            var f = Wiring.FindField(typeof(T), name);
            if (f == null || !f.FieldType.IsArray) throw new MissingFieldException(typeof(T).Name, name);
            var e = f.FieldType.GetElementType();
            var a = Array.CreateInstance(e, n);
            var holder = typeof(Component).IsAssignableFrom(e) || e == typeof(GameObject) ? go.Add(name) : null;
            for (int i = 0; i < n; i++)
            {
                if (holder == null) { a.SetValue(Wiring.Placeholder(e, name + i), i); continue; }
                var child = holder.Add(name + i, e == typeof(GameObject) ? Type.EmptyTypes : new[] { e });
                a.SetValue(e == typeof(GameObject) ? child : (object)child.GetComponent(e), i);
            }
            f.SetValue(c, a);
        }
        return go;
    }

    public static GameObject AddComponents(this GameObject go, params Type[] types)
    {
        foreach (var t in types) go.AddComponent(t);
        return go;
    }

    // Typed inspector value on the component T of the object.
    public static GameObject Set<T>(this GameObject go, Action<T> set) where T : Component
    {
        var c = go.GetComponent<T>();
        if (c == null) throw new InvalidOperationException(go.name + " has no " + typeof(T).Name);
        set(c);
        return go;
    }

    // An inspector value of a private serialized field (the name is checked: a rename fails loudly).
    public static GameObject Field<T>(this GameObject go, string field, object value) where T : Component
    {
        var c = go.GetComponent<T>();
        var f = Wiring.FindField(typeof(T), field) ?? throw new MissingFieldException(typeof(T).Name, field);
        f.SetValue(c, value);
        return go;
    }

    // Fields the scene leaves empty (what the inspector left unset), so auto-wiring passes them by.
    public static GameObject NoWire<T>(this GameObject go, params string[] fields) where T : Component
    {
        var c = go.GetComponent<T>();
        foreach (var f in fields)
        {
            if (Wiring.FindField(typeof(T), f) == null) throw new MissingFieldException(typeof(T).Name, f);
            Wiring.Skip.Add((c, f));
        }
        return go;
    }

    public static GameObject Inactive(this GameObject go) { go.SetActive(false); return go; }
    public static GameObject Tagged(this GameObject go, string tag) { go.tag = tag; return go; }
}

public static class Wiring
{
    /// <summary>
    /// Unity's serializer creates and follows nested serializable classes down to about ten levels;
    /// here they are created and wired only to three levels, and a null one below that stays null.
    /// </summary>
    const int MaxDepth = 3;
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static readonly Assembly Engine = typeof(GameObject).Assembly;
    // Engine component types that a scene holds once and every field means (other engine types get a child per field).
    static readonly Type[] SceneWide = { typeof(Camera), typeof(Light), typeof(Canvas), typeof(EventSystem) };

    internal static GameObject New(string name, Type[] types, bool rect = false)
    {
        bool ui = rect;
        foreach (var t in types) if (IsUi(t)) ui = true;
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        foreach (var t in types) go.AddComponent(t);
        return go;
    }

    static bool IsUi(Type t) => typeof(UIBehaviour).IsAssignableFrom(t) || typeof(Canvas).IsAssignableFrom(t) || typeof(RectTransform).IsAssignableFrom(t);

    public static FieldInfo FindField(Type t, string name)
    {
        for (; t != null && t != typeof(object); t = t.BaseType)
        {
            var f = t.GetField(name, Fields);
            if (f != null) return f;
        }
        return null;
    }

    static bool Serialized(FieldInfo f)
    {
        if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
        return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
    }

    // Serialized fields of a game type, base classes included, engine base classes left out.
    static IEnumerable<FieldInfo> SerializedFields(Type t)
    {
        for (; t != null && t != typeof(object) && t.Assembly != Engine; t = t.BaseType)
            foreach (var f in t.GetFields(Fields))
                if (Serialized(f)) yield return f;
    }

    sealed class Context
    {
        public readonly List<Component> All = new List<Component>();
        public readonly Queue<Component> Pending = new Queue<Component>();

        public void Take(GameObject go)
        {
            foreach (var c in go.GetComponentsInChildren<Component>(true))
            {
                All.Add(c);
                Pending.Enqueue(c);
            }
        }
    }

    internal static readonly HashSet<(object, string)> Skip = new HashSet<(object, string)>();

    public static void Wire(IEnumerable<GameObject> roots)
    {
        var ctx = new Context();
        foreach (var r in roots) ctx.Take(r);
        while (ctx.Pending.Count > 0)
        {
            var c = ctx.Pending.Dequeue();
            if (c == null) continue;
            if (c is ScrollRect sr && sr.content == null)
            {
                var content = NewChild(ctx, c.gameObject, "Content", typeof(RectTransform));
                sr.content = (RectTransform)content.transform;
            }
            if (c is AudioSource audio && audio.clip == null) audio.clip = (AudioClip)Placeholder(typeof(AudioClip), c.name);
            if (c.GetType().Assembly != Engine) WireObject(ctx, c, c.gameObject, 0);
        }
        // Only this build's entries: a prefab built while a scene is being built is wired first, and leaves the scene's alone.
        Skip.RemoveWhere(s => s.Item1 is Component k && ctx.All.Contains(k));
    }

    static void WireObject(Context ctx, object target, GameObject host, int depth)
    {
        // Two fields of one type on one object mean two objects (e.g. NewsInfo and NewsInfoSecond).
        var taken = new List<Component>();
        foreach (var f in SerializedFields(target.GetType()))
        {
            var ft = f.FieldType;
            if (Skip.Contains((target, f.Name))) continue;
            var value = f.GetValue(target);
            if (typeof(UnityEngine.Object).IsAssignableFrom(ft))
            {
                // In Unity an object reference the inspector left unset stays null; here an empty
                // one is filled by Resolve with a reused scene object, a new child or blank art,
                // unless NoWire listed it.
                if (value as UnityEngine.Object == null)
                {
                    var r = Resolve(ctx, ft, f.Name, host, taken);
                    if (r != null) f.SetValue(target, r);
                }
                if (f.GetValue(target) is Component used) taken.Add(used);
            }
            else if (ft == typeof(string))
            {
                if (value == null) f.SetValue(target, "");
            }
            else if (ft.IsArray)
            {
                if (value == null && ft.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
            }
            else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (value == null) f.SetValue(target, Activator.CreateInstance(ft));
            }
#pragma warning disable SYSLIB0050 // Unity's own test of a serializable class
            else if ((ft.Attributes & TypeAttributes.Serializable) != 0 && !ft.IsPrimitive && !ft.IsGenericType && !ft.IsEnum && !typeof(Delegate).IsAssignableFrom(ft) && !ft.IsAbstract
                     && !typeof(IDictionary).IsAssignableFrom(ft) && (ft.IsValueType || ft.GetConstructor(Type.EmptyTypes) != null))
            {
#pragma warning restore SYSLIB0050
                if (value == null)
                {
                    if (depth >= MaxDepth) continue;
                    value = Activator.CreateInstance(ft);
                }
                if (depth < MaxDepth && ft.Assembly != Engine && ft.Assembly != typeof(object).Assembly)
                    WireObject(ctx, value, host, depth + 1);
                f.SetValue(target, value);
            }
        }
    }

    static UnityEngine.Object Resolve(Context ctx, Type ft, string name, GameObject host, List<Component> taken)
    {
        if (ft == typeof(GameObject)) return NewChild(ctx, host, name);
        if (typeof(Transform).IsAssignableFrom(ft)) return NewChild(ctx, host, name, ft).transform;
        if (typeof(Component).IsAssignableFrom(ft))
        {
            if (Reused(ft))
                foreach (var c in ctx.All)
                    if (c != null && ft.IsInstanceOfType(c) && !taken.Contains(c)) return c;
            var concrete = Concrete(ft);
            if (concrete == null) return null;
            var child = NewChild(ctx, host, name, concrete);
            if (StartsHidden(concrete)) child.SetActive(false);
            return child.GetComponent(ft);
        }
        return Placeholder(ft, name);
    }

    // A panel that shows and hides itself (Show or Open, and Hide or Close) waits hidden in the scene until it is shown.
    static bool StartsHidden(Type t)
    {
        if (t.Assembly == Engine) return false;
        var ms = t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        return Array.Exists(ms, m => m.Name is "Show" or "ShowPanel" or "Open" or "OpenPanel")
            && Array.Exists(ms, m => m.Name is "Hide" or "HidePanel" or "Close" or "ClosePanel" or "CloseWindow");
    }

    static bool Reused(Type t)
    {
        if (Array.Exists(SceneWide, s => s.IsAssignableFrom(t))) return true;
        if (t.Assembly == Engine || typeof(Graphic).IsAssignableFrom(t) || typeof(Selectable).IsAssignableFrom(t)) return false;
        return true;
    }

    static Type Concrete(Type t)
    {
        if (!t.IsAbstract) return t;
        if (typeof(Graphic).IsAssignableFrom(t)) return typeof(Image);
        if (t == typeof(Selectable)) return typeof(Button);
        if (t == typeof(Collider)) return typeof(BoxCollider);
        if (t == typeof(Renderer)) return typeof(MeshRenderer);
        if (t.Assembly == Engine) return null;
        Type only = null;
        foreach (var s in t.Assembly.GetTypes())
            if (!s.IsAbstract && t.IsAssignableFrom(s) && !s.ContainsGenericParameters)
            {
                if (only != null) return null;
                only = s;
            }
        return only;
    }

    static GameObject NewChild(Context ctx, GameObject host, string name, Type type = null)
    {
        var types = type == null || type == typeof(Transform) ? Type.EmptyTypes : new[] { type };
        var go = host.Add(name, types);
        ctx.Take(go);
        return go;
    }

    // Art the scenes would reference (sprites, materials, sounds): blank stand-ins, as Resources gives.
    internal static UnityEngine.Object Placeholder(Type t, string name)
    {
        UnityEngine.Object o = null;
        if (t == typeof(Sprite)) o = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));
        else if (t == typeof(Texture2D) || t == typeof(Texture)) o = new Texture2D(8, 8);
        else if (t == typeof(Material)) o = new Material(Shader.Find("Standard"));
        else if (t == typeof(AudioClip)) o = AudioClip.Create(name, 0, 1, 44100, false);
        else if (t == typeof(Shader)) o = Shader.Find(name);
        else if (t == typeof(TextAsset)) return null;
        else if (!t.IsAbstract)
        {
            try { o = (UnityEngine.Object)Activator.CreateInstance(t, true); } catch (Exception) { return null; }
        }
        if (o != null) o.name = name;
        return o;
    }
}
