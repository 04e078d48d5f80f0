/*
 * Keeps the friends list in step with each friend update. It adds unseen friends by friendID,
 * removes entries whose isFriend no longer holds, and shows NoFriends while the list is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Inbox/Page/Friends")]
public class FriendsPage : InboxHandler
{
	public GameObject NoFriends;

	private void Start()
	{
		base.Start();
	}

	protected new void OnEnable()
	{
		base.OnEnable();
	}

	protected new void OnDisable()
	{
		base.OnDisable();
	}

	public override void OnReceiveIMFriend(List<IMResponeFriend> iMFriends)
	{
		if (iMFriends == null)
		{
			throw new ArgumentNullException();
		}
		List<IMResponeFriend> list = iMFriends.FindAll((IMResponeFriend x) => x.isFriend());
		bool flag = false;
		foreach (IMResponeFriend friend in list)
		{
			// A friendID that appears twice in one batch is added only once, because the first
			// copy is already in friends.
			if (!this.friends.Exists((IMResponeFriend x) => x.friendID.Equals(friend.friendID)))
			{
				this.friends.Add(friend);
				flag = true;
			}
		}
		List<IMResponeFriend> list2 = new List<IMResponeFriend>();
		foreach (IMResponeFriend iMResponeFriend in this.friends)
		{
			if (!iMResponeFriend.isFriend())
			{
				list2.Add(iMResponeFriend);
			}
		}
		foreach (IMResponeFriend item in list2)
		{
			this.friends.Remove(item);
			flag = true;
		}
		this.update = flag;
		// NoFriends is optional; when it is unassigned, only the list and the update flag change.
		if (this.NoFriends != null)
		{
			this.NoFriends.SetActive(this.friends.Count == 0);
		}
	}
}
