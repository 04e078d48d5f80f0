// Stands in for NGUI's UITweener, written from the game's calls: the base of the tweens. Once enabled it moves its
// factor from 0 to 1 over duration seconds (real time unless ignoreTimeScale is off), applies the eased value each
// frame, then disables itself and sends callWhenFinished to eventReceiver.
using UnityEngine;

public abstract class UITweener : IgnoreTimeScale
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }

	public Method method = Method.Linear;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mFactor = 0f;

	public float factor { get { return mFactor; } }

	void OnEnable() { mTimeStarted = false; }

	void Update()
	{
		float delta = ignoreTimeScale ? UpdateRealTimeDelta() : Time.deltaTime;
		mFactor = duration > 0f ? Mathf.Clamp01(mFactor + delta / duration) : 1f;
		bool finished = mFactor >= 1f;
		OnUpdate(Ease(mFactor), finished);
		if (!finished) return;

		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	float Ease(float f)
	{
		switch (method)
		{
			case Method.EaseIn: return 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - f));
			case Method.EaseOut: return Mathf.Sin(0.5f * Mathf.PI * f);
			case Method.EaseInOut: return f - Mathf.Sin(2f * Mathf.PI * f) / (2f * Mathf.PI);
			default: return f;
		}
	}

	/// <summary>Applies the tween at the eased factor (0 = from, 1 = to).</summary>
	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>
	/// Starts (or restarts from the beginning) the tween of type T on go, adding it if missing. Its method,
	/// eventReceiver and callWhenFinished are kept, so a caller may set them before or after.
	/// </summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mTimeStarted = false;
		comp.enabled = true;
		return comp;
	}
}
