/*
 * Drives the single open inbox conversation. It stores only the friend's id and reads the friend
 * record back from InboxManager, and it shows the time-sorted messages through ChatViewInbox.
 * While enabled it listens to InboxManager's static events, and the handlers mostly set flags that
 * Update acts on in the next frame. Every 6 seconds Update also rechecks the connection and the
 * play-with-me button. Buttons call InboxManager directly or open GuiManager confirmation dialogs
 * aimed at this game object, whose underscore-prefixed handlers do the action. Joining a friend's
 * room runs DoPlay, then JoinRoomById, then the join coroutine, a token request, TakeTheToken and
 * PhotonNetwork.JoinRoom, and OnJoinedRoom loads the track if the host's game has already started.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;

public class InboxChatRoom : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it points at the most recently awakened chat room.
    /// </summary>
    public static InboxChatRoom Instance;
    public UIInput userInput;
    public ChatViewInbox chatView;
    public UILabel connectedLabel;
    public UILabel notConnectedLabel;
    public UILabel chatNameLabel;
    public UIButtonMessageParam sendButton;
    public UIButtonMessageParam addFriendButton;
    public UIButtonMessageParam deleteFriendButton;
    public UIButtonMessageParam muteFriendButton;
    public UIButtonMessageParam notifFriendButton;
    public UIButtonMessageParam blockFriendButton;
    public UIButtonMessageParam playWithMeButton;
    public UITextureDynamic badge;

    /// <summary>
    /// Id of the friend whose chat is open. It is null when no chat is loaded (OnDisable clears
    /// it), and every handler below compares against it.
    /// </summary>
    public string currentChatUserId;

    /// <summary>
    /// Looked up through InboxManager on every read instead of cached, so each access sees the
    /// manager's current record. It returns null while no chat id is set.
    /// </summary>
    public IMResponeFriend currentChatUser
    {
        get
        {
            if (string.IsNullOrEmpty(currentChatUserId))
                return null;
            return InboxManager.instance.GetFriendById(currentChatUserId);
        }
    }

    public GameObject pendingFriendRequest;
    public LoadUserProfile profileButton;

    /// <summary>
    /// Seconds between the connectivity and room-button checks in Update.
    /// </summary>
    private float interval = 6;
    /// <summary>
    /// Set by OnReceiveIMMessage when a message for this chat arrives. Update clears it and redraws
    /// on the next frame.
    /// </summary>
    private bool update;
    /// <summary>
    /// Set by OnReceiveIMFriends when this friend's record changes. Update consumes it to refresh
    /// the friend buttons and mark the chat read.
    /// </summary>
    private bool statusUpdate;
    /// <summary>
    /// Messages of the open chat. LoadChat replaces it with a sorted copy, OnReceiveIMMessage
    /// appends to it, and OnDisable empties it.
    /// </summary>
    private List<IMMessage> allMsgs;
    /// <summary>
    /// Accumulates frame time and goes back to 0 each time it passes interval.
    /// </summary>
    private float elapsed;

    #region awake start

    /// <summary>
    /// Both status labels stay hidden until SetState picks one. The chat view is initialised here
    /// once, before any LoadChat.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        if (connectedLabel)
            connectedLabel.gameObject.SetActive(false);
        if (notConnectedLabel)
            notConnectedLabel.gameObject.SetActive(false);
        chatView.Init();
    }

    private void Start()
    {
    }

    /// <summary>
    /// Calling SetState right after subscribing makes the panel show the current connection at once
    /// instead of after the first 6-second tick.
    /// </summary>
    private void OnEnable()
    {
        InboxManager.OnReceiveIMMessages += OnReceiveIMMessage;
        InboxManager.OnReceiveIMFriends += OnReceiveIMFriends;
        InboxManager.OnReceiveIMFriendMute += OnReceiveIMFriendMute;
        InboxManager.OnReceiveIMFriendNotification += OnReceiveIMFriendNotification;
        InboxManager.OnReceiveIMFriendRoomStatus += OnReceiveIMFriendRoomStatus;
        InboxManager.OnSocketError += OnSocketError;
        SetState(NetworkChecker.CheckInternetConnection());
    }



    /// <summary>
    /// Removes the same six handlers OnEnable added and forgets the chat, so reopening needs a new
    /// LoadChat.
    /// </summary>
    private void OnDisable()
    {
        InboxManager.OnReceiveIMMessages -= OnReceiveIMMessage;
        InboxManager.OnReceiveIMFriends -= OnReceiveIMFriends;
        InboxManager.OnReceiveIMFriendMute -= OnReceiveIMFriendMute;
        InboxManager.OnReceiveIMFriendNotification -= OnReceiveIMFriendNotification;
        InboxManager.OnReceiveIMFriendRoomStatus -= OnReceiveIMFriendRoomStatus;
        InboxManager.OnSocketError -= OnSocketError;
        currentChatUserId = null;
        if (allMsgs != null)
            allMsgs.Clear();
    }

    #endregion

    #region UI button callback and events

    /// <summary>
    /// Trims the input, turns inner newlines into spaces and cuts the text to maxChars. For example
    /// "  hi\nthere " becomes "hi there", and with maxChars 5 it becomes "hi th". Text that is
    /// empty after trimming sends nothing and leaves the input unchanged.
    /// </summary>
    void DoSend()
    {
        string s = userInput.text.Trim();
        s = s.Replace("\n", " ");
        if (!string.IsNullOrEmpty(s))
        {
            if (s.Length > userInput.maxChars)
                s = s.Substring(0, userInput.maxChars);
            InboxManager.instance.SendIMessage(currentChatUserId, currentChatUser.name, s, string.Empty);
            userInput.text = string.Empty;
            s = string.Empty;
            Invoke("SelectInput", 1f);
        }
    }

    void SelectInput()
    {
    }

    #endregion

    #region public methods

    /// <summary>
    /// Sets the chat id first, because UpdateStatus, UpdateRoomStatus and both Toggle methods read
    /// the friend through it. The badge is hidden when the friend has none.
    /// </summary>
    public void LoadChat(IMResponeFriend user, List<IMMessage> iMsgs)
    {
        currentChatUserId = user.friendID;
        profileButton.Setup(user);
        chatNameLabel.text = user.name;
        badge.File = string.IsNullOrEmpty(user.badge) ? string.Empty : user.badge;
        badge.gameObject.SetActive(!string.IsNullOrEmpty(user.badge));
        UpdateStatus();
        UpdateRoomStatus();

        ToggleMuteButton();
        ToggleNotificationButton();

        chatView.ClearView();

        // A null or empty list only logs, leaving the view cleared.
        if (iMsgs != null && iMsgs.Count > 0)
        {
            allMsgs = new List<IMMessage>(iMsgs);
            // Sorts a copy, so the caller's list keeps its order. Times 30, 10, 20 display as 10,
            // 20, 30, oldest first.
            allMsgs.Sort((x, y) => x.time.CompareTo(y.time));
            Refresh();
        }
        else
            Debug.Log("No msgs for user : " + user);
    }

    void OnClose()
    {
        InboxUIHandler.instance.CloseChat();
    }

    #endregion

    #region GUI Event (ctrl+v)
    /// <summary>
    /// Ctrl+V copies the whole clipboard text over the input's contents. This happens only while
    /// the input is selected and the clipboard is non-empty.
    /// </summary>
    void OnGUI()
    {
        Event e = Event.current;
        if (e.type == EventType.KeyDown)
        {
            if (e.control && e.keyCode == KeyCode.V)
            {
                if (!string.IsNullOrEmpty(ClipboardHelper.clipBoard))
                {
                    if (userInput.selected)
                    {
                        userInput.text = ClipboardHelper.clipBoard;
                    }
                }
            } 
        }
    }
    #endregion

    /// <summary>
    /// Event handlers only raise flags, and this method does the work. Because of the else-if, a
    /// pending status refresh waits one more frame when a message refresh runs in the same frame.
    /// </summary>
    void Update()
    {
        if (update)
        {
            update = false;
            Refresh();
        }
        else if (statusUpdate)
        {
            statusUpdate = false;
            UpdateStatus();
            InboxManager.instance.MarkAsRead(currentChatUserId);
        }

        elapsed += Time.deltaTime;
        if (elapsed > interval)
        {
            elapsed = 0f;
            // The panel counts as connected only when the internet check passes, the manager
            // exists and its IsAlive is true.
            SetState(NetworkChecker.CheckInternetConnection() && InboxManager.instance != null && InboxManager.instance.IsAlive);
            // The join button is enabled when the friend is in a room, that room is not full and
            // the loaded scene passes IsGarage.
            SetRoomJoinButtonState(currentChatUser != null && !string.IsNullOrEmpty(currentChatUser.roomID)
                && !isRoomFull(currentChatUser.roomID) && NetworkChecker.IsGarage(Application.loadedLevelName));
        }
    }

    /// <summary>
    /// One switch for the whole panel. It sets the input, the send, add, delete, mute, notify and
    /// block button colliders and the profile collider, plus the send button colour and the two
    /// labels. The play button is handled apart, by SetRoomJoinButtonState.
    /// </summary>
    void SetState(bool state)
    {
        userInput.enabled = state;
        UpdateStatus();
        ToggleMuteButton();
        ToggleNotificationButton();
        profileButton.UpdateOnlineStatus();

        sendButton.collider.enabled = state;
        addFriendButton.collider.enabled = state;
        deleteFriendButton.collider.enabled = state;
        muteFriendButton.collider.enabled = state;
        notifFriendButton.collider.enabled = state;
        blockFriendButton.collider.enabled = state;
        profileButton.gameObject.collider.enabled = state;

        // Blue send texture when connected and grey when not, found through the child named
        // "texture".
        if (state)
        {
            utiles.findChildByName<UITextureDynamic>(sendButton, "texture").File = "btn_blue";
            SelectInput();
        }
        else
            utiles.findChildByName<UITextureDynamic>(sendButton, "texture").File = "btn_grey";

        if (connectedLabel)
            connectedLabel.gameObject.SetActive(state);
        if (notConnectedLabel)
            notConnectedLabel.gameObject.SetActive(!state);
    }

    /// <summary>
    /// Hands the full list to the view on every refresh and marks the open chat as read.
    /// </summary>
    void Refresh()
    {
        chatView.LoadIMChat(allMsgs);
        if (!string.IsNullOrEmpty(currentChatUserId))
            InboxManager.instance.MarkAsRead(currentChatUserId);
    }

    /// <summary>
    /// Shows exactly one of three states. When a request can be sent it shows the add button. A
    /// pending or received request shows the pending marker. Any other relation shows the delete
    /// button.
    /// </summary>
    void UpdateStatus()
    {
        if (currentChatUser == null)
            return;

        if (currentChatUser.canSendFriendRequest())
        {
            pendingFriendRequest.SetActive(false);
            deleteFriendButton.gameObject.SetActive(false);
            addFriendButton.gameObject.SetActive(true);
        }
        else if (currentChatUser.isFriendRequestPending() || currentChatUser.isFriendRequestReceived())
        {
            pendingFriendRequest.SetActive(true);
            addFriendButton.gameObject.SetActive(false);
            deleteFriendButton.gameObject.SetActive(false);
        }
        else
        {
            pendingFriendRequest.SetActive(false);
            addFriendButton.gameObject.SetActive(false);
            deleteFriendButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Offline or outside a garage scene, the button is off. Otherwise it is on only if the friend
    /// is online, has a room id and that room is not full.
    /// </summary>
    void UpdateRoomStatus()
    {
        if (currentChatUser == null)
            return;

        if (!NetworkChecker.CheckInternetConnection() || !NetworkChecker.IsGarage(Application.loadedLevelName))
        {
            SetRoomJoinButtonState(false);
            return;
        }

        if (currentChatUser.isOnline && !string.IsNullOrEmpty(currentChatUser.roomID) && !isRoomFull(currentChatUser.roomID))
            SetRoomJoinButtonState(true);
        else
            SetRoomJoinButtonState(false);
    }

    /// <summary>
    /// The collider is set before the texture lookup, so clickability follows state even when no
    /// UITextureDynamic child exists.
    /// </summary>
    void SetRoomJoinButtonState(bool state)
    {
        string newFile = state ? "playwithme" : "playwithme_d";
        playWithMeButton.collider.enabled = state;
        var texture = playWithMeButton.GetComponentInChildren<UITextureDynamic>();
        if (texture == null)
            return;
        texture.File = newFile;
    }

    #region Event receivers

    /// <summary>
    /// Keeps messages sent to or by the open friend and appends them in arrival order without
    /// re-sorting. With no chat open, string.Equals(null) is false, so nothing matches.
    /// </summary>
    void OnReceiveIMMessage(List<IMMessage> iMsgs)
    {
        bool change = false;
        foreach (var im in iMsgs)
        {
            if (im.to.Equals(currentChatUserId) || im.userID.Equals(currentChatUserId))
            {
                if (allMsgs == null)
                    allMsgs = new List<IMMessage>();
                allMsgs.Add(im);
                change = true;
            }
        }
        update = change;
    }


    /// <summary>
    /// A null list throws. For this friend's entry it flags a status refresh, and if the manager's
    /// record now shows isBlocked, it closes the chat through BlockConfirmed.
    /// </summary>
    void OnReceiveIMFriends(List<IMResponeFriend> iMFriends)
    {
        if (iMFriends == null)
            throw new ArgumentNullException();

        foreach (var friend in iMFriends)
        {
            if (friend.friendID.Equals(currentChatUserId))
            {
                statusUpdate = true;
                if (currentChatUser != null && currentChatUser.isBlocked)
                    BlockConfirmed();
            }
        }
    }

    void OnReceiveIMFriendMute(IMFriendMute iMFriendMute)
    {
        if (iMFriendMute.friendID.Equals(currentChatUserId))
            ToggleMuteButton();
    }

    void OnReceiveIMFriendNotification(IMFriendNotification iMFriendNotif)
    {
        if (iMFriendNotif.friendID.Equals(currentChatUserId))
            ToggleNotificationButton();
    }

    void OnReceiveIMFriendRoomStatus(IMFriendRoomStatus friend)
    {
        if (friend.friendID.Equals(currentChatUserId))
            UpdateRoomStatus();
    }

    /// <summary>
    /// Only a null or empty error disables the panel. A non-empty error leaves the state to the
    /// periodic check in Update.
    /// </summary>
    void OnSocketError(string error)
    {
        if (string.IsNullOrEmpty(error))
            SetState(false);
    }

    #endregion

    #region buttons event manager

    /// <summary>
    /// Opens a confirmation dialog aimed at this object. The friend request itself is sent in
    /// _DoAddFriendOK.
    /// </summary>
    void DoAddFriend()
    {
        if (!NetworkChecker.CheckInternetConnection())
            return;
        GuiManager.ShowAddFriendMessage(base.gameObject, currentChatUser.name);
    }

    void _DoAddFriendOK()
    {
        if (!NetworkChecker.CheckInternetConnection())
            return;
        if (!string.IsNullOrEmpty(currentChatUserId))
        {
            InboxManager.instance.AddFriend(currentChatUser.friendID);
        }
    }

    /// <summary>
    /// Opens a confirmation dialog aimed at this object. The deletion happens in _DoDeleteFriendOk.
    /// </summary>
    void DoDeleteFriend()
    {
        if (!NetworkChecker.CheckInternetConnection())
            return;
        GuiManager.ShowDeleteFriendMessage(base.gameObject, currentChatUser.name);
    }

    // Callback from DeleteFriend guiMessageNotification
    void _DoDeleteFriendOk()
    {
        if (!NetworkChecker.CheckInternetConnection())
            return;
        if (currentChatUser != null)
        {
            // Holds the record in a local so the delete calls and the event below all use the same
            // object, whatever the lookup returns after DeleteFriend.
            IMResponeFriend temp = currentChatUser;
            SetState(false);
            InboxManager.instance.DeleteFriend(temp.friendID);
            InboxManager.instance.DeleteFriendChat(temp.friendID, temp.lastNewMsgTime);
            // Raises the friends event itself with the deleted record, so every subscriber,
            // including OnReceiveIMFriends here, processes it.
            if (InboxManager.OnReceiveIMFriends != null)
                InboxManager.OnReceiveIMFriends(new List<IMResponeFriend> { temp });

            InboxManager.instance.SetInboxNotification(false);
            OnClose();
        }
    }

    /// <summary>
    /// Flips the local flag before sending it, so the server gets the new value. The texture
    /// changes only when ToggleMuteButton runs, through OnReceiveIMFriendMute or SetState.
    /// </summary>
    void DoMuteFriend()
    {
        if (!NetworkChecker.CheckInternetConnection())
            return;
        if (currentChatUser != null)
        {
            currentChatUser.isMute = !currentChatUser.isMute;
            InboxManager.instance.MuteFriend(currentChatUser.friendID, currentChatUser.isMute);
        }
    }

    /// <summary>
    /// Same pattern as muting: flip locally, then send the new value. The texture follows through
    /// ToggleNotificationButton.
    /// </summary>
    void DoNotifyMe()
    {
        if (!NetworkChecker.CheckInternetConnection())
            return;
        if (currentChatUser != null)
        {
            currentChatUser.isNotification = !currentChatUser.isNotification;
            InboxManager.instance.SetNotificationForFriend(currentChatUser.friendID, currentChatUser.isNotification);
        }
    }

    void DoGift()
    {
        if (!NetworkChecker.CheckInternetConnection())
            return;
        if (currentChatUser != null)
        {
        }
    }

    /// <summary>
    /// Opens a confirmation dialog aimed at this object. The block is sent in _DoBlockFriendOK.
    /// </summary>
    void DoBlockFriend()
    {
        if (!NetworkChecker.CheckInternetConnection())
            return;
        GuiManager.ShowBlockFriendMessage(base.gameObject, currentChatUser.name);
    }

    // Callback from BlockFriend guiMessageNotification
    void _DoBlockFriendOK()
    {
        // Disables the panel and sends the block. The chat closes later, when OnReceiveIMFriends
        // sees the record marked isBlocked and calls BlockConfirmed.
        if (!NetworkChecker.CheckInternetConnection())
            return;
        if (currentChatUser != null)
        {
            SetState(false);
            InboxManager.instance.BlockFriend(currentChatUser.friendID);
        }
    }

    /// <summary>
    /// Deletes the chat history up to lastNewMsgTime, clears the inbox notification and closes the
    /// panel.
    /// </summary>
    void BlockConfirmed()
    {
        InboxManager.instance.DeleteFriendChat(currentChatUser.friendID, currentChatUser.lastNewMsgTime);
        InboxManager.instance.SetInboxNotification(false);
        OnClose();
    }

    /// <summary>
    /// Finds the room in both the web list and the Photon list and keeps the results in the fields,
    /// because OnPasswordSubmit reuses them. A soccer room without the arena unlock, or a
    /// password-protected room, stops here with a dialog. Without a room id it only refreshes the
    /// button.
    /// </summary>
    void DoPlay()
    {
        if (!NetworkChecker.CheckInternetConnection())
            return;
        if (currentChatUser != null && !string.IsNullOrEmpty(currentChatUser.roomID))
        {
            webRoom = NetworkLobby.WebRooms.Find(x => x.GameId.Equals(currentChatUser.roomID));
            room = PhotonNetwork.GetRoomList().ToList().Find(x => x.name.Equals(currentChatUser.roomID));

            if (NetworkLobby.IsRoomSoccer(room, webRoom) && !ToggleUnlockButton.SoccerArena)
            {
                GuiManager.ShowYouDontHaveSoccerArena();
                return;
            }

            if (NetworkLobby.IsRoomPasswordProtected(room, webRoom))
            {
                GuiManager.ShowEnterPasswordMessage(base.gameObject);
                return;
            }

            Debug.Log(string.Format("Play room {0} with friend {1}", currentChatUser.roomID, currentChatUser.friendID));

            NetworkLobby.guiState = "PMPlayWithMe";
            JoinRoomById(currentChatUser.roomID, base.gameObject);
        }
        else
            UpdateRoomStatus();
    }

    /// <summary>
    /// Checks the password against the room stored by DoPlay. Only a match continues to
    /// JoinRoomById.
    /// </summary>
    void OnPasswordSubmit(string password)
    {
        if (NetworkLobby.IsRoomPasswordEquals(room, webRoom, password))
        {
            Debug.Log(string.Format("Play room {0} with friend {1}", currentChatUser.roomID, currentChatUser.friendID));

            NetworkLobby.guiState = "PMPlayWithMe";
            JoinRoomById(currentChatUser.roomID, base.gameObject);
        }
        else
            GuiManager.ShowWrongPasswordMessage();
    }

    void OnPasswordCancel(string password)
    {
    }

    /// <summary>
    /// UseWebRooms picks the web list or the Photon list. A room missing from the chosen source
    /// logs an error and counts as not full. Full means count ≥ max: 8 of 8 is full, 7 of 8 is not.
    /// </summary>
    bool isRoomFull(string roomId)
    {
        WebRoomInfo webRoom = NetworkLobby.WebRooms.Find(x => x.GameId.Equals(roomId));
        RoomInfo room = PhotonNetwork.GetRoomList().ToList().Find(x => x.name.Equals(roomId));
        if (NetworkLobby.UseWebRooms ? webRoom == null : room == null)
        {
            Debug.LogError("null room");
            return false;
        }

        // UseWebRooms picks the source. The guard above has already returned if that source was
        // not found.
        int playersCount = NetworkLobby.UseWebRooms ? webRoom.ActorNr : room.playerCount;
        int maxPlayers = NetworkLobby.UseWebRooms ? webRoom.CreateOptions.MaxPlayers : room.maxPlayers;

        return playersCount >= maxPlayers;

    }

    /// <summary>
    /// Set by DoPlay and by the join coroutine. Read by OnPasswordSubmit and TakeTheToken.
    /// </summary>
    WebRoomInfo webRoom;
    RoomInfo room;

    /// <summary>
    /// reveceiver GO for callBackMethod TakeTheToken
    /// </summary>
    /// <param name="roomId">id of the Webroom or PhotonRoom</param>
    /// <param name="receiver">reveceiver GO for callBackMethod TakeTheToken</param>
    public void JoinRoomById(string roomId, GameObject receiver)
    {
        // These locals hide the fields of the same name. The checks run in order. First the room
        // must exist. Next its "version" must equal NetworkLobby.version (older shows the
        // old-version message, newer asks for an update). Then it must not be full and its session
        // must not be blocked.
        WebRoomInfo webRoom = NetworkLobby.WebRooms.Find(x => x.GameId.Equals(roomId));
        RoomInfo room = PhotonNetwork.GetRoomList().ToList().Find(x => x.name.Equals(roomId));
        if (NetworkLobby.UseWebRooms ? webRoom == null : room == null)
        {
            Debug.LogError("null room");
            return;
        }

        // The unboxing cast needs the "version" property stored as a double. Any other type throws
        // here.
        double roomVersion = NetworkLobby.UseWebRooms ? (double)webRoom.CreateOptions.CustomProperties["version"] : (double)room.customProperties["version"];
        if (roomVersion < NetworkLobby.version)
            GuiManager.ShowGameIsOldVersion();
        else if (roomVersion > NetworkLobby.version)
            GuiManager.ShowUpdateToJoin();
        else
        {
            int playersCount = NetworkLobby.UseWebRooms ? webRoom.ActorNr : room.playerCount;
            int maxPlayers = NetworkLobby.UseWebRooms ? webRoom.CreateOptions.MaxPlayers : room.maxPlayers;
            if (playersCount >= maxPlayers)
                GuiManager.ShowRoomIsFull();
            else
            {
                bool sessionIsBlocked = false;
                if (NetworkLobby.UseWebRooms)
                {
                    // A missing "sessionIsBlocked" key is written back as false into the room's
                    // property table before it is read.
                    if (!webRoom.CreateOptions.CustomProperties.ContainsKey("sessionIsBlocked"))
                        webRoom.CreateOptions.CustomProperties["sessionIsBlocked"] = false;
                    sessionIsBlocked = (bool)webRoom.CreateOptions.CustomProperties["sessionIsBlocked"];
                }
                else
                {
                    if (!room.customProperties.ContainsKey("sessionIsBlocked"))
                        room.customProperties["sessionIsBlocked"] = false;
                    sessionIsBlocked = (bool)room.customProperties["sessionIsBlocked"];
                }
                if (sessionIsBlocked)
                    GuiManager.ShowLessThanTwoMinutesLeft();
                else
                {

                    if (InboxUIHandler.instance != null)
                    {
                        InboxUIHandler.instance.HideAd();
                    }
                    // Stops an earlier join so only one join coroutine runs at a time.
                    if (joinEnu != null)
                        StopCoroutine(joinEnu);
                    if (NetworkLobby.UseWebRooms)
                    {
                        joinEnu = join(webRoom, receiver);
                        StartCoroutine(joinEnu);
                    }
                    else
                    {
                        joinEnu = join(room, receiver);
                        StartCoroutine(joinEnu);
                    }
                }
            }
        }
    }
    System.Collections.IEnumerator joinEnu;
    /// <summary>
    /// Blocks a second token request while one is outstanding. TakeTheToken clears it.
    /// </summary>
    bool tokenRequested;

    /// <summary>
    /// Copies the room into the fields, leaving the other one null. It leaves any current room,
    /// waits out the region search and connects (web rooms pass their region). It then polls every
    /// 0.2 s until connected and in the lobby. Capacity is rechecked from the cached room before
    /// the state is set and a token is requested with TakeTheToken as the callback on receiver.
    /// </summary>
    IEnumerator join(object _rro, GameObject receiver)
    {
        webRoom = _rro as WebRoomInfo;
        room = _rro as RoomInfo;

        if (PhotonNetwork.inRoom)
            PhotonNetwork.LeaveRoom();

        while (NetworkLobby.FindingBestRegion)
            yield return null;

        if (NetworkLobby.UseWebRooms)
            NetworkLobby.Connect(webRoom.GetRegionCodeStr());
        else
            NetworkLobby.Connect();

        while (!PhotonNetwork.connected)
            yield return new WaitForSeconds(0.2f);


        while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
            yield return new WaitForSeconds(0.2f);

        GuiManager.DestroyLastProgress();

        int playersCount = NetworkLobby.UseWebRooms ? webRoom.ActorNr : room.playerCount;
        int maxPlayers = NetworkLobby.UseWebRooms ? webRoom.CreateOptions.MaxPlayers : room.maxPlayers;

        if (playersCount < maxPlayers)
        {
            NetworkLobby.Instance.state = "DoConnect";
            if (!tokenRequested)
            {
                tokenRequested = true;
                InAppRecieptManager.GiveMeToken(receiver, "TakeTheToken", string.Empty);
            }
        }
    }

    /// <summary>
    /// On success it sets the player's name, car, platform, session and club properties and joins
    /// the room by id. If no name is stored, it uses "guest" plus a random 0–998.
    /// </summary>
    public void TakeTheToken(TokenReply tokenReply)
    {
        tokenRequested = false;

        if (string.IsNullOrEmpty(tokenReply.Error))
        {
            Debug.Log("TakeTheToken : token received");

            string name = PlayerPrefsWrapper.GetString("playerName", "guest" + UnityEngine.Random.Range(0, 999));
            PhotonNetwork.playerName = name;

            PhotonNetwork.player.customProperties["version"] = NetworkLobby.version;

            ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable();
            props["SessionToken"] = tokenReply.Token;
            props["SessionVip"] = tokenReply.Vip;
            props["SessionSandKing"] = tokenReply.SandKing;
            props["SessionBeast"] = tokenReply.Beast;
            props["SessionClubCar"] = tokenReply.ClubCar;
            props["CarID"] = CarInformations.GetSelectedCarID();
            props["platform"] = NetworkLobby.DevicePlatform;
            PhotonNetwork.player.SetCustomProperties(props);

            PhotonNetwork.player.customProperties["ID"] = ConfigFile.UserId;
            // Adding 0f stores the rank as a float.
            PhotonNetwork.player.customProperties["rank"] = GameData.Current.rank + 0f;
            PhotonNetwork.player.customProperties["bundle"] = GameConfig.bundleIdentifier;
            if (DriftClubManager.instance != null && DriftClubManager.instance.joinedClub != null)
                PhotonNetwork.player.customProperties["clubID"] = DriftClubManager.instance.joinedClub.club_info.name;
            int playersCount = NetworkLobby.UseWebRooms ? webRoom.ActorNr : room.playerCount;


            // Free rooms use the real counts. Other rooms take PlayersCount and MaxPlayers from
            // custom properties when present. A non-free room with MaxPlayers 4 and PlayersCount 4
            // joins as watcher with score -1. A free room never joins as watcher.
            bool roomIsFreeRoom = NetworkLobby.UseWebRooms ?
                webRoom.CreateOptions.CustomProperties.ContainsKey("RoomType") &&
                "Free".Equals(webRoom.CreateOptions.CustomProperties["RoomType"])
                : room.customProperties.ContainsKey("RoomType") && "Free".Equals(room.customProperties["RoomType"]);

            bool hasPlayersCount = NetworkLobby.UseWebRooms ?
                webRoom.CreateOptions.CustomProperties.ContainsKey("PlayersCount")
                : room.customProperties.ContainsKey("PlayersCount");

            if (!roomIsFreeRoom && hasPlayersCount)
                playersCount = NetworkLobby.UseWebRooms ? (int)webRoom.CreateOptions.CustomProperties["PlayersCount"] : (int)room.customProperties["PlayersCount"];

            int maxPlayers = NetworkLobby.UseWebRooms ? webRoom.CreateOptions.MaxPlayers : room.maxPlayers;
            bool hasMaxPlayer = NetworkLobby.UseWebRooms ? webRoom.CreateOptions.CustomProperties.ContainsKey("MaxPlayers")
                : room.customProperties.ContainsKey("MaxPlayers");

            if (!roomIsFreeRoom && hasMaxPlayer)
                maxPlayers = NetworkLobby.UseWebRooms ? (int)webRoom.CreateOptions.CustomProperties["MaxPlayers"] : (int)room.customProperties["MaxPlayers"];

            if (!roomIsFreeRoom && playersCount >= maxPlayers)
            {
                PhotonNetwork.player.customProperties["watcher"] = true;
                PhotonNetwork.player.customProperties["score"] = -1;
            }

            NetworkLobby.guiState = "PMPlayWithMe";

            string guid = NetworkLobby.UseWebRooms ? webRoom.GameId : room.name;
            PhotonNetwork.JoinRoom(guid);
        }
        else if (tokenReply.Error == "offline")
            GuiManager.ShowDriftOnlineIsNotAvailableForOffline(tokenReply.Error);

        else
            GuiManager.ShowDriftOnlineIsNotAvailableForBadToken(tokenReply.Error);
    }

    #endregion

    /// <summary>
    /// Offline, it does nothing, so the texture keeps its last value. A muted friend shows the "_d"
    /// texture.
    /// </summary>
    void ToggleMuteButton()
    {
        if (!NetworkChecker.CheckInternetConnection())
            return;
        if (currentChatUser != null)
        {
            if (currentChatUser.isMute)
                utiles.findChildByName<UITextureDynamic>(muteFriendButton.gameObject, "texture", false).File = "inbox_mute_d";
            else
                utiles.findChildByName<UITextureDynamic>(muteFriendButton.gameObject, "texture", false).File = "inbox_mute";
        }
    }

    /// <summary>
    /// Offline, it does nothing. The "_d" texture marks notifications as on.
    /// </summary>
    void ToggleNotificationButton()
    {
        if (!NetworkChecker.CheckInternetConnection())
            return;
        if (currentChatUser != null)
        {
            if (currentChatUser.isNotification)
                utiles.findChildByName<UITextureDynamic>(notifFriendButton.gameObject, "texture", false).File = "inbox_notif_d";
            else
                utiles.findChildByName<UITextureDynamic>(notifFriendButton.gameObject, "texture", false).File = "inbox_notif";
        }
    }

    /// <summary>
    /// Acts only for joins started from this panel and only on a non-master client. A missing
    /// "gameStarted" on the master counts as false. If the game already started, it marks this
    /// player started and loads the room's "gameTrack" through NetworkLobby using the network time.
    /// Otherwise nothing happens here.
    /// </summary>
    public void OnJoinedRoom()
    {
        if (NetworkLobby.guiState != "PMPlayWithMe")
            return;

        if (PhotonNetwork.isMasterClient)
            return;

        PhotonNetwork.SetLevelPrefix(0);

        //to avoid starting level if it already started...
        if (!PhotonNetwork.masterClient.customProperties.ContainsKey("gameStarted"))
            PhotonNetwork.masterClient.customProperties["gameStarted"] = false;

        if ((bool)PhotonNetwork.masterClient.customProperties["gameStarted"])
        {
            PhotonNetwork.player.customProperties["gameStarted"] = true;
            string levelToLoad = (string)PhotonNetwork.room.customProperties["gameTrack"];
            NetworkLobby.Instance.StartCoroutine(NetworkLobby.Instance.LoadLevel(levelToLoad, 1, (float)PhotonNetwork.time));
            return;
        }
    }
}
