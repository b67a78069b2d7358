/*
 * Draws an outline around UI Text by stacking eight offset, effect-coloured copies of the glyph
 * mesh behind the original. ModifyMesh runs each copy pass on the newest unshifted block of
 * vertices, so the original text ends up last and is drawn on top.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 
/// extend Shadow component to implement outline
/// for those cases where only one shadow component is in use
/// 
/// </summary>

[AddComponentMenu("UI/ToJ Effects/Better Outline", 0)]
[RequireComponent(typeof(Text))]
public class BetterOutline : Shadow
{
    protected BetterOutline()
    { }

    /// <summary>
    /// Modify the mesh to have an outline.
    /// </summary>
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;

        var verts = new List<UIVertex>();
        vh.GetUIVertexStream(verts);

        var start       = 0;
        var end         = 0;
        var count       = verts.Count;

        // Only the four diagonals pass this filter. Scaling by 0.707 (about 1/√2) makes the
        // diagonal offset length roughly equal to the straight offsets below.
        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                if (x == 0 || y == 0)
                    continue;

                // Each pass offsets the range [start, end) and appends an unshifted copy, so the
                // list grows by count each time. With 6 glyph vertices, eight passes leave 54, and
                // the first 48 are outline.
                start    = end;
                end      = verts.Count;
                ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, x * effectDistance.x * 0.707f, y * effectDistance.y * 0.707f);
            }
        }

        start   = end;
        end     = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, 0);

        start   = end;
        end     = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, 0);

        start   = end;
        end     = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, 0, -effectDistance.y);

        start   = end;
        end     = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, 0, effectDistance.y);

        if (GetComponent<Text>().material.shader == Shader.Find("Text Effects/Fancy Text"))
        {
            // Only outline vertices, the first verts.Count - count entries, get uv1 zeroed when
            // the Text material uses the shader found by that name; the original glyphs keep their
            // uv1.
            for (int i = 0; i < verts.Count - count; i++)
            {
                UIVertex v = verts[i];
                v.uv1 = new Vector2(0, 0);
                verts[i] = v;
            }
        }

        vh.Clear();
        vh.AddUIVertexTriangleStream(verts);
    }
}
