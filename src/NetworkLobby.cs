using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

using LitJson;
using ExitGames.Client.Photon;

using UnityEngine;

using Hashtable = ExitGames.Client.Photon.Hashtable;

public class NetworkLobby : Photon.MonoBehaviour
{
    #region HelperClasses

    [Serializable]
    public class Room
    {
        public DateTime LastUpdate;
        public string Name;
        public bool SessionIsBlocked;
        public bool GameIsPlaying;
        public int PlayersCount;
        public int MaxPlayers;

        public double Version;

        public string RoomType;

        public string Password;
        public bool CycleMaps;
    }

    #endregion

    private const int BROADCASTPORT = 15151;

    [SerializeField]
    private int sendRate = 30;
    public static NetworkLobby Instance
    {
        get
        {
            if (instance == null) instance = (NetworkLobby)GameObject.FindObjectOfType(typeof(NetworkLobby));
            return instance;
        }
    }

    public int SendRate
    {
        set
        {
            sendRate = value;
            PhotonNetwork.sendRate = value;
        }
        get { return sendRate; }
    }

    public static string guiState
    {
        get => _guiState;
        set
        {
            _guiState = value;
            UnityEngine.Debug.Log("====================== _guiState " + _guiState);
        }
    }
    public static bool UseWebRooms = false;

    public static WebRoomInfo WebRoom;
    private static NetworkLobby instance = null;
    private bool dontDestroy = false;
    private static string _guiState = string.Empty;
    private static double _version = -1;
    public static double version
    {
        get => _version;
        set
        {
            NetworkLobby._version = value;
        }
    }

    public static string photonVersion
    {
        get { return ConfigFile.underDebugging ? "2.0" : "1.0"; }
    }

    public static string DevicePlatform
    {
        get { return "ANDROID"; }
    }

    public static string region
    {
        get
        {
            if (userRegion != "none")
            {
                return userRegion;
            }
            return bestRegion;
        }
    }

    public static float Range1 = 100f;
    public static float Range2 = 1000f;
    public static float Range3 = 10000f;

    public static int FindMatchRangRetryCount = 4;

    public List<string> IgnoreRooms;

    public string state;
    public string comment = "this is sollanor game open";
    public static string commentSeperator = "_c_";

    public bool serverStarted = false;

    public bool isLoading;
    public int clientTimer = -1;
    public float timeAtServerStart = -1;

    #region Window

    private int width = 500;
    private int height = 180;

    #endregion
    private string inputField = string.Empty;

    private short lastLevelPrefix = 0;
    private string track_name_to_load = string.Empty;
    private Vector2 scrollPosition;
    private UnityEngine.Rect window;
    private bool oldShowChat;
    private bool showChat;
    private float lastUnfocusTime;
    public List<ChatEntry> globalChatEntries;

    public static List<Region> regions = new List<Region>();
    public static List<Region> regions_without_none = new List<Region>();

    public static string bestRegion = "eu";
    public static string userRegion = "none";
    public static bool EnableSwitchMasterServer = true;

    public int port = 2222;

#if !FINAL_RELEASE
    private GuiManager gui;
#endif
    public static bool isPro = false;

    Socket s;

    private bool tokenRequested;

    public bool DisableLanRooms = false;

    private UnityEngine.GUIStyle labelStyle;
    private UnityEngine.Rect tempRect;
    private Vector2 size;
    private Texture2D background;

    public string LocalIPAddress()
    {
        IPHostEntry host;
        string localIP = string.Empty;
        string insHostName = ConfigFile.MASTER_SERVER_HOST;
        Debug.Log("Host name: " + insHostName);
        host = Dns.GetHostEntry(insHostName);
        foreach (IPAddress ip in host.AddressList)
        {
            if (ip.AddressFamily == AddressFamily.InterNetwork)
            {
                localIP = ip.ToString();
                break;
            }
        }
        return localIP;
    }

    [NonSerialized]
    public Room MyRoom = null;

    bool ServerInitialized = false;
    string proxyServerIP;
    int proxyServerPort;

    private void EnableMultiCast(bool enable)
    {
    }

    IEnumerator BroadcastRoomName()
    {
        // Get local IP address
        string localIp = LocalIPAddress();
        Debug.Log("localIp: " + localIp);

        Match m = Regex.Match(localIp, @"^(?<a>\d+).(?<b>\d+).(?<c>\d+).(?<d>\d+)$");
        if (m.Success)
        {
            string a = m.Groups["a"].Value;
            string b = m.Groups["b"].Value;
            string c = m.Groups["c"].Value;
            string d = m.Groups["d"].Value;

            // Generate broadcast address
            string brAddr = a + "." + b + "." + c + "." + "255";

            // Create socket for receiving rooms
            IPEndPoint ipep = new IPEndPoint(IPAddress.Any, BROADCASTPORT);
            s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            s.EnableBroadcast = true;
            try
            {
                s.Bind(ipep);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                s.Close();
                s = null;
                yield break;
            }

            // Confgiure where should we send our room information
            IPEndPoint brep = new IPEndPoint(IPAddress.Parse(brAddr), BROADCASTPORT);
            EndPoint brep2 = brep;

            List<Socket> listnr = new List<Socket>();
            byte[] rvdata = new byte[4048];
            while (true)
            {
                // Wait for callbacks
                listnr.Add(s);
                Socket.Select(listnr, null, null, 0);

                // Check if any data has been received
                if (listnr.Contains(s))
                {
                    // Recieve room information and deserialize it
                    int len = s.Receive(rvdata);
                    try
                    {
                        string roomJson = Encoding.UTF8.GetString(rvdata, 0, len);
                        Room room = JsonMapper.ToObject<Room>(roomJson);
                        room.LastUpdate = DateTime.UtcNow;

                        // Add or update this room
                        if (MyRoom == null || MyRoom.Name != room.Name)
                        {
                            bool found = false;
                            for (int i = 0; i < LanRooms.Count; ++i)
                            {
                                if (LanRooms[i].Name == room.Name)
                                {
                                    LanRooms[i] = room;
                                    found = true;
                                    break;
                                }
                            }
                            if (!found)
                            {
                                Debug.Log("Room has been added: " + room.Name);
                                LanRooms.Add(room);
                            }
                        }
                    }
                    catch { }
                }
                else
                {
                    yield return new WaitForSeconds(1.0f);
                    if (MyRoom != null)
                    {
                        UpdateMyRoom();
                        byte[] data = Encoding.UTF8.GetBytes(JsonMapper.ToJson(MyRoom));
                        s.SendTo(data, brep2);
                    }
                }
                listnr.Clear();
            }
        }
    }
    public List<Room> LanRooms = new List<Room>();

    void Update()
    {
        for (int i = 0; i < LanRooms.Count; ++i)
        {
            if ((DateTime.UtcNow - LanRooms[i].LastUpdate).TotalSeconds > 5)
            {
                Debug.Log("Room deleted by timeout: " + LanRooms[i].Name);
                LanRooms.RemoveAt(i);
                break;
            }
        }
    }

    UnityEngine.GUIContent labelContent = new UnityEngine.GUIContent();

    public IEnumerator Create_Room(string track_name)
    {
        if (PhotonNetwork.inRoom)
            PhotonNetwork.LeaveRoom();

        while (FindingBestRegion)
        {
            yield return null;
        }

        Connect();

        while (!PhotonNetwork.connected)
        {
            yield return new WaitForSeconds(0.2f); ;
        }

        while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
        {
            yield return new WaitForSeconds(0.2f);
        }

#if !FINAL_RELEASE
        GuiManager.DestroyLastProgress();
#endif

        track_name_to_load = track_name;
        if (!tokenRequested)
        {
            tokenRequested = true;
            InAppRecieptManager.GiveMeToken(gameObject, "TakeTheToken", track_name);
        }
    }

