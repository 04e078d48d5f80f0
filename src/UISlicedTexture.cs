/*
 * Draws a texture as a nine-slice quad. The outer and inner rectangles are converted by UpdateUVs
 * into normalized UV rects using the current texture size. OnFill then cuts the widget's unit quad
 * into a 3x3 grid: the borders keep a size capped by pixelSize, and the center stretches. Each
 * getter first checks the transform scale, and setters force a UV recompute. OnFill reads mInnerUV
 * and mOuterUV directly, so these must have been refreshed beforehand; when they are equal, the
 * plain texture fill is used.
 */
using UnityEngine;

#pragma warning disable 0109 // warning CS0109: member does not hide an accessible member.

/// <summary>
/// Sliced (nine-slice) variant of the Texture widget.
/// </summary>

[AddComponentMenu("NGUI/UI/Texture (Sliced)")]
[ExecuteInEditMode]
public class UISlicedTexture : UITexture
{
	/// <summary>
	/// Pixel rectangles: outer is the whole sliced region and inner the stretchable center, each
	/// converted to UVs by dividing by texture size.
	/// </summary>
	[HideInInspector][SerializeField] protected Rect mInner;
	[HideInInspector][SerializeField] protected Rect mOuter;
	[HideInInspector][SerializeField] protected Rect mInnerUV;
	[HideInInspector][SerializeField] protected Rect mOuterUV;

	[SerializeField][HideInInspector] bool mFillCenter = true;
	[HideInInspector][SerializeField] protected Vector2 mPixelSize = Vector2.one;

	/// <summary>
	/// Last seen localScale; a difference marks the widget changed so the geometry is rebuilt.
	/// </summary>
	protected Vector3 mScale = Vector3.one;

	public Rect innerUV { get { UpdateUVs(false); return mInnerUV; } }
	public Rect outerUV { get { UpdateUVs(false); return mOuterUV; } }

	public Rect inner { get { UpdateUVs(false); return mInner; } set { mInner = value; UpdateUVs(true); } }
	public Rect outer { get { UpdateUVs(false); return mOuter; } set { mOuter = value; UpdateUVs(true); } }
	public Vector2 pixelSize { get { UpdateUVs(false); return mPixelSize; } set { UpdateUVs(true); mPixelSize = value; } }
	
