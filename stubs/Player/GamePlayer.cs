// The host's part (Unity's player): boots the first scene and runs the commands a person or a script gives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public sealed class PlayerOptions
{
    public string DataPath = Path.GetFullPath("userdata");
    public string FilesPath;
    public string Ntp;
}

public static class GamePlayer
{
    public const string FirstScene = "Logo";
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void Boot(string persistentDataPath, PlayerOptions options = null)
    {
        options ??= new PlayerOptions();
        options.DataPath = persistentDataPath;
        Directory.CreateDirectory(persistentDataPath);
        EngineHost.Reset(persistentDataPath);
        Services.Install(options.FilesPath, options.Ntp);
        SceneTable.Register();
        PrefabTable.Register();
        EngineHost.LoadSceneNow(FirstScene);
    }

    public static void Frames(int n) => EngineHost.Frames(n);

    public static string Execute(string line)
    {
        var a = Split(line);
        if (a.Count == 0) return "";
        try
        {
            switch (a[0].ToLowerInvariant())
            {
                case "frames": Frames(Int(a, 1)); return "frames " + Time.frameCount + ", time " + Time.time.ToString("0.00", Inv);
                case "seconds": Frames(Mathf.CeilToInt(Float(a, 1) / EngineHost.FrameStep)); return "frames " + Time.frameCount + ", time " + Time.time.ToString("0.00", Inv);
                case "call": return Call(a);
                case "click": return Click(Arg(a, 1), a.Count > 3 ? new Vector2(Float(a, 2), Float(a, 3)) : (Vector2?)null);
                case "drag": return Drag(Arg(a, 1), new Vector2(Float(a, 2), Float(a, 3)), new Vector2(Float(a, 4), Float(a, 5)));
                case "tap": EngineHost.Tap(new Vector2(Float(a, 1), Float(a, 2))); Frames(2); return "tapped";
                case "key": return Key(Arg(a, 1));
                case "axis": EngineHost.SetAxis(Arg(a, 1), Float(a, 2)); return "axis " + a[1] + " = " + a[2];
                case "ui": return Ui();
                case "tree": return Tree(a.Count > 1 ? a[1] : null);
                case "scenes": return string.Join("\n", EngineHost.LoadedScenes.Select(s => s.name + (s == SceneManager.GetActiveScene() ? " (active)" : "")));
                case "quit": EngineHost.Quit(); return "bye";
                case "help": return "commands: frames N | seconds S | call Type.Method [args] | click <name or path> [X Y] | drag <name or path> X1 Y1 X2 Y2 | tap X Y | key <KeyCode> | axis <name> <value> | ui | tree [path] | scenes | quit";
                default: return "unknown command '" + a[0] + "' (help lists them)";
            }
        }
        catch (ArgumentException e) { return e.Message; }
        catch (Exception e) { return "error: " + (e.InnerException ?? e).Message; }
    }