    public void TakeTheToken(TokenReply tokenReply)
    {
        tokenRequested = false;
        if (version == -1)
        {
            GuiManager.ShowDriftClubIsNotAvailableInOffline();
            return;
        }

        if (track_name_to_load == string.Empty)
        {
            Debug.LogError("Track name is not assigned");
            return;
        }

        if (string.IsNullOrEmpty(tokenReply.Error))
        {
            Debug.Log("TakeTheToken");
            Hashtable props = new Hashtable();

            props["SessionToken"] = tokenReply.Token;
            props["SessionVip"] = tokenReply.Vip;
            props["SessionSandKing"] = tokenReply.SandKing;
            props["SessionBeast"] = tokenReply.Beast;
            props["SessionClubCar"] = tokenReply.ClubCar;
            props["CarID"] = CarInformations.GetSelectedCarID();
            props["platform"] = DevicePlatform;
            PhotonNetwork.player.SetCustomProperties(props);

            // Room set - start
            string roomType = GameManager.roomType;
            if (track_name_to_load == "SoccerDrift")
            {
                roomType = "Soccer";
            }

            string playerName = PlayerPrefsWrapper.GetString("playerName");
            PhotonNetwork.playerName = playerName;

            Hashtable roomProps = new Hashtable();
            roomProps["gameTrack"] = track_name_to_load;
            roomProps["Difficulty"] = GameManager.gameDifficulty;
            roomProps["Mode"] = GameManager.gameMode;
            roomProps["RoomType"] = roomType;
            roomProps["Full"] = false;

            roomProps["PlayersCount"] = 1;
            roomProps["Ping"] = PhotonNetwork.GetPing().ToString();
            roomProps["playerName"] = playerName;
            roomProps["gameIsPlaying"] = false;
            roomProps["sessionIsBlocked"] = false;
            roomProps["sessionTime"] = (double)(ServerTime / 1000);
            roomProps["Country"] = EncryptedPlayerPrefs.GetString("Country", ConfigFile.defaultFlag);
            roomProps["photonVersion"] = photonVersion;
            roomProps["version"] = version;
            roomProps["platform"] = DevicePlatform;
            roomProps["bundle"] = GameConfig.bundleIdentifier;
            roomProps["MaxPlayers"] = 4;
            if (roomType == "Free" || roomType == "Soccer")
            {
                roomProps["MaxPlayers"] = 6;
            }

            int maxPlayers = 6;
            float rank = GameData.Current.rank;

            roomProps["rank1"] = (int)(rank / Range1);
            roomProps["rank2"] = (int)(rank / Range2);
            roomProps["rank3"] = (int)(rank / Range3);


            roomProps["hasClub"] = DriftClubManager.instance != null && DriftClubManager.instance.joinedClub != null;
            roomProps["proMode"] = isPro;


            roomProps["room_password"] = PlayerPrefsWrapper.GetString("room_password", string.Empty);
            roomProps["cycle_map"] = PlayerPrefsWrapper.GetString("room_cycle_maps", "false");

            string playerMachineName = Guid.NewGuid().ToString().Remove(16);

            PhotonNetwork.player.customProperties["ID"] = ConfigFile.UserId;
            PhotonNetwork.player.customProperties["rank"] = rank;

            PhotonNetwork.player.customProperties["bundle"] = GameConfig.bundleIdentifier;
            if (DriftClubManager.instance != null && DriftClubManager.instance.joinedClub != null)
            {
                PhotonNetwork.player.customProperties["clubID"] = DriftClubManager.instance.joinedClub.club_info.name;
            }

            WebRoom = null;

            RoomOptions options = new RoomOptions()
            {
                IsVisible = true,
                IsOpen = true,
                maxPlayers = (byte)maxPlayers,
                CustomRoomProperties = roomProps,
                CustomRoomPropertiesForLobby = new string[]
                {
                    "playerName",
                    "gameTrack",
                    "Ping",
                    "gameIsPlaying",
                    "sessionTime",
                    "sessionIsBlocked",
                    "version",
                    "photonVersion",
                    "Country",
                    "platform",
                    "bundle",
                    "rank1",
                    "rank2",
                    "rank3",
                    "hasClub",
                    "proMode",
                    "RoomType",
                    "Full",
                    "PlayersCount",
                    "MaxPlayers",
                    "room_password",
                    "cycle_map"
                }
            };

            PhotonNetwork.CreateRoom(playerMachineName, options, null);

            PlayerPrefsWrapper.SetString("room_password", string.Empty);
            PlayerPrefsWrapper.SetString("room_cycle_maps", "false");
            // Room set - end
        }
        else
        {
            if (tokenReply.Error == "offline")
            {
                GuiManager.ShowDriftOnlineIsNotAvailableForOffline(tokenReply.Error);
            }
            else
            {
                GuiManager.ShowDriftOnlineIsNotAvailableForBadToken(tokenReply.Error);
            }
        }
    }

    public void OnJoinedRoom()
    {
        MyRoom = new Room
        {
            Name = PhotonNetwork.room.name,
            SessionIsBlocked = (bool)PhotonNetwork.room.customProperties["sessionIsBlocked"],
            GameIsPlaying = (bool)PhotonNetwork.room.customProperties["gameIsPlaying"],
            PlayersCount = PhotonNetwork.room.playerCount,
            MaxPlayers = PhotonNetwork.room.maxPlayers,
            Version = version,
            RoomType = (string)PhotonNetwork.room.customProperties["RoomType"],
            Password = (string)PhotonNetwork.room.customProperties["room_password"],
            CycleMaps = (string)PhotonNetwork.room.customProperties["cycle_map"] == "true"
        };

        if (PhotonNetwork.room.customProperties.ContainsKey("PlayersCount") && PhotonNetwork.room.customProperties.ContainsKey("MaxPlayers"))
        {
            MyRoom.PlayersCount = (int)PhotonNetwork.room.customProperties["PlayersCount"];
            MyRoom.MaxPlayers = (int)PhotonNetwork.room.customProperties["MaxPlayers"];
        }

        if (PhotonNetwork.isMasterClient)
        {
            Hashtable roomProperties = new Hashtable();

            calculateRoomProperties(ref roomProperties);

            PhotonNetwork.room.SetCustomProperties(roomProperties, null, UseWebRooms);


            if (PhotonNetwork.room.customProperties.ContainsKey("RoomType") && (string)PhotonNetwork.room.customProperties["RoomType"] == "Soccer")
            {
                SetFootballTeam(PhotonNetwork.player);
            }
        }
    }

    private void UpdateMyRoom()
    {

        if (MyRoom != null && PhotonNetwork.inRoom)
        {
            MyRoom.SessionIsBlocked = (bool)PhotonNetwork.room.customProperties["sessionIsBlocked"];

            MyRoom.GameIsPlaying = (bool)PhotonNetwork.room.customProperties["gameIsPlaying"];

            MyRoom.PlayersCount = PhotonNetwork.room.playerCount;
            MyRoom.MaxPlayers = PhotonNetwork.room.maxPlayers;
            MyRoom.RoomType = (string)PhotonNetwork.room.customProperties["RoomType"];

            MyRoom.Password = (string)PhotonNetwork.room.customProperties["room_password"];
            MyRoom.CycleMaps = (string)PhotonNetwork.room.customProperties["cycle_map"] == "true";

            if (PhotonNetwork.room.customProperties.ContainsKey("PlayersCount") && PhotonNetwork.room.customProperties.ContainsKey("MaxPlayers"))
            {
                MyRoom.PlayersCount = (int)PhotonNetwork.room.customProperties["PlayersCount"];
                MyRoom.MaxPlayers = (int) PhotonNetwork.room.customProperties["MaxPlayers"];
            }

        }
    }

