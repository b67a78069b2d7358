/*
 * Extension methods that copy the components of Unity vectors, colors, rects and bounds into new
 * float arrays in a fixed order.
 */
using System;
using UnityEngine;

public static class StructsToNumArraysExtensions
{
    public static float[] GetValues(this Vector2 val)
    {
        return new float[] { val.x, val.y };
    }

    public static float[] GetValues(this Vector3 val)
    {
        return new float[] { val.x, val.y, val.z };
    }

    public static float[] GetValues(this Vector4 val)
    {
        return new float[] { val.x, val.y, val.z, val.w };
    }

    public static float[] GetValues(this Color val)
    {
        return new float[] { val.r, val.g, val.b, val.a };
    }

    public static float[] GetValues(this Rect val)
    {
        // Order is x, y, width, height.
        return new float[] { val.x, val.y, val.width, val.height };
    }

    public static float[] GetMinMaxValues(this Bounds val)
    {
        // The three min values are grown to six slots and max is copied into slots 3 to 5; e.g.
        // center 0 and size 2 give -1, -1, -1, 1, 1, 1.
        float[] floatarr = val.min.GetValues();
        Array.Resize(ref floatarr, 6);
        Array.ConstrainedCopy(val.max.GetValues(), 0, floatarr, 3, 3);
        return floatarr;
    }

    public static float[] GetCenterAndSizeValues(this Bounds val)
    {
        float[] floatarr = val.center.GetValues();
        Array.Resize(ref floatarr, 6);
        // Same layout, with center in slots 0 to 2 and size in slots 3 to 5.
        Array.ConstrainedCopy(val.size.GetValues(), 0, floatarr, 3, 3);
        return floatarr;
    }
}
