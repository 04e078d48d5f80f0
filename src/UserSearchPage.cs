using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The inbox's user search: the name typed in input is searched through InboxManager.SearchUser, and
/// the users of the reply (a null reply is a failed search) are shown through a recycled list of
/// UserSearchItem rows.
/// </summary>
public class UserSearchPage : MonoBehaviour
{
	public UIInput input;
	public BetterList betterList;
	public GameObject noResults;

	public List<IMUserSearch> users = new List<IMUserSearch>();

	void OnEnable()
	{
		InboxManager.OnUserSearchReply += OnUserSearchReply;
	}

	void OnDisable()
	{
		InboxManager.OnUserSearchReply -= OnUserSearchReply;
	}

	/// <summary>
	/// Submit of the search input.
	/// </summary>
	void DoSearch()
	{
		string text = input.text.Trim();
		if (text.Length == 0 || !NetworkChecker.CheckInternetConnection())
			return;
		InboxManager.instance.SearchUser(text);
	}

	void OnUserSearchReply(List<IMUserSearch> reply)
	{
		users = reply ?? new List<IMUserSearch>();
		if (noResults != null)
			noResults.SetActive(users.Count == 0);
		betterList.DoFilling(users.Count);
	}

	/// <summary>
	/// Row i shows user index-1+i; rows past the end get Setup(null).
	/// </summary>
	public void UpdateItems(int index)
	{
		UserSearchItem[] items = betterList.transform.GetComponentsInChildren<UserSearchItem>();
		for (int i = 0; i < items.Length; i++)
		{
			int userIndex = i + index - 1;
			items[i].Setup(userIndex >= 0 && userIndex < users.Count ? users[userIndex] : null);
		}
	}
}
