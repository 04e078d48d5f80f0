using UnityEngine;

/// <summary>
/// The inbox window: its list pages, the open conversation (chatRoom) and the news details.
/// Pages call Reset when they are shown, which closes an open conversation or news item.
/// </summary>
public class InboxUIHandler : MonoBehaviour
{
	public static InboxUIHandler instance;
	public static bool isVisible;

	public InboxChatRoom chatRoom;
	public NewsDetails newsDetails;
	public GameObject adPanel;

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		isVisible = true;
	}

	void OnDisable()
	{
		isVisible = false;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
			isVisible = false;
		}
	}

	public void Reset()
	{
		CloseChat();
		if (newsDetails != null)
		{
			newsDetails.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Opens the conversation with a friend, with the messages kept for that friend.
	/// </summary>
	public void OpenChat(IMResponeFriend friend)
	{
		if (friend == null || chatRoom == null)
		{
			return;
		}
		chatRoom.gameObject.SetActive(true);
		chatRoom.LoadChat(friend, InboxManager.instance.GetUserMessages(friend.friendID));
	}

	public void CloseChat()
	{
		if (chatRoom != null)
		{
			chatRoom.gameObject.SetActive(false);
		}
	}

	public void OpenNews(IMNews news)
	{
		if (news == null || newsDetails == null)
		{
			return;
		}
		newsDetails.gameObject.SetActive(true);
		newsDetails.Setup(news);
		if (!news.read)
		{
			InboxManager.instance.MarkNewsAsRead(news);
		}
	}

	public void HideAd()
	{
		if (adPanel != null)
		{
			adPanel.SetActive(false);
		}
	}

	/// <summary>
	/// Closes the inbox window (a panel of the garage) and any popup over it.
	/// </summary>
	public void OnClose()
	{
		Reset();
		GuiManager.ClearGui();
		gameObject.SetActive(false);
	}
}
