using System;
using UnityEngine;

/// <summary>
/// Serializable for nesting in another component. Range only limits inspector input, so values set
/// from code are not clamped.
/// </summary>
[Serializable]
public class TOD_WorldParameters
{
    /// <summary>
    /// Latitude of the current location in degrees.
    /// </summary>
    [Tooltip("Latitude of the current location in degrees."), Range(-90f, 90f)]
    public float Latitude;
    /// <summary>
    /// Longitude of the current location in degrees.
    /// </summary>
    [Tooltip("Longitude of the current location in degrees."), Range(-180f, 180f)]
    public float Longitude;
    /// <summary>
    /// UTC/GMT time zone of the current location in hours.
    /// </summary>
    [Tooltip("UTC/GMT time zone of the current location in hours."), Range(-14f, 14f)]
    public float UTC;
}
