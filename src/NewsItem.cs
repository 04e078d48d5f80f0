using System;
using System.Collections;
using UnityEngine;

public class NewsItem : BetterListItem
{
	public UITexture icon;

	public UITextureDynamic unreadBg;

	public UILabel subject;

	public UILabel time;

	public IMNews news;

	/// <summary>
	/// Shared across all items: the first item to wake stores its scene material as the fallback
	/// icon.
	/// </summary>
	private static Material defaultAvatar = null;

	private int index = -1;

	private new void Awake()
	{
		base.Awake();
		if (NewsItem.defaultAvatar == null)
		{
			NewsItem.defaultAvatar = this.icon.material;
		}
	}

	private void OnEnable()
	{
		// An item disabled mid-download loses its coroutine, so the flag is cleared to let the
		// next Setup start a fresh download.
		if (this.news != null && this.news.imageDownloading && !this.news.imageDownloaded)
		{
			this.news.imageDownloading = false;
		}
		if (this.news != null && this.news.imageDownloaded)
		{
			this.SetAvatar(this.news.getImageTexture());
		}
	}

	private void OnDisable()
	{
		if (this.news != null && this.news.imageDownloading && !this.news.imageDownloaded)
		{
			this.news.imageDownloading = false;
		}
	}

	private void OnPress(bool pressed)
	{
		if (pressed)
		{
			CameraRotate cameraRotate = CameraRotate.instance;
			if (cameraRotate == null)
			{
				cameraRotate = (UnityEngine.Object.FindObjectOfType(typeof(CameraRotate)) as CameraRotate);
			}
			if (cameraRotate == null)
			{
				return;
			}
			// Keeps at least 0.2 of rotation block while pressing the list so touches on it don't
			// rotate the camera; drags use 0.1.
			if (cameraRotate.DisableRotating < 0.2f)
			{
				cameraRotate.DisableRotating = 0.2f;
			}
		}
	}

	private void OnDrag(Vector2 delta)
	{
		CameraRotate cameraRotate = CameraRotate.instance;
		if (cameraRotate == null)
		{
			cameraRotate = (UnityEngine.Object.FindObjectOfType(typeof(CameraRotate)) as CameraRotate);
		}
		if (cameraRotate == null)
		{
			return;
		}
		if (cameraRotate.DisableRotating < 0.1f)
		{
			cameraRotate.DisableRotating = 0.1f;
		}
	}

	private void OnClick()
	{
		UnityEngine.Debug.Log("OnClick");
	}

	public void Setup(IMNews n, int itemIndex)
	{
		// Setup can run before Unity calls Awake on a pooled item, so base initialisation is
		// forced here.
		if (!this.inited)
		{
			this.Awake();
		}
		this.news = n;
		this.index = itemIndex;
		if (this.news != null)
		{
			base.transform.localScale = this.targetScale;
			this.subject.text = this.news.header;
			long ticks = Convert.ToInt64(this.news.createTime);
			DateTime dateTime = utiles.UnixTimeStampToDateTime(ticks);
			this.time.text = dateTime.ToString("MMMM dd, yyyy");
			this.unreadBg.gameObject.SetActive(!this.news.read);
			if (this.news.imageDownloaded && this.news.getImageTexture() != null)
			{
				this.SetAvatar(this.news.getImageTexture());
			}
			else if (!this.news.imageDownloading)
			{
				this.SetAvatar(null);
				// The download state lives on the IMNews, so another item showing the same entry
				// later reuses the texture.
				base.StartCoroutine(this.LoadImage(this.news.icon, this.icon, this.news));
			}
			else
			{
				this.SetAvatar(null);
			}
		}
		else
		{
			// A null entry collapses the row to zero height instead of deactivating it.
			base.transform.localScale = new Vector3(base.transform.localScale.x, 0f, base.transform.localScale.z);
		}
	}

	private void OnView()
	{
		InboxUIHandler.instance.OpenNews(this.news);
	}

	private IEnumerator LoadImage(string image_url, UITexture tex, IMNews newsItem)
	{
		if (string.IsNullOrEmpty(image_url))
		{
			yield break;
		}
		WWW www = RequestManager.Get(image_url);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			// Rows are recycled while scrolling; only touch the icon if this row still shows the
			// entry that was requested.
			if (newsItem == this.news)
			{
				this.SetAvatar(www.texture);
			}
			newsItem.setImageTexture(www.texture);
			newsItem.imageDownloaded = true;
		}
		else
		{
			UnityEngine.Debug.LogError(www.error);
			if (newsItem == this.news)
			{
				this.icon.material = NewsItem.defaultAvatar;
			}
		}
	}

	private void SetAvatar(Texture2D texture)
	{
		if (texture != null)
		{
			Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
			material.mainTexture = texture;
			this.icon.material = material;
		}
		else
		{
			this.icon.material = NewsItem.defaultAvatar;
		}
	}
}