    static List<string> Split(string line)
    {
        var r = new List<string>();
        var sb = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char ch in line ?? "")
        {
            if (ch == '"') { quoted = !quoted; any = true; }
            else if (char.IsWhiteSpace(ch) && !quoted) { if (any) r.Add(sb.ToString()); sb.Clear(); any = false; }
            else { sb.Append(ch); any = true; }
        }
        if (any) r.Add(sb.ToString());
        return r;
    }

    static string Arg(List<string> a, int i) => i < a.Count ? a[i] : throw new ArgumentException("missing argument " + i + " of " + a[0]);
    static int Int(List<string> a, int i) => int.TryParse(Arg(a, i), NumberStyles.Integer, Inv, out var v) && v >= 0 ? v : throw new ArgumentException("not a count: " + a[i]);
    static float Float(List<string> a, int i) => float.TryParse(Arg(a, i), NumberStyles.Float, Inv, out var v) ? v : throw new ArgumentException("not a number: " + a[i]);

    static string Call(List<string> a)
    {
        string target = Arg(a, 1);
        int dot = target.LastIndexOf('.');
        if (dot <= 0) return "usage: call Type.Method [args...]";
        string typeName = target.Substring(0, dot), method = target.Substring(dot + 1);
        var types = typeof(SceneMenu).Assembly.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t) && (t.Name == typeName || t.FullName == typeName)).ToList();
        if (types.Count == 0) return "no component type " + typeName;
        var type = types[0];
        var live = EngineHost.AllGameObjects.SelectMany(g => g.GetComponents(type)).OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1).FirstOrDefault();
        if (live == null) return "no live " + type.Name;
        var args = a.Skip(2).ToArray();
        foreach (var m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == method && m.GetParameters().Length == args.Length))
        {
            var ps = m.GetParameters();
            var values = new object[ps.Length];
            bool ok = true;
            for (int i = 0; i < ps.Length && ok; i++) ok = Convert(args[i], ps[i].ParameterType, out values[i]);
            if (!ok) continue;
            var result = m.Invoke(live, values);
            return type.Name + "." + method + (m.ReturnType == typeof(void) ? " done" : " = " + result);
        }
        return "no public method " + type.Name + "." + method + " taking " + args.Length + " simple argument(s)";
    }

    static bool Convert(string s, Type t, out object v)
    {
        v = null;
        if (t == typeof(string)) { v = s; return true; }
        if (t == typeof(int) && int.TryParse(s, NumberStyles.Integer, Inv, out var i)) { v = i; return true; }
        if (t == typeof(float) && float.TryParse(s, NumberStyles.Float, Inv, out var f)) { v = f; return true; }
        if (t == typeof(bool) && bool.TryParse(s, out var b)) { v = b; return true; }
        if (t.IsEnum && Enum.TryParse(t, s, true, out var e)) { v = e; return true; }
        return false;
    }

    static IEnumerable<GameObject> Active(string nameOrPath)
    {
        string suffix = "/" + nameOrPath.TrimStart('/');
        return EngineHost.AllGameObjects.Where(g => g.activeInHierarchy && (g.name == nameOrPath || UIHost.PathOf(g.transform).EndsWith(suffix, StringComparison.Ordinal) || UIHost.PathOf(g.transform) == nameOrPath));
    }

    static string Click(string nameOrPath, Vector2? at = null)
    {
        var found = Active(nameOrPath).OrderBy(g => g.GetComponent<IPointerClickHandler>() != null || g.GetComponent<IPointerDownHandler>() != null ? 0 : 1).FirstOrDefault();
        if (found == null) return "no active object " + nameOrPath;
        string path = UIHost.PathOf(found.transform);
        var selectable = found.GetComponent<Selectable>();
        bool off = selectable != null && selectable.IsActive() && !selectable.IsInteractable();
        bool took = UIHost.Click(found, at);
        Frames(1);
        if (took && off) return "not interactable: " + path;
        return (took ? "clicked " : "nothing took the click on ") + path;
    }

    // A finger down on the object at one screen point, moved over DragFrames frames to another, lifted.
    const int DragFrames = 6;
    static string Drag(string nameOrPath, Vector2 from, Vector2 to)
    {
        var found = Active(nameOrPath).OrderBy(g => g.GetComponent<IPointerDownHandler>() != null || g.GetComponent<IDragHandler>() != null ? 0 : 1).FirstOrDefault();
        if (found == null) return "no active object " + nameOrPath;
        string path = UIHost.PathOf(found.transform);
        bool took = UIHost.Drag(found, from, to, null, DragFrames);
        Frames(1);
        return (took ? "dragged " : "nothing took the drag on ") + path;
    }

    static string Key(string name)
    {
        if (!Enum.TryParse<KeyCode>(name, true, out var key)) return "no key " + name;
        EngineHost.PressKey(key);
        Frames(1);
        EngineHost.ReleaseKey(key);
        Frames(1);
        return "pressed " + key;
    }

    // The object tree of the loaded scenes (or under one object): paths with their components; inactive ones marked.
    static string Tree(string under)
    {
        var sb = new StringBuilder();
        void Walk(Transform t, int depth)
        {
            var comps = t.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name + (c is AudioSource a && a.isPlaying ? " playing" : ""));
            sb.Append(new string(' ', 2 * depth)).Append(t.name).Append(t.gameObject.activeSelf ? "" : " (inactive)")
              .Append(" [").Append(string.Join(", ", comps)).Append("]\n");
            foreach (Transform c in t) Walk(c, depth + 1);
        }
        var roots = under == null ? EngineHost.AllGameObjects.Where(g => g.transform.parent == null)
                                  : EngineHost.AllGameObjects.Where(g => g.name == under || UIHost.PathOf(g.transform) == under).Take(1);
        foreach (var g in roots) Walk(g.transform, 0);
        return sb.Length == 0 ? "no object " + under : sb.ToString().TrimEnd('\n');
    }

    // The active UI: each active Text with its path, and the active buttons (what `click` takes).
    static string Ui()
    {
        var sb = new StringBuilder(UIHost.Describe());
        foreach (var b in UnityEngine.Object.FindObjectsOfType<Button>())
            if (b.IsActive()) sb.Append(UIHost.PathOf(b.transform)).Append(b.IsInteractable() ? " [button]" : " [button, off]").Append('\n');
        foreach (var sl in UnityEngine.Object.FindObjectsOfType<Slider>())
            if (sl.IsActive() && sl.transform is RectTransform rt)
            {
                var c = new Vector3[4];
                rt.GetWorldCorners(c);
                sb.Append(UIHost.PathOf(sl.transform)).Append(" [slider ").Append(sl.value.ToString("0.##", Inv)).Append(" of ")
                  .Append(sl.minValue.ToString(Inv)).Append("..").Append(sl.maxValue.ToString(Inv)).Append(", screen ")
                  .Append(c[0].x.ToString("0", Inv)).Append(' ').Append(c[0].y.ToString("0", Inv)).Append(" to ")
                  .Append(c[2].x.ToString("0", Inv)).Append(' ').Append(c[2].y.ToString("0", Inv)).Append("]\n");
            }
        foreach (var d in UnityEngine.Object.FindObjectsOfType<Dropdown>())
            if (d.IsActive()) sb.Append(UIHost.PathOf(d.transform)).Append(" [dropdown ").Append(d.value).Append(" of ").Append(d.options.Count).Append("]\n");
        return sb.ToString().TrimEnd('\n');
    }
}
