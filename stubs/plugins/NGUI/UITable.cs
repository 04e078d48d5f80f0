// Stands in for NGUI's UITable, written from the game's calls: Reposition lays its children out in a table, left
// to right and then downward (columns per row, 0 = one row), each column as wide and each row as tall as its
// largest child, measured from the widgets under the child; sorted by name when sorted is set. Setting
// repositionNow repositions once at the end of the frame.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public int columns = 0;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;

	void Start() { Reposition(); }

	void LateUpdate()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		var kids = new List<Transform>();
		foreach (Transform t in transform)
			if (t != null && (!hideInactive || t.gameObject.activeSelf)) kids.Add(t);
		if (sorted) kids.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		int cols = columns > 0 ? columns : Mathf.Max(1, kids.Count);
		int rows = (kids.Count + cols - 1) / cols;
		var min = new Vector2[kids.Count];
		var max = new Vector2[kids.Count];
		var width = new float[cols];
		var height = new float[rows];

		for (int i = 0; i < kids.Count; ++i)
		{
			Measure(kids[i], out min[i], out max[i]);
			width[i % cols] = Mathf.Max(width[i % cols], max[i].x - min[i].x);
			height[i / cols] = Mathf.Max(height[i / cols], max[i].y - min[i].y);
		}

		float y = padding.y;
		for (int r = 0; r < rows; ++r)
		{
			float x = padding.x;
			for (int c = 0; c < cols && r * cols + c < kids.Count; ++c)
			{
				int i = r * cols + c;
				Vector3 pos = kids[i].localPosition;
				kids[i].localPosition = new Vector3(x - min[i].x, -y - max[i].y, pos.z);
				x += width[c] + padding.x * 2f;
			}
			y += height[r] + padding.y * 2f;
		}
	}

	/// <summary>Bounds of the widgets under child, in this table's space, relative to child's position.</summary>
	void Measure(Transform child, out Vector2 min, out Vector2 max)
	{
		min = max = Vector2.zero;
		bool any = false;
		foreach (UIWidget w in child.GetComponentsInChildren<UIWidget>())
		{
			Vector2 o = w.pivotOffset, s = w.relativeSize;
			for (int corner = 0; corner < 4; ++corner)
			{
				var p = new Vector3((o.x + (corner & 1)) * s.x, (o.y - (corner >> 1)) * s.y, 0f);
				for (Transform t = w.transform; t != null && t != transform; t = t.parent)
					p = t.localPosition + Vector3.Scale(t.localScale, p);
				Vector2 q = new Vector2(p.x - child.localPosition.x, p.y - child.localPosition.y);
				min = any ? new Vector2(Mathf.Min(min.x, q.x), Mathf.Min(min.y, q.y)) : q;
				max = any ? new Vector2(Mathf.Max(max.x, q.x), Mathf.Max(max.y, q.y)) : q;
				any = true;
			}
		}
	}
}
