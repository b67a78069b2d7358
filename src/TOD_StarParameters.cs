using System;
using UnityEngine;

/// <summary>
/// Serializable so these settings can be edited and saved as a nested field of another component.
/// </summary>
[Serializable]
public class TOD_StarParameters
{
    /// <summary>
    /// Texture tiling of the stars texture.
    /// </summary>
    [Tooltip("Texture tiling of the stars texture."), TOD_Min(0f)]
    public float Tiling = 6f;
    /// <summary>
    /// Brightness of the stars.
    /// </summary>
    [Tooltip("Brightness of the stars."), TOD_Min(0f)]
    public float Brightness = 3f;
    /// <summary>
    /// Type of the stars position calculation.
    /// </summary>
    [Tooltip("Type of the stars position calculation.")]
    public TOD_StarsPositionType Position = TOD_StarsPositionType.Rotating;
}
