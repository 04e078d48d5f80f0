using UnityEngine;

/// <summary>
/// One row of the user search: the user's name and country, and a button that sends a friend
/// request, shown while the user is not yet a friend or asked.
/// </summary>
public class UserSearchItem : BetterListItem
{
	public UILabel nameLabel;
	public UILabel countryLabel;
	public GameObject addButton;

	[HideInInspector]
	public IMUserSearch user;

	/// <summary>
	/// A null user collapses the row to zero height.
	/// </summary>
	public void Setup(IMUserSearch u)
	{
		Awake();
		user = u;
		if (user == null)
		{
			transform.localScale = new Vector3(transform.localScale.x, 0, transform.localScale.z);
			return;
		}
		transform.localScale = targetScale;
		nameLabel.text = user.name;
		if (countryLabel != null)
			countryLabel.text = user.country;
		IMResponeFriend friend = InboxManager.instance.GetFriendById(user.id);
		addButton.SetActive(friend == null || friend.canSendFriendRequest());
	}

	void OnAdd()
	{
		if (user == null || !NetworkChecker.CheckInternetConnection())
			return;
		InboxManager.instance.AddFriend(user.id);
		addButton.SetActive(false);
	}
}
