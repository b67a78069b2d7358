/*
 * Extension methods returning a copy of a vector, Bounds or Rect with every component set to
 * positive or negative infinity. The receiver is a struct passed by value, so the result has to be
 * assigned back, e.g. v = v.SetToInfinity().
 */
using UnityEngine;

public static class StructsInfinityValuesExtensions
{
    public static Vector2 SetToInfinity(this Vector2 val)
    {
        val.x = val.y = Mathf.Infinity;
        return val;
    }
    public static Vector2 SetToNegativeInfinity(this Vector2 val)
    {
        val.x = val.y = Mathf.NegativeInfinity;
        return val;
    }

    public static Vector3 SetToInfinity(this Vector3 val)
    {
        val.x = val.y = val.z = Mathf.Infinity;
        return val;
    }
    public static Vector3 SetToNegativeInfinity(this Vector3 val)
    {
        val.x = val.y = val.z = Mathf.NegativeInfinity;
        return val;
    }

    public static Vector4 SetToInfinity(this Vector4 val)
    {
        val.x = val.y = val.z = val.w = Mathf.Infinity;
        return val;
    }
    public static Vector4 SetToNegativeInfinity(this Vector4 val)
    {
        val.x = val.y = val.z = val.w = Mathf.NegativeInfinity;
        return val;
    }

    public static Bounds SetToInfinity(this Bounds val)
    {
        // Center and size both take the same infinite vector built through the Vector3 overload
        // above.
        Vector3 posvec3 = new Vector3().SetToInfinity();
        val.size = posvec3;
        val.center = posvec3;
        return val;
    }
    public static Bounds SetToNegativeInfinity(this Bounds val)
    {
        Vector3 negvec3 = new Vector3().SetToNegativeInfinity();
        val.size = negvec3;
        val.center = negvec3;
        return val;
    }

    public static Rect SetToInfinity(this Rect val)
    {
        // Setting x and y moves the rect and width and height set its size, so all four values end
        // up infinite.
        val.height = val.width = val.y = val.x = Mathf.Infinity;
        return val;
    }
    public static Rect SetToNegativeInfinity(this Rect val)
    {
        val.height = val.width = val.y = val.x = Mathf.NegativeInfinity;
        return val;
    }
}
