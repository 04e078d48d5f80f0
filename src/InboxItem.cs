/*
 * Setup fills the row from a friend and must run before it shows one; it calls Awake itself, so
 * the row's scale is captured even when Setup comes before Unity's Awake. While the row is
 * enabled, its online icon follows InboxManager's online event. The avatar is fetched at most once
 * per friend object, with the download flags kept on the friend, so rows showing the same friend
 * never fetch it twice. The accept, reject and unblock handlers act only when a connection is
 * found.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One friend row of the inbox lists: name, last message, unread count, online state and avatar.
/// A click opens the conversation; the request and block buttons answer for the row's friend.
/// Subclasses add their own fields in SetupOverride.
/// </summary>
public class InboxItem : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel lastMessageLabel;
	public UILabel unreadLabel;
	public GameObject onlineIcon;
	public UITexture avatar;
	public GameObject acceptButton;
	public GameObject rejectButton;
	public GameObject unblockButton;

	[HideInInspector]
	public IMResponeFriend friend;
	protected int itemIndex = -1;

	protected bool inited;
	protected Vector3 targetScale;

	/// <summary>
	/// The guard keeps targetScale at the first captured scale, so a later call cannot take the
	/// zero-height scale of a collapsed row.
	/// </summary>
	protected void Awake()
	{
		if (inited)
		{
			return;
		}
		inited = true;
		targetScale = transform.localScale;
	}

	protected void OnEnable()
	{
		InboxManager.OnReceiveIMFriendOnline += OnFriendOnline;
	}

	protected void OnDisable()
	{
		InboxManager.OnReceiveIMFriendOnline -= OnFriendOnline;
	}

	void OnFriendOnline(IMFriendOnline online)
	{
		if (friend != null && onlineIcon != null && online.friendID == friend.friendID)
		{
			onlineIcon.SetActive(online.isOnline);
		}
	}

	/// <summary>
	/// A null friend collapses the row to zero height, so the list keeps its layout.
	/// </summary>
	public void Setup(IMResponeFriend f, int index)
	{
		Awake();
		friend = f;
		itemIndex = index;
		if (friend == null)
		{
			// Only the height goes to zero; x and z keep their values.
			transform.localScale = new Vector3(transform.localScale.x, 0, transform.localScale.z);
			return;
		}
		transform.localScale = targetScale;

		if (nameLabel != null)
		{
			nameLabel.text = friend.name;
		}
		if (lastMessageLabel != null)
		{
			IMMessage last = InboxManager.instance.GetUserLastMessage(friend.friendID);
			lastMessageLabel.text = last != null ? last.shortMessage : string.Empty;
		}
		if (unreadLabel != null)
		{
			int unread = friend.UnReadMessageCount;
			// The count is hidden at zero; 3 unread shows "3".
			unreadLabel.gameObject.SetActive(unread > 0);
			unreadLabel.text = unread.ToString();
		}
		if (onlineIcon != null)
		{
			onlineIcon.SetActive(friend.isOnline);
		}
		if (acceptButton != null)
		{
			acceptButton.SetActive(friend.isFriendRequestReceived());
		}
		if (rejectButton != null)
		{
			rejectButton.SetActive(friend.isFriendRequestReceived());
		}
		if (unblockButton != null)
		{
			unblockButton.SetActive(friend.isBlocked);
		}
		SetAvatar();
		SetupOverride();
	}

	public virtual void SetupOverride()
	{
	}

	void SetAvatar()
	{
		if (avatar == null)
		{
			return;
		}
		if (friend.image != null)
		{
			ShowImage(friend.image);
			return;
		}
		// A fetch in flight, or a finished one that failed (image still null, imageDownloaded
		// true), is not started again.
		if (friend.imageDownloading || friend.imageDownloaded)
		{
			return;
		}
		// The callback keeps the friend that asked, and draws only if this row is not destroyed
		// and still shows that friend.
		IMResponeFriend f = friend;
		f.imageDownloading = true;
		AvatarManager.GetAvatar(f.friendID, d =>
		{
			f.imageDownloading = false;
			f.imageDownloaded = true;
			if (string.IsNullOrEmpty(d.error))
			{
				f.image = d.texture;
				if (this != null && friend == f)
				{
					ShowImage(f.image);
				}
			}
		});
	}

	void ShowImage(Texture2D texture)
	{
		// Each call builds a new material for the texture.
		Material mt = new Material(Shader.Find("Unlit/Transparent Colored"));
		mt.mainTexture = texture;
		avatar.material = mt;
	}

	void OnClick()
	{
		if (friend != null && InboxUIHandler.instance != null)
		{
			InboxUIHandler.instance.OpenChat(friend);
		}
	}

	void OnAccept()
	{
		if (friend != null && NetworkChecker.CheckInternetConnection())
		{
			InboxManager.instance.AcceptFriendRequest(friend.friendID);
		}
	}

	void OnReject()
	{
		if (friend != null && NetworkChecker.CheckInternetConnection())
		{
			InboxManager.instance.DeleteFriendRequest(friend.friendID);
		}
	}

	void OnUnblock()
	{
		if (friend != null && NetworkChecker.CheckInternetConnection())
		{
			InboxManager.instance.UnBlockFriend(friend.friendID);
		}
	}
}
