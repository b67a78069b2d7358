/*
 * Static helpers for the game: a hashed device token, Unix-epoch timestamps and their conversion,
 * signed number text for display, and XZ-plane geometry such as squared distance, point-in-polygon
 * tests, signed angles, nearest-point search and random points at a random radius. All time
 * helpers count from one shared UTC epoch field, so values from getTime, getDeltaTime and
 * TimeToDataTime can be mixed freely.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;

namespace BelnoFen.Utility
{
  /// <summary>
  /// Misc encoding and transformation utilities.
  /// </summary>
  public static class MyUtils
  {
    /// <summary>
    /// Unix epoch in UTC; every millisecond and second timestamp here counts from it.
    /// </summary>
    static DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    
    /// <summary>
    /// Concatenates hardware details, the current millisecond time and a random float offset,
    /// Base64-encodes the UTF-8 text, then returns its MD5 as hex; the time and random parts make
    /// the input change from call to call.
    /// </summary>
    public static string GenerateToken()
    {
      string str = string.Empty;

      str += "deviceUniqueIdentifier: " + SystemInfo.deviceUniqueIdentifier;
      str += "deviceModel: " + SystemInfo.deviceModel;
      str += "deviceName: " + SystemInfo.deviceName;
      str += "deviceType: " + SystemInfo.deviceType;
      str += "graphicsDeviceID: " + SystemInfo.graphicsDeviceID;
      str += "graphicsDeviceVendorID: " + SystemInfo.graphicsDeviceVendorID;
      str += "graphicsMemorySize: " + SystemInfo.graphicsMemorySize;
      str += "processorType: " + SystemInfo.processorType;
      str += "processorCount: " + SystemInfo.processorCount;
      str += "processorFrequency: " + SystemInfo.processorFrequency;
      str += "systemMemorySize: " + SystemInfo.systemMemorySize;
      str += "Now: " + MyUtils.getTime().ToString();
      str += "Random: " + (MyUtils.getTime() + UnityEngine.Random.Range(float.MinValue, float.MaxValue)).ToString();

      return MyUtils.Md5Sum(System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str)));
    }

    /// <summary>
    /// Hashes the UTF-8 bytes of the input with MD5 and writes each of the 16 result bytes as two
    /// lowercase hex digits, giving 32 characters.
    /// </summary>
    public static string Md5Sum(string strToEncrypt)
    {
      UTF8Encoding ue = new UTF8Encoding();
      byte[] bytes = ue.GetBytes(strToEncrypt);

      MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
      byte[] hashBytes = md5.ComputeHash(bytes);

      string hashString = "";

      for (int i = 0; i < hashBytes.Length; i++)
      {
        // PadLeft keeps leading zeros, so byte 0x0A becomes "0a" rather than "a".
        hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
      }

      return hashString.PadLeft(32, '0');
    }

    public static long getTime()
    {
      // Milliseconds since the Unix epoch, with the fraction dropped by the cast.
      return (long) (DateTime.UtcNow - epochStart).TotalMilliseconds;
    }

    public static long getTimeSec()
    {
      return (long) (DateTime.UtcNow - epochStart).TotalSeconds;
    }

    public static long getDeltaTime(long time)
    {
      // Elapsed milliseconds since a timestamp from getTime; negative if that timestamp lies in
      // the future.
      return getTime() - time;
    }

    public static string MSecToString(long time)
    {
      // Adding and then subtracting the same now gives a span equal to the input, shown as days,
      // hours, minutes and seconds separated by spaces; for example 90061000 ms gives "1 1 1 1".
      DateTime now = DateTime.Now;
      DateTime dt = now.AddMilliseconds(time);
      TimeSpan delta = dt - now;
      return delta.Days + " " + delta.Hours + " " + delta.Minutes + " " + delta.Seconds;
    }

    public static DateTime TimeToDataTime(long time)
    {
      // Inverse of getTime: turns a millisecond timestamp back into a UTC DateTime.
      return epochStart.AddMilliseconds(time);
    }

    public static float getDistanceXZ(Transform t1, Transform t2)
    {
      return getDistanceXZ(t1.position, t2.position);
    }
    public static float getDistanceXZ(Vector3 v1, Vector3 v2)
    {
      return getDistanceXZ(v2 - v1);
    }
    /// <summary>
    /// Squared length of the XZ part only, with Y ignored and no square root taken, so compare it
    /// with squared thresholds; for example (3, 7, 4) gives 25.
    /// </summary>
    public static float getDistanceXZ(Vector3 V)
    {
      return V.x * V.x + V.z * V.z;
    }

    public static string GetString(float count)
    {
      // Zero gives an empty string so nothing is shown; positive values get an explicit plus sign
      // and negatives keep their minus, for example 2.34 gives "+2.3".
      if( Mathf.Abs(count) == 0)
        return string.Empty;

      string str =  count.ToString("F1");
      if (count > 0)
        return "+" + str;
      return str;
    }

    public static string GetString(int count)
    {
      // Same rule for integers: 5 gives "+5", -5 gives "-5", 0 gives an empty string.
      if( Mathf.Abs(count) == 0)
        return string.Empty;

      string str =  count.ToString();
      if (count > 0)
        return "+" + str;
      return str;
    }

    // http://rosettacode.org/wiki/Ray-casting_algorithm#C.23
    public static bool PointInPoligon(Vector3 point, Vector3[] poligon)
    {
      bool inside = false;

      int count = poligon.Length;
      // j trails i by one vertex, starting at the last, so the closing edge from last to first is
      // tested too; an empty array returns false.
      for (int i = 0, j = count - 1; i < count; j = i++)
      {
        // An edge counts when it straddles the point's Z under a half-open test, so a shared
        // vertex is counted once, and when its crossing at that Z lies left of the point;
        // horizontal edges fail the Z test before the division runs, so it never divides by zero.
        var intersect = ((poligon[i].z <= point.z) && (point.z < poligon[j].z) ||
                        (poligon[j].z <= point.z) && (point.z < poligon[i].z)) &&
                        point.x > (poligon[j].x - poligon[i].x) * (point.z - poligon[i].z) /
                        (poligon[j].z - poligon[i].z) + poligon[i].x;
        if (!intersect) continue;
        // Each crossing flips the state, so an odd count means inside.
        inside = !inside;
      }

      return inside;
    }

    public static float AngleAroundAxisZ(Vector3 dirA, Vector3 dirB)
    {
      // Measures around the world up axis (Y), the normal of the XZ plane.
      return AngleAroundAxis(dirA, dirB, Vector3.up);
    }

    /// <summary>
    /// Returns a signed angle in degrees: positive when A-cross-B points along the axis, negative
    /// when it points against it; opposite directions come back as +180.
    /// </summary>
    public static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
    {
      // Project A and B onto the plane orthogonal target axis
      dirA = dirA - Vector3.Project(dirA, axis);
      dirB = dirB - Vector3.Project(dirB, axis);

      // Find (positive) angle between A and B
      var angle = Vector3.Angle(dirA, dirB);

      // Return angle multiplied with 1 or -1
      return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) >= 0 ? 1 : -1);
    }

    public static Vector3 GetNear(Vector3 position, List<Vector3> list)
    {
      // An empty list returns Vector3.zero instead of throwing.
      if (list.Count <= 0)
        return Vector3.zero;

      int index = 0;
      float minDist = Vector3.SqrMagnitude(list[index] - position);

      for (int i = 1; i < list.Count; i++)
      {
        float d = Vector3.SqrMagnitude(list[i] - position);
        // Strict comparison keeps the earliest of equally near points; squared distances keep the
        // same order as real distances.
        if (d < minDist)
        {
          minDist = d;
          index = i;
        }
      }

      return list[index];
    }

    public static Vector3 GetRandomPoint(float minR, float MaxR)
    {
      // R is the final distance from the origin, and r becomes the X offset, kept within R so the
      // square root below stays real.
      float R = UnityEngine.Random.Range(minR, MaxR);
      float r = UnityEngine.Random.Range(minR, R);

      // z completes the right triangle, so the point lies exactly R from the origin in XZ with
      // non-negative Z; for example R 5 and r 3 give (3, 0, 4).
      float z = Mathf.Sqrt(R * R - r * r);
      return new Vector3(r, 0, z);
    }
  }
}
