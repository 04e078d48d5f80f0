/*
 * Keeps one websocket connection to an instant-messaging server and turns its text frames into
 * local friend, message and news state plus static callback events. Socket callbacks can run off
 * Unity's main thread, so OnOpen only raises a flag and OnMessage only queues frames under a lock.
 * Update runs on the main thread: it sends the login, handles at most one queued frame per call by
 * its "Type:" prefix, then saves timestamps and raises notification events. A welcome frame resets
 * the local lists, and a friends reply then requests messages and news since the last saved times.
 * Every ten seconds Update checks the socket and reconnects through a coroutine that waits for the
 * close. Public methods serialize requests with LitJson and send them through PostToSocket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WebSocketSharp;
using System.Text;
using UnityEngine;
using Rest;
using System.Linq;

/// <summary>
/// Meant to exist once in a scene; the static instance property finds it lazily, and the event
/// delegates are static so subscribers need no reference to the component.
/// </summary>
public class InboxManager : MonoBehaviour
{
	#region Global Variables

	/// <summary>
	/// Each delegate type below has a matching static field, and every call site checks it for null
	/// first, so having no subscriber is allowed.
	/// </summary>
	public delegate void _OnReceiveIMFriends(List<IMResponeFriend> friends);
    public delegate void _OnReceiveIMFriendOnline(IMFriendOnline friend);
    public delegate void _OnReceiveIMFriendMute(IMFriendMute friend);
    public delegate void _OnReceiveIMFriendNotification(IMFriendNotification friend);
    public delegate void _OnReceiveIMFriendRoomStatus(IMFriendRoomStatus friend);
    public delegate void _OnReceiveIMMessages(List<IMMessage> msgs);
    public delegate void _OnReceiveIMNews(List<IMNews> news);
	/// <summary>
	/// Raised with the combined count from totalNotificationCount, whether to animate, and either
	/// the drained batch of new messages or null when news or a status change caused the update.
	/// </summary>
	public delegate void _OnNewNotification(int count, bool anim, List<IMMessage> allNewMessag);	
    public delegate void _OnSocketError(string error);
	public delegate void _OnUserSearchReply(List<IMUserSearch> users);
	public static _OnReceiveIMFriends OnReceiveIMFriends;
    public static _OnReceiveIMFriendOnline OnReceiveIMFriendOnline;
    public static _OnReceiveIMFriendMute OnReceiveIMFriendMute;
    public static _OnReceiveIMFriendNotification OnReceiveIMFriendNotification;
    public static _OnReceiveIMFriendRoomStatus OnReceiveIMFriendRoomStatus;
    public static _OnReceiveIMMessages OnReceiveIMMessages;
    public static _OnReceiveIMNews OnReceiveIMNews;
	public static _OnNewNotification OnNewNotification;
    public static _OnSocketError OnSocketError;
	public static _OnUserSearchReply OnUserSearchReply;

    /// <summary>
    /// Raised with true only after a gift request frame is added to the gifting page's received
    /// items.
    /// </summary>
    public static Action<bool> OnNewGiftRecieved;

	// static reference
	static InboxManager _instance = null;
	public static InboxManager instance
	{
		get
		{
			if (_instance == null)
			{
				// Searches the scene only while the cached reference is null; Unity's overloaded
				// == makes a destroyed component compare equal to null, so the search runs again
				// after destruction.
				_instance = GameObject.FindObjectOfType(typeof(InboxManager)) as InboxManager;
			}
			return _instance;
		}
	}

	//all my imFriends
    public List<IMResponeFriend> allIMFriends;
    //all my recieved messages from the server
    public List<IMMessage> allNewMessages;

    /// <summary>
    /// Hidden from the inspector because Start chooses it, either from the saved sound name or from
    /// defaultClip.
    /// </summary>
    [HideInInspector]
    public AudioClip notifClip;
    public AudioClip defaultClip;

	/// <summary>
	/// Static so server time is shared across scenes; set from the welcome frame and from both
	/// server-time replies.
	/// </summary>
	private static long lastServerTime;

	public static long ServerTime
	{
		get
		{
			return lastServerTime;
		}

		set
		{
			lastServerTime = value;
		}
	}

	/// <summary>
	/// Integer division drops the remainder, so a ServerTime of 5500 gives 5.
	/// </summary>
	public static long ServerTimeInSeconds
	{
		get
		{
			return ServerTime / 1000;
		}
	}

	#endregion
	
	#region Unity API
	
	/// <summary>
	/// Subscribes to sign-in before connecting so a later sign-in can start or restart the socket
	/// even when this first attempt is refused.
	/// </summary>
	void Start ()
	{
		PlayerConfig.startTime = DateTime.Now;
		NetworkChecker.SignInCallBack += OnSignIn;

        lastAllMsgsTime = lastAllMsgsTimePref;
        lastAllNewsTime = lastAllNewsTimePref;

        // A saved sound name is loaded from the InboxSounds resource folder; if that load fails,
        // notifClip keeps its inspector value, and defaultClip is used only when no name was
        // saved.
        string notifSound = PlayerPrefsWrapper.GetString("InboxNotificationSound", string.Empty);
        if (!string.IsNullOrEmpty(notifSound))
        {
            AudioClip newnotifClip = Resources.Load<AudioClip>("InboxSounds/" + notifSound);
            if (newnotifClip != null)
                notifClip = newnotifClip;
        }
        else if (defaultClip != null)
        {
            notifClip = defaultClip;
        }

        // May return without creating a socket, for example when not signed in; Update then
        // retries every ten seconds while ws_iMsg stays null.
        ConnectSocket();
	}

	/// <summary>
	/// Unsubscribing matters because NetworkChecker holds the callback in a static event that would
	/// otherwise keep a reference to this destroyed component.
	/// </summary>
	void OnDestroy()
	{
		Debug.Log ("InboxManager OnDestroy");
	    if (ws_iMsg != null)
	    {
            ws_iMsg.Close();
        }
		NetworkChecker.SignInCallBack -= OnSignIn;
	}
	
    /// <summary>
    /// Resets the news cursor so the next friends reply asks for news from time "0".
    /// </summary>
    void OnDisable()
    {
        Debug.Log("InboxManager OnDisable");
        lastAllNewsTime = "0";
    }

    /// <summary>
    /// Pairs the sender and event args exactly as the socket's OnMessage handler received them, so
    /// the main thread can handle them later.
    /// </summary>
    public class ReceivedMesage
    {
        public object sender;
        public MessageEventArgs e;
    }

    /// <summary>
    /// Called once per Update, so a backlog of frames drains one frame per game frame.
    /// </summary>
    void checkIncomingMessages()
    {
        object sender;
        MessageEventArgs e;
        
        // OnMessage adds to this list from the socket thread; only the removal of the head is
        // locked, and parsing happens after the lock is released.
        lock (receivedMessages)
        {
            if (receivedMessages.Count == 0)
                return;

            sender = receivedMessages[0].sender;
            e = receivedMessages[0].e;
            receivedMessages.RemoveAt(0);
        }

        // Only text frames are handled; binary frames are dequeued and dropped.
        switch (e.IsText)
        {
            case true:
                string message = e.Data;
                Debug.Log("WS OnMessage: " + message);

                // The limit of 2 splits at the first colon only, so the JSON keeps its own colons:
                // "IMMessage:{"a":1}" gives type "IMMessage" and the payload {"a":1}. Branches
                // that read arr[1] need a colon in the frame.
                string[] arr = message.Split(new char[] { ':' }, 2);
                string type = arr[0];
                // A welcome starts a fresh session: the lists are emptied, news restart from "0",
                // and messages restart from the saved time, before the friends reply triggers the
                // message and news requests.
                if (type.Equals("IMWelcome"))
                {
					allNewMessages = new List<IMMessage>();
				 	allIMFriends = new List<IMResponeFriend>();
    				latestNews = new List<IMNews>();
                    lastAllNewsTime = "0";
                    lastAllMsgsTime = lastAllMsgsTimePref;

					IMDevicePushToken pushToken = new IMDevicePushToken();
					pushToken.deviceID = ConfigFile.deviceUniqueIdentifier;
					pushToken.deviceToken = InAppRecieptManager.PushToken;
					// The push token is sent only when one exists.
					if (!string.IsNullOrEmpty(pushToken.deviceToken))
						PostToSocket("IMDevicePushToken:" + LitJson.JsonMapper.ToJson(pushToken));
					
					// Re-announces the current room after a reconnect so friends see the room
					// again.
					if (PhotonNetwork.room != null) {
						IMFriendRoomStatus friendRoomStatus = new IMFriendRoomStatus();
						friendRoomStatus.friendID = ConfigFile.UserId;
						friendRoomStatus.roomID = PhotonNetwork.room.name;
						PostToSocket("IMFriendRoomStatus:" + LitJson.JsonMapper.ToJson(friendRoomStatus));
					}

			        IMWelcome welcome = LitJson.JsonMapper.ToObject<IMWelcome>(arr[1]);
                    // long.Parse throws on a non-numeric time; by then the lists are already reset
                    // and the token and room frames already sent, but WelcomeReceived stays false.
                    ServerTime = long.Parse(welcome.time);
                    WelcomeReceived = true;
                }
                else if (type.Equals("IMUserInfo"))
                {					
					IMUserInfo info = LitJson.JsonMapper.ToObject<IMUserInfo>(arr[1]);
					// Overwrites the defaults held in pushState and onlineState with the server's
					// saved settings.
					pushState = info.notification_setting;
                    onlineState = info.online_state;
                }
                else if (type.Equals("IMResponeMessages"))
                {
                    IMResponeMessages imMsgs = LitJson.JsonMapper.ToObject<IMResponeMessages>(arr[1]);
                    ReceiveIMessages(imMsgs.messages);
                    // A bulk reply sets firstNotification so the save pass in Update does not
                    // animate for history; a single live IMMessage clears it so it can animate.
                    firstNotification = true;
                }
                else if (type.Equals("IMMessage"))
                {
					IMMessage imMsg = LitJson.JsonMapper.ToObject<IMMessage>(arr[1]);					
                    ReceiveIMessages(new List<IMMessage>() { imMsg });
                    firstNotification = false;
                }
                else if (type.Equals("IMResponeFriends"))
                {
                    IMResponeFriends imFrnds = LitJson.JsonMapper.ToObject<IMResponeFriends>(arr[1]);
                    // Friends are merged first, then messages and news are requested, so the
                    // message save pass in Update finds the friends it iterates.
                    ReceiveIMFriends(imFrnds.friends);

				    RequestIMessages(lastAllMsgsTime, null);
					RequestINews(lastAllNewsTime, null);
				}
                else if (type.Equals("IMResponeFriend"))
                {
                    IMResponeFriend frn = LitJson.JsonMapper.ToObject<IMResponeFriend>(arr[1]);
                    // A single friend goes through the same add-if-missing path as the full list.
                    ReceiveIMFriends(new List<IMResponeFriend>() { frn });
                }
                else if (type.Equals("IMFriendOnline"))
                {
                    IMFriendOnline frn = LitJson.JsonMapper.ToObject<IMFriendOnline>(arr[1]);
                    ReceiveIMFriendOnline(frn);
                }
                else if (type.Equals("IMFriendStatus"))
                {
                    IMFriendStatus frn = LitJson.JsonMapper.ToObject<IMFriendStatus>(arr[1]);
                    ReceiveIMFriendStatus(frn);
                }
                else if (type.Equals("IMFriendMute"))
                {
                    IMFriendMute frn = LitJson.JsonMapper.ToObject<IMFriendMute>(arr[1]);
                    ReceiveIMFriendMute(frn);
                }
                else if (type.Equals("IMFriendNotification"))
                {
                    IMFriendNotification frn = LitJson.JsonMapper.ToObject<IMFriendNotification>(arr[1]);
                    ReceiveIMFriendNotification(frn);
                }
                else if (type.Equals("IMFriendRoomStatus"))
                {
                    IMFriendRoomStatus frn = LitJson.JsonMapper.ToObject<IMFriendRoomStatus>(arr[1]);
                    ReceiveIMFriendRoomStatus(frn);
                }
                else if (type.Equals("IMResponeNews"))
                {
                    IMResponeNews imNews = LitJson.JsonMapper.ToObject<IMResponeNews>(arr[1]);
                    ReceiveIMNews(imNews.news);
                    // Same first-batch rule as messages: a bulk news reply suppresses the
                    // animation and a single pushed item allows it.
                    firstNotificationNews = true;
                }
                else if (type.Equals("IMUserNews"))
                {
                    IMNews imNews = LitJson.JsonMapper.ToObject<IMNews>(arr[1]);
                    ReceiveIMNews(new List<IMNews>() { imNews });
                    firstNotificationNews = false;
                }
                else if (type.Equals("IMGetServerTimeReply"))
                {
                    // The two reply types go to separate overloads because each clears its own
                    // waiting flag and timestamp in SpeedHackChecker.
                    SpeedHackChecker.IMGetServerTimeReply serverTime = LitJson.JsonMapper.ToObject<SpeedHackChecker.IMGetServerTimeReply>(arr[1]);
                    ReceiveServerTime(serverTime);
                }
                else if (type.Equals("IMGetServerTimeReply2"))
                {
                    SpeedHackChecker.IMGetServerTimeReply2 serverTime = LitJson.JsonMapper.ToObject<SpeedHackChecker.IMGetServerTimeReply2>(arr[1]);
                    ReceiveServerTime(serverTime);
                }
                else if (type.Equals("IMReplyUserSearch"))
                {
                    IMReplyUserSearch ur = LitJson.JsonMapper.ToObject<IMReplyUserSearch>(arr[1]);
                    // Socket search replies reach the same callback as the HTTP search in
                    // _SearchUser.
                    if (OnUserSearchReply != null)
                        OnUserSearchReply(ur.users);
                }
                else if (type.Equals("IMUserBanAction"))
                {
                    IMUserBanAction ur = LitJson.JsonMapper.ToObject<IMUserBanAction>(arr[1]);
                    PlayerConfig.isBanned = true;
                    PlayerConfig.message = ur.message;
                    // The remaining time is parsed with long.Parse, so a non-numeric value throws
                    // here after the earlier fields are already set.
                    PlayerConfig.timeRemaining = long.Parse(ur.timeRemain);
                    PlayerConfig.banType = ur.ban_type;

                    // The ban message is shown only when the inbox UI is visible, and that UI is
                    // closed first.
                    if (InboxUIHandler.isVisible && InboxUIHandler.instance != null)
                    {
                        InboxUIHandler.instance.OnClose();
                        GuiManager.ShowBanMessage(this.gameObject, PlayerConfig.message, PlayerConfig.timeLeft, PlayerConfig.banType);
                    }
                }
                else if (type.Equals("IMUpdateBanInfo"))
                {
                    IMUpdateBanInfo ur = LitJson.JsonMapper.ToObject<IMUpdateBanInfo>(arr[1]);
                    PlayerConfig.reviewBan = ur.reviewBan;
                    PlayerConfig.avatarBan = ur.avatarBan;
                    PlayerConfig.giftBan = ur.giftBan;
                    // The pmBan flag drives PlayerConfig.isBanned, the same flag the
                    // IMUserBanAction frame sets.
                    PlayerConfig.isBanned = ur.pmBan;
                   
                    // Each ban notice is shown only while the matching page is open; otherwise the
                    // flags are just stored.
                    if (GiftingPage.Visible && PlayerConfig.giftBan)
                    {
                        GuiManager.ShowGiftBan();
                    }

                    if (ReviewPage.instance != null && PlayerConfig.reviewBan)
                    {
                        GuiManager.ShowReviewBan();
                    }
                }
                else if (type.Equals("IMNewGiftReceivedNotification"))
                {
                    IMNewGiftReceivedNotification ur = LitJson.JsonMapper.ToObject<IMNewGiftReceivedNotification>(arr[1]);

                    // The gift is dropped when the gifting page does not exist or the payload has
                    // no request, and then no event is raised.
                    if (GiftingPage.Instance != null
                     && ur != null
                     && ur.request != null)
                    {
                        GiftingPage.Instance.ReceiveItems.Add(ur.request);

                        if (OnNewGiftRecieved != null)
                        {
                            OnNewGiftRecieved(true);
                        }
                    }                   
                }
                else
                {
                    // Any unrecognised type is only logged, so the frame is lost.
                    Debug.LogError("Unknown message " + type);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Gates connecting, posting and sign-in handling: under review it is always true, otherwise
    /// the local social user must be signed in and a user token must exist.
    /// </summary>
    public bool authenticated
    {
        get
        {
            if (ConfigFile.IOSUnderReview)
                return true;

            return Social.localUser.authenticated && !string.IsNullOrEmpty(ConfigFile.UserToken);
        }
    }

    /// <summary>
    /// Holds the status of the last friend-status frame for a known friend; Update animates the
    /// notification only when it equals 4.
    /// </summary>
    private int state = -1;
    /// <summary>
    /// Starts at 2 until IMUserInfo or SetPushNotificationState replaces it.
    /// </summary>
    public int pushState = 2;
    public int onlineState;
    /// <summary>
    /// Persisted in PlayerPrefs with a default of "0", so a first run requests messages from time
    /// 0.
    /// </summary>
    private string lastAllMsgsTimePref
    {
        get
        {
            return PlayerPrefsWrapper.GetString("LastAllMsgsTime", "0");
        }
        set
        {
            PlayerPrefsWrapper.SetString("LastAllMsgsTime", value);
        }
    }
    /// <summary>
    /// The setter writes the PlayerPrefs key, while the getter returns the in-memory
    /// lastAllNewsTime field.
    /// </summary>
    private string lastAllNewsTimePref
    {
        get
        {
            return lastAllNewsTime;
        }
        set
        {
            PlayerPrefsWrapper.SetString("LastAllNewsTime", value);
        }
    }
    /// <summary>
    /// Cursor for the next message request; advanced by ReceiveIMessages and copied into the pref
    /// during the save pass in Update.
    /// </summary>
    private string lastAllMsgsTime;
    private string lastAllNewsTime = "0";
    /// <summary>
    /// Shared with the socket thread; every read and write goes through a lock on this list.
    /// </summary>
    private List<ReceivedMesage> receivedMessages = new List<ReceivedMesage>();
    private bool firstNotification = true;
    private bool firstNotificationNews = true;
    /// <summary>
    /// Set on the socket thread by OnOpen and cleared by Update, so the login is built and sent on
    /// the main thread.
    /// </summary>
    private bool socketOpen;
    /// <summary>
    /// saveMessage and saveNews are set by the receive methods and consumed by Update, which defers
    /// saving and notifications to the main loop.
    /// </summary>
    private bool saveMessage;
    private bool saveNews;
    private bool updateNotif;
    /// <summary>
    /// Empty until a connection opens, then reused for later connects; OnError clears it so port
    /// rotation resumes.
    /// </summary>
    private string workingPort = string.Empty;
    /// <summary>
    /// Collects Time.deltaTime for the ten-second liveness check.
    /// </summary>
    private float elapsed;

    private WebSocket ws_iMsg;

    void Update ()
    {
        if (socketOpen)
        {
            // The flag is cleared first so exactly one login is sent per open event.
            socketOpen = false;
            IMLogin login = new IMLogin();
            login.userID = ConfigFile.UserId;
            // Random.Range with int arguments excludes the maximum, so the fallback name is
            // "guest" followed by 0 to 998.
            login.name = PlayerPrefsWrapper.GetString("playerName", "guest" + UnityEngine.Random.Range(0, 999));
            login.token = ConfigFile.UserToken;
            login.bundle = GameConfig.bundleIdentifier;
            login.devices = new string[] { ConfigFile.deviceUniqueIdentifier, SystemInfo.deviceModel, SystemInfo.deviceName, SystemInfo.deviceType.ToString() };		            
			// Protocol version number sent with every login.
			login.version = 3;
            PostToSocket("IMLogin:" + LitJson.JsonMapper.ToJson(login));
        } 

        checkIncomingMessages ();
        if (updateNotif)
        {
            updateNotif = false;
            // Animates only when the last friend status equals 4; this path passes no message
            // list.
            bool anim = (state == 4);
            SetInboxNotification(anim);
 		}

        // The message and news passes are chained with else-if, so when both are pending the news
        // pass waits for the next frame.
        if (saveMessage)
       {
        	//Update the pref only now
        	//to sync to server nicely
			if (!string.IsNullOrEmpty(lastAllMsgsTime))
            {
                lastAllMsgsTimePref = lastAllMsgsTime;
            }
            saveMessage = false;

            int tempUnread = 0;
            // For each friend, messages in the window from lastWriteTime to lastNewMsgTime are
            // handed to SaveNewMessages, and unread counts are summed only for friends with
            // notifications enabled.
            for (int i = 0; i < allIMFriends.Count; i++)
            {
                string from = allIMFriends[i].lastWriteTime;
                string to = allIMFriends[i].lastNewMsgTime;
                string friendId = allIMFriends[i].friendID;

                List<IMMessage> cMsgs = GetUserMessagesInDuration(friendId, from, to);
                if (allIMFriends[i].isNotificationEnabled)
                {
                    tempUnread += allIMFriends[i].UnReadMessageCount;
                }
                if (cMsgs.Count > 0)
                {
                    allIMFriends[i].SaveNewMessages(cMsgs);
                }
            }

			//Notify that we have some new messages for eg to play sound
            bool notify = true;
            // The message that decides the sound is the last one appended to allNewMessages in
            // this batch.
            var lastMesage = instance.allNewMessages.Count > 0 ? instance.allNewMessages[instance.allNewMessages.Count - 1] : null;

            // No sound when that message comes from the user whose chat is open in the inbox UI.
            if (instance.allNewMessages.Count > 0 &&
                //Send notification only when this user is not the current chat user
			    InboxUIHandler.instance != null && !string.IsNullOrEmpty(InboxUIHandler.instance.chatRoom.currentChatUserId) &&
                lastMesage.userID.Equals(InboxUIHandler.instance.chatRoom.currentChatUserId))
                    notify = false;

            // Also silent when no message is pending, when the last sender's id starts with the
            // local user id, or when nothing is unread.
            if (lastMesage == null || lastMesage.userID.StartsWith(ConfigFile.UserId) || tempUnread == 0)
                notify = false;

			//keep a ref and clear this global list
			var tempAllNewMessages = new List<IMMessage>(allNewMessages);
			// After this the batch is reachable only through the copy and whatever SaveNewMessages
			// kept, because GetUserMessages reads allNewMessages.
			allNewMessages.Clear ();

            if (OnNewNotification != null)
            {
                // The first pass after a bulk fetch updates the counts but never animates.
                if (firstNotification)
                {
                    firstNotification = false;
                    notify = false;
                }
                    // Raised even when notify is false so the badge count stays current.
                    OnNewNotification(totalNotificationCount, notify, tempAllNewMessages);
            }

            if (OnReceiveIMFriends != null){
				// Subscribers receive the full merged list here, unlike ReceiveIMFriends, which
				// passes only the incoming batch.
				OnReceiveIMFriends(allIMFriends);
			}

        }
        else if (saveNews)
        {
            if (!string.IsNullOrEmpty(lastAllNewsTime))
            {
                lastAllNewsTimePref = lastAllNewsTime;
            }
            saveNews = false;

            if (OnNewNotification != null && latestNews != null)
            {
                //show anim if there are unread news
                bool notify = true;
                // The news animation plays only after the first batch and only while some item is
                // still unread.
                if (firstNotificationNews || latestNews.Find(x => x.read == false) == null)
                {
                    firstNotificationNews = false;
                    notify = false;
                }

				OnNewNotification(totalNotificationCount, notify, null);
            }
        }

        elapsed += Time.deltaTime;

        // Everything below runs at most once every ten seconds.
        if (elapsed < 10)
            return;

        elapsed = 0;
        // A reconnect needs an existing but dead socket, a working connection and a signed-in
        // user; with no socket at all, a fresh connect is attempted instead.
        if (ws_iMsg != null && 
            !ws_iMsg.IsAlive &&  
            NetworkChecker.CheckInternetConnection() && 
            authenticated)
        {
            if (ws_iMsg.ReadyState == WebSocketState.Open || (ushort)ws_iMsg.ReadyState == 0/*Undefined*/)
            {
                // Close runs on its own thread so the main thread is not held while the socket
                // closes.
                new System.Threading.Thread(ws_iMsg.Close).Start();
            }
            // Stopping by name first leaves at most one reconnect coroutine running.
            StopCoroutine("reconnect");
            StartCoroutine("reconnect");
        }
        else if (ws_iMsg == null)
        {
            ConnectSocket();
        }
    }

    /// <summary>
    /// Clears WelcomeReceived, then checks once per frame until the old socket reports Closed,
    /// because ConnectSocket refuses to replace a socket in any other state.
    /// </summary>
    IEnumerator reconnect()
    {
        //wait till close
        WelcomeReceived = false;
        while (ws_iMsg.ReadyState != WebSocketState.Closed) { yield return null; }

        //clear old events
        Debug.Log("WEBSOCKET IS NOT ALIVE... RECONNECTING...");
        ConnectSocket();
    }

	/// <summary>
	/// Refreshes subscribers with the current count; no message list is passed.
	/// </summary>
	public void SetInboxNotification(bool playAnim = false){
		if (OnNewNotification != null) {
			OnNewNotification (totalNotificationCount, playAnim, null);
		}
	}

    /// <summary>
    /// On sign-in an existing socket is closed and reopened so the new credentials are used at
    /// login; if sign-in left the user unauthenticated, the socket is only closed.
    /// </summary>
    public void OnSignIn()
    {
        Debug.Log("InboxUIHandler -> OnSignIn");
        if (authenticated)
        {
            if (ws_iMsg != null)
            {
                if (ws_iMsg.ReadyState == WebSocketState.Open ||
                    (ushort)ws_iMsg.ReadyState == 0/*Undefined*/)
                {
                    new System.Threading.Thread(ws_iMsg.Close).Start();
                }
                StopCoroutine("reconnect");
                StartCoroutine("reconnect");
            }
            else
            {
                ConnectSocket();
            }
        }
        else
        {
            this.OnLogout();
        }
    }

    /// <summary>
    /// Closes without starting a reconnect; Update's liveness check also requires authentication
    /// before it reconnects.
    /// </summary>
    public void OnLogout()
	{
		Debug.Log ("InboxUIHandler -> OnLogout");
		if (ws_iMsg != null) {
            if (ws_iMsg.ReadyState == WebSocketState.Open ||
                    (ushort)ws_iMsg.ReadyState == 0/*Undefined*/) {
				new System.Threading.Thread(ws_iMsg.Close).Start();
			}
		}
	}

    /// <summary>
    /// True between a welcome frame and the next reconnect; static and internal so other classes
    /// can check it without the instance.
    /// </summary>
    internal static bool WelcomeReceived;
    /// <summary>
    /// Index of the next port to try while no port is known to work; it wraps around the list.
    /// </summary>
    int portId;
    /// <summary>
    /// Stores the showError argument of the last PostToSocket call.
    /// </summary>
    bool showErrorGUI;

    void ConnectSocket()
    {
        // Refuses to replace a socket that is not fully closed, which is why the reconnect
        // coroutine waits for Closed first.
        if (ws_iMsg != null &&
            ws_iMsg.ReadyState != WebSocketState.Closed)
        {
            Debug.LogError("please close socket before connect");
            return;
        }

        string name = PlayerPrefsWrapper.GetString("playerName", string.Empty);
        // Connecting also needs a saved player name that is not "player" in any letter case.
        if (!authenticated ||
            !NetworkChecker.CheckInternetConnection() ||
            string.IsNullOrEmpty(name) ||
            name.ToLower().Equals("player"))
        {
            return;
        }

        string port = string.Empty;
        if (string.IsNullOrEmpty(workingPort))
        {
            // Tries the ports in turn: with portId 0 it uses "80" and moves to 1, and after the
            // third port it wraps back to 0.
            string[] ports = new string[] { "80", "12008", "22008" };
            port = ports[portId];

            portId++;
            if (portId >= ports.Length)
                portId = 0;
        }
        else
        {
            port = workingPort;
        }

        string webSocketUrl = "ws://" + ConfigFile.IM_DOMAIN + ":" + port + "/DubaiDriftIM/im";

        Debug.Log("Socket connecting to url : " + webSocketUrl);
        ws_iMsg = new WebSocket(webSocketUrl);

        // These handlers can run off the main thread, so they only set flags or queue data for
        // Update.
        ws_iMsg.OnOpen += (sender, e) =>
		{ 
            Debug.Log("WS Open");
            socketOpen = true;
            // The first port that opens is kept for later connects.
            if (string.IsNullOrEmpty(workingPort))
                workingPort = port;
        };

        // Frames are queued instead of handled, since parsing and most callbacks touch Unity
        // objects.
        ws_iMsg.OnMessage += (object sender, MessageEventArgs e) =>
        {
            lock (receivedMessages)
            {
                receivedMessages.Add(new ReceivedMesage() { sender = sender, e = e });
            }
        };

        ws_iMsg.OnClose += (object sender, CloseEventArgs e) =>
        {
            Debug.Log("WS Close");
        };

        ws_iMsg.OnError += (sender, e) =>
        {
            // Clearing the port makes the next attempt rotate to another one; OnSocketError
            // subscribers may be called off the main thread here.
            workingPort = string.Empty;
            Debug.LogError("WS Error : " + e.Message);
            if (OnSocketError != null)
                OnSocketError(e.Message);
        };
        // websocket-sharp's ConnectAsync, CloseAsync and SendAsync use delegate BeginInvoke, which .NET does not
        // support: connect and close run on a thread of their own, and a send is written at once.
        new System.Threading.Thread(ws_iMsg.Connect).Start();
    }

    /// <summary>
    /// Returns silently with no socket, an empty payload or no sign-in; with no connection it shows
    /// a retry prompt; with a dead socket it logs and raises OnSocketError with "failed".
    /// </summary>
    public void PostToSocket(string json, bool showError = true)
    {
        if (ws_iMsg == null)
            return;

        if (string.IsNullOrEmpty(json) || !authenticated)
            return;

        if (!NetworkChecker.CheckInternetConnection())
        {
            GuiManager.ShowConnectThenTryAgain(this.gameObject);
            return;
        }

        showErrorGUI = showError;
        if (ws_iMsg.IsAlive)
        {
            ws_iMsg.Send(json);
        }
        else
        {
            // Only the type prefix is logged, not the payload.
            Debug.LogError("Post Socket failed : " + json.Split(new char[] { ':' }, 2)[0]);
            if (OnSocketError != null)
                OnSocketError("failed");
        }
    }
	
	public void SendIMessage(string toId, string _toName, string message, string type = "")
    {        
        // Trims the ends first, then turns inner newlines into spaces: "  hi\nthere " becomes "hi
        // there". Text that is empty after trimming is not sent.
        message = message.Trim();
        message = message.Replace("\n", " ");
        if (string.IsNullOrEmpty(message))
			return;

        IMMessage msg = new IMMessage();
		msg.type = type;
		msg.name = PlayerPrefsWrapper.GetString("playerName", string.Empty);		
		msg.to = toId;
		msg.toName = _toName;
		msg.message = message;

        // Serialized with IMMessage.ToJson instead of calling JsonMapper directly.
        PostToSocket("IMMessage:" + msg.ToJson());
    }

    /// <summary>
    /// A null list throws; an empty list returns before the callback; friends whose id already
    /// exists are skipped, so existing entries are never replaced; subscribers get only the
    /// incoming list.
    /// </summary>
    private void ReceiveIMFriends(List<IMResponeFriend> iMFriends)
    {
        if (iMFriends == null)
            throw new ArgumentNullException();

        if (iMFriends.Count == 0)
            return;

        //add or update the friends
        foreach (IMResponeFriend item in iMFriends)
        {
            IMResponeFriend f = item;
            if (!allIMFriends.Exists(x => x.friendID.Equals(f.friendID)))
            {
                allIMFriends.Add(f);
            }
        }

        if (OnReceiveIMFriends != null)
        {
            OnReceiveIMFriends(iMFriends);
        }
    }

    /// <summary>
    /// A null list throws; messages are appended and passed on even when the batch is empty, but
    /// only a non-empty batch moves the cursor and schedules the save pass.
    /// </summary>
    private void ReceiveIMessages(List<IMMessage> iMsgs)
    {
        if (iMsgs == null)
            throw new ArgumentNullException("iMsgs");

        allNewMessages.AddRange(iMsgs);
        if (OnReceiveIMMessages != null)
        {
            OnReceiveIMMessages(iMsgs);
        }
        if (iMsgs.Count > 0)
        {
            // The new cursor is the first time after sorting the time strings in descending order.
            lastAllMsgsTime = iMsgs.OrderByDescending(x => x.time).ToList()[0].time;
            saveMessage = true;
        }
    }
    /// <summary>
    /// The friend update handlers share one pattern: GetFriendIndexById gives -1 for an unknown id,
    /// ElementAtOrDefault gives null for that index, so only the local update is skipped and the
    /// callback still fires.
    /// </summary>
    private void ReceiveIMFriendOnline(IMFriendOnline friend)
    {
        if (friend == null)
            throw new ArgumentNullException();

        int index = GetFriendIndexById(friend.friendID);
        if (allIMFriends.ElementAtOrDefault(index) != null)
        {
            allIMFriends[index].isOnline = friend.isOnline;
        }

        if (OnReceiveIMFriendOnline != null)
        {
            OnReceiveIMFriendOnline(friend);
        }
    }

    private void ReceiveIMFriendMute(IMFriendMute friend)
    {
        if (friend == null)
            throw new ArgumentNullException();
        int index = GetFriendIndexById(friend.friendID);
        if (allIMFriends.ElementAtOrDefault(index) != null)
        {
            allIMFriends[index].isMute = friend.isMute;
        }
        if (OnReceiveIMFriendMute != null)
        {
            OnReceiveIMFriendMute(friend);
        }
    }
    private void ReceiveIMFriendNotification(IMFriendNotification friend)
    {
        if (friend == null)
            throw new ArgumentNullException();
        int index = GetFriendIndexById(friend.friendID);
        if (allIMFriends.ElementAtOrDefault(index) != null)
        {
            allIMFriends[index].isNotification = friend.isNotification;
        }
        if (OnReceiveIMFriendNotification != null)
        {
            OnReceiveIMFriendNotification(friend);
        }
    }

    private void ReceiveIMFriendRoomStatus(IMFriendRoomStatus friend) {
		if (friend == null)
			throw new ArgumentNullException ();
		int index = GetFriendIndexById (friend.friendID);
		if (allIMFriends.ElementAtOrDefault (index) != null) {
			allIMFriends [index].roomID = friend.roomID;
		}
		if (OnReceiveIMFriendRoomStatus != null) {
			OnReceiveIMFriendRoomStatus (friend);
		}
	}

    /// <summary>
    /// Unlike the other friend handlers, an unknown friend is only logged and no callback fires.
    /// </summary>
    private void ReceiveIMFriendStatus(IMFriendStatus friend)
    {
        if (friend == null)
            throw new ArgumentNullException();

        int index = GetFriendIndexById(friend.friendID);
        if (allIMFriends.ElementAtOrDefault(index) != null)
        {
            allIMFriends[index].status = friend.status;

            List<IMResponeFriend> _frns= new List<IMResponeFriend>() { allIMFriends[index] };
            // The friend already exists, so ReceiveIMFriends adds nothing and only raises
            // OnReceiveIMFriends with this one friend.
            ReceiveIMFriends(_frns);
            
            state = friend.status;

            // A non-zero status from a friend who is not blocked makes Update refresh the
            // notification on the next frame.
            if (friend.status != 0 && !allIMFriends[index].isBlocked)
                updateNotif = true;
        }
        else
        {
            Debug.LogError("STRANGE : Receive status of " + friend.friendID + " while its not in my friends list...!!!!");
        }
    }

    /// <summary>
    /// The only callers pass null for the upper bound.
    /// </summary>
    private void RequestIMessages(string from, string to)
    {
        Debug.Log("Requesting msgs from : " + from);
        IMRequestMessages req = new IMRequestMessages();
        req.from = from;
        req.to = to;

        PostToSocket("IMRequestMessages:" + LitJson.JsonMapper.ToJson(req));
    }

    /// <summary>
    /// An empty id throws; an unknown id does nothing; otherwise the server gets lastNewMsgTime as
    /// the read time, the local readTime is set to match, and the badge refreshes only if messages
    /// were unread.
    /// </summary>
    public void MarkAsRead(string fId)
    {
        if (string.IsNullOrEmpty(fId))
            throw new System.ArgumentNullException();

        int index = GetFriendIndexById(fId);
        if (allIMFriends.ElementAtOrDefault(index) != null)
        {
            IMResponeFriend friend = allIMFriends[index];

            int unreadMsgCount = friend.UnReadMessageCount;

            //mark as read on server
            IMMessage testMsg = instance.GetUserLastMessage(friend.friendID);
            
            IMRequestSetRead req = new IMRequestSetRead();
            req.friendID = friend.friendID;
            req.readTime = friend.lastNewMsgTime;

            PostToSocket("IMRequestSetRead:" + LitJson.JsonMapper.ToJson(req));

            if (testMsg != null)
                Debug.Log("Marking as read : Msg : " + testMsg.message + " time : " + testMsg.time + " lastNewMsgTime : " + friend.lastNewMsgTime);

            friend.readTime = friend.lastNewMsgTime;

            if (unreadMsgCount > 0)
            {
                SetInboxNotification();
            }
        }
    }
    /*
    friend request action.
        3 handshake rejected
        1 invitation sent,
        2 handshake accepted 
		7 block
    */

    public void AddFriend(string friendId)
    {
        // Sends status 1 from the code list above.
        IMRequestFriendStatus req = new IMRequestFriendStatus();
        req.friendID = friendId;
        req.status = 1;
        PostToSocket("IMRequestFriendStatus:" + LitJson.JsonMapper.ToJson(req));
    }

	/// <summary>
	/// Sends a status request without setting status, then clears the friend's local data when that
	/// friend is known.
	/// </summary>
	public void DeleteFriend(string friendId){
		IMRequestFriendStatus req = new IMRequestFriendStatus();
		req.friendID = friendId;
		PostToSocket("IMRequestFriendStatus:" + LitJson.JsonMapper.ToJson(req));
		// Each GetFriendById call is a separate linear search of allIMFriends.
		if (GetFriendById(friendId) != null)
			GetFriendById(friendId).RemoveLocalData();
	}

    /// <summary>
    /// Passes the delete time through to the server as given, and also clears local data for a
    /// known friend.
    /// </summary>
    public void DeleteFriendChat(string friendId, string time)
    {
        
        IMFriendMessagesDelete req = new IMFriendMessagesDelete();
        req.friendID = friendId;
        req.deleteTime = time;
        PostToSocket("IMFriendMessagesDelete:" + LitJson.JsonMapper.ToJson(req));
        if (GetFriendById(friendId) != null)
            GetFriendById(friendId).RemoveLocalData();

    }

	public void AcceptFriendRequest(string friendId){
        IMRequestFriendStatus req = new IMRequestFriendStatus();
        req.friendID = friendId;
        // Status 2 from the code list above.
        req.status = 2;
        PostToSocket("IMRequestFriendStatus:" + LitJson.JsonMapper.ToJson(req));
	}

	public void DeleteFriendRequest(string friendId){
        IMRequestFriendStatus req = new IMRequestFriendStatus();
        req.friendID = friendId;
        // Status 3 from the code list above.
        req.status = 3;
        PostToSocket("IMRequestFriendStatus:" + LitJson.JsonMapper.ToJson(req));
	}

    public void MuteFriend(string friendId, bool mute)
    {
        IMFriendMute req = new IMFriendMute();
        req.friendID = friendId;
        req.isMute = mute;
        PostToSocket("IMFriendMute:" + LitJson.JsonMapper.ToJson(req));
    }

    public void SetNotificationForFriend(string friendId, bool notification)
    {
        IMFriendNotification req = new IMFriendNotification();
        req.friendID = friendId;
        req.isNotification = notification;
        PostToSocket("IMFriendNotification:" + LitJson.JsonMapper.ToJson(req));
    }

	public void BlockFriend(string friendId){
		IMRequestFriendStatus req = new IMRequestFriendStatus();
		req.friendID = friendId;
		// Status 7 from the code list above.
		req.status = 7;
		PostToSocket("IMRequestFriendStatus:" + LitJson.JsonMapper.ToJson(req));
	}

	/// <summary>
	/// Builds the same request as DeleteFriend, with status left unset, but does not touch local
	/// data.
	/// </summary>
	public void UnBlockFriend(string friendId){
		IMRequestFriendStatus req = new IMRequestFriendStatus();
		req.friendID = friendId;
		PostToSocket("IMRequestFriendStatus:" + LitJson.JsonMapper.ToJson(req));
	}
	
	public void SearchUser(string text)
	{
		StopCoroutine ("_SearchUser");
		StartCoroutine (_SearchUser (text));
	}

	/// <summary>
	/// Runs an HTTP search by name. On success it removes entries whose id starts with the local
	/// user id (only when that id is non-empty) and keeps the first entry per id, so ids [a, b, a]
	/// give [a, b]. On a request error the callback receives null.
	/// </summary>
	IEnumerator _SearchUser(string text)
	{		
		WWWForm form = new WWWForm();
		form.AddField ("name", text);

		string url = "http://" + ConfigFile.SEARCH_DOMAIN +  "/DubaiDriftSearch/search.jsp";
		WWW rep = RequestManager.Get (url, form);
		yield return rep;
		
		List<IMUserSearch> Uniqueusers = null;

		if (rep.error == null)
		{
			Debug.Log("SearchUser : " + rep.text);
		
			IMReplyUserSearch ur = LitJson.JsonMapper.ToObject<IMReplyUserSearch>(rep.text);

			//remove my self
			ur.users.RemoveAll(x=>ConfigFile.UserId.Length > 0 && x.id.StartsWith(ConfigFile.UserId));

			//Get the Unique list of all user ids
			var gr = ur.users.Select (x => x.id).Distinct().ToList();
			
			//Assign the group as List of User ids
			Uniqueusers = new List<IMUserSearch>();						
			foreach (string id in gr.ToList()) {
				//Create an instance for each user id
				IMUserSearch uniqueUser = ur.users.Find(x => x.id.Equals(id));
				if (uniqueUser != null)
					Uniqueusers.Add(uniqueUser);				
			}

			Debug.Log ("Unique SearchUser count : " + Uniqueusers.Count);			
		}

		if (OnUserSearchReply != null)
			OnUserSearchReply (Uniqueusers);
    }

	/// <summary>
	/// Reads PhotonNetwork.room.name, so it needs a current room.
	/// </summary>
	public void OnJoinedRoom(){
		IMFriendRoomStatus friendRoomStatus = new IMFriendRoomStatus();
		friendRoomStatus.friendID = ConfigFile.UserId;
		friendRoomStatus.roomID = PhotonNetwork.room.name;
		PostToSocket("IMFriendRoomStatus:" + LitJson.JsonMapper.ToJson(friendRoomStatus));
	}

	public void OnLeftRoom(){
		IMFriendRoomStatus friendRoomStatus = new IMFriendRoomStatus();
		friendRoomStatus.friendID = ConfigFile.UserId;
		// An empty room id announces that the user left.
		friendRoomStatus.roomID = string.Empty;
		PostToSocket("IMFriendRoomStatus:" + LitJson.JsonMapper.ToJson(friendRoomStatus));
	}

    /// <summary>
    /// Combines the friend's saved messages from LoadOldMessages with unsaved new messages where
    /// the user is sender or recipient; FindAll never returns null, so the result is always a list.
    /// </summary>
    public List<IMMessage> GetUserMessages(string user)
    {
        List<IMMessage> retVal = new List<IMMessage>();
        IMResponeFriend friend = allIMFriends.Find(x => x.friendID.Equals(user));
        if (friend != null)
        {
            retVal.AddRange(friend.LoadOldMessages());
        }

        List<IMMessage> m = allNewMessages.FindAll(x => x.to.Equals(user) || x.userID.Equals(user));
        if (m != null)
        {
            retVal.AddRange(m);
        }
        return retVal;
    }

   	public List<IMMessage> GetUserMessagesInDuration(string userId, string from, string to)
   	{
   		List<IMMessage> msgs = GetUserMessages (userId);
   		// Convert.ToInt64 gives 0 for a null string and throws on non-numeric text.
   		long _from = Convert.ToInt64(from);
   		long _to = Convert.ToInt64(to);
   		// The lower bound is exclusive and the upper inclusive: from "100" to "200" keeps times
   		// 101 to 200.
   		List<IMMessage> msgsInDur = msgs.FindAll(x => x.timeInLong() > _from && x.timeInLong() <= _to);
   		return msgsInDur;
   	}
   	
   	/// <summary>
   	/// Sorts a fresh list from GetUserMessages newest first and returns the head, or null when the
   	/// user has no messages.
   	/// </summary>
   	public IMMessage GetUserLastMessage(string user)
    {
        List<IMMessage> msgs = GetUserMessages(user);
        if (msgs.Count > 0)
        {
            msgs.Sort(delegate(IMMessage x, IMMessage y)
            {
                long a = x.timeInLong();
                long b = y.timeInLong();
                return -1 * a.CompareTo(b);
            });

            return msgs[0];
        }

        return null;
    }
	
	#region Friends

	/// <summary>
	/// Returns -1 when no friend has the id.
	/// </summary>
	public int GetFriendIndexById (string id)
	{
		return allIMFriends.FindIndex (x => x.friendID.Equals (id));
	}
	public IMResponeFriend GetFriendById (string id)
	{
		return allIMFriends.Find (x => x.friendID.Equals (id));
	}

    /// <summary>
    /// Received friend requests are ordered newest readTime first.
    /// </summary>
    public List<IMResponeFriend> GetAllFriendRequests()
    {
        //notifications related
        List<IMResponeFriend> retVal = allIMFriends.FindAll(x => x.isFriendRequestReceived());
		retVal.Sort (delegate(IMResponeFriend x, IMResponeFriend y)
        {
            long a = x.readTimeInLong();
            long b = y.readTimeInLong();
            return -1 * a.CompareTo(b);
        });
        return retVal;
    }



    /// <summary>
    /// Sorts the given list in place, online friends first, and returns the same list; List.Sort is
    /// not stable, so order among equals can change.
    /// </summary>
    public static List<IMResponeFriend> SortFriends(List<IMResponeFriend> frnds)
    {
		frnds.Sort (delegate(IMResponeFriend x, IMResponeFriend y) {
						return -1 * x.isOnline.CompareTo (y.isOnline);
				});
        return frnds;
    }

    #endregion Friends
    #region Push Notification Update

	/// <summary>
	/// The local value changes before sending, so it changes even if PostToSocket drops the
	/// request.
	/// </summary>
	public void SetPushNotificationState(int state)
	{
		pushState = state;		
		IMRequestPushNotificationSetting req = new IMRequestPushNotificationSetting();
		req.state = state;
		PostToSocket("IMRequestPushNotificationSetting:" + LitJson.JsonMapper.ToJson(req));
	}

    /// <summary>
    /// Same ordering as the push setting: local state first, then the request.
    /// </summary>
    public void SetOnlineStatus(int state)
    {
        onlineState = state;
        IMRequestOnlineStatusSetting req = new IMRequestOnlineStatusSetting();
        req.state = state;
        PostToSocket("IMRequestOnlineStatusSetting:" + LitJson.JsonMapper.ToJson(req));
    }
	
	#endregion


    #region News

    /// <summary>
    /// Alias for latestNews, used by totalUnreadNewsCount.
    /// </summary>
    public List<IMNews> allNews
    {
        get {
            return latestNews;
        }
    }
    public List<IMNews> latestNews = new List<IMNews>();    
    /// <summary>
    /// A null list throws. Subscribers get the whole accumulated list, not only this batch. The
    /// batch is then sorted in place newest first, and its first createTime becomes the cursor for
    /// the next request.
    /// </summary>
    private void ReceiveIMNews(List<IMNews> iNews)
    {
        if (iNews == null)
            throw new ArgumentNullException("iNews");

        latestNews.AddRange(iNews);
        if (OnReceiveIMNews != null)
        {
            OnReceiveIMNews(latestNews);
        }

        if (iNews.Count > 0)
        {
            iNews.Sort(delegate (IMNews x, IMNews y)
            {
                long a = x.creationTimeInLong();
                long b = y.creationTimeInLong();
                return -1 * a.CompareTo(b);
            });            

            lastAllNewsTime = iNews[0].createTime;

            saveNews = true;
        }
    }

    /// <summary>
    /// Records when the reply arrived and clears the waiting flag before checking the detection
    /// result, then replaces ServerTime with the parsed value.
    /// </summary>
    private void ReceiveServerTime(SpeedHackChecker.IMGetServerTimeReply serverTime)
    {
        SpeedHackChecker.lastPostedMesg1Time = Time.realtimeSinceStartup;
        if (SpeedHackChecker.Instance != null)
        {
            SpeedHackChecker.Instance.waitServerReply = false;
        }

		if (serverTime.speedHacker)
		{
            GuiManager.ShowSpeedHackDetected();
			Debug.Log("=========== Speed hack detected at " + Time.realtimeSinceStartup);
		}

        ServerTime = long.Parse(serverTime.serverTime);
    }

    /// <summary>
    /// Same steps as the first overload, using the second timestamp and waiting flag.
    /// </summary>
    private void ReceiveServerTime(SpeedHackChecker.IMGetServerTimeReply2 serverTime)
    {
        SpeedHackChecker.lastPostedMesg2Time = Time.realtimeSinceStartup;
        if (SpeedHackChecker.Instance != null)
        {
            SpeedHackChecker.Instance.waitServerReply2 = false;
        }

        if (serverTime.speedHacker)
        {
            GuiManager.ShowSpeedHackDetected();
            Debug.Log("=========== Speed hack detected at " + Time.realtimeSinceStartup);
        }

        ServerTime = long.Parse(serverTime.serverTime);
    }


    /// <summary>
    /// Uses the cursor set by ReceiveIMNews, or "0" after a welcome or OnDisable.
    /// </summary>
    private void RequestINews(string from, string to)
    {
        Debug.Log("Requesting news from : " + from);
        IMRequestNews req = new IMRequestNews();
        req.from = from;
        req.to = to;

        PostToSocket("IMRequestNews:" + LitJson.JsonMapper.ToJson(req));
    }

    /// <summary>
    /// The item is marked read before the refresh so the badge count already leaves it out.
    /// </summary>
    public void MarkNewsAsRead(IMNews news)
    {
        news.read = true;
        SetInboxNotification();

        IMUserNewsRead req = new IMUserNewsRead();
        req.newsID = news.id;
        PostToSocket("IMUserNewsRead:" + LitJson.JsonMapper.ToJson(req));
    }

    /// <summary>
    /// Sums friend requests, unread messages from friends with notifications enabled, and unread
    /// news: 2 + 3 + 1 gives 6. Each part is recomputed by scanning on every read.
    /// </summary>
    public int totalNotificationCount
    {
        get
        {
            return totalRequestsCount + totalUnreadMsgsCount + totalUnreadNewsCount;
        }
    }

    public int totalRequestsCount
    {
        get
        {
            // Builds and sorts the full request list just to count it.
            return GetAllFriendRequests().Count;
        }
    }

    public int totalUnreadMsgsCount
    {
        get
        {
            int count = 0;
            foreach (IMResponeFriend friend in allIMFriends)
            {
                if(friend.isNotificationEnabled)
                    count += friend.UnReadMessageCount;
            }
            return count;
        }
    }

    public int totalUnreadNewsCount
    {
        get
        {
            return allNews.FindAll(x => x.read == false).Count;
        }
    }

    //all news logic

    private string newsFileName
    {
        // Joined to the save path by plain concatenation, so that path has to end with a
        // separator.
        get
        {
            return "news.txt";
        }
    }

    private string newsFilePath
    {
        get
        {
            return ConfigFile.PrivateMessagesSavePath + newsFileName;
        }
    }

    /// <summary>
    /// Reports false when no socket has been created yet.
    /// </summary>
    public bool IsAlive
    {
        get {
            if (ws_iMsg == null)
                return false;
            return ws_iMsg.IsAlive;
        }
    }

    #endregion News

	#endregion
}
