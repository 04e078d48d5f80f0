/*
 * Fills a news detail panel from one IMNews. Setup writes the subject, the body and a formatted
 * date, and shows the link button only when a link exists. The link label falls back to the text
 * captured in Awake. Setup also starts an image download and decides whether the body scrolls;
 * disabling the panel stops a pending download.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Inbox/NewsDetails")]
public class NewsDetails : MonoBehaviour
{
	public UITexture icon;

	public UITexture image;

	public UILabel subject;

	public UILabel details;

	public UILabel link;

	public UILabel time;

	public GameObject button;

	public UILabel linkLabel;

	public UIDraggableCamera viewCamera;

	public Vector3 viewCameraDefaultPosition;

	public int scrollTextLength = 600;

	private string defaultLinkText;

	private IMNews news;

	private void Awake()
	{
		this.defaultLinkText = this.linkLabel.text;
	}

	private void Start()
	{
	}

	private void OnDisable()
	{
		base.StopAllCoroutines();
	}

	public void Setup(IMNews n)
	{
		this.news = n;
		this.subject.text = this.news.header;
		this.details.text = this.news.detail;
		// createTime is parsed as a number and converted to a date by utiles; non-numeric text
		// throws here.
		long ticks = Convert.ToInt64(this.news.createTime);
		DateTime dateTime = utiles.UnixTimeStampToDateTime(ticks);
		this.time.text = dateTime.ToString("MMMM dd, yyyy");
		base.gameObject.SetActive(true);
		// The image stays hidden until LoadImage succeeds, so the previous item's picture is not
		// shown meanwhile.
		this.image.gameObject.SetActive(false);
		if (string.IsNullOrEmpty(this.news.link))
		{
			this.button.SetActive(false);
		}
		else
		{
			this.button.SetActive(true);
		}
		if (!string.IsNullOrEmpty(this.news.linkLabel))
		{
			this.linkLabel.text = this.news.linkLabel;
		}
		else
		{
			this.linkLabel.text = this.defaultLinkText;
		}
		base.StartCoroutine(this.LoadImage(this.news.image, this.image));
		// The scroller is enabled only when the body has more than scrollTextLength characters:
		// with the default of 600, a 601-character body scrolls and a 600-character body does not.
		if (this.details.text.Length > this.scrollTextLength)
		{
			this.viewCamera.GetComponent<CreditScrollUp>().enabled = true;
		}
		else
		{
			this.viewCamera.GetComponent<CreditScrollUp>().enabled = false;
		}
		this.viewCamera.transform.localPosition = this.viewCameraDefaultPosition;
	}

	private IEnumerator LoadImage(string image_url, UITexture tex)
	{
		WWW www = RequestManager.Get(image_url);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			Material m = new Material(Shader.Find("Unlit/Transparent Colored"));
			m.mainTexture = www.texture;
			tex.material = m;
			tex.gameObject.SetActive(true);
		}
		else
		{
			Debug.LogError(www.error);
		}
	}

	private void OnView()
	{
		if (this.news != null && !string.IsNullOrEmpty(this.news.link))
		{
			Application.OpenURL(this.news.link);
		}
	}
}
