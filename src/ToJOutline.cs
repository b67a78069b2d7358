/*
 * Outlines a UI graphic by adding four copies of its mesh, each shifted diagonally by
 * effectDistance. Each shadow pass offsets the current range and appends a copy after it, so the
 * copies come first in the list and the original vertices come last, drawn on top.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/ToJ Effects/ToJ Outline", 15)]
public class ToJOutline : Shadow
{
    protected ToJOutline() {}

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;

        var verts = new System.Collections.Generic.List<UIVertex>();
        vh.GetUIVertexStream(verts);

        var originalCount = verts.Count;
        // Four passes each add one range, so n vertices grow to 5n.
        var neededCpacity = verts.Count * 5;
        if (verts.Capacity < neededCpacity)
            verts.Capacity = neededCpacity;

        var start = 0;
        var end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, effectDistance.y);

        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, -effectDistance.y);

        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, effectDistance.y);

        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, -effectDistance.y);

        var text = GetComponent<Text>();
        
        if (text != null && text.material.shader == Shader.Find("Text Effects/Fancy Text"))
        {
            // Only the first 4n outline vertices get uv1 cleared; for example, one quad of 6
            // vertices becomes 30, of which 24 are cleared.
            for (int i2 = 0; i2 < verts.Count - originalCount; ++i2)
            {
                UIVertex vert = verts[i2];
                vert.uv1 = new Vector2(0, 0);
                verts[i2] = vert;
            }
        }                
        vh.Clear();
        vh.AddUIVertexTriangleStream(verts);
    }
}
