/*
 * Manages the game's Photon Chat connection as a singleton MonoBehaviour. It registers custom
 * serializers for five message types, connects a ChatClient under a per-user id, services that
 * client every frame and rebuilds it when it is neither able to chat nor connecting. Client
 * callbacks update shared state (JoinedChannels, chatMsgs, membersStatus, playingOnline) and are
 * passed on to static delegates that listeners subscribe to. Outgoing text goes through DoSend,
 * which filters it and drops repeats. Friend and group requests travel as private messages, and
 * their answers come back through OnPrivateMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using LitJson;

using ExitGames.Client.Photon.Chat;
using ExitGames.Client.Photon;

public class ChatManager : MonoBehaviour, IChatClientListener
{
	/// <summary>
	/// Assigned in Awake, so the most recently awakened ChatManager is the one other code reaches.
	/// </summary>
	public static ChatManager Instance;

	public delegate void _OnChatConnected();
	public static _OnChatConnected OnChatConnected;
	
	public delegate void _OnChatStateChanged(ChatState state);
	public static _OnChatStateChanged OnChatStateChanged;

	public delegate void _OnReceiveChatMessage(string channelName, string[] senders, object[] messages);
	public static _OnReceiveChatMessage OnReceiveChatMessage;
	
	public delegate void _OnSubscribeChannel(string[] channels, bool[] results);
	public static _OnSubscribeChannel OnSubscribeChannel;

	//settings
	public static string MyCountry = string.Empty;
	public static int chatMessageInterval = 5;
	/// <summary>
	/// Passed as the history count to every Subscribe call in this class.
	/// </summary>
	public int HistoryLengthToFetch = -1;
	/// <summary>
	/// When false, Update returns at once, so the client is neither serviced nor reconnected.
	/// Loading a main-menu scene sets it back to true.
	/// </summary>
	public static bool enableChat = true;

	/// <summary>
	/// When false, OnGetMessages discards incoming batches entirely, so they are neither stored in
	/// chatMsgs nor forwarded to listeners.
	/// </summary>
	public static bool showChat = true;
	
	public ChatClient chatClient;
	public ChatChannel selectedChannel;
	private string selectedChannelName;
	/// <summary>
	/// Display name, chosen in order: the stored playerName, then the platform social name if the
	/// local user is authenticated, then the config user id with a suffix for one bundle
	/// identifier. SenderId is always built from the user id instead.
	/// </summary>
	public string UserName
	{
		get
		{
			var name = PlayerPrefsWrapper.GetString("playerName", string.Empty);
			if(!string.IsNullOrEmpty(name))
			{
				return name;
			}
			if(Social.localUser.authenticated)
			{
				return Social.localUser.userName;
			}
			var userName = ConfigFile.UserId;
			
			if(GameConfig.bundleIdentifier == "com.norvotor.driftwars")
			{
				userName += "_#$_com.norvotor.driftwars";
			}
			return userName;
		}
	}

	/// <summary>
	/// Keyed by user id and filled by OnStatusUpdate. GetUserStatus and GetMemberStatus read from
	/// it.
	/// </summary>
	public Dictionary<string, MemberStatus> membersStatus = new Dictionary<string, MemberStatus>();
	/// <summary>
	/// Also filled by OnStatusUpdate. An existing entry is updated in place rather than replaced.
	/// </summary>
	public Dictionary<string, MemberStatus> playingOnline = new Dictionary<string, MemberStatus>();
	
	//keep all channel
	public Dictionary<string, List<System.Object>> chatMsgs = new Dictionary<string, List<object>>();

	/// <summary>
	/// JSON via LitJson, then UTF-8 bytes. All five serializers in this class do the same thing;
	/// they differ only in the type code Init registers them under.
	/// </summary>
	public byte [] ChatMessageSerialize(System.Object obj)
	{
		var s = LitJson.JsonMapper.ToJson(obj);
		var bytes = Encoding.UTF8.GetBytes(s);
		return bytes;
	}
	
	/// <summary>
	/// Returns a placeholder at once, with "Loading..." text and zero times, and leaves the parsing
	/// to ThreadTasks. Real fields appear only after DoThreadJob runs, so readers must wait for
	/// GetIsLoaded, as waitLoading does.
	/// </summary>
	public ChatMessage ChatMessageDeserialize(byte[] byteArray)
	{
		var data = new ChatMessage();
		data.Message = "Loading...";
		data.SenderId = string.Empty;
		data.SenderName = string.Empty;
		data.Time = "0";
		data.TimeInSeconds = "0";
		data.SetData(byteArray);
		
		ThreadTasks.ScheduleTask(data);
		
		return data;
	}
	
	public byte [] ChatMessageSerializeV2(System.Object obj)
	{
		var s = LitJson.JsonMapper.ToJson(obj);
		var bytes = Encoding.UTF8.GetBytes(s);
		return bytes;
	}

	/// <summary>
	/// Builds a ChatMessageV2 but returns it typed as ChatMessage, so receivers must cast to reach
	/// the receiver and room fields.
	/// </summary>
	public ChatMessage ChatMessageDeserializeV2(byte[] byteArray)
	{
		var data = new ChatMessageV2();
		data.Message = "Loading...";
		data.SenderId = string.Empty;
		data.SenderName = string.Empty;
		data.Time = "0";
		data.TimeInSeconds = "0";
		data.SetData(byteArray);
		
		ThreadTasks.ScheduleTask(data);
		
		return data;
	}
	
	public byte [] InviteMessageSerialize(System.Object obj)
	{
		var s = LitJson.JsonMapper.ToJson(obj);
		var bytes = Encoding.UTF8.GetBytes(s);
		return bytes;
	}
	
	/// <summary>
	/// Unlike chat messages, invites are parsed synchronously on the calling thread.
	/// </summary>
	public InviteMessage InviteMessageDeserialize(byte[] byteArray)
	{
		var s = Encoding.UTF8.GetString(byteArray);
		var data = LitJson.JsonMapper.ToObject<InviteMessage>(s);
		return data;
	}
	
	public byte [] AddFriendMessageSerialize(System.Object obj)
	{
		var s = LitJson.JsonMapper.ToJson(obj);
		var bytes = Encoding.UTF8.GetBytes(s);
		return bytes;
	}
	
	public AddFriendMessage AddFriendMessageDeserialize(byte[] byteArray)
	{
		var s = Encoding.UTF8.GetString(byteArray);
		var data = LitJson.JsonMapper.ToObject<AddFriendMessage>(s);
		return data;
	}
	
	public byte [] ChallengeMessageSerialize(System.Object obj)
	{
		var s = LitJson.JsonMapper.ToJson(obj);
		var bytes = Encoding.UTF8.GetBytes(s);
		return bytes;
	}
	
	public ChallengeMessage ChallengeMessageDeserialize(byte[] byteArray)
	{
		var s = Encoding.UTF8.GetString(byteArray);
		var data = LitJson.JsonMapper.ToObject<ChallengeMessage>(s);
		return data;
	}

	private void Awake()
	{
		Instance = this;
	}
	
	private void Start()
	{
		Application.runInBackground = true;
		StartCoroutine(waitLogin());
		
		MutedFriends = new List<string>();
	}
	
	/// <summary>
	/// Runs for any scene whose name contains "mainmenu", ignoring case. Join and leave notices are
	/// removed from Global history so earlier room visits do not linger there.
	/// </summary>
	private void OnLevelWasLoaded(int level) {

		if(Application.loadedLevelName.ToLower().Contains("mainmenu"))
		{
			showChat = true;
			enableChat = true;
			
			if(chatMsgs.ContainsKey(ChatRoom.RoomType.Global.ToString()))
			{
				var msgArrs = chatMsgs[ChatRoom.RoomType.Global.ToString()];
				msgArrs.RemoveAll (x => ((ChatMessage)x).Message.Equals("[00FF00]has joined the room!") ||
				                   ((ChatMessage)x).Message.Equals("[FF0000]has left the room!"));
			}
		}
	}

	public List<string> JoinedChannels;
	
	/// <summary>
	/// Calls Init straight away; the yield break only ends the coroutine.
	/// </summary>
	IEnumerator waitLogin()
	{
		Init();
		yield break;
	}
	
	[HideInInspector]
	public bool doingPrivateChat;
	/// <summary>
	/// Called from Start and again by Update when a reconnect is needed, so the type registrations
	/// are repeated each time. Codes 1 to 5 must map to the same types on every client for payloads
	/// to decode.
	/// </summary>
	public void Init()
	{
		PhotonPeer.RegisterType(typeof(ChatMessage), (byte)1, ChatMessageSerialize, ChatMessageDeserialize);
		PhotonPeer.RegisterType(typeof(InviteMessage), (byte)2, InviteMessageSerialize, InviteMessageDeserialize);
		PhotonPeer.RegisterType(typeof(AddFriendMessage), (byte)3, AddFriendMessageSerialize, AddFriendMessageDeserialize);
		PhotonPeer.RegisterType(typeof(ChallengeMessage), (byte)4, ChallengeMessageSerialize, ChallengeMessageDeserialize);
		PhotonPeer.RegisterType(typeof(ChatMessageV2), (byte)5, ChatMessageSerializeV2, ChatMessageDeserializeV2);		
		
		JoinedChannels = new List<string>();
		
		// An old client that is still connecting has its thread stopped; any other old client is
		// only disconnected before the replacement is created.
		if(this.chatClient != null)
		{
			//need to close first before reconnect
			if(chatClient.IsConnecting)
			{
				chatClient.StopThread();
				chatClient = null;
			} 
			else
			{
				chatClient.Disconnect();
			}
		}
		
		this.chatClient = new ChatClient(this, ConnectionProtocol.Udp);
		var authValues = new AuthenticationValues();
		// Must be built the same way as SenderId in DoSend and DoInvite, so that
		// OnPrivateMessage's comparison with chatClient.UserId recognises the user's own messages.
		var userName = ConfigFile.UserId;
		if(GameConfig.bundleIdentifier == "com.norvotor.driftwars")
		{
			userName += "_#$_com.norvotor.driftwars";
		}
		authValues.UserId = userName;
		
		connected = this.chatClient.Connect (ConfigFile.ChatAppId, "1.0",authValues);
		doingPrivateChat = false;
		
		// Read here so OnConnected can decide whether to subscribe to a country channel.
		MyCountry = EncryptedPlayerPrefs.GetString("Country",ConfigFile.defaultFlag);
	}
		
	void OnDestroy()
	{
	}

	public void OnApplicationQuit() 
	{
		if (this.chatClient != null)
		{
			// Offline is published before disconnecting so friends see the status change.
			this.chatClient.SetOnlineStatus(ChatUserStatus.Offline);
			this.chatClient.Disconnect();
		}
	}
	
	/// <summary>
	/// Starting equal to the interval means the first Update already exceeds it (for example 6 +
	/// 0.016 &gt; 6), so a missing client is handled on the first frame.
	/// </summary>
	float reconnectElapsed = 6f;
	float reconnectInterval = 6f;
	/// <summary>
	/// Service drives the client's traffic and dispatches the listener callbacks below, so every
	/// callback runs inside this Update. Every 6 seconds the client is rebuilt through Init if it
	/// is null, or if it can neither chat nor is connecting.
	/// </summary>
	public void Update()
	{
		if(!enableChat)
		{
			return;
		}
		
		if(this.chatClient != null)
		{
			this.chatClient.Service();
		}
		
		reconnectElapsed += Time.deltaTime;
		if ( reconnectElapsed > reconnectInterval )
		{
			reconnectElapsed = 0f;
			if ( this.chatClient == null ||(!this.chatClient.CanChat && !this.chatClient.IsConnecting))
			{
				Init();
			}
		}
	}

	public ChatHistory lastMessage;
	private bool connected;
	/// <summary>
	/// The spam check compares the filtered text. The same text sent again within
	/// NetworkChecker.ChatInterval seconds is dropped, except for join and leave notices. With an
	/// interval of 5, "hi" at 0 s and again at 3 s sends once; at 6 s it sends again. lastMessage
	/// changes only when a message is accepted.
	/// </summary>
	public void DoSend(string channelName, string msg)
	{
		if(ChatFilter.Instance != null)
		{
			msg = ChatFilter.Instance.ProcessText(msg);
		}
						
		if(lastMessage != null)
		{
			if(lastMessage.Message.Equals(msg) && !msg.Contains("[00FF00]has joined the room!") && !msg.Contains("[FF0000]has left the room!"))
			{
				var currTime = System.DateTime.Now;
				var timeDifference = currTime.Subtract(lastMessage.Time);
				
				if(timeDifference.TotalSeconds < NetworkChecker.ChatInterval)
				{
					Debug.LogError(string.Format("SPAM --- Same Msg Within {0} secs. Last Msg : {1} -- Curr Msg : {2}", 
						timeDifference.TotalSeconds, lastMessage.Message, msg));
					return;
				}
			}
		}
		
		lastMessage = new ChatHistory()
		{
			Message = msg,
			Time = System.DateTime.Now
		};
		
		var userName = ConfigFile.UserId;
		
		if(GameConfig.bundleIdentifier == "com.norvotor.driftwars")
		{
			userName += "_#$_com.norvotor.driftwars";
		}
		
		var badge = string.Empty;
		if(BadgesSystem.Instance != null)
		{
			badge = BadgesSystem.Instance.pinnedBadge;
		}
		
		var chatMsg = new ChatMessage()
		{
			SenderId = userName,
			SenderName = this.UserName,
			Message = msg,
			badge = badge,
			Time = NetworkLobby.ServerTime.ToString()
		};
		
		// In private mode the message goes to requestReplyTarget and channelName is ignored.
		if(doingPrivateChat)
		{
			this.chatClient.SendPrivateMessage(requestReplyTarget, chatMsg);			
		}
		else
		{
			this.chatClient.PublishMessage(channelName, chatMsg);		
		}
		
		// Presence is set to Offline and then at once to Playing (with the room name) or Online,
		// so every send republishes the current state.
		this.chatClient.SetOnlineStatus(ChatUserStatus.Offline);
		
		if(PhotonNetwork.room != null)
		{
			this.chatClient.SetOnlineStatus(ChatUserStatus.Playing, PhotonNetwork.room.name);
		}
		else
		{
			this.chatClient.SetOnlineStatus(ChatUserStatus.Online);
		}
	}
	
	/// <summary>
	/// The channel name is stored before the connection checks, so a later DoMute can reload it.
	/// The lookup uses doingPrivateChat to choose between private and public channels and leaves
	/// its result in selectedChannel.
	/// </summary>
	public void LoadChat(string channelName, ChatView chatView)
	{
		selectedChannelName = channelName;
		
		if(this.chatClient == null)
		{
			Debug.LogError("this.chatClient == null");
			return;
		}
		if(this.chatClient.State != ChatState.ConnectedToFrontEnd)
		{
			Debug.Log("Not in chat yet");
			return;
		}
		
		var channels = new List<string>(this.chatClient.PublicChannels.Keys);
		channels.AddRange(this.chatClient.PrivateChannels.Keys);
		
		if(channels.Count > 0)
		{
			if(this.chatClient.TryGetChannel(selectedChannelName, doingPrivateChat, out selectedChannel))
			{
				chatView.LoadChat(selectedChannel);
			}
		}
	}
	
	/// <summary>
	/// Looks only among public channels. The selected channel's whole message list is serialized to
	/// JSON and sent with the report.
	/// </summary>
	public void DoReport(string target_id, string msg)
	{
		Debug.Log("report : " + target_id);
		if(this.chatClient.TryGetChannel(selectedChannelName, false, out selectedChannel))
		{
			var channelData = JsonMapper.ToJson(selectedChannel.Messages);
			DriftClubManager.instance.Report(ConfigFile.UserId, ReportType.REPORT_CHAT_CONTENT,target_id,string.Empty,string.Empty,channelData,msg);
		}
	}
	
	/// <summary>
	/// Adds the id once and then reloads the current chat view. MutedFriends is created in Start,
	/// so a mute requested before then is ignored.
	/// </summary>
	public void DoMute(string target_id)
	{
		Debug.Log("Mute : " + target_id);
				
		if(MutedFriends != null)
		{
			if(!MutedFriends.Contains(target_id))
			{
				MutedFriends.Add(target_id);
				
				if(!string.IsNullOrEmpty(selectedChannelName))
				{
					if(ChatView.instance != null)
					{
						LoadChat(selectedChannelName,ChatView.instance);
					}
				}
			}
		}
	}
	
	public List<string> MutedFriends;
	
	/// <summary>
	/// Publishes a Type 1 ChatMessageV2 into ChatRoom's selected channel, carrying the current
	/// Photon room name, so the user must be inside a room. The receiver is then added as a chat
	/// friend.
	/// </summary>
	public void DoInvite(string receiverId, string receiverName)
	{
		var msg = "Invite";
		
		var channelName = ChatRoom.Instance.selectedChannelName;
		var userName = ConfigFile.UserId;
		
		if(GameConfig.bundleIdentifier == "com.norvotor.driftwars")
		{
			userName += "_#$_com.norvotor.driftwars";
		}
		var chatMsg = new ChatMessageV2()
		{
			SenderId = userName,
			SenderName = this.UserName,
			Type = 1,
			Message = msg,
			Time = NetworkLobby.ServerTime.ToString(),
			ReceiverId = receiverId,
			ReceiverName = receiverName,
			RoomName = PhotonNetwork.room.name
		};
		
		this.chatClient.PublishMessage(channelName, chatMsg);		
		this.chatClient.AddFriends(new string[] { receiverId});
	}
	
	public void SetupPrivateChat(string userid, string channelName)
	{
	}
	
	/// <summary>
	/// Returns true without subscribing if the channel is already listed. Otherwise it returns
	/// Subscribe's result, and JoinedChannels changes only later, in OnSubscribed.
	/// </summary>
	public bool JoinChannel(string channelName)
	{
		if(JoinedChannels.Contains(channelName))
		{
			return true;
		}
		return this.chatClient.Subscribe(new string[]{channelName}, HistoryLengthToFetch);
	}
	
	public bool LeaveChannel(string channelName, string[] friends)
	{
		if(friends != null)
		{
			chatClient.RemoveFriends(friends);
		}
		return this.chatClient.Unsubscribe(new string[]{channelName});
	}
	
	/// <summary>
	/// Only rooms whose RoomType property equals "Free" get a chat channel named after the Photon
	/// room. The name is remembered so OnSubscribed posts a join notice and OnLeftRoom can leave
	/// the channel.
	/// </summary>
	public void OnJoinedRoom()
	{
		if(PhotonNetwork.room.customProperties.ContainsKey("RoomType"))
		{
			string roomType = (string)PhotonNetwork.room.customProperties["RoomType"];
			bool freeRoom = roomType == "Free";
			
			if(freeRoom)
			{
				JoinChannel(PhotonNetwork.room.name);
				freeModePhotonRoomName = PhotonNetwork.room.name;
			}
		}
	}
	
	string freeModePhotonRoomName;
	/// <summary>
	/// The leave notice is sent before unsubscribing, while the channel can still be published to.
	/// Clearing the name stops later subscriptions from posting join notices.
	/// </summary>
	public void OnLeftRoom()
	{
		chatClient.SetOnlineStatus(ChatUserStatus.Online);
		
		if(!string.IsNullOrEmpty(freeModePhotonRoomName))
		{
			SendLeaveRoomMessage(freeModePhotonRoomName);
			LeaveChannel(freeModePhotonRoomName, null);
			
			freeModePhotonRoomName = string.Empty;
		}
	}
	
	/// <summary>
	/// Always subscribes to Global, plus MyCountry when it is non-empty and differs from the
	/// default flag. Presence is then set from whether a Photon room exists, listeners are
	/// notified, and the last progress indicator is closed.
	/// </summary>
	public void OnConnected()
	{
		var globalChannel = new List<string>(){"Global"};
		
		var channelsToCreate = new List<string>(globalChannel);
		
		if(!string.IsNullOrEmpty(MyCountry))
		{
			if(MyCountry != ConfigFile.defaultFlag)
			{
				channelsToCreate.Add(MyCountry);
			}
		}
		
		this.chatClient.Subscribe(channelsToCreate.ToArray(), HistoryLengthToFetch);
		
		if(PhotonNetwork.room != null)
		{
			this.chatClient.SetOnlineStatus(ChatUserStatus.Playing, PhotonNetwork.room.name);
		}
		else
		{
			this.chatClient.SetOnlineStatus(ChatUserStatus.Online);
		}
		
		if(OnChatConnected != null)
		{
			OnChatConnected();
		}
					
		GuiManager.DestroyLastProgress();
	}
	
	public void OnDisconnected()
	{
		Debug.Log("OnDisconnected : Chat Disconnected");
	}
	
	public void OnChatStateChange(ChatState state)
	{
		if(OnChatStateChanged != null)
		{
			OnChatStateChanged(state);
		}
	}
	
	/// <summary>
	/// results runs parallel to channels; only successful entries are recorded. While a free-mode
	/// room name is remembered, any subscription callback posts a join notice to that room's
	/// channel.
	/// </summary>
	public void OnSubscribed(string[] channels, bool[] results)
	{
		for (int i = 0; i < channels.Length; ++i)
		{
			if (results[i])
			{
				if(!JoinedChannels.Contains(channels[i]))
				{
					JoinedChannels.Add(channels[i]);
				}
			}
		}
		
		if(OnSubscribeChannel != null)
		{
			OnSubscribeChannel(channels,results);
		}
		
		foreach(var c in channels)
		{
			Debug.Log("Subscribed channel : " + c);
		}
		
		if(!string.IsNullOrEmpty(freeModePhotonRoomName))
		{
			SendJoinRoomMessage(freeModePhotonRoomName);
		}
	}
	
	public void SendJoinRoomMessage(string channelName)
	{				
		StartCoroutine(_SendJoinRoomMessage(channelName));
	}
	
	IEnumerator _SendJoinRoomMessage(string channelName)
	{
		// Sends the join notice one second after the subscription callback.
		yield return new WaitForSeconds(1f);
		DoSend(channelName, "[00FF00]has joined the room!");
	}
	
	public void SendLeaveRoomMessage(string channelName)
	{
		// Sent without delay because OnLeftRoom unsubscribes from the channel right after this
		// call.
		DoSend(channelName, "[FF0000]has left the room!");
	}
	
	IEnumerator _SendLeaveRoomMessage(string channelName)
	{
		yield return new WaitForSeconds(1f);
		DoSend(channelName, "[FF0000]has left the room!");
	}
	
	public void OnUnsubscribed(string[] channels)
	{
		foreach(var c in channels)
		{
			Debug.Log("Unsubscribed channel : " + c);
			
			if(JoinedChannels.Contains(c))
			{
				JoinedChannels.Remove(c);
			}
		}
	}
	
	/// <summary>
	/// Storing and forwarding are delayed until the messages have finished decoding.
	/// </summary>
	public void OnGetMessages(string channelName, string[] senders, object[] messages)
	{
		if(!showChat)
		{
			return;
		}
		
		StartCoroutine(waitLoading(channelName, senders, messages));
	}
	
	/// <summary>
	/// Waits one frame at a time until each ChatMessage has been parsed in the background; other
	/// object types are not waited on. A stored list over 2000 entries is cleared before the batch
	/// is appended, so it can grow to 2000 plus one batch.
	/// </summary>
	IEnumerator waitLoading(string channelName, string[] senders, object[] messages)
	{
		for(var i = 0; i < messages.Length; i++)
		{
			var message = (messages[i] as ChatMessage);
			
			if(message == null)
			{
				continue;
			}
			
			while(!message.GetIsLoaded())
			{
				yield return null;
			}
		}
		
		if(chatMsgs.ContainsKey(channelName))
		{
			var msgs = chatMsgs[channelName];
			
			if(msgs.Count > 2000)
			{
				msgs.Clear();
			}
			
			msgs.AddRange(messages.ToList());
		}
		else
		{
			chatMsgs.Add(channelName, messages.ToList());
		}
				
		if(OnReceiveChatMessage != null)
		{
			OnReceiveChatMessage(channelName, senders, messages);
		}
	}
	
	/// <summary>
	/// The sender passed in by the client, not the payload's own field, becomes Sender. Messages
	/// from the user's own id are ignored, and payloads that are neither friend nor invite messages
	/// are dropped.
	/// </summary>
	public void OnPrivateMessage(string sender, object message, string channelName)
	{
		var channel = chatClient.PrivateChannels[channelName];
		var msg = message;
		
		Debug.Log(msg.ToString());
		var addFriend = msg as AddFriendMessage;
		var invite = msg as InviteMessage;
		if(sender == chatClient.UserId) return;
		if(addFriend != null) { addFriend.Sender = sender; HandleAddFriendMessage(channelName, addFriend); }
		else if(invite != null) { invite.Sender = sender; HandleInviteMessage(invite); }
	}

	/// <summary>
	/// Users with no recorded status count as Offline.
	/// </summary>
	public int GetUserStatus(string user)
	{
		if (membersStatus.ContainsKey(user))
		{
			return membersStatus[user].status;
		}

		return ChatUserStatus.Offline;
	}

	public MemberStatus GetMemberStatus(string user)
	{
		if (membersStatus.ContainsKey(user))
		{
			return membersStatus[user];
		}

		return null;
	}

	/// <summary>
	/// Updates both status maps and forwards the new status to DriftClubManager when it exists.
	/// </summary>
	public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
	{
		MemberStatus member;
		
		if(playingOnline.TryGetValue(user, out member))
		{
		}
		else
		{
			member = new MemberStatus();
			playingOnline[user] = member;
		}
		member.status = status;
		member.message = message;

		if(membersStatus.ContainsKey(user))
		{
			membersStatus[user].status = status;
			membersStatus[user].message = message;
		}
		else
		{
			membersStatus.Add(user, new MemberStatus(){status = status, message = message});
		}
		
		if(DriftClubManager.instance != null)
		{
			DriftClubManager.instance.SetUserStatus(user,status);
		}

		Debug.Log("status: " + string.Format("{0} is {1}. Msg:{2}", user, ChatUserStatus.GetString(status), message));
	}
	
	/// <summary>
	/// A fresh request has neither Accept nor Reject set, so the receiver's HandleAddFriendMessage
	/// shows it as a new request.
	/// </summary>
	public void SendAddFriendRequest(string userid)
	{
		var msg = UserName + " wants to add you as friend";
		
		var chatMsg = new AddFriendMessage()
		{
			Sender = UserName,
			Type = 2,
			Message = msg,
			Time = NetworkLobby.ServerTime.ToString()
		};
		
		this.chatClient.SendPrivateMessage(userid, chatMsg);
	}
	
	/// <summary>
	/// Accept adds the friend and Reject removes them. Anything else is a new request: it is kept
	/// in requestReplyData and a dialog is shown for this game object. A second request arriving
	/// before the answer replaces the first.
	/// </summary>
	void HandleAddFriendMessage(string channelName, AddFriendMessage addFriend)
	{
		Debug.Log(addFriend.Message);
		
		addFriend.ChannelName = channelName;
		
		if(addFriend.Accept)
		{
			FriendsManager.Instance.AddFriend(addFriend);
		}
		else if(addFriend.Reject)
		{
			FriendsManager.Instance.RemoveFriend(addFriend.Sender);
		}
		else
		{	
			requestReplyData = addFriend;
			
			GuiManager.ShowAddFriendMessage(base.gameObject, addFriend.Message);
		}
	}
	
	/// <summary>
	/// Requires requestReplyData to hold an AddFriendMessage. The reply sets Accept, so the
	/// original sender takes the Accept branch of HandleAddFriendMessage.
	/// </summary>
	void OnAddFriendAccepted()
	{
		var addFriend = (AddFriendMessage)requestReplyData;
		FriendsManager.Instance.AddFriend(addFriend);

		var msg = UserName + " accepted your friend request";
		var chatMsg = new AddFriendMessage()
		{
			Sender = UserName,
			Type = 2,
			Message = msg,
			ChannelName = addFriend.ChannelName,
			Accept = true,
			Time = NetworkLobby.ServerTime.ToString()
		};
		this.chatClient.SendPrivateMessage(addFriend.Sender, chatMsg);
	}
	
	/// <summary>
	/// Mirrors OnAddFriendAccepted, but the reply sets Reject so the sender removes this user.
	/// </summary>
	void OnAddFriendRejected()
	{
		var addFriend = (AddFriendMessage)requestReplyData;
		FriendsManager.Instance.RemoveFriend(addFriend.Sender);

		var msg = UserName + " rejected your friend request";
		var chatMsg = new AddFriendMessage()
		{
			Sender = UserName,
			Type = 2,
			Message = msg,
			ChannelName = addFriend.ChannelName,
			Reject = true,
			Time = NetworkLobby.ServerTime.ToString()
		};
		this.chatClient.SendPrivateMessage(addFriend.Sender, chatMsg);
	}

	/// <summary>
	/// Adds the id to the client's friend list so its status updates arrive through OnStatusUpdate.
	/// </summary>
	public void AddFriendCallBack(string friendId)
	{
		chatClient.AddFriends(new string[] { friendId });
	}
	
	public void RemoveFriendCallBack(string friendId)
	{
		chatClient.RemoveFriends(new string[] { friendId });
	}

	#region Group
	/// <summary>
	/// The single pending request shared by the friend and group flows. The reply handlers cast it
	/// to the type they expect.
	/// </summary>
	private object requestReplyData;
	
	/// <summary>
	/// Set only by HandleInviteMessage, and used by DoSend as the recipient when doingPrivateChat
	/// is true.
	/// </summary>
	string requestReplyTarget;
	/// <summary>
	/// Instantiates the SelectRoom prefab from Resources, copies its local position and scale, and
	/// hands the user id to its SelectGroup.
	/// </summary>
	public void CreateSelectGroupGUI(string userid)
	{
		var g = Resources.Load("SelectRoom") as GameObject;
		var qq = Instantiate(g) as GameObject;
		qq.transform.localPosition = g.transform.localPosition;
		qq.transform.localScale = g.transform.localScale;
		var q = qq.GetComponent<SelectGroup>();
		q.Setup(userid);
	}
	
	/// <summary>
	/// A Type 1 invite that carries the whole group object, so the receiver can add the group from
	/// the message alone.
	/// </summary>
	public void SendInviteGroupRequest(string userid, string groupId)
	{
		var group = GroupsManager.Instance.MyGroups[groupId];
		if(group != null)
		{
			var msg = UserName + " wants to add you in group : " + group.GroupName;
			
			var chatMsg = new InviteMessage()
			{
				Sender = UserName,
				Type = 1,
				Message = msg,
				Group = group,
				Time = NetworkLobby.ServerTime.ToString()
			};
			
			this.chatClient.SendPrivateMessage(userid, chatMsg);
		}
	}

	/// <summary>
	/// Follows the same three-way rule as HandleAddFriendMessage, but applies it to group
	/// membership. A new invite also sets requestReplyTarget to the inviter.
	/// </summary>
	void HandleInviteMessage(InviteMessage invite)
	{
		Debug.Log(invite.Message);

		if(invite.Accept)
		{
			GroupsManager.Instance.AddMember(invite.Group.GroupId, invite.Sender);
		}
		else if(invite.Reject)
		{
			GroupsManager.Instance.RemoveMember(invite.Group.GroupId, invite.Sender);
		}
		else
		{
			requestReplyData = invite;
			requestReplyTarget = invite.Sender;
			GuiManager.ShowInviteMessage(base.gameObject, invite.Message);
		}
	}
	
	/// <summary>
	/// Requires requestReplyData to hold an InviteMessage. The acceptance goes to every member
	/// listed in the invite's group.
	/// </summary>
	void OnInviteGroupAccepted()
	{
		var invite = (InviteMessage)requestReplyData;
		GroupsManager.Instance.AddGroup(invite.Group);
		
		var msg = UserName + " accepted your group request";
		var chatMsg = new InviteMessage()
		{
			Sender = UserName,
			Type = 1,
			Message = msg,
			Group = invite.Group,
			Accept = true,
			Time = NetworkLobby.ServerTime.ToString()
		};
		
		foreach(var m in invite.Group.Members)
		{
			this.chatClient.SendPrivateMessage(m, chatMsg);
		}
	}
	
	void OnInviteGroupRejected()
	{
		var invite = (InviteMessage)requestReplyData;
		GroupsManager.Instance.RemoveGroup(invite.Group);
		
		var msg = UserName + " rejected your group request";
		var chatMsg = new InviteMessage()
		{
			Sender = UserName,
			Type = 1,
			Message = msg,
			Group = invite.Group,
			Reject = true,
			Time = NetworkLobby.ServerTime.ToString()
		};
		
		foreach(var m in invite.Group.Members)
		{
			this.chatClient.SendPrivateMessage(m, chatMsg);
		}
	}
	
	/// <summary>
	/// The group name is used directly as the chat channel name.
	/// </summary>
	void AddGroupCallBack(string group)
	{
		chatClient.Subscribe(new string[]{group}, HistoryLengthToFetch);
	}
	
	void RemoveGroupCallBack(string group)
	{
		chatClient.Unsubscribe(new string[]{group});
	}
	#endregion Group

	/// <summary>
	/// Searches only public channels. Returns null for an empty name or when no channels exist.
	/// </summary>
	public ChatChannel GetChannelByName(string room)
	{
		if(string.IsNullOrEmpty(room))
		{
			return null;
		}
		var channels = new List<string>(this.chatClient.PublicChannels.Keys);
		channels.AddRange(this.chatClient.PrivateChannels.Keys);
		
		if(channels.Count > 0)
		{
			ChatChannel channel = null;
			
			if(this.chatClient.TryGetChannel(room, false, out channel))
			{
				return channel;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Debug output from the chat library is discarded.
	/// </summary>
	public void DebugReturn(DebugLevel level, string message)
	{
	}
}
