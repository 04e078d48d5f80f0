/*
 * Keeps the local player's avatar in three static textures (small, medium, large) that start as
 * defaultAvatar. Fetching posts the user id to the server's player-info endpoint, then passes the
 * returned avatar url, with a size query added, to DownloadManager; onDownloadDone stores each
 * result by size when it belongs to ConfigFile.UserId. Uploading posts the texture as JPEG with
 * the user's token and, on success, uses it for all three sizes. Every change is announced through
 * the static OnAvatarChanged event, and sign-in changes trigger a refetch or a reset to the
 * default.
 */
using UnityEngine;
using System;
using System.Collections;

public class AvatarManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; the static GetAvatar, DownloadImage and UploadImage paths run their coroutines
	/// on this instance, so an instance must have awoken before they are called.
	/// </summary>
	public  static AvatarManager Instance = null;
	public  static Texture2D myAvatarSmall;
	public  static Texture2D myAvatarMedium;
	public  static Texture2D myAvatarLarge;

	public enum AvatarSize
	{
		Small = 0,
		Medium = 1,
		Large = 2
	}
	
	public  delegate void _OnAvatarChanged();
	public  static AvatarManager._OnAvatarChanged OnAvatarChanged;

	public Texture2D defaultAvatar;


	public enum CallBacks
	{
		UploadSuccess = 0x1,
		UploadFailed = 0x2
	}


	void Awake()
	{
		Instance = this;
		myAvatarSmall = defaultAvatar;
		myAvatarMedium = defaultAvatar;
		myAvatarLarge = defaultAvatar;
	}


	void Start()
	{
		// Later sign-in changes refetch all three sizes or reset them to the default; the calls
		// below cover a user who is already signed in when Start runs.
		NetworkChecker.SignInCallBack += new NetworkChecker._SignInCallBack (OnLogInChanged);

		if (Social.localUser.authenticated)
		{
			GetAvatar(ConfigFile.UserId, AvatarSize.Small, onDownloadDone);
			GetAvatar(ConfigFile.UserId, AvatarSize.Medium, onDownloadDone);
			GetAvatar(ConfigFile.UserId, AvatarSize.Large, onDownloadDone);
		}

	}

	void OnDestroy()
	{
	}

	void	OnLogInChanged()
	{
		if (Social.localUser.authenticated)
		{
			GetAvatar(ConfigFile.UserId, AvatarSize.Small, onDownloadDone);
			GetAvatar(ConfigFile.UserId, AvatarSize.Medium, onDownloadDone);
			GetAvatar(ConfigFile.UserId, AvatarSize.Large, onDownloadDone);
		} else {
			myAvatarSmall = defaultAvatar;
			myAvatarMedium = defaultAvatar;
			myAvatarLarge = defaultAvatar;
			SetAvatar(defaultAvatar);
		}
	}



	/// <summary>
	/// The texture argument is not read here; listeners get no argument and find the new images in
	/// the static fields.
	/// </summary>
	public void SetAvatar(Texture2D tex)
	{
		if (OnAvatarChanged!=null)
			OnAvatarChanged();
	}

	/// <summary>
	/// This overload always asks for the Small size.
	/// </summary>
	public static void	GetAvatar(string id, Action<DownloadTask> onDone)
	{
		Instance.StartCoroutine(Instance._GetAvatar(id, AvatarSize.Small, onDone));
	}

	public static void GetAvatar(string id, AvatarSize size, Action<DownloadTask> onDone)
	{
		Instance.StartCoroutine(Instance._GetAvatar(id, size, onDone));
	}

 
	IEnumerator _GetAvatar(string id, AvatarSize size, Action<DownloadTask> onDone)
	{
		string myId = id;
		// Builds with a different bundle identifier look the user up under a suffixed id, e.g.
		// "42" becomes "42_#$_" followed by the bundle id.
		if (GameConfig.bundleIdentifier!="com.sollanor.uaedrifting") {
			myId += "_#$_" + GameConfig.bundleIdentifier;
		}
		WWWForm form = new WWWForm();
		form.AddField("userID", myId);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL+"get_player_info.jsp", form);
		yield return www;

		// A network error, an error in the reply, or an empty or "null" avatar url all end here
		// without calling onDone.
		if (string.IsNullOrEmpty(www.error))
		{
			PlayerInfoReply reply = LitJson.JsonMapper.ToObject<PlayerInfoReply>(www.text);
			if (string.IsNullOrEmpty(reply.error))
			{
				string url=reply.avatar_url;
				if (!string.IsNullOrEmpty(url) && url!="null") {
					// The task keeps the unsuffixed id so onDownloadDone can compare it with
					// ConfigFile.UserId; the size travels in userData.
					DownloadTask d = new DownloadTask(){id = id, url = url, userData = size, onDone = onDone};
					DownloadImage(d);
				}
			}
		}
	}

	public static void DownloadImage(string url, Action<DownloadTask> onDone)
	{
		DownloadImage(new DownloadTask(){url = url, userData = AvatarSize.Small, onDone = onDone});
	}


	public static void	DownloadImage(DownloadTask d)
	{
		if (string.IsNullOrEmpty(d.url))
			return;
		// Small, or any other size, asks for 32 pixels, Medium for 64 and Large for 128; the
		// suffix starts with '&', so it extends a query string already in the url.
		string changeImageSize="&size=32";
		AvatarSize size=(AvatarSize)d.userData;
		if (size==AvatarSize.Medium) changeImageSize="&size=64";
		else if (size==AvatarSize.Large) changeImageSize="&size=128";
		
		d.url += changeImageSize;
		DownloadManager.MyDownload(d);
	}

		
	void	onDownloadDone(DownloadTask d)
	{
		if (string.IsNullOrEmpty(d.error))
		{
			// Only downloads for the current user update the static textures, but any successful
			// download, another user's included, still raises OnAvatarChanged.
			if (d.id.Equals(ConfigFile.UserId)){ // my avatar
				if ((int)d.userData==(int)AvatarSize.Medium) myAvatarMedium=d.texture;
				else if ((int)d.userData==(int)AvatarSize.Large) myAvatarLarge=d.texture;
				else myAvatarSmall=d.texture;
			}
			SetAvatar(d.texture);
		}
	}
	
	public	static void UploadImage(Texture2D tex, Action<CallBacks> OnDone = null)
	{
		Instance.StartCoroutine(Instance._UploadImage(tex, OnDone));
	}
	
	IEnumerator _UploadImage(Texture2D tex, Action<CallBacks> OnDone = null)
	{
		// A texture with no width reports UploadFailed without sending a request.
		if (tex.width < 1) {
			if (OnDone!=null) OnDone(CallBacks.UploadFailed);
			yield break;
		} 
		
		string url = ConfigFile.SERVER_URL+"post_avatar.jsp";
		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("accessToken", ConfigFile.UserToken);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		form.AddBinaryData("image", tex.EncodeToJPG());
		
		WWW www = RequestManager.Get(url, form);
		yield return www;

		// On success the uploaded texture replaces all three sizes locally, so no download is
		// needed to show it.
		if (string.IsNullOrEmpty(www.error)) {
			myAvatarSmall = tex;
			myAvatarMedium = tex;
			myAvatarLarge = tex;
			
			SetAvatar(tex);
			
			if (OnDone!=null) OnDone(CallBacks.UploadSuccess);
		} else {
			if (OnDone!=null) OnDone(CallBacks.UploadFailed);
		}
	}	
}
