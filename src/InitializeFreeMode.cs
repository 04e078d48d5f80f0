using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Free driving (no cones, no clock). Switched on by the session for free mode: the round's cone
/// and time readouts stay hidden and, outside replays, a banner ad is shown at the top.
/// </summary>
public class InitializeFreeMode : MonoBehaviour
{
	internal static InitializeFreeMode instance;

	void Awake ()
	{
		instance = this;
	}

	void OnEnable ()
	{
		GameSession session = GameSession.instance;
		if (session == null)
			return;
		if (session.coneIcon != null) session.coneIcon.SetActive(false);
		if (session.timeIcon != null) session.timeIcon.SetActive(false);
		if (session.timeLeftLabel != null) session.timeLeftLabel.gameObject.SetActive(false);
		if (!session.IsReplay && AdManager.BannerAdEnabled)
			AdManager.ShowBannerAd(AdPosition.Top);
	}
}
