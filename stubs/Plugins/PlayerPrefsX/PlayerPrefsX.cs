// Stand-in for PlayerPrefsX (extra PlayerPrefs types), written from the calls src/ makes; values are kept through UnityEngine.PlayerPrefs.
using System;
using System.Globalization;
using UnityEngine;

public static class PlayerPrefsX
{
    public static void SetBool(string name, bool value) { PlayerPrefs.SetInt(name, value ? 1 : 0); }

    public static bool GetBool(string name) => GetBool(name, false);

    public static bool GetBool(string name, bool defaultValue) => PlayerPrefs.HasKey(name) ? PlayerPrefs.GetInt(name) == 1 : defaultValue;

    // A long is kept as its decimal text.
    public static void SetLong(string key, long value) { PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture)); }

    public static long GetLong(string key) => GetLong(key, 0L);

    public static long GetLong(string key, long defaultValue)
    {
        if (!PlayerPrefs.HasKey(key)) return defaultValue;
        return long.TryParse(PlayerPrefs.GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
    }

    // An int array is kept as comma-separated decimal text.
    public static void SetIntArray(string key, int[] intArray)
    {
        // Arrays are kept as readable text, while PlayerPrefsX stores them as Base64-encoded
        // binary, so a value written by one cannot be read back by the other.
        PlayerPrefs.SetString(key, intArray == null ? "" : string.Join(",", Array.ConvertAll(intArray, i => i.ToString(CultureInfo.InvariantCulture))));
    }

    public static int[] GetIntArray(string key)
    {
        if (!PlayerPrefs.HasKey(key)) return new int[0];
        var text = PlayerPrefs.GetString(key);
        if (string.IsNullOrEmpty(text)) return new int[0];
        var parts = text.Split(',');
        var result = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++) int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out result[i]);
        return result;
    }

    // A Vector3 array is kept as "x,y,z" triples separated by ';' (round-trip decimal text).
    public static void SetVector3Array(string key, Vector3[] vector3Array)
    {
        var parts = new string[vector3Array == null ? 0 : vector3Array.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            var v = vector3Array[i];
            parts[i] = v.x.ToString("R", CultureInfo.InvariantCulture) + "," + v.y.ToString("R", CultureInfo.InvariantCulture) + "," + v.z.ToString("R", CultureInfo.InvariantCulture);
        }
        PlayerPrefs.SetString(key, string.Join(";", parts));
    }

    public static Vector3[] GetVector3Array(string key)
    {
        if (!PlayerPrefs.HasKey(key)) return new Vector3[0];
        var text = PlayerPrefs.GetString(key);
        if (string.IsNullOrEmpty(text)) return new Vector3[0];
        var items = text.Split(';');
        var result = new Vector3[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            var c = items[i].Split(',');
            float x = 0f, y = 0f, z = 0f;
            if (c.Length > 0) float.TryParse(c[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x);
            if (c.Length > 1) float.TryParse(c[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
            if (c.Length > 2) float.TryParse(c[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z);
            result[i] = new Vector3(x, y, z);
        }
        return result;
    }
}