    public static void calculateRoomProperties(ref Hashtable pp)
    {
        float minPlayerRank = float.MaxValue;
        bool hasClub = false;
        for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
        {
            if (PhotonNetwork.playerList[i].customProperties.ContainsKey("rank"))
            {
                float rank = (float)PhotonNetwork.playerList[i].customProperties["rank"];
                if (rank < minPlayerRank)
                {
                    minPlayerRank = rank;
                }
            }

            if (!hasClub)
            {
                if (PhotonNetwork.playerList[i].customProperties.ContainsKey("clubID") && !string.IsNullOrEmpty((string)PhotonNetwork.playerList[i].customProperties["clubID"]))
                {
                    hasClub = true;
                }
            }
        }

        int rank1 = (int)(minPlayerRank / Range1);
        int rank2 = (int)(minPlayerRank / Range2);
        int rank3 = (int)(minPlayerRank / Range3);

        pp["rank1"] = rank1;
        pp["rank2"] = rank2;
        pp["rank3"] = rank3;

        pp["hasClub"] = hasClub;

        int count = 0;
        for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
        {
            PhotonPlayer player = PhotonNetwork.playerList[i];

            if (player.customProperties.ContainsKey("watcher"))
            {
                if ((bool)player.customProperties["watcher"])
                {
                    continue;
                }
            }
            ++count;
        }

        int maxP = PhotonNetwork.room.maxPlayers;
        if (PhotonNetwork.room.customProperties.ContainsKey("MaxPlayers"))
        {
            maxP = (int)PhotonNetwork.room.customProperties["MaxPlayers"];
        }
        pp["Full"] = (count >= maxP);

        pp["PlayersCount"] = count;
    }

    private void OnConnectedToPhoton()
    {
        if (!DisableLanRooms)
        {
            StartBroadcastRoomName();
        }
    }

    private void StartBroadcastRoomName()
    {
        if (!DisableLanRooms)
        {
            StopBroadcastRoomName();
            StartCoroutine("BroadcastRoomName");
        }
    }

    private void StopBroadcastRoomName()
    {
        StopCoroutine("BroadcastRoomName");
        if (s != null) s.Close();
        s = null;
        MyRoom = null;
    }

    void OnDisconnectedFromPhoton2()
    {
        StopCoroutine("BroadcastRoomName");
        if (s != null) s.Close();
        s = null;
        MyRoom = null;
    }

    //In this case we will be loading some scenes from the game for connect to master server.
    //After we load the last scene we need destroy this object and all old from last scene object
    void Awake()
    {
        PhotonNetwork.sendRate = SendRate;
    }

    void Start()
    {
        NetworkLobby[] gml = (NetworkLobby[])FindObjectsOfType(typeof(NetworkLobby));
        if (gml.Length == 1)
        {
            gml[0].dontDestroy = true;
        }

        for (int i = 0; i < gml.Length; ++i)
            if (!gml[i].dontDestroy)
                Destroy(gml[i].gameObject);

        if (!dontDestroy) return;

        instance = this;

        DontDestroyOnLoad(this);

        EnableMultiCast(true);

        //master client id always '1'
        //server network id also always '1'
        //this approach allows to crean start server work
        photonView.viewID = 1;
        photonView.group = 0;
        Application.runInBackground = true;

        NextState("InitState");

        Invoke("doReadPref", 1f);


#if !FINAL_RELEASE
        gui = (GuiManager)FindObjectOfType(typeof(GuiManager));
#endif

        StartBroadcastRoomName();
        StartCoroutine(getMyCountry());

        StartCoroutine(getServerTime());

        StartCoroutine("FindBestRegion");
    }

    void doReadPref()
    {
        StartCoroutine("readPref");
    }

    private IEnumerator readPref()
    {
        string prefFile = "network_pref.txt";
        string url = prefFile;
        if (prefFile.IndexOf("://") == -1)
        {
            string streamingAssetsPath = Application.streamingAssetsPath;
            if (streamingAssetsPath == string.Empty)
                streamingAssetsPath = Application.dataPath + "/StreamingAssets/";
            url = System.IO.Path.Combine(streamingAssetsPath, prefFile);
        }

        if (Application.platform != RuntimePlatform.OSXWebPlayer && Application.platform != RuntimePlatform.WindowsWebPlayer && !url.Contains("://")) //init 
            url = "file://" + url;

        float startTime = Time.realtimeSinceStartup;

        if (!Manager.Instance.Release) Debug.Log("lobby Start ");

        yield break;
    }


    private IEnumerator InitState()
    {
        serverStarted = false;
        isLoading = false;
        timeAtServerStart = -1;
        this.showChat = false;
        if (!Manager.Instance.Release) Debug.Log("InitState");
        yield return new WaitForSeconds(0.5f);
        PhotonNetwork.Disconnect();

        while (true)
        {
            yield return new WaitForSeconds(5f);
        }
    }

    private IEnumerator EndState()
    {
        yield return new WaitForSeconds(0.1f);
        serverStarted = false;
        if (!Manager.Instance.Release) Debug.Log("EndState");
        PhotonNetwork.Disconnect();
    }

    void InitState_OnExit()
    {
        if (!Manager.Instance.Release) Debug.Log("InitState_onExit");
    }

    [PunRPC]
    void changeSendRate(int sendRate)
    {
        SendRate = sendRate;
        Network.sendRate = sendRate;
        if (!Manager.Instance.Release) Debug.Log("send rate changed to : " + sendRate);
    }

    [PunRPC]
    void changeSendingVel()
    {
        var networkRigidBodies = FindObjectsOfType(typeof(NetworkRigidbody)) as NetworkRigidbody[];
        foreach (NetworkRigidbody rb in networkRigidBodies)
        {
        }
    }

    void OnSendRateChanged(string sendrate)
    {
        var str = sendrate.Substring(10);

        //network related with ping
        if (PhotonNetwork.isMasterClient)
            photonView.RPC("changeSendRate", PhotonTargets.AllBuffered, (int)float.Parse(str));
    }


    IEnumerator DoHostState()
    {
        yield return null;
    }

    IEnumerator JointHostState()
    {
        yield return null;
        if (PhotonShowAllRoomsButton.Instance) PhotonShowAllRoomsButton.Instance.SendMessage("OnPress", true);
    }


    private void SetCurrentHost(GameObject obj)
    {
    }

    private void parsePorxyAddress(HostData host, ref string ipAddress, ref int portAddress)
    {
        var comment = host.comment;
        int temp = comment.IndexOf("[");
        if (temp < 0)
        {
            ipAddress = host.ip[0];
            portAddress = host.port;
            return;
        }
        comment = comment.Remove(0, temp + 1);
        temp = comment.IndexOf(":");
        ipAddress = comment.Remove(temp);
        comment = comment.Remove(0, temp + 1);
        temp = comment.IndexOf("]");
        portAddress = Int32.Parse(comment.Remove(temp));
        Debug.Log(" Connecting to proxy Server on " + ipAddress + ":" + comment);
    }

    [PunRPC]
    void ServerCountToStart(int count)
    {
        ServerCountStart ss = FindObjectOfType(typeof(ServerCountStart)) as ServerCountStart;
        if (ss != null)
        {
            ss.Count(count);
        }
    }

