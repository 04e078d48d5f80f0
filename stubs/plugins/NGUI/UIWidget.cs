// Stands in for NGUI's UIWidget (the base of labels, sprites and textures), written from the game's calls.
// A widget keeps its colour, alpha, depth, pivot and "changed" flag; nothing is drawn.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mDepth;
	protected bool mChanged = true;
	Transform mTrans;

	public Color color { get { return mColor; } set { mColor = value; mChanged = true; } }
	public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; color = c; } }
	public int depth { get { return mDepth; } set { mDepth = value; mChanged = true; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; mChanged = true; } }

	/// <summary>
	/// Where the widget's rectangle starts relative to its origin, in units of its size: x is 0 (left),
	/// -0.5 (centre) or -1 (right); y is 0 (top), 0.5 (middle) or 1 (bottom).
	/// </summary>
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			return new Vector2(-0.5f * (p % 3), 0.5f * (p / 3));
		}
	}

	/// <summary>Size in the widget's own units before its transform's scale (one unit for most widgets).</summary>
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
	public virtual Material material { get { return null; } set { } }
	public virtual Texture mainTexture { get { Material m = material; return m != null ? m.mainTexture : null; } }

	/// <summary>The panel the widget belongs to: the nearest UIPanel on it or above it.</summary>
	public UIPanel panel { get { return GetComponentInParent<UIPanel>(); } }

	public void MarkAsChanged() { mChanged = true; }

	public virtual void MakePixelPerfect()
	{
		Vector3 pos = cachedTransform.localPosition;
		cachedTransform.localPosition = new Vector3(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y), Mathf.RoundToInt(pos.z));
	}

	/// <summary>Returns whether the widget changed since its geometry was last filled.</summary>
	public virtual bool OnUpdate() { return mChanged; }

	/// <summary>Adds the widget's quads (four vertices each) to the lists.</summary>
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols) { }
}
