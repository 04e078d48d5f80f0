using UnityEngine;

/// <summary>
/// Shows its target (a "watch a video" button) only while AdManager has a video ad ready. It checks
/// when enabled and every checkInterval seconds; AdManager also calls CheckForAds after an ad was
/// watched, since the next one may not be ready yet.
/// </summary>
public class LoadAd : MonoBehaviour
{
	public GameObject target;
	public float checkInterval = 5f;

	public bool adAvailable { get; private set; }

	void OnEnable ()
	{
		CheckForAds();
		if (checkInterval > 0)
			InvokeRepeating("CheckForAds", checkInterval, checkInterval);
	}

	void OnDisable ()
	{
		CancelInvoke("CheckForAds");
	}

	public void CheckForAds ()
	{
		adAvailable = AdManager.Instance != null && AdManager.isVideoAdAvailable();
		if (target != null && target != gameObject)
			target.SetActive(adAvailable);
	}
}
