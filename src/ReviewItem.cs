/*
 * Shows one review as a row of a recycled list: Setup copies a Review's name, text, formatted
 * date, stars and optional badge onto the row, or flattens the row to zero height for null.
 * Avatars are cached on the Review, so a row rebound to a review whose avatar has already
 * downloaded reuses that texture; otherwise LoadImage fetches and caches it. Presses and drags on
 * the row raise CameraRotate's DisableRotating value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;
using P31RestKit;

public class ReviewItem : BetterListItem
{
	public UITexture icon;
	
	public UILabel name;
	
	public UILabel reviewText;
	
	public UILabel time;

	public StarsHandler stars;
	
	public UITextureDynamic badge;
	
	public Review review;

	public Material defaultAvatar;
	
	int index = -1;

	// Use this for initialization
	new void Awake()
	{
		base.Awake();
	}
	void OnEnable()
	{
		// A row deactivated mid-download leaves imageDownloading set; clearing it lets Setup start
		// the download again.
		if(review!=null && review.imageDownloading && !review.imageDownloaded)
			review.imageDownloading = false;
		
		if(review!=null && review.imageDownloaded){
			SetAvatar(review.getImageTexture());
		}
	}
	void OnDisable()
	{
		if(review!=null && review.imageDownloading && !review.imageDownloaded)
			review.imageDownloading = false;
	}
	
	void OnPress(bool pressed)
	{
		if (pressed){
			CameraRotate rotate = CameraRotate.instance;
			if (rotate == null){
				rotate = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
			}
			if (rotate == null){
				return;
			}
			// Only raises the value: a press sets at least 0.2 and a drag at least 0.1, and a
			// larger value already present is kept.
			if (rotate.DisableRotating < 0.2f)rotate.DisableRotating = 0.2f;
			
		}
			
	}
	
	void OnDrag (Vector2 delta)
	{
		
		CameraRotate rotate = CameraRotate.instance;
		if (rotate == null){
			rotate = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
		}
		if (rotate == null){
			return;
		}
		if (rotate.DisableRotating < 0.1f)
			rotate.DisableRotating = 0.1f;
	}
	void OnClick()
	{
		Debug.Log("OnClick");
	}
	public void Setup(Review n,int itemIndex)
	{
		if(!inited){
			Awake();
		}
		review = n;
		index = itemIndex;
		if(review!=null){

			transform.localScale = targetScale;
			
			name.text = review.name;
			reviewText.text = review.review;
			// time must be a numeric string, since Convert.ToInt64 throws otherwise; the date
			// shows as full month name, two-digit day and four-digit year.
			long result = Convert.ToInt64(review.time);
			DateTime myTime = utiles.UnixTimeStampToDateTime(result);
			time.text = myTime.ToString("MMMM dd, yyyy");
			
			stars.SetStars(review.rating);
			if(string.IsNullOrEmpty(review.badge)){
				badge.enabled = false;
			}else{
				badge.enabled = true;
				badge.File = review.badge;
			}

			if(review.imageDownloaded && review.getImageTexture()!=null){
				SetAvatar(review.getImageTexture());
			}
			else if(!review.imageDownloading){
				SetAvatar(null);
				StartCoroutine(LoadImage(review.avatarURL, icon, review));
			}else{
				SetAvatar(null);
			}
		}else{
			transform.localScale = new Vector3(transform.localScale.x, 0f, transform.localScale.z);
		}
	}
	IEnumerator LoadImage(string image_url, UITexture tex, Review r)
	{
		if(string.IsNullOrEmpty(image_url))
			yield break;
		
		WWW www = RequestManager.Get(image_url+"&size=64");
		yield return www;
		if(string.IsNullOrEmpty(www.error))
		{
			// The row may have been rebound to another review during the download, so the icon
			// changes only if it still shows r, while the texture is cached on r either way.
			if(r == review)
				SetAvatar(www.texture);
			r.setImageTexture(www.texture);
			r.imageDownloaded = true;
			
		}else{
			Debug.LogError(www.error);
			if(r==review)
				icon.material = defaultAvatar;
		}
	}
	void SetAvatar(Texture2D texture)
	{
		if(texture != null){
			Material m = new Material(Shader.Find("Unlit/Transparent Colored"));
			m.mainTexture = texture;
			icon.material = m;
		}
		else{
			icon.material = defaultAvatar;
		} 
	}
}
