/*
 * Drives a chat panel on top of ChatManager. It picks a channel from the room type, keeps the
 * input and send button usable only while the chat client can chat, sends typed text to that
 * channel, and shows incoming messages only for the selected channel. OnEnable subscribes to
 * ChatManager's static events, then either restarts the client and greys out the controls or
 * starts the Init coroutine; OnDisable unsubscribes. Init sets selectedChannelName and the button
 * textures, then loads cached messages or asks ChatManager to load them. Update polls every few
 * seconds and reconnects a stalled client, and OnJoinedRoom follows a game the Photon master has
 * already started.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using ExitGames.Client.Photon.Chat;

public class ChatRoom : MonoBehaviour {

	/// <summary>
	/// The explicit values fix each room type's integer, independent of the order it is declared
	/// in.
	/// </summary>
	public enum RoomType {
		Global = 0,
        Club = 1,
		Local = 2,
		Game = 3,
	}
	
	/// <summary>
	/// Chooses which branch Init takes; OnGlobal, OnLocal and OnGame return early when it already
	/// holds their value.
	/// </summary>
	public RoomType roomType;
	
	public UIInput userInput;
	public UILabel connectedLabel;
	public UILabel notConnectedLabel;
	
	public UIButtonMessageParam sendButton;
	
	/// <summary>
	/// Key into ChatManager.chatMsgs and the filter for incoming messages; while it is null or
	/// empty, LoadChat and OnReceiveChatMessage do nothing.
	/// </summary>
	public string selectedChannelName;
	
	public UILabelDynamic currentChatLabel;
	
	public GameObject pmBtn;
	public GameObject muteBtn;
	public GameObject inviteButton;
	
	GameObject global;
	GameObject local;
	GameObject onAr;
	GameObject onEn;
	
	/// <summary>
	/// Static, so the value is shared by every ChatRoom and outlives any single panel.
	/// </summary>
	static RoomType lastSelectedRoom;
	/// <summary>
	/// Passed to chatView for live messages and decides whether room switches call OnAR or OnEN.
	/// </summary>
	static LanguageCode lastSelectedLanguage = LanguageCode.EN;
	
	string photonRoomName;
	
	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened panel.
	/// </summary>
	public static ChatRoom Instance;
	
	public ChatView chatView;
	
	
	void Awake() {
		// Both status labels start hidden until SetState shows one of them.
		if (connectedLabel) {
			connectedLabel.gameObject.SetActive(false);
		}
		if (notConnectedLabel) {
			notConnectedLabel.gameObject.SetActive(false);
		}
		
		Instance = this;
	}
	
	// Use this for initialization
	void Start () {
		
		// Any of these lookups can return null; Init repeats the lookup for the two room buttons
		// before using them.
		global = utiles.findChildByName(gameObject, "Global_button", false);
		local = utiles.findChildByName(gameObject, "Local_button", false);
		onAr = utiles.findChildByName(gameObject, "ar_button", false);
		onEn = utiles.findChildByName(gameObject, "eng_button", false);
		
		if (local) {
			UITextureDynamic flagTexture = utiles.findChildByName<UITextureDynamic>(local, "Flag", false);
			if (flagTexture) {			
				// The country code picks the flag image, e.g. MyCountry "US" gives
				// "flags/flag_US".
				flagTexture.File = "flags/flag_" + ChatManager.MyCountry;
			}
		}
	}
	
	void OnEnable() {
		// These static subscriptions must stay paired with OnDisable, or a disabled panel would
		// keep handling chat events.
		ChatManager.OnChatConnected += OnChatConnected;
		ChatManager.OnChatStateChanged += OnChatStateChanged;
		ChatManager.OnSubscribeChannel += OnSubscribeChannel;
		ChatManager.OnReceiveChatMessage += OnReceiveChatMessage;
        
        if (InboxUIHandler.instance != null) {
            InboxUIHandler.instance.Reset();
        }

        // Each enable resets the action buttons to the PM tab.
        chatView.ShowPMButton = true;
        chatView.ShowMuteButton = false;
        chatView.ShowInviteButton = false;
        Select(pmBtn, "send_msg_d");
        Deselect(muteBtn, "mute_icon1");
        Deselect(inviteButton, "game_invite");
        
        if (inviteButton) {
        	// The invite button is clickable only inside a Photon room, with a matching active or
        	// dimmed texture.
        	if (PhotonNetwork.room != null) {
                inviteButton.collider.enabled = true;
                utiles.findChildByName<UITextureDynamic>(inviteButton, "back_bg", false).File = "game_invite";
        	} else {
	            inviteButton.collider.enabled = false;
	            utiles.findChildByName<UITextureDynamic>(inviteButton, "back_bg", false).File = "game_invite_d";
        	}
        }

        chatView.ResetView();
        
		bool reconnect = true;
        if (reconnect) {
            // If the client exists but cannot chat, it is restarted and the controls are greyed
            // out, and Init is skipped here; OnChatConnected starts it instead.
            if (ChatManager.Instance != null && ChatManager.Instance.chatClient != null && !ChatManager.Instance.chatClient.CanChat) {
               ChatManager.Instance.Init();
               SetState(false);
               return;
            }
        }	

        StartCoroutine(Init());
		
	}
	
	void OnDisable() {
		ChatManager.OnChatConnected -= OnChatConnected;
		ChatManager.OnChatStateChanged -= OnChatStateChanged;
		ChatManager.OnSubscribeChannel -= OnSubscribeChannel;
		ChatManager.OnReceiveChatMessage -= OnReceiveChatMessage;
	}
	
	/// <summary>
	/// Update counts frame time in elapsed and checks the connection each time it passes interval
	/// (6 s).
	/// </summary>
	float elapsed = 0.0f;
	float interval = 6.0f;
	
	IEnumerator Init() {
        // Waits 0.2 s, then one frame at a time until chatView is assigned.
        yield return new WaitForSeconds(0.2f);
        
        while (chatView == null) { yield return null; }
        
        // The controls are enabled before the channel is chosen.
        SetState(true);

        chatView.ClearView();

        if (roomType == RoomType.Global) {
            selectedChannelName = "Global";
            if (currentChatLabel) {
            	currentChatLabel.TextKey = "Global Chat Room";
            }
            
            if (!global) {
            	global = utiles.findChildByName(gameObject, "Global_button", false);
            }
            Select(global, "world_chat_d");
            
            if (!local) {
            	local = utiles.findChildByName(gameObject, "Local_button", false);
            }
            Deselect(local, "country_chat");
            
            lastSelectedRoom = roomType;
            
            SelectInput();
        } else if (roomType == RoomType.Local) {
            // The local room uses the player's country code as its channel name.
            selectedChannelName = ChatManager.MyCountry;
            if (currentChatLabel) {
            	currentChatLabel.TextKey = "Country Chat Room";
            }
            
            if (!global) {
            	global = utiles.findChildByName(gameObject, "Global_button", false);
            }           
            Deselect(global, "world_chat");
            
            if (!local) {
            	local = utiles.findChildByName(gameObject, "Local_button", false);
            }     
            Select(local, "country_chat_d");
            
            lastSelectedRoom = roomType;
            
            SelectInput();
        } else if (roomType == RoomType.Club) {
			
			// Only an active joined club sets a channel; otherwise selectedChannelName keeps
			// whatever it held before and that channel is loaded below.
			if ((DriftClubManager.instance != null) && (DriftClubManager.instance.joinedClub != null) && DriftClubManager.instance.joinedClub.club_info.active) {
                selectedChannelName = DriftClubManager.instance.joinedClub.club_info.name;
                ChatManager.Instance.JoinChannel(selectedChannelName);
            } else {
                GuiManager.ShowYouAreNotInClubMessage();
            }
        } else if (roomType == RoomType.Game) {
            // The game channel is the Photon room name, or a fixed name when not in a room.
            if (PhotonNetwork.room != null) {
                selectedChannelName = PhotonNetwork.room.name;
				
            } else {
                selectedChannelName = "InGameTemporaryRoom";
            }
            ChatManager.Instance.JoinChannel(selectedChannelName);
			
			if (currentChatLabel) {
            	currentChatLabel.TextKey = "Game Chat Room";
            }
			
			if (!global) {
            	global = utiles.findChildByName(gameObject, "Global_button", false);
            }
            Deselect(global, "world_chat_d");
            
            if (!local) {
            	local = utiles.findChildByName(gameObject, "Local_button", false);
            }     
            Select(local, "country_chat");
			
			lastSelectedRoom = roomType;
        }
        
        chatView.ClearView();
        this.LoadChat();
	}
	
	void DoSend() {		
		// Trims, turns newlines into spaces and cuts to maxChars, e.g. 120 characters with
		// maxChars 100 sends the first 100; empty text sends nothing.
		string message = userInput.text.Trim();
		
		message = message.Replace("\n", " ");
		
		if (!string.IsNullOrEmpty(message)) {
            if (message.Length > userInput.maxChars) {
                message = message.Substring(0, userInput.maxChars);
            }

			ChatManager.Instance.DoSend(selectedChannelName, message);

			userInput.text = string.Empty;
			message = string.Empty;
						
			
			// Invoke calls SelectInput by name after 1 s.
			Invoke("SelectInput", 1.0f);
		}
	}
	
	void SelectInput() {
	}
	
	void ShowInvite() {
		
		if (PhotonNetwork.room == null) {
            return;
        }

        chatView.ShowPMButton = false;
        chatView.ShowMuteButton = false;
        chatView.ShowInviteButton = true;
        Deselect(pmBtn, "send_msg1");
        Deselect(muteBtn, "mute_icon1");
        Select(inviteButton, "game_invite_p");

        if (chatView.ShowInviteButton) {
            int isUsed = EncryptedPlayerPrefs.GetInt("invite_friends_is_used", 0);
            if (isUsed == 0) {
                EncryptedPlayerPrefs.SetInt("invite_friends_is_used", 1);
                GuiManager.ShowHowToUseInvite();
            }
        }

        chatView.Drag(Vector2.zero);
	}
	
	void ShowMute() {

        chatView.ShowPMButton = false;
        chatView.ShowMuteButton = true;
        chatView.ShowInviteButton = false;
	    Deselect(pmBtn, "send_msg1");
        Select(muteBtn, "mute_icon_d");
		if (PhotonNetwork.room != null) {
        	Deselect(inviteButton, "game_invite");
        }
		if (chatView.ShowMuteButton)
		{
			int isUsed = EncryptedPlayerPrefs.GetInt("mute_friends_is_used", 0);
			if (isUsed == 0)
			{
				EncryptedPlayerPrefs.SetInt("mute_friends_is_used", 1);
				GuiManager.ShowHowToUseMute();
			}
		}

        chatView.Drag(Vector2.zero);

	}
	
	void ShowPM() {

        chatView.ShowPMButton = true;
        chatView.ShowMuteButton = false;
        chatView.ShowInviteButton = false;
	    Select(pmBtn, "send_msg_d");
        Deselect(muteBtn, "mute_icon1");
		if (PhotonNetwork.room != null) {
        	Deselect(inviteButton, "game_invite");
        }
        chatView.Drag(Vector2.zero);

	}
	
	void DoSendInGame () {
		// Unlike DoSend, the text is only trimmed: no newline replacement or length cut.
		string message = userInput.text.Trim();
		
		if (!string.IsNullOrEmpty(message)) {
			ChatManager.Instance.DoSend(selectedChannelName, message);
			userInput.text = string.Empty;
			message = string.Empty;
			
			SelectInput();
		}
	}
	
	void SetState (bool state) {
		// The send button's collider and texture follow the state, blue when usable and grey when
		// not.
		userInput.enabled = state;
		sendButton.collider.enabled = state;
        if (state) {
            utiles.findChildByName<UITextureDynamic>(sendButton, "texture").File = "btn_blue";
        } else {
            utiles.findChildByName<UITextureDynamic>(sendButton, "texture").File = "btn_grey";
        }
		
		if (connectedLabel) {
			connectedLabel.gameObject.SetActive(state);
		}
		if (notConnectedLabel) {
			notConnectedLabel.gameObject.SetActive(!state);
		}
	}
	
	void LoadChat () {
		// Cached messages go straight to chatView as LanguageCode.EN and the view is dragged 0.1 s
		// later; without a cache entry ChatManager loads into chatView itself.
		if (ChatManager.Instance != null && !string.IsNullOrEmpty(selectedChannelName)) {
			if (ChatManager.Instance.chatMsgs.ContainsKey(selectedChannelName)) {
				
				List<object> msgsList = ChatManager.Instance.chatMsgs[selectedChannelName];
	
				chatView.LoadChat(selectedChannelName, null, msgsList.ToArray(), LanguageCode.EN);

                Invoke("Drag", 0.1f);
			} else {
				ChatManager.Instance.LoadChat(selectedChannelName, chatView);	
			}
			
		}	
	}
	
	void Drag () {
		chatView.Drag(Vector2.zero);
	}
	
	
	public void ClearChat() {
		chatView.ClearView();
	}
	
	// Update is called once per frame
	void Update () {
		// Example: with interval 6, the check runs on the first frame where the total passes 6 s,
		// and elapsed restarts at 0.
		elapsed += Time.deltaTime;
		
		if (elapsed > interval) {
			elapsed = 0.0f;
			
			if (ChatManager.Instance != null) {
				bool reconnect = true;
				// IsConnecting keeps a connection attempt that is still running from being
				// restarted.
				if (reconnect && !ChatManager.Instance.chatClient.CanChat && !ChatManager.Instance.chatClient.IsConnecting) {
					ChatManager.Instance.Init();
					SetState(false);
				}
			}
		}
	}
	
	public void OnGlobal () {
        // Switching starts a fresh Init and then reapplies the remembered language.
        if (roomType == RoomType.Global) {
            return;
        }

        roomType = RoomType.Global;
		
		StartCoroutine(Init());
		
		if (lastSelectedLanguage == LanguageCode.AR) {
            OnAR();
		} else {
            OnEN();
		}
	}
	
	public void OnLocal () {
        if (roomType == RoomType.Local) {
            return;
        }

        roomType = RoomType.Local;
		StartCoroutine(Init());
		
		if (lastSelectedLanguage == LanguageCode.AR) {
            OnAR();
		} else {
            OnEN();
		}
	}
	
	public void OnGame () {
        if (roomType == RoomType.Game) {
            return;
        }
		
        roomType = RoomType.Game;
		StartCoroutine(Init());
		
		if (lastSelectedLanguage == LanguageCode.AR) {
			OnAR();
		} else {
            OnEN();
		}
	}
	
	public void OnAR () {
	}
	
	public void OnEN () {
	}
	
	/// <summary>
	/// Select and Deselect both set the button's back_bg texture to the given image; a null button
	/// is skipped.
	/// </summary>
	void Select(GameObject btn, string image) {
        if (btn != null) {
            utiles.findChildByName<UITextureDynamic>(btn, "back_bg", false).File = image;
        }
	}
	
	void Deselect(GameObject btn, string image) {
        if (btn != null) {
            utiles.findChildByName<UITextureDynamic>(btn, "back_bg", false).File = image;
        }
	}
	
	
	// CALLBACKS
	
	void OnChatConnected() {
		// Every connect reruns Init, which enables the controls and reloads the selected channel.
		StartCoroutine(Init());
	}
	void OnChatStateChanged(ChatState state) {
		// The state argument is ignored; this only disables controls, and re-enabling happens
		// through Init.
		if (!ChatManager.Instance.chatClient.CanChat) {
			SetState(false);
		}
	}
	
	void OnSubscribeChannel(string[] channels, bool[] results) {
		// Once the club channel is joined, all club members are added as chat friends.
		if (roomType == RoomType.Club && ChatManager.Instance.JoinedChannels.Contains(selectedChannelName)) {
			if (DriftClubManager.instance.joinedClub != null && DriftClubManager.instance.joinedClub.members.Count > 0) {
				string[] names = DriftClubManager.instance.joinedClub.GetMemberInfo();
				ChatManager.Instance.chatClient.AddFriends(names);
			}
		} else if (roomType == RoomType.Game && PhotonNetwork.room != null) {			
            // In a game room the player announces the join on the room-named channel.
            ChatManager.Instance.DoSend(PhotonNetwork.room.name, "[00FF00]has joined the room!");			
			photonRoomName = PhotonNetwork.room.name;
		}
		
		// Runs after either branch whenever in a Photon room, so a game room subscription also
		// sends this join message.
		if (PhotonNetwork.room != null) {
			ChatManager.Instance.SendJoinRoomMessage(PhotonNetwork.room.name);
			photonRoomName = PhotonNetwork.room.name;
		}
	}
	
	/// <summary>
	/// Messages, join and leave notices included, are shown only when they arrive on the selected
	/// channel.
	/// </summary>
	void OnReceiveChatMessage(string channelName, string[] senders, object[] messages) {	
		if (chatView == null) {
			Debug.LogError("chatView == null");
			return;
		}
		
		if (!string.IsNullOrEmpty(selectedChannelName) && selectedChannelName.Equals(channelName)) {
			chatView.LoadChat(selectedChannelName, senders, messages, lastSelectedLanguage);
		}
	}
	
	public void OnJoinedRoom() {
	
		// Acts only when the lobby is in the "ChatJoin" state and this client is not the master.
		if (NetworkLobby.guiState != "ChatJoin")
		{
			return;
		}
		
		if (PhotonNetwork.isMasterClient)
		{
			return;
		}
		PhotonNetwork.SetLevelPrefix(0);

		// Writes false into the master's property table when the key is missing, so the cast below
		// always finds a bool.
		if(!PhotonNetwork.masterClient.customProperties.ContainsKey("gameStarted")){
			PhotonNetwork.masterClient.customProperties["gameStarted"] = false;
		}

        bool gameStartedFlag = (bool)PhotonNetwork.masterClient.customProperties["gameStarted"];
		if (gameStartedFlag) {
			// If the master's game has started, this player is marked as started and the room's
			// track level loads using the current Photon time.
			PhotonNetwork.player.customProperties["gameStarted"] = true;
			string gameTrack = (string)PhotonNetwork.room.customProperties["gameTrack"];
			NetworkLobby.Instance.StartCoroutine(NetworkLobby.Instance.LoadLevel(gameTrack, 1, (float)PhotonNetwork.time));
		} else {
			// Otherwise the Manager, if present, drops commands queued after the current scene.
			Manager managerInstance = FindObjectOfType(typeof(Manager)) as Manager;
			if(managerInstance){	
				managerInstance.RemoveAllCommandsAfterScene(Application.loadedLevelName);
			}
		}
	}
}
