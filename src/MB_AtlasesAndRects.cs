/*
 * Holds serializable atlas textures and property names, plus a material-to-rect list that isn't
 * serialized.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MB_AtlasesAndRects
{
    public Texture2D[] atlases;
    [NonSerialized]
    public List<MB_MaterialAndUVRect> mat2rect_map;
    public string[] texPropertyNames;
}
