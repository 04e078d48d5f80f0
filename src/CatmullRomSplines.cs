/*
 * Builds a Catmull-Rom curve through points added in order, storing each point's running arc
 * length and that length as a fraction (dt) of the whole path. All AddPoint calls come first;
 * Smooth then samples the curve by arc-length fraction into smoothedVp, which GetSmoothedPoint
 * reads by straight-line interpolation, so Smooth must run before it. GetInterpolatedPoint instead
 * splits t into equal steps per stored point.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatmullRomSplines {
	public class CatmullRomPoint {
		public Vector3 point;
		public float distance;
		public float dt;
	}
	
	private List<CatmullRomPoint> vp;
	public List <CatmullRomPoint> smoothedVp;
	
	private float pathLength;
	private float delta_t;
	
	public CatmullRomSplines()
	{
		vp = new List<CatmullRomPoint>();
		pathLength = 0;
	}
	
	public float PathLength {
		get {
			return pathLength;
		}
	}
	
	public void AddPoint(Vector3 v)
	{
		CatmullRomPoint newPoint = new CatmullRomPoint();
		newPoint.point = v;
		float currentDistance = 0;
		if (vp.Count >0)
		{
			currentDistance =
				vp[vp.Count-1].distance +
				(v - (vp[vp.Count-1].point)).magnitude;
		}
		newPoint.distance = currentDistance;
		pathLength = currentDistance;
		vp.Add(newPoint);
		// Uniform parameter step per segment between stored points, used only by
		// GetInterpolatedPoint; with 4 points it is 1/3.
		delta_t = 1.0f / Mathf.Max(1, vp.Count - 1);
		
		for (int i = 0; i < vp.Count; ++i)
		{
			// Every dt is recomputed because the total length grows with each added point; the
			// newest point gets 1.
			vp[i].dt = vp[i].distance / pathLength;
		}
	}
	
	public void Smooth(int segments)
	{
		
		smoothedVp = new List<CatmullRomPoint>();

		for (int i = 0; i < segments; ++i)
		{
			smoothedVp.Add(new CatmullRomPoint());

		 	// Samples t = i/segments, so 4 segments give t 0, 0.25, 0.5 and 0.75; the first sample
		 	// keeps distance 0.
		 	GetInterpolatedPoint2((float)i / segments, out smoothedVp[i].point);

			if (i > 0)
			{
				smoothedVp[i].distance =
				(smoothedVp[i].point - smoothedVp[i-1].point).magnitude
				+ smoothedVp[i-1].distance;
			}
		}

		float smoothedPathLength = smoothedVp[smoothedVp.Count-1].distance;
		
		for (int i = 0; i < segments; ++i)
		{
			smoothedVp[i].dt = smoothedVp[i].distance / smoothedPathLength;
		}
		
	}
	
	private int bound(int pp)
	{
		if (pp < 0) return 0;
		// Clamps to 0..Count-1, so neighbours past either end repeat the end point.
		if (pp >= vp.Count-1) return vp.Count-1;
		return pp;
	}

	public void GetInterpolatedPoint(float t, out Vector3 v)
	{
	    int pp = (int)(t / delta_t);
        
		int pp0 = pp - 1;
		pp0 = bound(pp0);
		int pp1 = pp;
		pp1 = bound(pp1);
		int pp2 = pp+1;
		pp2 = bound(pp2);
		int pp3 = pp+2;
		pp3 = bound(pp3);

		// Example: 4 points, delta_t 1/3 and t 0.5 give pp 1 and newT 0.5, blending points 0 to 3.
		float newT = (t - delta_t*pp) / delta_t;

        eq(newT, vp[pp0], vp[pp1], vp[pp2], vp[pp3], out v);
	}

	public void GetInterpolatedPoint2(float t, out Vector3 v)
	{
        int pp = 0;
        int index = 0;

		// Finds the last point whose dt is at most t; the break stops index at Count, since the
		// condition reads vp[index] before its bound test.
		while (vp[index].dt <= t && index < vp.Count) {
			pp = index;
			++index;
            if (index >= vp.Count)
                break;
    	}

		int pp0 = pp-1;
		pp0 = bound(pp0);
		int pp1 = pp;
		pp1 = bound(pp1);
		int pp2 = pp+1;
		pp2 = bound(pp2);
		int pp3 = pp+2;
		pp3 = bound(pp3);

        if (pp2 == pp1)
        {
            v = vp[pp1].point;
            return;
        }

		// Example: dt values 0, 0.25, 1 and t 0.5 give pp 1 and newT 0.25/0.75 = 1/3.
		float newT = (t - (vp[pp].dt)) / ((vp[pp2].dt) - (vp[pp1].dt));

        eq(newT, vp[pp0], vp[pp1], vp[pp2], vp[pp3], out v);
	}

	public void GetSmoothedPoint(float t, out Vector3 v)
	{
        int pp = 0;
        int index = 0;

		while (smoothedVp[index].dt <= t && index < smoothedVp.Count) {
			pp = index;
			++index;
            if (index >= smoothedVp.Count)
                break;
    	}

		float step = 1.0f / (smoothedVp.Count-1);

		int pp0 = pp;
		int pp1 = pp0 + 1;

        // Past the last sample there is no next point, so that sample is returned.
        if (pp1 >= smoothedVp.Count)
        {
            v = smoothedVp[pp0].point;
            return;
        }

		float newT = (t - smoothedVp[pp].dt) / (smoothedVp[pp1].dt - (smoothedVp[pp0].dt));

		v = smoothedVp[pp0].point + ((smoothedVp[pp1].point - smoothedVp[pp0].point) * newT);
	}

	public int GetNumPoints() {
		return vp.Count;
	}
	public Vector3 GetPoint(int n) {
		return vp[n].point;
	}

	private void eq(float t,
					CatmullRomPoint p1,
					CatmullRomPoint p2,
					CatmullRomPoint p3,
					CatmullRomPoint p4,
					out Vector3 v)
	{
		float t2 = t * t;
		float t3 = t2 * t;

		// Uniform Catmull-Rom weights: t 0 yields p2 and t 1 yields p3, so the curve passes
		// through the inner two points.
		float b1 = .5f * ( -t3 + 2*t2 - t);
		float b2 = .5f * ( 3*t3 - 5*t2 + 2);
		float b3 = .5f * (-3*t3 +4*t2 + t);
		float b4 = .5f * ( t3 - t2 );
		v= p1.point * b1 + p2.point * b2 + p3.point * b3 + p4.point * b4; 
	}
	
}
