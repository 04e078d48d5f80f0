using UnityEngine;

/// <summary>
/// Replay controls: the slider shows and seeks the replay's time (GameManager.Seek), the play
/// button pauses or resumes (the session's speed) and the label shows the time.
/// </summary>
public class ReplayGUI : MonoBehaviour
{
	internal static ReplayGUI instance;

	public UISlider slider;
	public UILabel timeLabel;

	bool seeking;

	void Awake ()
	{
		instance = this;
	}

	void OnDestroy ()
	{
		if (instance == this)
			instance = null;
	}

	float length
	{
		get { return Mathf.Max(0.01f, GameManager.lastTime - GameManager.startTime); }
	}

	void OnPlayPause ()
	{
		GameSession session = GameSession.instance;
		if (session != null)
			session.speed = session.speed == 0 ? 1 : 0;
	}

	void OnSliderChange (float value)
	{
		if (seeking || !GameManager.IsFullReplay)
			return;
		GameManager.Seek(GameManager.startTime + value * length);
	}

	void Update ()
	{
		GameSession session = GameSession.instance;
		if (session == null || !GameManager.IsFullReplay)
			return;
		float t = session.CurrentTime - GameManager.startTime;
		if (slider != null)
		{
			seeking = true;
			slider.sliderValue = Mathf.Clamp01(t / length);
			seeking = false;
		}
		if (timeLabel != null)
			timeLabel.text = GameSessionUtil.toTimeString(t);
	}
}
