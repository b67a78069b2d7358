/*
 * Switches scene suffixes and prefab loading between normal and low quality, based on the shared
 * static isLow flag.
 */
using UnityEngine;

public class QualityManager
{
    public static bool isLow = false;

    public static string prefixScene
    {
        get
        {
            if (isLow)
                return "_low";
            else
                return string.Empty;
        }
    }

    public static GameObject GetObject(string path)
    {
        if (isLow)
        {
            // In low quality the "-Faceted" variant is tried first, and the plain path is loaded
            // if it is absent.
            var go = Resources.Load(path + "-Faceted") as GameObject;
            if (go != null)
                return go;
        }
        return Resources.Load(path) as GameObject;
    }
}
