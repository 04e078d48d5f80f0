/*
 * Lists received friend requests from people who are not blocked. Refresh empties the inherited
 * friends list and feeds in InboxManager's full request list. OnReceiveIMFriend adds new matching
 * entries by friendID, drops entries that no longer qualify, and sets update only on change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Inbox/Page/Friend Request")]
public class FriendRequestsPage : InboxHandler
{
	private void Start()
	{
		this.Refresh();
	}

	private new void OnEnable()
	{
		base.OnEnable();
	}

	private new void OnDisable()
	{
		base.OnDisable();
	}

	public void Refresh()
	{
		// Clearing first makes every current request count as new, so update is set whenever any
		// request exists.
		this.friends.Clear();
		this.OnReceiveIMFriend(InboxManager.instance.GetAllFriendRequests());
	}

	public override void OnReceiveIMFriend(List<IMResponeFriend> iMFriends)
	{
		if (iMFriends == null)
		{
			throw new ArgumentNullException();
		}
		List<IMResponeFriend> list = iMFriends.FindAll((IMResponeFriend x) => x.isFriendRequestReceived() && !x.isBlocked);
		bool flag = false;
		foreach (IMResponeFriend friend in list)
		{
			if (!this.friends.Exists((IMResponeFriend x) => x.friendID.Equals(friend.friendID)))
			{
				this.friends.Add(friend);
				flag = true;
			}
		}
		List<IMResponeFriend> list2 = new List<IMResponeFriend>();
		foreach (IMResponeFriend iMResponeFriend in this.friends)
		{
			if (!iMResponeFriend.isFriendRequestReceived() || iMResponeFriend.isBlocked)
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
