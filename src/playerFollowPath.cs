using UnityEngine;

/// <summary>
/// Scores a car driving along a path (the children of path, in order). A run starts when the car
/// comes within pathWidth of the first point and lasts while it stays within pathWidth of the
/// path; duration is the run's time so far and isInsidePath whether the car is on it now.
/// Reaching the last point ends the run.
/// </summary>
public class playerFollowPath : MonoBehaviour
{
	public Transform playerTransform;
	public GameObject path;
	public float pathWidth = 6f;

	internal float startPathTime;
	internal float duration;
	internal bool isInsidePath;
	internal bool completed;

	void Update ()
	{
		if (playerTransform == null || path == null || path.transform.childCount < 2)
		{
			isInsidePath = false;
			return;
		}

		Transform p = path.transform;
		Vector3 car = playerTransform.position;
		float best = float.MaxValue;
		for (int i = 0; i + 1 < p.childCount; i++)
		{
			best = Mathf.Min(best, distanceToSegment(car, p.GetChild(i).position, p.GetChild(i + 1).position));
		}
		isInsidePath = best <= pathWidth;

		if (startPathTime <= 0)
		{
			if (Vector3.Distance(car, p.GetChild(0).position) <= pathWidth)
			{
				startPathTime = Time.time;
				duration = 0;
				completed = false;
			}
			return;
		}

		if (!isInsidePath || completed)
		{
			return;
		}
		duration = Time.time - startPathTime;
		if (Vector3.Distance(car, p.GetChild(p.childCount - 1).position) <= pathWidth)
		{
			completed = true;
		}
	}

	/// <summary>Starts over: the next pass by the first point begins a new run.</summary>
	public void ResetPath ()
	{
		startPathTime = 0;
		duration = 0;
		completed = false;
	}

	static float distanceToSegment (Vector3 point, Vector3 a, Vector3 b)
	{
		Vector3 ab = b - a;
		float t = ab.sqrMagnitude > 0 ? Mathf.Clamp01(Vector3.Dot(point - a, ab) / ab.sqrMagnitude) : 0;
		return Vector3.Distance(point, a + ab * t);
	}
}