    private IEnumerator DoStartGame()
    {
        string name = PlayerPrefsWrapper.GetString("playerName", "guest" + UnityEngine.Random.Range(0, 999));
        PhotonNetwork.playerName = name;
        PhotonNetwork.player.customProperties["version"] = version;
        photonView.RPC("playerIsReadyToStart", PhotonTargets.All, PhotonNetwork.player, name);

        bool gameStarted = false;
        int serverCounter = 15;
        string levelToLoad = string.Empty;
        if (WebRoom != null)
        {
            levelToLoad = (string)WebRoom.CreateOptions.CustomProperties["gameTrack"];
        }
        else
        {
            levelToLoad = (string)PhotonNetwork.room.customProperties["gameTrack"];
        }

        while (!gameStarted && PhotonNetwork.isMasterClient)
        {
            if (allPlayersAreReadyToStart())
            {
                gameStarted = true;
                photonView.RPC("LoadLevel", PhotonTargets.All, levelToLoad, (short)(lastLevelPrefix + 1), (float)PhotonNetwork.time);
            }
            else
            {
                if (serverCounter <= 0)
                {
                    gameStarted = true;
                    photonView.RPC("LoadLevel", PhotonTargets.All, levelToLoad, (short)(lastLevelPrefix + 1), (float)PhotonNetwork.time);
                }
                photonView.RPC("ServerCountToStart", PhotonTargets.All, serverCounter);
                serverCounter--;
            }
            yield return new WaitForSeconds(1f);
        }
        yield return null;
    }

    public void RestartLevel()
    {
        photonView.RPC("RestartLevelRPC", PhotonTargets.All);
    }

    [PunRPC]
    void RestartLevelRPC()
    {
        PhotonNetwork.SetReceivingEnabled(10, false);
        PhotonNetwork.SetSendingEnabled(10, false);
        PhotonNetwork.isMessageQueueRunning = false;
        Application.LoadLevel(Application.loadedLevel);
        PhotonNetwork.isMessageQueueRunning = true;
        PhotonNetwork.SetReceivingEnabled(10, true);
        PhotonNetwork.SetSendingEnabled(10, true);
    }

    [PunRPC]
    public IEnumerator LoadLevel(string level, short levelPrefix, float serverStartTime)
    {
        Debug.Log("=============== load level " + level);
        Hashtable playerProps = PhotonNetwork.player.customProperties;
        playerProps["gameStarted"] = true;
        PhotonNetwork.SetPlayerCustomProperties(playerProps);

        serverStarted = true;
        timeAtServerStart = serverStartTime;
        PhotonNetwork.isMessageQueueRunning = false;
        isLoading = true;

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        short prefix = 1;
        Debug.Log("network player is " + PhotonNetwork.player.ToString() + " prefix is " + prefix);
        PhotonNetwork.SetLevelPrefix(prefix);
        PhotonNetwork.SetReceivingEnabled(10, false);

        ProgressLoadingMultiLevel.loadLevel(level);
        while (!ProgressLoadingMultiLevel.levelLoaded)
        {
            yield return new WaitForEndOfFrame();
        }

        if (ChatManager.Instance != null && ChatManager.Instance.chatClient != null && PhotonNetwork.room != null)
        {
            ChatManager.Instance.chatClient.SetOnlineStatus(ExitGames.Client.Photon.Chat.ChatUserStatus.Playing, PhotonNetwork.room.name);
        }
    }

    public void OnLevelLoaded()
    {
        if (!PhotonNetwork.connected)
        {
            return;
        }

        PhotonNetwork.SetReceivingEnabled(10, true);
        PhotonNetwork.isMessageQueueRunning = true;

        GameObject[] objects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
        foreach (GameObject go in objects)
        {
            go.SendMessage("OnNetworkLoadedLevel", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnServerInitialized(NetworkPlayer player)
    {
        Debug.LogError("===================================== Is this used ==================================== ");
    }

    public void OnMasterClientSwitched(PhotonPlayer player)
    {
        if (player == PhotonNetwork.player)
        {
            Hashtable roomProps = new Hashtable();
            roomProps["playerName"] = PlayerPrefsWrapper.GetString("playerName");
            roomProps["Country"] = EncryptedPlayerPrefs.GetString("Country", ConfigFile.defaultFlag);
            roomProps["version"] = version;
            roomProps["platform"] = DevicePlatform;
            roomProps["bundle"] = GameConfig.bundleIdentifier;
            PhotonNetwork.room.SetCustomProperties(roomProps, null, UseWebRooms);
        }
    }

    void OnConnectedToServer()
    {
        Debug.LogError("=============================================== ????");
    }

    void OnLeftRoom()
    {
        if (EveryplayManager.EnableEveryplay && EveryplayManager.EnableInMultiplayer && Everyplay.IsRecording())
        {
            EveryplayManager.StopRecord();
        }

        if (!NetworkChecker.IsGarage(Application.loadedLevelName) && IgnoreRooms != null && MyRoom != null)
        {
            IgnoreRooms.Add(MyRoom.Name);
        }

        PhotonNetwork.player.customProperties.Clear();
        OnDisconnectedFromPhoton2();
        Debug.Log("OnDisconnectedFromPhoton");
        clientTimer = -1;
        if (!Manager.Instance.Release) Debug.Log("you disccont from server");

        if (!NetworkChecker.IsGarage(Application.loadedLevelName))
        {
            if (!(GameSession.instance != null && GameSession.instance.IsReplay))
            {
                Application.LoadLevel(NetworkChecker.sceneToLoad);
            }
        }
        else
        {
            StopCoroutines();
        }
    }

    void OnDisconnectedFromPhoton()
    {
        PhotonNetwork.player.customProperties.Clear();
        OnDisconnectedFromPhoton2();
        Debug.Log("OnDisconnectedFromPhoton");
        clientTimer = -1;
        Debug.Log("you disccont from server");

        if (!NetworkChecker.IsGarage(Application.loadedLevelName))
        {
            if (!(GameSession.instance != null && GameSession.instance.IsReplay))
            {
                Application.LoadLevel(NetworkChecker.sceneToLoad);
            }
        }
        else
        {
            StopCoroutines();
        }
    }

    private void StopCoroutines()
    {
        StopCoroutine(state);
    }

    public static bool IsMultiplayer()
    {
        return PhotonNetwork.connected;
    }

    public List<PhotonPlayer> GetRallyRanking()
    {
        List<PhotonPlayer> withRallytime = new List<PhotonPlayer>();
        List<PhotonPlayer> withoutRallytime = new List<PhotonPlayer>();
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            if (player.customProperties.ContainsKey("rallytime"))
            {
                double rallytime = (double)player.customProperties["rallytime"];
                if (rallytime <= 0)
                {
                    withoutRallytime.Add(player);
                }
                else
                {
                    withRallytime.Add(player);
                }
            }
        }

        withRallytime.Sort((PhotonPlayer x, PhotonPlayer y) =>
        {
            double rx = 0;
            if (x.customProperties.ContainsKey("rallytime"))
            {
                rx = (double)x.customProperties["rallytime"];
            }

            double ry = 0;
            if (y.customProperties.ContainsKey("rallytime"))
            {
                ry = (double)y.customProperties["rallytime"];
            }
            return rx.CompareTo(ry);
        });

        withRallytime.AddRange(withoutRallytime);
        withRallytime.Reverse();


        return withRallytime;

    }

    public List<PhotonPlayer> GetRanking()
    {
        List<PhotonPlayer> list = new List<PhotonPlayer>();
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            list.Add(player);
        }

        list.Sort((PhotonPlayer x, PhotonPlayer y) =>
        {
            int px = 0;
            if (x.customProperties.ContainsKey("score"))
            {
                px = (int)x.customProperties["score"];
            }

            int py = 0;
            if (y.customProperties.ContainsKey("score"))
            {
                py = (int)y.customProperties["score"];
            }
            return px.CompareTo(py);
        });

        return list;
    }

    public PhotonPlayer[] GetPlayersSortedByServersTimes()
    {
        List<PhotonPlayer> list = new List<PhotonPlayer>(PhotonNetwork.playerList);
        list.Sort((PhotonPlayer x, PhotonPlayer y) =>
        {
            long px = 0;
            if (x.customProperties.ContainsKey( "ServerTime"))
            {
                px = (long)x.customProperties["ServerTime"];
            }

            long py = 0;
            if (y.customProperties.ContainsKey("ServerTime"))
            {
                py = (long)y.customProperties["ServerTime"];
            }
            return px.CompareTo(py);
        });
        return list.ToArray();
    }

    public PhotonPlayer GetPlayer(PhotonPlayer player, string name)
    {
        foreach (PhotonPlayer p in PhotonNetwork.playerList)
        {
            if (p == player && p.name == name)
            {
                return p;
            }
        }
        return null;
    }

    public int GetPlayerScore(PhotonPlayer player)
    {
        foreach (PhotonPlayer p in PhotonNetwork.playerList)
        {
            if (p == player)
            {
                int score = (int)p.customProperties["score"];
                return score;
            }
        }
        return -1;
    }

    public int GetPlayerScore(int player)
    {
        foreach (PhotonPlayer p in PhotonNetwork.playerList)
        {
            if (p.ToString() == player.ToString())
            {
                int score = (int)p.customProperties["score"];
                return score;
            }
        }
        return -1;
    }

    public int GetPlayerId(PhotonPlayer player)
    {
        for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
        {
            if (PhotonNetwork.playerList[i] == player)
            {
                return i;
            }
        }
        return -1;
    }

    public void NextState(string stateName)
    {
        if (state == stateName)
        {
            Debug.LogWarning("Object " + this.gameObject.name + " is already in " + state + " state ");
        }

        string funcBeforeExitName = state + "_OnExit";
        MethodInfo funcBeforeExit = this.GetType().GetMethod(funcBeforeExitName, BindingFlags.NonPublic | BindingFlags.Instance);
        if (funcBeforeExit != null)
        {
            funcBeforeExit.Invoke(this, null);
        }

        StopCoroutine(state);
        state = stateName;
        var func = this.GetType().GetMethod(state, BindingFlags.NonPublic | BindingFlags.Instance);
        if (func != null)
        {
            StopCoroutine(state);
            StartCoroutine(state);
        }
        else {

            Debug.LogWarning("state " + state + " for object " + gameObject.name + " is not found ");
        }

    }

    public void SetPlayerInfo(PhotonPlayer player, string name, string state)
    {
        photonView.RPC("setPlayerInfo", PhotonTargets.AllBuffered, PhotonNetwork.player, name, state);
    }

    [PunRPC]
    void setPlayerInfo(PhotonPlayer player, string name, string state)
    {
        for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
        {
            if (PhotonNetwork.playerList[i] == player && PhotonNetwork.playerList[i].name == name)
                PhotonNetwork.playerList[i].customProperties["state"] = state;
        }
    }

    [PunRPC]
    void setPlayerPing(PhotonPlayer player, string name, int ping)
    {
        for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
        {
            if (PhotonNetwork.playerList[i] == player && PhotonNetwork.playerList[i].name == name)
                PhotonNetwork.playerList[i].customProperties["ping"] = ping;
        }
    }

    public int GetPlayerPing(PhotonPlayer player, string name)
    {
        for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
        {
            if (PhotonNetwork.playerList[i] == player && PhotonNetwork.playerList[i].name == name)
            {
                if (!PhotonNetwork.playerList[i].customProperties.ContainsKey("ping"))
                {
                    PhotonNetwork.playerList[i].customProperties["ping"] = 0;
                }
                int ping = (int)PhotonNetwork.playerList[i].customProperties["ping"];
                return ping;
            }
        }
        return -1;
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
    }

    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        if (PhotonNetwork.isMasterClient)
        {
            if (!player.customProperties.ContainsKey("version")) {
                player.customProperties["version"] = 0.1;
            }
            if ((double)player.customProperties["version"] != version)
            {
                Debug.LogError("different version of player " + (double)player.customProperties["version"] + "  -> " + version);
                PhotonNetwork.CloseConnection(player);
            }
            else if (PhotonNetwork.room.customProperties.ContainsKey("RoomType") && (string)PhotonNetwork.room.customProperties["RoomType"] == "Soccer")
            {
                SetFootballTeam(player);
            }
        }

        if (!player.customProperties.ContainsKey("SessionToken") || !player.customProperties.ContainsKey("CarID")) {
            if (!player.customProperties.ContainsKey("SessionToken")) {
                Debug.LogError("No SessionToken ");
            }
            if (!player.customProperties.ContainsKey("CarID"))
            {
                Debug.LogError("No CarID ");
            }
            PhotonNetwork.CloseConnection(player);
            return;
        }
        InAppRecieptManager.VerifyThisToken(gameObject, "TokenVerifyResult", player, new TokenInput
        {
            Token = player.customProperties["SessionToken"] as string,
            Car = player.customProperties["CarID"] as string
        });
    }

