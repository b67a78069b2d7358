// Stand-in for UnityEngine.PlayerPrefs (Unity engine), written from the calls src/ makes; kept in memory and in
// <persistentDataPath>/PlayerPrefs.txt (one key a line: kind, escaped key, escaped value, tab-separated).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public partial class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error) { }
    }

    public partial class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        static readonly object s_Lock = new object();
        static bool s_Loaded;
        static void Ensure() { if (!s_Loaded) Load(); }

        public const string FileName = "PlayerPrefs.txt";
        /// <summary>
        /// Values are read from and written to this text file, unlike Unity, which keeps them in a
        /// per-platform store such as the Windows registry or a macOS plist file.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

        public static void SetInt(string key, int value) { lock (s_Lock) { Ensure(); s_Values[key ?? ""] = value; } }
        public static void SetFloat(string key, float value) { lock (s_Lock) { Ensure(); s_Values[key ?? ""] = value; } }
        public static void SetString(string key, string value) { lock (s_Lock) { Ensure(); s_Values[key ?? ""] = value ?? ""; } }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) { lock (s_Lock) { Ensure(); return s_Values.TryGetValue(key ?? "", out var v) && v is int i ? i : defaultValue; } }
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) { lock (s_Lock) { Ensure(); return s_Values.TryGetValue(key ?? "", out var v) && v is float f ? f : defaultValue; } }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) { lock (s_Lock) { Ensure(); return s_Values.TryGetValue(key ?? "", out var v) && v is string s ? s : defaultValue; } }

        public static bool HasKey(string key) { lock (s_Lock) { Ensure(); return s_Values.ContainsKey(key ?? ""); } }
        public static void DeleteAll() { lock (s_Lock) { s_Loaded = true; s_Values.Clear(); } }

        public static void Save()
        {
            var sb = new StringBuilder();
            lock (s_Lock)
            {
                Ensure();
                foreach (var kv in s_Values)
                {
                    string kind, val;
                    switch (kv.Value)
                    {
                        case int i: kind = "i"; val = i.ToString(CultureInfo.InvariantCulture); break;
                        case float f: kind = "f"; val = f.ToString("R", CultureInfo.InvariantCulture); break;
                        default: kind = "s"; val = Escape((string)kv.Value); break;
                    }
                    sb.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(val).Append('\n');
                }
            }
            try
            {
                string path = FilePath, tmp = path + ".tmp";
                File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
                File.Move(tmp, path, true);
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Load()
        {
            lock (s_Lock)
            {
                s_Values.Clear();
                s_Loaded = true;
                string path = FilePath;
                if (!File.Exists(path)) return;
                foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    var parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    string key = Unescape(parts[1]);
                    switch (parts[0])
                    {
                        case "i": if (int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) s_Values[key] = i; break;
                        case "f": if (float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) s_Values[key] = f; break;
                        case "s": s_Values[key] = Unescape(parts[2]); break;
                    }
                }
            }
        }

        static string Escape(string s)
        {
            var sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
