// Stand-in for UnityEngine.Resources (Unity engine), written from the calls src/ makes: text assets from files under
// EngineHost.ResourcesRoot, prefabs from EngineHost.Prefabs (built once in asset mode), other assets as blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static partial class Resources
    {
        static readonly string[] s_TextExtensions = { ".xml", ".txt", ".csv", ".json", ".bytes", ".html", ".htm", ".yaml", ".fnt" };
        static readonly string[] s_ImageExtensions = { ".png", ".jpg", ".jpeg" };
        static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(string, Type), Object> s_Assets = new Dictionary<(string, Type), Object>();

        internal static void ClearCache()
        {
            foreach (var p in s_Prefabs.Values) if (!ReferenceEquals(p, null)) EngineHost.MarkAssetDestroyed(p);
            s_Prefabs.Clear();
            s_Assets.Clear();
        }

        static string Norm(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Norm(path);
            Type type = systemTypeInstance ?? typeof(Object);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = LoadPrefab(path);
                if (go == null || type == typeof(GameObject)) return go;
                return go.GetComponent(type);
            }
            // With no type or typeof(Object), only a prefab or a text file is found here; an image
            // or any other asset at the path gives null, whereas Unity returns whatever asset is
            // stored there.
            if (type == typeof(Object))
            {
                var go = LoadPrefab(path);
                if (go != null) return go;
                return LoadText(path);
            }
            if (typeof(TextAsset).IsAssignableFrom(type)) return LoadText(path);
            // Any other type gets a cached placeholder even when no file exists at the path,
            // unlike Unity, which returns null for a missing asset.
            return LoadPlaceholder(path, type);
        }

        static GameObject LoadPrefab(string path)
        {
            if (s_Prefabs.TryGetValue(path, out var go) && go != null) return go;
            if (EngineHost.Prefabs == null || !EngineHost.Prefabs.TryGetValue(path, out var builder) || builder == null) return null;
            try { go = EngineHost.BuildAsset(builder); }
            catch (Exception e) { Debug.LogException(e); return null; }
            if (go != null && go.name.Length == 0) go.name = Path.GetFileName(path);
            s_Prefabs[path] = go;
            return go;
        }

        static TextAsset LoadText(string path)
        {
            if (s_Assets.TryGetValue((path, typeof(TextAsset)), out var cached) && cached != null) return (TextAsset)cached;
            string root = EngineHost.ResourcesRoot ?? "";
            foreach (var ext in s_TextExtensions)
            {
                string f = Path.Combine(root, path + ext);
                if (!File.Exists(f)) continue;
                var ta = new TextAsset(File.ReadAllBytes(f), Path.GetFileName(path));
                s_Assets[(path, typeof(TextAsset))] = ta;
                return ta;
            }
            return null;
        }

        static Object LoadPlaceholder(string path, Type type)
        {
            if (type.IsAbstract && type != typeof(Texture)) return null;
            if (type == typeof(Texture)) type = typeof(Texture2D);
            if (s_Assets.TryGetValue((path, type), out var cached) && cached != null) return cached;
            string name = Path.GetFileName(path);
            Object asset;
            if (type == typeof(Texture2D) || type == typeof(Sprite))
            {
                var tex = new Texture2D(8, 8) { name = name };
                foreach (var ext in s_ImageExtensions)
                {
                    string f = Path.Combine(EngineHost.ResourcesRoot ?? "", path + ext);
                    if (File.Exists(f)) { tex.LoadImage(File.ReadAllBytes(f)); break; }
                }
                asset = type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
            }
            else if (type == typeof(Material)) asset = new Material(Shader.Find("Standard"));
            else if (type == typeof(AudioClip)) asset = AudioClip.Create(name, 0, 1, 44100, false);
            else if (type == typeof(Shader)) asset = Shader.Find(name);
            else
            {
                try { asset = (Object)Activator.CreateInstance(type, true); }
                catch { return null; }
            }
            asset.name = name;
            s_Assets[(path, type)] = asset;
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var all = LoadAll(path, typeof(T));
            var r = new T[all.Length];
            for (int i = 0; i < r.Length; i++) r[i] = (T)all[i];
            return r;
        }
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        /// <summary>
        /// Only prefabs (for Object, GameObject or component types) and text files are gathered;
        /// asking for textures, sprites or other asset types returns an empty array, though Unity
        /// returns such assets found in the folder.
        /// </summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Norm(path);
            var result = new List<Object>();
            Type type = systemTypeInstance ?? typeof(Object);
            string prefix = path.Length == 0 ? "" : path + "/";
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                foreach (var key in new List<string>(EngineHost.Prefabs.Keys))
                    if (key.StartsWith(prefix, StringComparison.Ordinal) || key == path)
                    {
                        var o = Load(key, type == typeof(Object) ? typeof(GameObject) : type);
                        if (o != null) result.Add(o);
                    }
            if (type == typeof(Object) || typeof(TextAsset).IsAssignableFrom(type))
            {
                string dir = Path.Combine(EngineHost.ResourcesRoot ?? "", path);
                if (Directory.Exists(dir))
                    foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                    {
                        if (Array.IndexOf(s_TextExtensions, Path.GetExtension(f).ToLowerInvariant()) < 0) continue;
                        string rel = Path.GetRelativePath(EngineHost.ResourcesRoot, f).Replace('\\', '/');
                        rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                        var ta = LoadText(rel);
                        if (ta != null && !result.Contains(ta)) result.Add(ta);
                    }
            }
            return result.ToArray();
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        /// <summary>
        /// The load runs and the request is finished before it is returned, so it is already done
        /// when the caller first sees it, unlike Unity, where loading proceeds in the background.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { m_Asset = Load(path, type) };
            r.Finish();
            return r;
        }

        /// <summary>
        /// Nothing is unloaded here; the operation is just returned already finished, while Unity
        /// releases assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }
        /// <summary>
        /// Built-in resources are looked up like any other path under EngineHost.ResourcesRoot, not
        /// in Unity's built-in resource set.
        /// </summary>
        public static T GetBuiltinResource<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object GetBuiltinResource(Type type, string path) => Load(path, type);
    }
}
