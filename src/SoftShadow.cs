using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Custom shadow with tweakable blur and no discarding characters
/// </summary>
[AddComponentMenu("UI/ToJ Effects/Soft Shadow", 3)]
[RequireComponent(typeof(Text))]
public class SoftShadow : Shadow
{
	[SerializeField]
	private float m_BlurSpread = 1f;

	[SerializeField]
	private bool m_OnlyInitialCharactersDropShadow = true;

	protected SoftShadow ()
	{}

	public float blurSpread {
		get { return m_BlurSpread; }
		set {
			m_BlurSpread = value;
			if (graphic != null)
				graphic.SetVerticesDirty ();
		}
	}

	public bool onlyInitialCharactersDropShadow {
		get { return m_OnlyInitialCharactersDropShadow; }
		set {
			m_OnlyInitialCharactersDropShadow = value;
			if (graphic != null)
				graphic.SetVerticesDirty ();
		}
	}

	/// <summary>
	/// Draws one shadow at effectDistance plus eight copies offset by blurSpread in each direction,
	/// each at a quarter of effectColor alpha, to fake a blur.
	/// </summary>
	public override void ModifyMesh (VertexHelper vh)
	{
		if (!IsActive ())
			return;

		var verts = new List<UIVertex> ();
		vh.GetUIVertexStream (verts);

		int initialVertCount = verts.Count;

		Text label = GetComponent<Text> ();

		List<UIVertex> textVerts = new List<UIVertex> ();

		// Each visible character is 6 vertices, e.g. 10 characters gives the last 60 vertices of
		// the stream.
		if (onlyInitialCharactersDropShadow) {
			// Get character verts
			textVerts = verts.GetRange (initialVertCount - label.cachedTextGenerator.characterCountVisible * 6, label.cachedTextGenerator.characterCountVisible * 6);
		} else {
			textVerts = verts;
		}

		Color color = this.effectColor;
		color.a /= 4f;

		int start = 0;
		int end = textVerts.Count;

		this.ApplyShadowZeroAlloc (textVerts, color, start, textVerts.Count, effectDistance.x, effectDistance.y);
		for (int x = -1; x <= 1; x++) {
			for (int y = -1; y <= 1; y++) {
				if (x == 0 && y == 0)
					continue;

				// Each pass shadows only the vertices appended by the previous pass, so the count
				// grows with every offset.
				start = end;
				end = textVerts.Count;
				ApplyShadowZeroAlloc (textVerts, color, start, textVerts.Count, effectDistance.x + x * blurSpread, effectDistance.y + y * blurSpread);
			}
		}

		// The last block of shadowed copies is dropped, then the original vertices are appended so
		// the text draws on top.
		if (onlyInitialCharactersDropShadow) {
			// Remove shadow verts
			textVerts.RemoveRange (textVerts.Count - label.cachedTextGenerator.characterCountVisible * 6, label.cachedTextGenerator.characterCountVisible * 6);
			// Re-add normal verts
			textVerts.AddRange (verts);
		}

		// Special effect for the shadow on my fancy text shader - red channel in UV1 means that the alpha has to be taken as the x coord of uv0
		if (label.material.shader == Shader.Find ("Text Effects/Fancy Text")) {
			// Only the added shadow vertices are touched; uv1 is cleared so the shader treats them
			// as plain shadow.
			for (int i = 0; i < textVerts.Count - initialVertCount; i++) {
				UIVertex vert = textVerts [i];
				vert.uv1 = new Vector2 (0, 0);
				textVerts [i] = vert;
			}
		}

		vh.Clear ();
		vh.AddUIVertexTriangleStream (textVerts);
	}
}
