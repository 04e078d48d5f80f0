/*
 * Binds the button to one friend. Setup shows the online state and dashes for the labels at once,
 * starts the profile download only when none is held or running, and asks for the avatar; both
 * callbacks check that they still concern the current friend, since Setup may have been called
 * with another one meanwhile.
 */
using UnityEngine;

/// <summary>
/// Profile button of the open conversation: the friend's avatar, online state and, from
/// profile_info.jsp, rank, owned cars and likes.
/// </summary>
public class LoadUserProfile : MonoBehaviour
{
	public UITexture avatar;
	public GameObject onlineIcon;
	public GameObject offlineIcon;
	public UILabel rankLabel;
	public UILabel carsLabel;
	public UILabel likesLabel;

	IMResponeFriend user;

	public void Setup(IMResponeFriend friend)
	{
		user = friend;
		UpdateOnlineStatus();
		SetLabels();
		if (user.pInfo == null && !user.downloadingProfile)
		{
			StartCoroutine(user.getProfileInfo(OnProfileInfo));
		}
		if (avatar != null)
		{
			AvatarManager.GetAvatar(user.friendID, OnDownloadDone);
		}
	}

	public void UpdateOnlineStatus()
	{
		// Online needs both the friend's flag and this device's connection.
		bool online = user != null && user.isOnline && NetworkChecker.CheckInternetConnection();
		if (onlineIcon != null)
		{
			onlineIcon.SetActive(online);
		}
		if (offlineIcon != null)
		{
			offlineIcon.SetActive(!online);
		}
	}

	void OnProfileInfo(IMResponeFriend friend)
	{
		if (friend == user)
		{
			SetLabels();
		}
	}

	void SetLabels()
	{
		ProfileInfo info = user.pInfo;
		if (rankLabel != null)
		{
			rankLabel.text = info != null ? info.overall_rank.ToString() : "-";
		}
		if (carsLabel != null)
		{
			carsLabel.text = info != null ? info.cars_owned.ToString() : "-";
		}
		if (likesLabel != null)
		{
			likesLabel.text = info != null ? info.like_count.ToString() : "-";
		}
	}

	void OnDownloadDone(DownloadTask d)
	{
		if (user == null || !string.IsNullOrEmpty(d.error) || d.texture == null || d.id != user.friendID)
		{
			return;
		}
		// Each arriving avatar gets a new material holding the downloaded texture.
		Material mt = new Material(Shader.Find("Unlit/Transparent Colored"));
		mt.mainTexture = d.texture;
		avatar.material = mt;
	}
}