    public static void SetFootballTeam(PhotonPlayer teamPlayer)
    {
        FootballTeam team = FootballTeam.None;
        if (!teamPlayer.customProperties.ContainsKey("FootballTeam")){

            int blueCount = 0;
            int redCount = 0;


            for (int i = 0; i < PhotonNetwork.playerList.Count(); ++i)
            {
                PhotonPlayer player = PhotonNetwork.playerList[i];
                if (player.customProperties.ContainsKey("FootballTeam"))
                {
                    FootballTeam t = (FootballTeam) player.customProperties["FootballTeam"];
                    if (t == FootballTeam.Blue) blueCount++;
                    else if (t == FootballTeam.Red) redCount++;
                    else Debug.LogError("??????");
                }
            }


            team = (blueCount <= redCount) ? FootballTeam.Blue : FootballTeam.Red;

            Hashtable roomProperties = new Hashtable();

            int count = PhotonNetwork.playerList.Count();

            roomProperties["FootballTeam"] = team;

            teamPlayer.SetCustomProperties(roomProperties);
        }

    }

    public void TokenVerifyResult(TokenVerifyReply reply)
    {
        if (string.IsNullOrEmpty(reply.Token.Error))
        {
            Debug.Log("TokenVerifyResult : Valid = " + reply.Token.Valid);
        }
        else
        {
            Debug.LogError("TokenVerifyResult : " + reply.Token.Error);
            PhotonNetwork.CloseConnection(reply.param as PhotonPlayer);
        }
    }

    /// <summary>AI cars by name, with the player whose client drives them (InstantiateAI).</summary>
    internal static Dictionary<string, PhotonPlayer> aiPlayers = new Dictionary<string, PhotonPlayer>();

    [PunRPC]
    void addPlayer(PhotonPlayer player, string name, bool isMaster)
    {
        aiPlayers[name] = player;
    }

