// Stands in for NGUI's IgnoreTimeScale, written from the game's calls: a MonoBehaviour base that measures the real
// time between its updates (Time.realtimeSinceStartup), so its animations run while the game is paused.
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
	float mTimeStart;
	float mTimeDelta;
	protected bool mTimeStarted;

	public float realTimeDelta { get { return mTimeDelta; } }

	/// <summary>Real seconds since the previous call (0 on the first call).</summary>
	protected float UpdateRealTimeDelta()
	{
		float now = Time.realtimeSinceStartup;
		mTimeDelta = mTimeStarted ? Mathf.Max(0f, now - mTimeStart) : 0f;
		mTimeStarted = true;
		mTimeStart = now;
		return mTimeDelta;
	}
}
