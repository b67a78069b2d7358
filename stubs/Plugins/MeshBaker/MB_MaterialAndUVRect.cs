// Stand-in for Mesh Baker (DigitalOpus) MB_MaterialAndUVRect, written from the use src/ makes (an element type of MB_AtlasesAndRects).
using System;
using UnityEngine;

[Serializable]
public class MB_MaterialAndUVRect
{
    public Material material;
    public Rect atlasRect;
    public string srcObjName;
}
