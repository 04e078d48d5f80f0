// Stands in for NGUI's UITexture, written from the game's calls: a widget that shows its material's texture
// (the game's copy takes its UV corners from a list). It keeps material, UVs and colour; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Material mMat;

	/// <summary>The four UV corners in vertex order; empty means the whole texture.</summary>
	public List<Vector2> uv = new List<Vector2>();

	public override Material material { get { return mMat; } set { mMat = value; mChanged = true; } }

	/// <summary>One quad from (0, 0) to (1, -1) in widget units, shifted by the pivot.</summary>
	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols)
	{
		Vector2 o = pivotOffset;
		verts.Add(new Vector3(1f + o.x, o.y, 0f));
		verts.Add(new Vector3(1f + o.x, o.y - 1f, 0f));
		verts.Add(new Vector3(o.x, o.y - 1f, 0f));
		verts.Add(new Vector3(o.x, o.y, 0f));

		bool own = uv != null && uv.Count == 4;
		uvs.Add(own ? uv[0] : new Vector2(1f, 1f));
		uvs.Add(own ? uv[1] : new Vector2(1f, 0f));
		uvs.Add(own ? uv[2] : new Vector2(0f, 0f));
		uvs.Add(own ? uv[3] : new Vector2(0f, 1f));

		for (int i = 0; i < 4; ++i) cols.Add(color);
	}
}