	public bool fillCenter
	{
		get
		{
			return mFillCenter;
		}
		set
		{
			if (mFillCenter != value)
			{
				mFillCenter = value;
				// Only a real change triggers a rebuild.
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// Recalculate the internal texture coordinates based on the current settings.
	/// </summary>

	public void UpdateUVs (bool force)
	{
		// Runs on every call, forced or not, so reading any property notices a resize.
		if (cachedTransform.localScale != mScale)
		{
			mScale = cachedTransform.localScale;
			mChanged = true;
		}

		// UVs are recomputed only when forced; with no texture the previous UVs remain.
		if (force)
		{
			Texture tex = mainTexture;

			if (tex != null)
			{
				mOuterUV = NGUIMath.ConvertToTexCoords(outer, tex.width, tex.height);
				mInnerUV = NGUIMath.ConvertToTexCoords(inner, tex.width, tex.height);
			}
		}
	}

	/// <summary>
	/// Round the position to whole pixels and scale the widget to the texture's size.
	/// </summary>

	public override void MakePixelPerfect ()
	{
		Vector3 pos = cachedTransform.localPosition;
		pos.x = Mathf.RoundToInt(pos.x);
		pos.y = Mathf.RoundToInt(pos.y);
		pos.z = Mathf.RoundToInt(pos.z);
		cachedTransform.localPosition = pos;

		Texture tex = mainTexture;

		if (tex != null)
		{
			// Scaling to the texture's pixel size makes the unit quad span one world unit per
			// texel before parent scaling.
			Vector3 scale = cachedTransform.localScale;
			scale.x = tex.width;
			scale.y = tex.height;
			scale.z = 1f;
			cachedTransform.localScale = scale;
		}
	}

	public override bool OnUpdate ()
	{
		return base.OnUpdate();
	}

	/// <summary>
	/// Based on the current texture, assign 16 vertices.
	/// </summary>

	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols)
	{
		// Identical rects mean no border, so the base single quad is enough.
		if (mOuterUV == mInnerUV)
		{
			base.OnFill(verts, uvs, cols);
			return;
		}

		// xs holds four grid lines in local units: x running 0 to 1 and y running 0 down to -1. ys
		// holds the matching UV coordinates.
		Vector2[] xs = new Vector2[4];
		Vector2[] ys = new Vector2[4];
		Texture tex = mainTexture;

		xs[0] = Vector2.zero;
		xs[1] = Vector2.zero;
		xs[2] = new Vector2(1f, -1f);
		xs[3] = new Vector2(1f, -1f);

		if (tex != null)
		{
			float texWidth = tex.width;
			
			Vector3 to1 = cachedTransform.localToWorldMatrix.MultiplyVector(Vector3.one);

			// Example: a 100-pixel-wide texture with a 10-pixel left border (UV 0.1) on a
			// 200-unit-wide widget gives to1.x=2, clamped to 1, and scale.x=2. So
			// padding0.x=0.1*1/2=0.05, which keeps the border 10 units wide.
			to1.x = Mathf.Clamp(to1.x / texWidth, 0f, pixelSize.x);
			to1.y = Mathf.Clamp(to1.y / tex.height, 0f, pixelSize.y);

			float minL = (mInnerUV.xMin - mOuterUV.xMin) * to1.x;
			float maxR = (mOuterUV.xMax - mInnerUV.xMax) * to1.x;
			float maxB = (mInnerUV.yMax - mOuterUV.yMax) * to1.y;
			float minT = (mOuterUV.yMin - mInnerUV.yMin) * to1.y;

			Vector3 to2 = cachedTransform.localToWorldMatrix.MultiplyVector(Vector3.one);

			to2.x = Mathf.Max(0f, to2.x);
			to2.y = Mathf.Max(0f, to2.y);

			Vector2 scale = new Vector2(to2.x / texWidth, to2.y / tex.height);
			Vector2 padding0 = new Vector2(minL / scale.x, maxB / scale.y);
			Vector2 padding1 = new Vector2(maxR / scale.x, minT / scale.y);

			Pivot p = pivot;

			// Right pivots anchor the grid at x=1; if the borders sum past 1, xs[0] goes negative
			// and the center collapses to zero width.
			if (p == Pivot.Right || p == Pivot.TopRight || p == Pivot.BottomRight)
			{
				xs[0].x = Mathf.Min(0f, 1f - (padding1.x + padding0.x));
				xs[1].x = xs[0].x + padding0.x;
				xs[2].x = xs[0].x + Mathf.Max(padding0.x, 1f - padding1.x);
				xs[3].x = xs[0].x + Mathf.Max((padding0.x + padding1.x), 1f);
			}
			else
			{
				// Otherwise the left edge stays at 0 and oversized borders push the mesh past 1.
				xs[1].x = padding0.x;
				xs[2].x = Mathf.Max(padding0.x, 1f - padding1.x);
				xs[3].x = Mathf.Max((padding0.x + padding1.x), 1f);
			}

			if (p == Pivot.Bottom || p == Pivot.BottomLeft || p == Pivot.BottomRight)
			{
				// Bottom pivots likewise keep the bottom edge at -1.
				xs[0].y = Mathf.Max(0f, -1f - (padding1.y + padding0.y));
				xs[1].y = xs[0].y + padding0.y;
				xs[2].y = xs[0].y + Mathf.Min(padding0.y, -1f - padding1.y);
				xs[3].y = xs[0].y + Mathf.Min((padding0.y + padding1.y), -1f);
			}
			else
			{
				xs[1].y = padding0.y;
				xs[2].y = Mathf.Min(padding0.y, -1f - padding1.y);
				xs[3].y = Mathf.Min((padding0.y + padding1.y), -1f);
			}

			// The y grid runs top-down, so UV rows start at yMax.
			ys[0] = new Vector2(mOuterUV.xMin, mOuterUV.yMax);
			ys[1] = new Vector2(mInnerUV.xMin, mInnerUV.yMax);
			ys[2] = new Vector2(mInnerUV.xMax, mInnerUV.yMin);
			ys[3] = new Vector2(mOuterUV.xMax, mOuterUV.yMin);
		}
		else
		{
			for (int i = 0; i < 4; ++i) ys[i] = Vector2.zero;
		}


		// Each cell adds four vertices, UVs and colors in the same order so indices match; without
		// fillCenter only eight cells are added.
		for (int x = 0; x < 3; ++x)
		{
			int x2 = x + 1;

			for (int y = 0; y < 3; ++y)
			{
				if (!mFillCenter && x == 1 && y == 1) continue;

				int y2 = y + 1;

				verts.Add(new Vector3(xs[x2].x, xs[y].y, 0f));
				verts.Add(new Vector3(xs[x2].x, xs[y2].y, 0f));
				verts.Add(new Vector3(xs[x].x, xs[y2].y, 0f));
				verts.Add(new Vector3(xs[x].x, xs[y].y, 0f));

				uvs.Add(new Vector2(ys[x2].x, ys[y].y));
				uvs.Add(new Vector2(ys[x2].x, ys[y2].y));
				uvs.Add(new Vector2(ys[x].x, ys[y2].y));
				uvs.Add(new Vector2(ys[x].x, ys[y].y));

				cols.Add(color);
				cols.Add(color);
				cols.Add(color);
				cols.Add(color);
			}
		}
	}
}
