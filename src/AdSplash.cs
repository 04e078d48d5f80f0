using System.Collections;
using UnityEngine;

/// <summary>
/// The splash ad (on "AdGui" in the "Ad" prefab): shows the ad's text and picture for showSeconds,
/// opens the ad's address when clicked, then closes the "Ad" object and lets NetworkChecker load the
/// game's scene.
/// </summary>
public class AdSplash : MonoBehaviour
{
	public UILabel label;
	public UITexture image;
	public float showSeconds = 5f;

	private AdInfo ad;
	private bool closed;

	public void Setup(AdInfo adInfo)
	{
		ad = adInfo;
		if (label == null)
			label = GetComponentInChildren<UILabel>();
		if (label != null)
			label.text = ad.text;
		if (!string.IsNullOrEmpty(ad.serverImageUrl))
			StartCoroutine(loadImage(ad.serverImageUrl));
		StartCoroutine(closeLater());
	}

	IEnumerator loadImage(string url)
	{
		WWW www = RequestManager.Get(url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("AdSplash : " + www.error);
			yield break;
		}
		if (image != null)
		{
			if (image.material == null)
				image.material = new Material(Shader.Find("Unlit/Transparent Colored"));
			image.material.mainTexture = www.texture;
		}
	}

	IEnumerator closeLater()
	{
		yield return new WaitForSeconds(showSeconds);
		Close();
	}

	void OnClick()
	{
		if (ad != null && !string.IsNullOrEmpty(ad.url))
			Application.OpenURL(ad.url);
		Close();
	}

	public void Close()
	{
		if (closed)
			return;
		closed = true;
		Destroy(transform.root.gameObject);
		if (NetworkChecker.Instance != null)
			NetworkChecker.Instance.LoadScene();
	}
}
