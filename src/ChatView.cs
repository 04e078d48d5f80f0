using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon.Chat;

/// <summary>
/// The chat list: one ChatIcon row per message, oldest first, at most maxMessages rows. Messages
/// of muted senders are left out. While enabled it keeps the room lists that invite rows look up
/// to offer a join (web rooms or Photon rooms, as NetworkLobby.UseWebRooms says).
/// </summary>
public class ChatView : MonoBehaviour
{
	public static ChatView instance;

	public GameObject chatIconPrefab;
	public UITable table;
	public int maxMessages = 50;

	public bool showShortMessage;
	public bool ShowPMButton;
	public bool ShowMuteButton;
	public bool ShowInviteButton;

	public Collider bigChatCollider;
	public UILabel GlobalChatLabel;
	public UILabel GameChatLabel;
	public GameObject chatCamera;

	public List<RoomInfo> rooms = new List<RoomInfo>();
	public List<WebRoomInfo> webRooms = new List<WebRoomInfo>();

	protected List<ChatMessage> messages = new List<ChatMessage>();
	List<ChatIcon> icons = new List<ChatIcon>();
	Vector3 startPosition;
	bool inited;

	protected virtual void Awake()
	{
		instance = this;
		Init();
	}

	public void Init()
	{
		if (inited)
		{
			return;
		}
		inited = true;
		if (table == null)
		{
			table = GetComponentInChildren<UITable>();
		}
		if (table != null)
		{
			startPosition = table.transform.localPosition;
		}
	}

	protected virtual void OnEnable()
	{
		if (NetworkLobby.UseWebRooms)
		{
			if (NetworkLobby.Instance != null)
			{
				NetworkLobby.DoFetchingWebRooms(UpdateRooms);
			}
		}
		else
		{
			StartCoroutine("DoFetchingRooms");
		}
	}

	protected virtual void OnDisable()
	{
		NetworkLobby.StopFetchingWebRooms(UpdateRooms);
		StopCoroutine("DoFetchingRooms");
	}

	protected virtual void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	IEnumerator DoFetchingRooms()
	{
		while (true)
		{
			if (PhotonNetwork.connected)
			{
				UpdateRooms();
			}
			yield return new WaitForSeconds(2.0f);
		}
	}

	/// <summary>
	/// Takes the sorted room list and lets every invite row look its room up again.
	/// </summary>
	void UpdateRooms()
	{
		if (NetworkLobby.UseWebRooms)
		{
			NetworkLobby.getSortedRoomsList(ref webRooms, null);
		}
		else
		{
			NetworkLobby.getSortedRoomsList(ref rooms, null);
		}
		foreach (ChatIcon icon in icons)
		{
			if (icon.currentChatMessage != null && icon.currentChatMessage.Type == ChatMessage.INVITE)
			{
				icon.UpdateRoom();
			}
		}
	}

	public void LoadChat(ChatChannel channel)
	{
		ClearView();
		LoadChat(channel.Name, null, channel.Messages.ToArray(), LanguageCode.EN);
	}

	/// <summary>
	/// Appends the messages not shown yet; entries that are not chat messages are skipped.
	/// </summary>
	public void LoadChat(string channelName, string[] senders, object[] msgs, LanguageCode language)
	{
		if (msgs == null)
		{
			return;
		}
		List<string> muted = ChatManager.Instance != null ? ChatManager.Instance.MutedFriends : null;
		foreach (object o in msgs)
		{
			ChatMessage msg = o as ChatMessage;
			if (msg == null || messages.Contains(msg) || (muted != null && muted.Contains(msg.SenderId)))
			{
				continue;
			}
			messages.Add(msg);
		}
		if (messages.Count > maxMessages)
		{
			messages.RemoveRange(0, messages.Count - maxMessages);
		}
		Redraw(false);
	}

	public void ClearView()
	{
		messages.Clear();
		foreach (ChatIcon icon in icons)
		{
			if (icon != null)
			{
				Destroy(icon.gameObject);
			}
		}
		icons.Clear();
	}

	/// <summary>
	/// Back to the top of the list; the rows are redrawn for the current buttons.
	/// </summary>
	public void ResetView()
	{
		Init();
		if (table != null)
		{
			table.transform.localPosition = startPosition;
		}
		Redraw(false);
	}

	/// <summary>
	/// Moves the list by delta and redraws the rows, so a change of the row buttons shows.
	/// </summary>
	public void Drag(Vector2 delta)
	{
		if (table != null)
		{
			table.transform.localPosition += new Vector3(delta.x, delta.y, 0f);
		}
		Redraw(false);
	}

	/// <summary>
	/// One row per message in order; new rows come from chatIconPrefab, spare rows are removed.
	/// </summary>
	protected void Redraw(bool isPM)
	{
		Init();
		GameObject parent = table != null ? table.gameObject : gameObject;
		while (icons.Count > messages.Count)
		{
			Destroy(icons[icons.Count - 1].gameObject);
			icons.RemoveAt(icons.Count - 1);
		}
		for (int i = 0; i < messages.Count; i++)
		{
			bool isNew = i >= icons.Count;
			if (isNew)
			{
				GameObject row = (GameObject)Instantiate(chatIconPrefab);
				row.transform.parent = parent.transform;
				row.transform.localPosition = Vector3.zero;
				row.transform.localScale = chatIconPrefab.transform.localScale;
				icons.Add(row.GetComponent<ChatIcon>());
			}
			icons[i].gameObject.name = "msg_" + i.ToString("000");
			icons[i].isPM = isPM;
			icons[i].setChatMessage(messages[i], i, isNew);
		}
		if (table != null)
		{
			table.Reposition();
		}
	}
}