    [PunRPC]
    void playerLeft(PhotonPlayer player, string name)
    {
        Debug.Log("playerLeft " + name);
        if (string.IsNullOrEmpty(name) || playerHasNoPlayersAnyMore(player))
        {
            Debug.Log("RemoveRPCs of player");
            PhotonNetwork.RemoveRPCs(player);
            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.DestroyPlayerObjects(player);
                Debug.Log("DestroyPlayerObjects");
            }
        }
    }

    private bool playerHasNoPlayersAnyMore(PhotonPlayer player)
    {
        for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
        {
            if (player == PhotonNetwork.playerList[i])
            {
                return false;
            }
        }

        return true;
    }

    public bool allPlayersAreReadyToStart()
    {
        for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
        {
            if (!PhotonNetwork.playerList[i].customProperties.ContainsKey("readyToStart"))
            {
                PhotonNetwork.playerList[i].customProperties["readyToStart"] = false;
            }

            bool playerReady = (bool)PhotonNetwork.playerList[i].customProperties["readyToStart"];

            if (!playerReady)
                return false;
        }
        return true;
    }

    public bool allPlayersLevelAreLoaded()
    {
        for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
        {
            bool playerReady = (bool)PhotonNetwork.playerList[i].customProperties["levelIsLoaded"];
            if (!playerReady)
                return false;
        }
        return true;
    }

    [PunRPC]
    void playerIsReadyToStart(PhotonPlayer player, string name)
    {
        for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
        {
            if (player == PhotonNetwork.playerList[i] && name == PhotonNetwork.playerList[i].name)
                PhotonNetwork.playerList[i].customProperties["readyToStart"] = true;
        }
    }

    private bool AmIReady(string name)
    {
        for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
        {
            if (PhotonNetwork.player == PhotonNetwork.playerList[i] && name == PhotonNetwork.playerList[i].name)
            {
                bool playerReady = (bool)PhotonNetwork.playerList[i].customProperties["readyToStart"];
                return playerReady;
            }
        }
        return false;
    }

    void OnFailedToConnectToMasterServer(NetworkConnectionError info)
    {
        if (!Manager.Instance.Release) Debug.Log("OnFailedToConnectToMasterServer");
    }

    void OnFailedToConnect(NetworkConnectionError info)
    {
        if (!Manager.Instance.Release)
            Debug.Log("Failed To Connect info: " + info);
    }

    void OnPlayerCreated()
    {
        if (!Manager.Instance.Release) Debug.Log("OnPlayerCreated");
    }

    void OnDestroy()
    {
        if (dontDestroy)
        {
            StopBroadcastRoomName();
            FindingBestRegion = false;
        }
    }

    private class CountryInfoReplay
    {
        public string start_ip;
        public string end_ip;
        public string rr;
        public string assigned;
        public string cc;
        public string ccc;
        public string name;
    }

    public static IEnumerator getMyCountry()
    {
        string country = EncryptedPlayerPrefs.GetString("Country");


        WWWForm form = new WWWForm();
        form.AddField("version", 1);
        form.AddField("bundle", GameConfig.bundleIdentifier);
        while (string.IsNullOrEmpty(country) || country.Equals(ConfigFile.defaultFlag))
        {
            WWW www = RequestManager.Get(ConfigFile.SERVER_URL +"get_country.jsp",form);

            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
                yield return new WaitForSeconds(15);
                continue;
            }

            string data = www.text.Split('\n')[0];
            CountryInfoReplay obj = JsonMapper.ToObject<CountryInfoReplay>(data);
            country = obj.cc;
            EncryptedPlayerPrefs.SetString("Country", country);

            if (string.IsNullOrEmpty(country) || country.Equals(ConfigFile.defaultFlag))
            {
                Debug.LogError("There is problem from server");
                yield break;
            }

            NumbersPlatesPrefabs.SetDefaultPlate();
            ChatManager.MyCountry = country;
            ChatManager.Instance.JoinChannel(ChatManager.MyCountry);
        }
    }

    public static long NowMillSecs { get { return DateTime.Now.Ticks / 10000; } }
    public static long NowSecs { get { return DateTime.Now.Ticks / 10000000; } }
    public static long ServerTime
    {
        get
        {
            return serverTimeFetched ? NowMillSecs + serverTimeDiffrent : (long)(PhotonNetwork.time * 1000);
        }
    }
    public static long ServerTimeSeconds { get { return ServerTime / 1000; } }
    public static long ServerTimeTicks { get { return ServerTime * 10000; } }

    public static long LastServerTime { get => lastServerTime; }
    static bool serverTimeFetched = false;
    static long serverTimeDiffrent = 0;
    static long lastServerTime = 0;

   public static void SetServerTime(string str)
    {
        lastServerTime = Int64.Parse(str);

    
        serverTimeDiffrent = lastServerTime - NowMillSecs; //compare to date time in client device
        serverTimeFetched = true;
    }

    public static IEnumerator getServerTime()
    {
        WWWForm form = new WWWForm();
        form.AddField("bundle", GameConfig.bundleIdentifier);
        WWW www = RequestManager.Get(ConfigFile.SERVER_URL +"get_time.jsp",form);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
            yield break;
        }

        string str = www.text.Trim();

        SetServerTime(str);
    }

    void OnLevelWasLoaded()
    {
        if (!NetworkChecker.IsGarage(Application.loadedLevelName))
        {
            if (IsMultiplayer())
            {
                Hashtable custompProp = PhotonNetwork.player.customProperties;
                custompProp["levelIsLoaded"] = true;
                PhotonNetwork.SetPlayerCustomProperties(custompProp);
            }

        }
        else
        {
            _guiState = string.Empty;
            if (UseWebRooms)
            {
                StartCoroutine("FindBestRegion");
            }
        }
    }

    static bool isLocalRoom(RoomInfo room)
    {
        if (Instance)
        {
            for (int i = 0; i < Instance.LanRooms.Count; ++i)
            {
                if (Instance.LanRooms[i].Name == room.name)
                {
                    return true;
                }
            }
        }

        return false;
    }

    static bool isLocalRoom(WebRoomInfo room)
    {
        if (Instance)
        {
            for (int i = 0; i < Instance.LanRooms.Count; ++i)
            {
                if (Instance.LanRooms[i].Name == room.GameId)
                {
                    return true;
                }
            }
        }

        return false;
    }

    // reverse and put local room as top
    public static void SortRooms(ref List<RoomInfo> rooms)
    {

        {
            // reverse
            RoomInfo temp = null;
            for (int i = 0; i < rooms.Count / 2; ++i)
            {
                temp = rooms[i];
                rooms[i] = rooms[rooms.Count - i - 1];
                rooms[rooms.Count - i - 1] = temp;
            }

            rooms.Sort(delegate (RoomInfo go1, RoomInfo go2) {
                if (!go1.customProperties.ContainsKey("version")) {
                    go1.customProperties["version"] = 0.01;
                }
                if (!go2.customProperties.ContainsKey("version")) {
                    go2.customProperties["version"] = 0.01;
                }
                double x1 = (double)go1.customProperties["version"];
                double x2 = (double)go2.customProperties["version"];

                if (x1 == x2)
                {
                    if (!go1.customProperties.ContainsKey("sessionTime")) {
                        go1.customProperties["sessionTime"] = 0.1;
                    }
                    if (!go2.customProperties.ContainsKey("sessionTime")) {
                        go2.customProperties["sessionTime"] = 0.1;
                    }
                    double y1 = (double)go1.customProperties["sessionTime"];
                    double y2 = (double)go2.customProperties["sessionTime"];
                    return y2.CompareTo(y1);
                }

                return x2.CompareTo(x1);
            });

            for (int i = 0; i < rooms.Count; ++i)
            {
                temp = rooms[i];
                if (NetworkLobby.isLocalRoom(temp))
                {
                    for (int j = 0; j < i; ++j)
                    {
                        if (!NetworkLobby.isLocalRoom(rooms[j]))
                        {
                            rooms[i] = rooms[j];
                            rooms[j] = temp;
                            break;
                        }
                    }
                }
            }
        }
    }


    // reverse and put local room as top
    public static void SortRooms(ref List<WebRoomInfo> rooms)
    {

        {
            // reverse
            WebRoomInfo temp = null;
            for (int i = 0; i < rooms.Count / 2; ++i)
            {
                temp = rooms[i];
                rooms[i] = rooms[rooms.Count - i - 1];
                rooms[rooms.Count - i - 1] = temp;
            }

            rooms.Sort(delegate (WebRoomInfo go1, WebRoomInfo go2) {
                if (!go1.CreateOptions.CustomProperties.ContainsKey("version")) {
                    go1.CreateOptions.CustomProperties["version"] = 0.01;
                }
                if (!go2.CreateOptions.CustomProperties.ContainsKey("version")) {
                    go2.CreateOptions.CustomProperties["version"] = 0.01;
                }
                double x1 = (double)go1.CreateOptions.CustomProperties["version"];
                double x2 = (double)go2.CreateOptions.CustomProperties["version"];

                if (x1 == x2)
                {
                    if (!go1.CreateOptions.CustomProperties.ContainsKey("sessionTime")) {
                        go1.CreateOptions.CustomProperties["sessionTime"] = 0.1;
                    }
                    if (!go2.CreateOptions.CustomProperties.ContainsKey("sessionTime"))
                    {
                        go2.CreateOptions.CustomProperties["sessionTime"] = 0.1;
                    }
                    double y1 = (double)go1.CreateOptions.CustomProperties["sessionTime"];
                    double y2 = (double)go2.CreateOptions.CustomProperties["sessionTime"];
                    return y2.CompareTo(y1);
                }

                return x2.CompareTo(x1);
            });

            for (int i = 0; i < rooms.Count; ++i)
            {
                temp = rooms[i];
                if (NetworkLobby.isLocalRoom(temp))
                {
                    for (int j = 0; j < i; ++j)
                    {
                        if (!NetworkLobby.isLocalRoom(rooms[j]))
                        {
                            rooms[i] = rooms[j];
                            rooms[j] = temp;
                            break;
                        }
                    }
                }
            }
        }
    }

    public static void getSortedRoomsList(ref List<RoomInfo> Rooms, string hostsFilter)
    {
        RoomInfo[] rooms = PhotonNetwork.GetRoomList();
        Rooms.Clear();

        if (!utiles.IsNullOrEmpty(hostsFilter))
        {
            hostsFilter = hostsFilter.ToLower();
        }

        for (int i = 0; i < rooms.Length; ++i)
        {
            if (!rooms[i].customProperties.ContainsKey("platform")) {
                rooms[i].customProperties["platform"] = "ANDROID";
            }
            if (!rooms[i].customProperties.ContainsKey("bundle")) {
                rooms[i].customProperties["bundle"] = "com.sollanor.uaedrifting";
            }
            if (DevicePlatform != "ANY")
            {
                if (!DevicePlatform.Equals((string)rooms[i].customProperties["platform"]) && ((double)rooms[i].customProperties["version"] != version))
                {
                    continue;
                }

                if (!GameConfig.bundleIdentifier.Equals((string)rooms[i].customProperties["bundle"]) && ((double)rooms[i].customProperties["version"] != version))
                {
                    continue;
                }
            }
            if (!rooms[i].customProperties.ContainsKey("sessionIsBlocked")) {
                rooms[i].customProperties["sessionIsBlocked"] = false;
            }
            bool y = (bool)rooms[i].customProperties["sessionIsBlocked"];
            if (!utiles.IsNullOrEmpty(hostsFilter))
            {
                if (!rooms[i].name.Contains(hostsFilter))
                {
                    string playerName = rooms[i].customProperties["playerName"].ToString().ToLower();
                    if (!playerName.Contains(hostsFilter))
                        continue;
                }
            }

            Rooms.Add(rooms[i]);
        }
        SortRooms(ref Rooms);

    }

    public static void getSortedRoomsList(ref List<WebRoomInfo> Rooms, string hostsFilter)
    {
        List<WebRoomInfo> rooms = WebRooms;
        Rooms.Clear();

        if (!utiles.IsNullOrEmpty(hostsFilter))
        {
            hostsFilter = hostsFilter.ToLower();
        }

        for (int i = 0; i < rooms.Count; ++i)
        {
            if (!rooms[i].CreateOptions.CustomProperties.ContainsKey("platform"))
            {
                rooms[i].CreateOptions.CustomProperties["platform"] = "ANDROID";
            }
            if (!rooms[i].CreateOptions.CustomProperties.ContainsKey("bundle"))
            {
                rooms[i].CreateOptions.CustomProperties["bundle"] = "com.sollanor.uaedrifting";
            }
            if (DevicePlatform != "ANY")
            {
                if (!DevicePlatform.Equals((string)rooms[i].CreateOptions.CustomProperties["platform"]) && ((double)rooms[i].CreateOptions.CustomProperties["version"] != version))
                {
                    continue;
                }

                if (!GameConfig.bundleIdentifier.Equals((string)rooms[i].CreateOptions.CustomProperties["bundle"]) && ((double)rooms[i].CreateOptions.CustomProperties["version"] != version))
                {
                    continue;
                }
            }
            if (!rooms[i].CreateOptions.CustomProperties.ContainsKey("sessionIsBlocked"))
            {
                rooms[i].CreateOptions.CustomProperties["sessionIsBlocked"] = false;
            }
            bool y = (bool)rooms[i].CreateOptions.CustomProperties["sessionIsBlocked"];
            if (!utiles.IsNullOrEmpty(hostsFilter))
            {
                if (!rooms[i].GameId.Contains(hostsFilter))
                {
                    string playerName = rooms[i].CreateOptions.CustomProperties["playerName"].ToString().ToLower();
                    if (!playerName.Contains(hostsFilter))
                        continue;
                }
            }

            Rooms.Add(rooms[i]);
        }

        SortRooms(ref Rooms);

    }

    public static List<WebRoomInfo> WebRooms = new List<WebRoomInfo>();
    public static int fetchedCount = 0;
    static List<Action> onWebRoomsUpdate = new List<Action>();
    public static void DoFetchingWebRooms(Action onUpdate)
    {
        if (onWebRoomsUpdate.Count == 0)
        {
            Instance.StartCoroutine("DoFetchingWebRooms");
        }
        onWebRoomsUpdate.Add(onUpdate);
    }

    public static void StopFetchingWebRooms(Action onUpdate)
    {
        onWebRoomsUpdate.Remove(onUpdate);
        if (onWebRoomsUpdate.Count == 0 && Instance != null)
        {
            Instance.StopCoroutine("DoFetchingWebRooms");
        }
    }
    void onUpdateTrigger()
    {
        foreach (var action in onWebRoomsUpdate)
        {
            try
            {
                if (action == null)
                {
                    Debug.LogError("null action");
                    continue;
                }
                action();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }

    public static bool IsRoomsListEmpty()
    {
        if (UseWebRooms)
        {
            return WebRooms.Count == 0 ;
        }
        else
        {
            return PhotonNetwork.GetRoomList().Length == 0;
        }
    }

    internal class WebRoomsDeserializer : IThreadTask
    {
        internal volatile bool done = false;
        internal WebRoomInfo[] webRooms;
        internal string data = string.Empty;
        internal string error = string.Empty;
        public override void DoThreadJob()
        {
            try
            {
                webRooms = JsonMapper.ToObject<WebRoomInfo[]>(data);
                done = true;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                done = true;
                error = "failed";
            }
        }
    }

    IEnumerator DoFetchingWebRooms()
    {
        WebRooms.Clear();
        Debug.Log("wait rooms ...");
        while (true)
        {
            WWWForm form = new WWWForm();
            form.AddField("userId", ConfigFile.UserId);
            form.AddField("multiplayerVersion", ((int) version).ToString());
            form.AddField("photonVersion", photonVersion);
            form.AddField("bundle", GameConfig.bundleIdentifier);
            form.AddField("androidBundleVersionCode", GameConfig.androidBundleVersionCode);
            
            WWW www = RequestManager.Get(
                "http://" + ConfigFile.PHOTON_DOMAIN + "/DubaiDriftPhoton/photon/get_game_list.jsp", form);
            yield return www;
            fetchedCount++;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
            }
            else
            {
                Debug.Log(www.text);

                WebRoomsDeserializer deserializer = new WebRoomsDeserializer();
                deserializer.data = www.text;
                ThreadTasks.ScheduleTask(deserializer);

                while (!deserializer.done)
                {
                    yield return null;
                }

                if (string.IsNullOrEmpty(deserializer.error))
                {
                    WebRoomInfo[] roomsArr = deserializer.webRooms;
                    WebRooms.Clear();
                    WebRooms.AddRange(roomsArr);
                    Debug.Log("WebRooms count == " + WebRooms.Count);
                    onUpdateTrigger();
                }
                else
                {
                    Debug.LogError("Failed to deserialize rooms");
                }
            }

            yield return new UnityEngine.WaitForSeconds(1);
        }
    }

    public static bool FindingBestRegion = false;
    public IEnumerator FindBestRegion()
    {
        if (FindingBestRegion)
        {
            yield break;
        }
        FindingBestRegion = true;

        yield return new WaitForSeconds(1f);
        while (PhotonNetwork.connectionStateDetailed != ClientState.PeerCreated)
        {
            Debug.Log("FindBestRegion : wait till connect to name server PhotonNetwork.connectionStateDetailed is " + PhotonNetwork.connectionStateDetailed);
            if (PhotonNetwork.connectionStateDetailed == ClientState.ConnectingToNameServer || PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToNameServer)
            {
                FindingBestRegion = false;
                break;
            }
            if (PhotonNetwork.connectionStateDetailed == ClientState.JoinedLobby)
            {
                Debug.LogError("FindBestRegion is Canceled");
                FindingBestRegion = false;
                yield break;
            }
            yield return new WaitForSeconds(2);
        }

        Debug.Log("FindBestRegion");
        float t1 = Time.realtimeSinceStartup;
        PhotonNetwork.networkingPeer.AvailableRegions = null;
        PhotonNetwork.Disconnect();
        PhotonNetwork.SwitchToProtocol(ConnectionProtocol.Udp);
        PhotonNetwork.networkingPeer.SetApp(ConfigFile.PhotonAppId, photonVersion);
        PhotonNetwork.networkingPeer.ConnectToNameServer();
        while (PhotonNetwork.networkingPeer.State != ClientState.ConnectedToNameServer)
        {
            if (PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated)
            {
                FindingBestRegion = false;
                StartCoroutine("FindBestRegion");
                yield break;
            }
            yield return null;
        }

        while (PhotonNetwork.networkingPeer.AvailableRegions == null)
        {
            if (PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated)
            {
                FindingBestRegion = false;
                StartCoroutine("FindBestRegion");
                yield break;
            }
            yield return null;
        }
        regions = new List<Region>(PhotonNetwork.networkingPeer.AvailableRegions);
        Debug.Log("getting AvailableRegions done in " + (Time.realtimeSinceStartup - t1).ToString("0.00"));
        t1 = Time.realtimeSinceStartup;
        PhotonPingManager pingManager = new PhotonPingManager();
        foreach (Region region in PhotonNetwork.networkingPeer.AvailableRegions)
        {
            StartCoroutine(pingManager.PingSocket(region));
        }
        while (!pingManager.Done)
        {
            yield return new WaitForSeconds(0.1f);
            if (PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated)
            {
                FindingBestRegion = false;
                StartCoroutine("FindBestRegion");
                yield break;
            }
        }
        Debug.Log("ping Done in " + (Time.realtimeSinceStartup - t1).ToString("0.00"));

        regions.Sort((x, y) =>
        {
            return x.Ping.CompareTo(y.Ping);
        }
            );

        regions_without_none = new List<Region>(regions);
        regions_without_none.RemoveAll((x) => { return x.CodeStr == "none"; });

        Region best = pingManager.BestRegion;

        bestRegion = best.CodeStr;

        if (PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToNameServer && string.IsNullOrEmpty(_guiState))
        {
            PhotonNetwork.Disconnect();
        }
        
        Debug.Log("Best region is " + bestRegion + " ping : " + best.Ping);
        FindingBestRegion = false;
    }

    public static bool RequireConnection()
    {
        return PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated || 
            PhotonNetwork.connectionStateDetailed == ClientState.ConnectingToNameServer | 
            PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToNameServer;
    }

    public static void Connect()
    {
        GuiManager.ShowConnecting(10);

        if (UseWebRooms)
        {
            if (PhotonNetwork.connectionStateDetailed == ClientState.ConnectingToGameserver || PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToNameServer)
            {
                PhotonNetwork.Disconnect();
            }
            else if (PhotonNetwork.networkingPeer.CloudRegion != region)
            {
                // reconeect
                PhotonNetwork.Disconnect();
            }

            if (PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated)
            {
                PhotonNetwork.networkingPeer.ConnectToRegionMaster(region);
            }
        }
        else
        {
            if (PhotonNetwork.connectionStateDetailed == ClientState.ConnectingToGameserver || PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToNameServer)
            {
                PhotonNetwork.Disconnect();
            }
            if (PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated)
            {
                PhotonNetwork.ConnectUsingSettings(photonVersion);
            }
        }
    }

    public static void Connect(string region)
    {
        GuiManager.ShowConnecting(10);
        if (PhotonNetwork.networkingPeer.CloudRegion != region)
        {
            // reconeect
            PhotonNetwork.Disconnect();
        }
        else if (PhotonNetwork.connectionStateDetailed == ClientState.ConnectingToGameserver || PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToNameServer)
        {
            PhotonNetwork.Disconnect();
        }
        PhotonNetwork.networkingPeer.ConnectToRegionMaster(region);
    }

    public static int GetSignalStrength(string code)
    {
        code = code.ToLower();
        int index = regions_without_none.FindIndex(x => { return x.CodeStr == code; });
        index = Mathf.Clamp(index, 0, 4);
        return index;
    }

    public static bool IsRoomSoccer(RoomInfo room, WebRoomInfo webRoom)
    {
        if (webRoom != null)
        {
            if (webRoom.CreateOptions.CustomProperties.ContainsKey("RoomType") && (string)webRoom.CreateOptions.CustomProperties["RoomType"] == "Soccer")
            {
                return true;
            }
            return false;
        }
        if (room != null)
        {
            if (room.customProperties.ContainsKey("RoomType") && (string)room.customProperties["RoomType"] == "Soccer")
            {
                return true;
            }
            return false;
        }
        Debug.LogError("null room");
        return false;
    }

    public static bool IsRoomPasswordProtected(RoomInfo room, WebRoomInfo webRoom)
    {
        if (webRoom != null)
        {
            if (webRoom.CreateOptions.CustomProperties.ContainsKey("room_password") && !string.IsNullOrEmpty((string)webRoom.CreateOptions.CustomProperties["room_password"]))
            {
                return true;
            }
            return false;
        }
        if (room != null)
        {
            if (room.customProperties.ContainsKey("room_password") && !string.IsNullOrEmpty((string)room.customProperties["room_password"]))
            {
                return true;
            }
            return false;
        }
        Debug.LogError("null room");
        return false;
    }

    public static bool IsRoomPasswordEquals(RoomInfo room, WebRoomInfo webRoom, string user_input)
    {
        if (webRoom != null)
        {
            if (webRoom.CreateOptions.CustomProperties.ContainsKey("room_password") && (string)webRoom.CreateOptions.CustomProperties["room_password"] == user_input )
            {
                return true;
            }
            return false;
        }
        if (room != null)
        {
            if (room.customProperties.ContainsKey("room_password") && (string)room.customProperties["room_password"] == user_input)
            {
                return true;
            }
            return false;
        }
        Debug.LogError("null room");
        return false;
    }

    //cycle_map
    public static bool IsRoomCycleMaps(RoomInfo room, WebRoomInfo webRoom)
    {
        if (webRoom != null)
        {
            if (webRoom.CreateOptions.CustomProperties.ContainsKey("cycle_map") && (string)webRoom.CreateOptions.CustomProperties["cycle_map"] == "true")
            {
                return true;
            }
            return false;
        }
        if (room != null)
        {
            if (room.customProperties.ContainsKey("cycle_map") && (string)room.customProperties["cycle_map"] == "true")
            {
                return true;
            }
            return false;
        }
        Debug.LogError("null room");
        return false;
    }

    public class ChatEntry
    {
        public string name;
        public string text;
    }
}
