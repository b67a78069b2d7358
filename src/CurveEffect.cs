/*
 * A UI mesh effect that bends the vertices of the Text on the same object along an animation
 * curve. ModifyMesh finds a horizontal extent, either from the glyph vertices or from the
 * RectTransform rect. It maps each vertex x into 0..1 across that width, evaluates the curve there
 * and adds the result times strength to the vertex y. Setting curve or strength marks the
 * graphic's vertices dirty, so Unity calls ModifyMesh again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/ToJ Effects/Curve Effect", 6), RequireComponent (typeof (Text))]
public class CurveEffect : BaseMeshEffect
{
    // Enums
    public enum CurveMode {
        TextArea,
        FullRect
    }

    [SerializeField]
    CurveMode m_CurveMode = CurveMode.TextArea;
    
    [SerializeField]
    AnimationCurve m_Curve = new AnimationCurve(new Keyframe(0f, 0f, 0f, +2f), new Keyframe(1f, 0f, -2f, 0f));
    
    [SerializeField]
    float m_Strength = 1;

    protected CurveEffect () {}
    public AnimationCurve curve {
        get { return m_Curve; }
        set {
            // Returning early on an equal value avoids a needless mesh rebuild.
            if (m_Curve == value) return;
            m_Curve = value;
            if (graphic != null)
                graphic.SetVerticesDirty ();
        }
    }
    public float strength {
        get { return m_Strength; }
        set {
            if (m_Strength == value)  return;
            m_Strength = value;
            if (graphic != null)
                graphic.SetVerticesDirty ();
        }
    }
    public override void ModifyMesh (VertexHelper vh) {
        if (!IsActive ()) 
            return;
        
        List<UIVertex> vertices = new List<UIVertex> ();
        vh.GetUIVertexStream (vertices);
        
        if (vertices.Count == 0)
            return;
        
        //   1	2        Find the lower left and upper right corners
        //    +---+
        //    |   |
        //    +---+
        //   0     3
        
        Vector2 bl = Vector2.zero;
        Vector2 tr = Vector2.zero;
        
        // Here bl's y is the rect top and tr's y the bottom; only bl.x and tr.x are used in the
        // mapping below.
        if (m_CurveMode == CurveMode.FullRect) {
            var rect = GetComponent<RectTransform> ().rect;
            bl = new Vector2 (rect.xMin, rect.yMax);
            tr = new Vector2 (rect.xMax, rect.yMin);
        } else {
            // Both corners start from the first and last vertex and then widen: bl keeps the
            // smallest x and largest y, tr the largest x and smallest y.
            bl = vertices[0].position;
            tr = vertices[vertices.Count - 1].position;
            for (int i = 0; i < vertices.Count; i++) {
                var pos = vertices[i].position;
                if (pos.x < bl.x) 
                    bl.x = pos.x;
                if (pos.y > bl.y) 
                    bl.y = pos.y;
                if (pos.x > tr.x) 
                    tr.x = pos.x;
                if (pos.y < tr.y) 
                    tr.y = pos.y;
            }
        }
        
        var width = tr.x - bl.x;
        
        for (int i = 0; i < vertices.Count; i++) {
            var uiv = vertices[i];
            // Example: bl.x = -100, width = 200, vertex x = 0 gives t = 0.5; the default curve
            // returns 0.5 there, and with strength 10 the vertex moves up by 5.
            uiv.position.y += curve.Evaluate((uiv.position.x - bl.x) / width) * strength;
            vertices[i] = uiv;
        }
        
        // GetUIVertexStream yields a triangle list of three vertices per triangle, so the mesh is
        // rebuilt with the matching triangle-stream call.
        vh.Clear ();
        vh.AddUIVertexTriangleStream(vertices);
    }
}
