using System.Collections.Generic;

/// <summary>
/// Chat friends made through friend requests in private chat. ChatManager is told of each
/// change through its friend callbacks.
/// </summary>
public class FriendsManager
{
	static FriendsManager instance;
	public static FriendsManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new FriendsManager();
			}
			return instance;
		}
	}

	List<string> Friends = new List<string>();

	public void AddFriend(AddFriendMessage addFriend)
	{
		if (addFriend == null || string.IsNullOrEmpty(addFriend.Sender) || Friends.Contains(addFriend.Sender))
		{
			return;
		}
		Friends.Add(addFriend.Sender);
		if (ChatManager.Instance != null)
		{
			ChatManager.Instance.AddFriendCallBack(addFriend.Sender);
		}
	}

	public void RemoveFriend(string friendId)
	{
		if (!Friends.Remove(friendId))
		{
			return;
		}
		if (ChatManager.Instance != null)
		{
			ChatManager.Instance.RemoveFriendCallBack(friendId);
		}
	}
}
