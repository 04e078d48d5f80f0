using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A Bezier curve through its control points (the first and last are its ends). The eagle flies
/// along one: GetInterpolatedPoint gives the point at t in 0..1 and PathLength the curve's length.
/// </summary>
public class BezierCurve
{
	List<Vector3> points = new List<Vector3>();
	float pathLength = -1;

	public void AddPoint (Vector3 p)
	{
		points.Add(p);
		pathLength = -1;
	}

	public int GetNumPoints ()
	{
		return points.Count;
	}

	public Vector3 GetPoint (int i)
	{
		return points[i];
	}

	/// <summary>
	/// De Casteljau: repeated blending of neighbouring points at t until one is left.
	/// </summary>
	public void GetInterpolatedPoint (float t, out Vector3 result)
	{
		if (points.Count == 0)
		{
			result = Vector3.zero;
			return;
		}
		t = Mathf.Clamp01(t);
		Vector3[] tmp = points.ToArray();
		for (int n = tmp.Length - 1; n > 0; n--)
		{
			for (int i = 0; i < n; i++)
			{
				tmp[i] = Vector3.Lerp(tmp[i], tmp[i + 1], t);
			}
		}
		result = tmp[0];
	}

	/// <summary>Length along the curve, measured over 32 straight pieces.</summary>
	public float PathLength
	{
		get
		{
			if (pathLength < 0)
			{
				pathLength = 0;
				Vector3 prev, next;
				GetInterpolatedPoint(0, out prev);
				for (int i = 1; i <= 32; i++)
				{
					GetInterpolatedPoint(i / 32f, out next);
					pathLength += Vector3.Distance(prev, next);
					prev = next;
				}
			}
			return pathLength;
		}
	}
}
