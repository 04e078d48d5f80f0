/*
 * Drives one chat row. setChatMessage fills it from a ChatMessage: it picks the left-to-right or
 * right-to-left layout, splits the text into a header and a body, sizes the background to the line
 * count, and shows the report, mute, private-message, invite or join controls. Update refreshes
 * the elapsed-time label every 30 seconds. The Do... methods open dialogs aimed at this object,
 * and the matching _Do...OK, OnOK and OnCancel methods act on the sender once confirmed. Joining
 * an invited room runs through DoJoin, _DoJoinOK, the join coroutine and TakeTheToken, which share
 * roomToJoin, webRoomToJoin and tokenRequested.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon; // needed for Hashtable

public class ChatIcon : MonoBehaviour
{
    /// <summary>
    /// Backing field; it is null until first read or set, and then the getter falls back to
    /// LeftToRight.
    /// </summary>
    ChatIcon.LangeGuiItems currect = null;
    public ChatIcon.LangeGuiItems Currect
    {
        get
        {
            if (currect == null)
            {
                Currect = LeftToRight;
            }
            return currect;
        }

        // Activates only the chosen layout and deactivates the other one. Assigning the current
        // layout is a no-op, so its option panels are not reset.
        set
        {
            if (currect == value)
            {
                return;
            }
            LeftToRight.SetActive(LeftToRight == value);
            RightToLeft.SetActive(RightToLeft == value);
            currect = value;
        }
    }

    /// <summary>
    /// One full set of widgets for a row in one text direction; ChatIcon holds two of them,
    /// LeftToRight and RightToLeft.
    /// </summary>
    [System.Serializable]
    public class LangeGuiItems
    {
        public GameObject messageOut;
        public GameObject messageIn;
        public GameObject messageOptions;
        public GameObject report;
        public GameObject invite;
        public GameObject join;
        public GameObject mute;
        public GameObject pm;

        public UITextureDynamic badge;

        public UILabel messageName;
        public UILabel messageText;
        public UILabel messageTime;

        /// <summary>
        /// Shows or hides the layout's bubbles, labels, mute, pm and badge together, but hides
        /// messageOptions, report, invite and join whatever the flag. messageOut, messageIn,
        /// messageOptions, report and the three labels must be assigned; invite, join, mute, pm and
        /// badge may be null.
        /// </summary>
        public void SetActive(bool active)
        {
            // Checking activeSelf first skips SetActive calls on objects already in the wanted
            // state.
            if (messageOut.activeSelf != active)
            {
                messageOut.SetActive(active);
            }

            if (messageIn.activeSelf != active)
            {
                messageIn.SetActive(active);
            }

            if (messageOptions.activeSelf)
            {
                messageOptions.SetActive(false);
            }

            if (report.activeSelf)
            {
                report.SetActive(false);
            }

            if (invite != null && invite.activeSelf)
            {
                invite.SetActive(false);
            }

            if (join != null && join.activeSelf)
            {
                join.SetActive(false);
            }

            if (mute != null)
            {
                mute.SetActive(active);
            }

            if (pm != null)
            {
                pm.SetActive(active);
            }

            if (badge != null)
            {
                badge.gameObject.SetActive(active);
            }

            messageName.gameObject.SetActive(active);
            messageText.gameObject.SetActive(active);
            messageTime.gameObject.SetActive(active);
        }
    }
    public LangeGuiItems LeftToRight = new LangeGuiItems();
    public LangeGuiItems RightToLeft = new LangeGuiItems();

    public Color msgOutColor = Color.green;
    public Color msgInColor = Color.white;

    public GameObject backImage;

    /// <summary>
    /// Part of the back image's height that does not grow with linesCount; see the sizing step in
    /// setChatMessage.
    /// </summary>
    public float backborder = 0.01f;

    /// <summary>
    /// Body height measured in single-line units plus 0.5; it drives the back image height.
    /// </summary>
    public float linesCount = 1;

    /// <summary>
    /// targetScale, imageScale and targetPosition are captured once in Awake, before the row is
    /// collapsed.
    /// </summary>
    private Vector3 targetScale;
    private Vector3 imageScale;
    private Vector3 targetPosition;

    public ChatMessage currentChatMessage;

    private bool inited = false;
    public bool isPM;

    int index;
    bool newMessage;
    /// <summary>
    /// Seconds until the next elapsed-time refresh; it starts at 0, so the first Update refreshes
    /// at once.
    /// </summary>
    float updateTime;

    ChatMessage ownerOfMessage; // for invite event

    RoomInfo roomToJoin; // for join event
    WebRoomInfo webRoomToJoin; // for join event

    bool tokenRequested; // for join event

    RoomInfo Room; // for join event
    WebRoomInfo WebRoom; // for join event

    /// <summary>
    /// Guarded by inited because setChatMessage may call it before Unity does; a second run would
    /// capture the collapsed zero height as targetScale.
    /// </summary>
    void Awake()
    {
        if (inited)
        {
            return;
        }

        inited = true;

        this.targetScale = transform.localScale;
        this.imageScale = this.backImage.transform.localScale;
        this.targetPosition = transform.localPosition;

        // Collapses the row to zero height until setChatMessage restores targetScale.
        transform.localScale = new Vector3(transform.localScale.x, 0f, transform.localScale.z);

        Currect = LeftToRight;
    }

    void Start()
    {

    }
    /// <summary>
    /// Clicking the row closes the options popup of the current layout.
    /// </summary>
    void OnClick()
    {
        Currect.messageOptions.GetComponent<ChatOptions>().Popup.SetActive(false);
    }

    /// <summary>
    /// Static, so all rows share one pending private-message target between DoPM and OnOK or
    /// OnCancel.
    /// </summary>
    static ChatMessage privateMsg = null;

    /// <summary>
    /// seconds is the message timestamp and serverTime the current time, both in seconds. The
    /// result names the largest unit that fits, or is empty when under one minute or not in the
    /// past.
    /// </summary>
    String time_elapsed_string(Int64 seconds, Int64 serverTime)
    {
        Int64 elapsed = serverTime - seconds;

        if (elapsed < 1)
        {
            return string.Empty;
        }

        // Units run from largest to smallest; a year counts as 360 days and a month as 30.
        Int64[] periods = {
            60 * 60 * 24 * 360,// year
	    60 * 60 * 24 * 30,// month
	    60 * 60 * 24,// day
	    60 * 60,// hour
	    60,// minute
	    1// second
	};
        string[] txtPeriods = {
            "Y",// year
	    "M",// month
	    "D",// day
	    "h",// hour
	    "m",// minute
	    "s"// second
	};

        if (elapsed < 60)
        {
            return string.Empty;
        }
        else
        {
            for (int i = 0; i < periods.Length; i++)
            {
                // elapsed / periods[i] is integer division, so the value is already truncated
                // before RoundToInt. Example: elapsed 5400 gives 0 for year, month and day, then 1
                // for hour, returning "1 h"; 7199 also gives "1 h".
                float val = elapsed / periods[i];
                if (val >= 1)
                {
                    int rval = Mathf.RoundToInt(val);
                    return rval + " " + txtPeriods[i];
                }
            }
        }
        return " not sure ";
    }

    /// <summary>
    /// Rebuilds the whole row for chatMessage. A null message collapses the row and returns without
    /// touching the options.
    /// </summary>
    public void setChatMessage(ChatMessage chatMessage, int index, bool newMessage)
    {
        if (inited == false)
        {
            // Makes sure targetScale and imageScale are captured before the sizing below uses
            // them.
            Awake();
        }

        currentChatMessage = chatMessage;

        string myId = ConfigFile.UserId;
        // myId is compared with SenderId below to tell own messages apart; for one bundle
        // identifier a fixed suffix is appended first.
        if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
        {
            myId += "_#$_com.norvotor.driftwars";
        }

        if (chatMessage != null)
        {
            this.index = index;

            this.newMessage = newMessage;

            // Arabic text selects the right-to-left layout and turns on mFixArabic for its body
            // label.
            if (utiles.IsArabic(chatMessage.Message) == true)
            {
                Currect = RightToLeft;
                Currect.messageText.mFixArabic = true;
            }
            else
            {
                Currect = LeftToRight;
            }
            Currect.messageName.mFixArabic = false;
            // The name line starts as the sender's name; the header or the invite text is added
            // further down.
            Currect.messageName.text = utiles.ToArabic(chatMessage.SenderName);

            string mMessage = chatMessage.Message.Trim();

            // Short mode cuts Arabic text to 25 characters and other text to 50, then appends "
            // ... ". Example: a 60-character English message keeps its first 50 characters plus "
            // ... ".
            if (ChatView.instance != null && ChatView.instance.showShortMessage)
            {
                if (utiles.IsArabic(chatMessage.Message))
                {
                    if (mMessage.Length > 25)
                    {
                        mMessage = mMessage.Remove(25, mMessage.Length - 25);
                        mMessage += " ... ";
                    }
                }
                else
                {
                    if (mMessage.Length > 50)
                    {
                        mMessage = mMessage.Remove(50, mMessage.Length - 50);
                        mMessage += " ... ";
                    }
                    // Non-Arabic rows move the name label to x 0.1 in short mode and to -0.625
                    // otherwise; Arabic rows keep its position.
                    Vector3 pos = Currect.messageName.transform.localPosition;
                    pos.x = 0.1f;
                    Currect.messageName.transform.localPosition = pos;
                }
            }
            else if (ChatView.instance != null)
            {
                if (!utiles.IsArabic(chatMessage.Message))
                {
                    Vector3 pos = Currect.messageName.transform.localPosition;
                    pos.x = -0.625f;
                    Currect.messageName.transform.localPosition = pos;
                }
            }
            // Once \r becomes \n, text before the first newline becomes a header on the name line
            // and the rest becomes the body. Example: "Team\nhi" gives header "Team" and body
            // "hi". Text without a newline all goes to the header, leaving an empty body. A \r\n
            // pair becomes two newlines, so the body then starts with an empty line.
            mMessage = mMessage.Replace("\r", "\n");
            int nlIndex = mMessage.IndexOf("\n");
            string senderName = string.Empty;
            if (nlIndex >= 0)
            {
                senderName = mMessage.Substring(0, nlIndex);
                mMessage = mMessage.Remove(0, nlIndex + 1);
            }
            else
            {
                senderName = mMessage;
                mMessage = string.Empty;
            }

            // Invite rows replace the name line with the text RefreshJoinMessage leaves in
            // Message, assuming no joinable room until UpdateRoom runs.
            if (chatMessage.Type == ChatMessage.INVITE)
            {
                currentChatMessage.RefreshJoinMessage(false, PhotonNetwork.room != null);
                Currect.messageName.text = currentChatMessage.Message;
            }
            else if (Currect == RightToLeft)
            {
                // Right-to-left puts the header before the name; left-to-right puts it after.
                Currect.messageName.text = "[#FFFFF]" + utiles.ToArabic(senderName) + " : [-]" + Currect.messageName.text;
            }
            else
            {
                Currect.messageName.text = Currect.messageName.text + "[#FFFFF] : " + senderName;
            }

            // Measures one line's height with a single character, then divides the body's height
            // by it and adds 0.5. Example: a body three lines tall gives 3.5. An empty body uses
            // 0.7 instead.
            Currect.messageText.text = "w";
            float height = Currect.messageText.relativeSize.y;
            Currect.messageText.text = mMessage;
            this.linesCount = Currect.messageText.relativeSize.y / height + 0.5f;
            if (string.IsNullOrEmpty(mMessage))
            {
                this.linesCount = 0.7f;
            }

            if (string.IsNullOrEmpty(chatMessage.TimeInSeconds) || chatMessage.TimeInSeconds == "0")
            {
                Currect.messageTime.text = string.Empty;
            }
            else
            {
                SetElapsedTime(chatMessage);
            }

            // Own messages show messageOut and use msgOutColor for the name; messageIn is set to
            // the opposite further down.
            Currect.messageOut.SetActive(chatMessage.SenderId == myId);
            Currect.messageName.color = Currect.messageOut.activeSelf ? this.msgOutColor : this.msgInColor;

            Currect.report.SetActive(false);
            // Mute and PM buttons appear only on other users' rows, and only when ChatView exists
            // and enables them.
            if (Currect.mute)
            {
                Currect.mute.SetActive(chatMessage.SenderId != myId && ChatView.instance && ChatView.instance.ShowMuteButton);
            }

            if (Currect.pm)
            {
                Currect.pm.SetActive(chatMessage.SenderId != myId && ChatView.instance && ChatView.instance.ShowPMButton);
            }

            // A missing or empty badge hides the badge widget and clears its File.
            if (currect.badge)
            {
                bool valid = !string.IsNullOrEmpty(chatMessage.badge);

                currect.badge.gameObject.SetActive(valid);
                currect.badge.File = valid ? chatMessage.badge : string.Empty;
            }

            // Invite rows never show the invite button, and UpdateRoom decides whether join
            // appears. Other rows always hide join and show invite only outside short mode, for
            // other users, when ChatView allows it.
            if (chatMessage.Type == ChatMessage.INVITE)
            {
                if (Currect.invite)
                {
                    Currect.invite.SetActive(false);
                }
                UpdateRoom();
            }
            else
            {
                if (Currect.invite)
                {
                    Currect.invite.SetActive(ChatView.instance && ChatView.instance.ShowInviteButton && !ChatView.instance.showShortMessage && chatMessage.SenderId != myId);
                }
                if (Currect.join)
                {
                    Currect.join.SetActive(false);
                }
            }


            Currect.messageIn.SetActive(!Currect.messageOut.activeSelf);

            if (newMessage)
            {
                this.transform.localScale = new Vector3(this.transform.localScale.x, 0f, this.transform.localScale.z);
            }

            this.transform.localScale = this.targetScale;

            Vector3 backImageScale = imageScale;
            // Only the part above backborder scales with the lines, damped by 0.7. Example:
            // imageScale.y 0.1, backborder 0.01 and linesCount 3.5 give 0.09 × 3.5 × 0.7 + 0.01 =
            // 0.2305. The name label then sits at y 0.2305 × 0.5 − 0.03 = 0.08525.
            backImageScale.y = (this.imageScale.y - this.backborder) * this.linesCount * 0.7f + this.backborder;
            this.backImage.transform.localScale = backImageScale;

            Vector3 senderPos = Currect.messageName.transform.localPosition;
            senderPos.y = backImageScale.y * 0.5f - 0.03f;
            Currect.messageName.transform.localPosition = senderPos;

            // Tells the widget its scale changed so it is redrawn at the new size.
            this.backImage.GetComponent<UIWidget>().MarkAsChanged();
            // linesCount changes only after the back image is sized, so this value does not affect
            // the current height; only later readers of the public field see it.
            if (!string.IsNullOrEmpty(mMessage))
            {
                linesCount *= 1.01f;
            }
            else
            {
                linesCount = 0.6f;
            }
        }
        else
        {
            this.transform.localScale = new Vector3(this.transform.localScale.x, 0f, this.transform.localScale.z);
            return;
        }
        // Options are reset for the new message: marked as not showing, set up with it, then
        // hidden. fix then fills the time label.
        Currect.messageOptions.GetComponent<ChatOptions>().isShowing = false;
        if (currentChatMessage != null)
        {
            Currect.messageOptions.GetComponent<ChatOptions>().Setup(currentChatMessage);
        }
        HideMessageOptions();
        fix();
    }

    void OnSelectItem()
    {
    }
    void OnUnSelectItem()
    {
    }
    void Update()
    {
        // Counts updateTime down and refreshes every 30 seconds, so the elapsed label keeps
        // advancing between messages.
        updateTime -= Time.deltaTime;
        if (updateTime > 0.0f)
        {
            return;
        }
        updateTime = 30.0f;
        fix();
    }
    /// <summary>
    /// Collapses the row when it has no message; otherwise it refreshes the elapsed-time label.
    /// </summary>
    void fix()
    {
        if (currentChatMessage == null)
        {
            transform.localScale = new Vector3(transform.localScale.x, 0f, transform.localScale.z);
        }
        else
        {
            SetElapsedTime(currentChatMessage);
        }
    }
    /// <summary>
    /// Shows the time elapsed since TimeInSeconds, or a blank label when that value is empty or
    /// "0".
    /// </summary>
    void SetElapsedTime(ChatMessage chatMessage)
    {
        if (string.IsNullOrEmpty(chatMessage.TimeInSeconds) || chatMessage.TimeInSeconds == "0")
        {
            Currect.messageTime.text = string.Empty;
        }
        else
        {
            // Private-message rows measure against InboxManager's server clock, all others against
            // NetworkLobby's.
            long serverTime = NetworkLobby.ServerTimeSeconds;
            if (isPM)
            {
                serverTime = InboxManager.ServerTimeInSeconds;
            }
            // long.Parse throws when TimeInSeconds is not numeric.
            string txt = time_elapsed_string(long.Parse(chatMessage.TimeInSeconds), serverTime);
            if (txt.Length > 0)
            {
                Currect.messageTime.mFixArabic = false;
                Currect.messageTime.text = txt;
            }
            else
            {
                // Under one minute, the label shows its LocalizeContainer default text, or "Now"
                // when it has none.
                Currect.messageTime.mFixArabic = true;
                LocalizeContainer localize = Currect.messageTime.GetComponent<LocalizeContainer>();
                if (localize)
                {
                    Currect.messageTime.text = localize.DefaultValue();
                }
                else
                {
                    Currect.messageTime.text = "Now";
                }
            }
        }
    }
    public void HideMessageOptions()
    {
        // DontRequireReceiver keeps the call silent when nothing on the options object handles
        // Hide.
        Currect.messageOptions.gameObject.SendMessage("Hide", SendMessageOptions.DontRequireReceiver);
    }
    void DoReport()
    {
        // Opens the report dialog aimed at this object; _DoReportOK then reports the current
        // message and its sender.
        GuiManager.PushGui(GuiManager.ShowReportMessage(this.gameObject), string.Empty);
    }
    void DoMute()
    {
        // Opens a mute confirmation; _DoMuteOK then mutes the sender of currentChatMessage.
        GuiManager.ShowMuteMessage(this.gameObject, currentChatMessage.SenderName);
    }
    void _DoMuteOK()
    {
        if (currentChatMessage != null)
        {
            ChatManager.Instance.DoMute(currentChatMessage.SenderId);
        }
    }

    void DoPM()
    {
        // A blocked friend gets a notice instead of the message dialog, and privateMsg is not set.
        IMResponeFriend friend = InboxManager.instance.GetFriendById(currentChatMessage.SenderId);
        if (friend != null && friend.isBlocked)
        {
            GuiManager.ShowUserIsBlockedMessage(gameObject, currentChatMessage.SenderName);
            return;
        }

        // Stored before the dialog opens. OnOK sends to this sender, and both OnOK and OnCancel
        // clear it and pop the GUI.
        privateMsg = currentChatMessage;
        GuiManager.PushGui(GuiManager.ShowPrivateMessage(this.gameObject, string.Empty, privateMsg.SenderName), string.Empty);
    }

    void OnOK(string msg)
    {
        // A null privateMsg skips the send but still pops the GUI.
        if (privateMsg != null)
        {
            InboxManager.instance.SendIMessage(privateMsg.SenderId, privateMsg.SenderName, msg, string.Empty);
        }

        privateMsg = null;
        GuiManager.Pop();
    }

    void OnCancel()
    {
        privateMsg = null;
        GuiManager.Pop();
    }
    void DoInvite()
    {
        // Snapshot so that _DoInviteOK invites this sender even if setChatMessage has since put
        // another message in this row.
        ownerOfMessage = currentChatMessage;

        GuiManager.ShowInviteMessage(this.gameObject, currentChatMessage.SenderName);
    }

    void _DoReportOK()
    {
        if (currentChatMessage != null)
        {
            ChatManager.Instance.DoReport(currentChatMessage.SenderId, currentChatMessage.Message);
        }
    }
    void _DoInviteOK()
    {
        if (ownerOfMessage != null)
        {
            ChatManager.Instance.DoInvite(ownerOfMessage.SenderId, ownerOfMessage.SenderName);
        }
    }
    void DoJoin()
    {
        // Copies Room and WebRoom because UpdateRoom clears and refills them on every call;
        // _DoJoinOK and join use the copies.
        roomToJoin = Room;
        webRoomToJoin = WebRoom;

        // Soccer rooms need the soccer arena unlock; without it, only a notice is shown.
        if (NetworkLobby.IsRoomSoccer(Room, WebRoom) && !ToggleUnlockButton.SoccerArena)
        {
            GuiManager.ShowYouDontHaveSoccerArena();
            return;
        }

        // Password-protected rooms go straight to RoomJoiner. Others first ask for confirmation,
        // which leads to _DoJoinOK.
        if (NetworkLobby.IsRoomPasswordProtected(Room, WebRoom))
        {
            RoomJoiner.Join(Room, WebRoom, false);
        }
        else
        {
            GuiManager.ShowJoinMessage(this.gameObject, currentChatMessage.SenderName);
        }
    }
    void _DoJoinOK()
    {
        // Checks only the target for the current room mode: GameId for web rooms, name for legacy
        // rooms.
        bool webRoomFailed = NetworkLobby.UseWebRooms && (webRoomToJoin == null || string.IsNullOrEmpty(webRoomToJoin.GameId));
        bool legacyRoomFailed = !NetworkLobby.UseWebRooms && (roomToJoin == null || string.IsNullOrEmpty(roomToJoin.name));
        
        if (webRoomFailed || legacyRoomFailed)
        {
            GuiManager.CannotFindRoom();
            return;
        }

        // Stopped and started by name, so a second confirmation restarts the join instead of
        // running two at once.
        StopCoroutine("join");
        StartCoroutine("join");
    }

    IEnumerator join()
    {
        // Leaves any current room, then waits out the best-region search before connecting.
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();
        }

        while (NetworkLobby.FindingBestRegion)
        {
            yield return null;
        }

        if (NetworkLobby.UseWebRooms)
        {
            // Web rooms connect to the region stored on the room itself.
            NetworkLobby.Connect(webRoomToJoin.GetRegionCodeStr());
        }
        else
        {
            NetworkLobby.Connect();
        }

        // Polls every 0.2 seconds until connected and then until in the lobby, with no time limit.
        while (!PhotonNetwork.connected)
        {
            yield return new WaitForSeconds(0.2f);
        }

        while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
        {
            yield return new WaitForSeconds(0.2f);
        }

        GuiManager.DestroyLastProgress();

        // Web rooms take ActorNr as the player count. A full room ends the coroutine with nothing
        // more done.
        int playerCount = NetworkLobby.UseWebRooms ? webRoomToJoin.ActorNr : roomToJoin.playerCount;
        int maxPlayerCount = NetworkLobby.UseWebRooms ? webRoomToJoin.CreateOptions.MaxPlayers : roomToJoin.maxPlayers;

        if (playerCount < maxPlayerCount)
        {
            NetworkLobby.Instance.state = "DoConnect";

            // tokenRequested blocks a second token request while one is pending; TakeTheToken
            // receives the reply.
            if (!tokenRequested)
            {
                tokenRequested = true;
                InAppRecieptManager.GiveMeToken(gameObject, "TakeTheToken", string.Empty);
            }
        }
    }

    public void TakeTheToken(TokenReply tokenReply)
    {
        // Version -1 returns here, before tokenRequested is cleared.
        if (NetworkLobby.version == -1)
        {
            GuiManager.ShowDriftClubIsNotAvailableInOffline();
            return;
        }

        tokenRequested = false;
        if (string.IsNullOrEmpty(tokenReply.Error))
        {
            // Session token, unlock flags, car and platform go through SetCustomProperties;
            // version, ID, rank, bundle and clubID are then written straight into
            // customProperties.
            ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
            customProperties["SessionToken"] = tokenReply.Token;
            customProperties["SessionVip"] = tokenReply.Vip;
            customProperties["SessionSandKing"] = tokenReply.SandKing;
            customProperties["SessionBeast"] = tokenReply.Beast;
            customProperties["SessionClubCar"] = tokenReply.ClubCar; //Club Car
            customProperties["CarID"] = CarInformations.GetSelectedCarID();
            customProperties["platform"] = NetworkLobby.DevicePlatform;

            PhotonNetwork.player.SetCustomProperties(customProperties);

            // Falls back to "guest" plus a number from 0 to 998 when no name is saved.
            string playername = PlayerPrefsWrapper.GetString("playerName", "guest" + UnityEngine.Random.Range(0, 999));
            PhotonNetwork.playerName = playername;

            PhotonNetwork.player.customProperties["version"] = NetworkLobby.version;
            PhotonNetwork.player.customProperties["ID"] = ConfigFile.UserId;
            PhotonNetwork.player.customProperties["rank"] = (float)GameData.Current.rank;
            PhotonNetwork.player.customProperties["bundle"] = GameConfig.bundleIdentifier;

            if (DriftClubManager.instance != null && DriftClubManager.instance.joinedClub != null)
            {
                PhotonNetwork.player.customProperties["clubID"] = DriftClubManager.instance.joinedClub.club_info.name;
            }

            // Joins by GameId or by room name depending on the mode, then marks the lobby GUI
            // state as a chat join.
            string theRoomToJoin = NetworkLobby.UseWebRooms ? webRoomToJoin.GameId : roomToJoin.name;
            PhotonNetwork.JoinRoom(theRoomToJoin);
            NetworkLobby.guiState = "ChatJoin";
        }
        else if (tokenReply.Error == "offline")
        {
            // An "offline" error and any other error show different notices; neither path retries.
            GuiManager.ShowDriftOnlineIsNotAvailableForOffline(tokenReply.Error);
        }
        else
        {
            GuiManager.ShowDriftOnlineIsNotAvailableForBadToken(tokenReply.Error);
        }
    }
    //This function is for update room state
    public void UpdateRoom()
    {
        // Decides whether an invite row shows join and refreshes the invite text through
        // RefreshJoinMessage. Room and WebRoom are cleared on each call and set again only for a
        // qualifying room.
        bool inRoom = PhotonNetwork.room != null;
        if (ChatView.instance == null)
        {
            if (Currect.join)
            {
                Currect.join.SetActive(false);
            }
            return;
        }

        Room = null;
        WebRoom = null;
        if (currentChatMessage == null)
        {
            if (Currect.join)
            {
                Currect.join.SetActive(false);
            }
            return;
        }

        if (currentChatMessage.Type != ChatMessage.INVITE)
        {
            if (Currect.join)
            {
                Currect.join.SetActive(false);
            }
            return;
        }

        string myId = ConfigFile.UserId;
        if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
        {
            myId += "_#$_com.norvotor.driftwars";
        }

        // Own invites never show join; only the text is refreshed, and only when the layout has a
        // join button.
        if (currentChatMessage.SenderId == myId)
        {
            if (Currect.join)
            {
                Currect.join.SetActive(false);
                currentChatMessage.RefreshJoinMessage(false, inRoom);
                Currect.messageName.text = currentChatMessage.Message;
            }
            return;
        }

        MemberStatus st;
        // TryGetValue leaves st null when the sender has no entry, which is treated as not
        // joinable.
        ChatManager.Instance.playingOnline.TryGetValue(currentChatMessage.SenderId, out st);
        if (st == null)
        {
            currentChatMessage.RefreshJoinMessage(false, inRoom);
            Currect.messageName.text = currentChatMessage.Message;
            return;
        }
        else if (st.status == 6)
        {
            // For status 6, message holds a room name, which is matched against ChatView's room
            // list for the current mode.
            string roomName = (string)st.message;
            if (roomName.NotNullOrEmpty())
            {
                int roomsCount = NetworkLobby.UseWebRooms ? ChatView.instance.webRooms.Count : ChatView.instance.rooms.Count;

                for (int i = 0; i < roomsCount; i++)
                {
                    string gameId = NetworkLobby.UseWebRooms ? ChatView.instance.webRooms[i].GameId : ChatView.instance.rooms[i].name;

                    // The loop stops at the first room with a matching name, whether or not that
                    // room qualifies.
                    if (gameId == roomName)
                    {
                        int playerCount = NetworkLobby.UseWebRooms ? ChatView.instance.webRooms[i].ActorNr : ChatView.instance.rooms[i].playerCount;
                        int maxPlayerCount = NetworkLobby.UseWebRooms ? ChatView.instance.webRooms[i].CreateOptions.MaxPlayers : ChatView.instance.rooms[i].maxPlayers;
                        // A room qualifies only with a free slot and gameIsPlaying true; the cast
                        // expects a bool under that key.
                        if (playerCount < maxPlayerCount)
                        {
                            bool gameIsPlaying = NetworkLobby.UseWebRooms ? (bool)ChatView.instance.webRooms[i].CreateOptions.CustomProperties["gameIsPlaying"] : (bool)ChatView.instance.rooms[i].customProperties["gameIsPlaying"];
                            if (gameIsPlaying)
                            {
                                if (NetworkLobby.UseWebRooms)
                                {
                                    WebRoom = ChatView.instance.webRooms[i];
                                    Room = null;
                                }
                                else
                                {
                                    WebRoom = null;
                                    Room = ChatView.instance.rooms[i];
                                }

                                if (Currect.join)
                                {
                                    // Join is offered only while this player is not already in a
                                    // room.
                                    Currect.join.SetActive(!inRoom);
                                    currentChatMessage.RefreshJoinMessage(true, inRoom);
                                    Currect.messageName.text = currentChatMessage.Message;
                                }
                            }
                        }
                        break;
                    }
                }
            }
            else if (Currect.join)
            {
                Currect.join.SetActive(false);
                currentChatMessage.RefreshJoinMessage(false, inRoom);
                Currect.messageName.text = currentChatMessage.Message;
            }
        }
        else if (Currect.join)
        {
            Currect.join.SetActive(false);
            currentChatMessage.RefreshJoinMessage(false, inRoom);
            Currect.messageName.text = currentChatMessage.Message;
        }
    }

}
