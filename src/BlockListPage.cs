/*
 * Mirrors the blocked entries of each friend update into the inherited friends list. New blocked
 * friends are added once per friendID, entries whose isBlocked is now false are removed, and
 * update is set only when the list changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Inbox/Page/Block List")]
public class BlockListPage : InboxHandler
{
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
		List<IMResponeFriend> list = iMFriends.FindAll((IMResponeFriend x) => x.isBlocked);
		bool flag = false;
		foreach (IMResponeFriend friend in list)
		{
			if (!this.friends.Exists((IMResponeFriend x) => x.friendID.Equals(friend.friendID)))
			{
				this.friends.Add(friend);
				flag = true;
			}
		}
		// Removals are gathered first because removing from friends while enumerating it would
		// throw.
		List<IMResponeFriend> list2 = new List<IMResponeFriend>();
		foreach (IMResponeFriend iMResponeFriend in this.friends)
		{
			if (!iMResponeFriend.isBlocked)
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
	}
}
