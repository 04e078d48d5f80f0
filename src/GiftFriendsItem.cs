/*
 * Shows a friend's overall rank, car count and like count, downloading the friend's profile when
 * none is held. Each live item registers in a static list, so a finished download can reach
 * whichever item shows that friend.
 */
using System.Collections.Generic;
using UnityEngine;

public class GiftFriendsItem : InboxItem
{
	public UILabel overallRank;
	public UILabel carsCount;
	public UILabel likesCount;

	static List<GiftFriendsItem> all = new List<GiftFriendsItem>();
	void Awake()
	{
		base.Awake();
		all.Add(this);
	}

	void OnEnable()
	{
		base.OnEnable();
	}
	
	void OnDisable()
	{
		base.OnDisable();
	}
	
	void OnDestroy()
	{
		all.Remove(this);
	}
	
	public override void SetupOverride()
	{
		this.overallRank.text = "-";
		this.carsCount.text = "-";
		this.likesCount.text = "-";
		
		// Labels show "-" until data arrives. A download already in progress isn't restarted, and
		// its callback fills them.
		if (!this.friend.downloadingProfile && this.friend.pInfo == null)
		{
			StartCoroutine(this.friend.getProfileInfo(onDownloadProfileInfoDone));
		}
		else if (this.friend.pInfo != null)
		{
			this.overallRank.text = this.friend.pInfo.overall_rank.ToString();
			this.carsCount.text = this.friend.pInfo.cars_owned.ToString();
			this.likesCount.text = this.friend.pInfo.like_count.ToString();
		}
	}
	
	internal void SetInfo(ProfileInfo info)
	{
		this.overallRank.text = info.overall_rank.ToString();
		this.carsCount.text = info.cars_owned.ToString();
		this.likesCount.text = info.like_count.ToString();
	}
	
	private void onDownloadProfileInfoDone(IMResponeFriend _friend)
	{
		if (this.friend == _friend)
		{
			SetInfo(_friend.pInfo);
		}
		else
		{
			// Only the first item found showing that friend is updated.
			GiftFriendsItem item = all.Find(x => x.friend == _friend);
			if(item != null)
				item.SetInfo(_friend.pInfo);
		}
	}
}
