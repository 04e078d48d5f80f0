using System;
using System.IO;
using System.Linq;
using ExitGames.Client.Photon;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>
/// The inbox of the garage, signed in as "me": InboxManager on the IM socket of the server stand-in (whose answers each
/// test writes per message type), the inbox pages and conversation, the user search and the gifts.
/// </summary>
public class InboxTests : IDisposable
{
    public void Dispose()
    {
        // Each of these is static, so without this a sign-in, a ban, a lobby version or an arena
        // lock set by one test would carry into the next.
        PlayGamesPlatform.TestSignedIn = false;
        PlayGamesPlatform.Instance.SignOut();
        ConfigFile.UserId = "";
        ConfigFile.UserToken = "";
        PlayerConfig.isBanned = PlayerConfig.giftBan = false;
        NetworkLobby.version = -1;
        NetworkLobby.guiState = string.Empty;
        ToggleUnlockButton.SoccerArena = true;
    }

    static InboxManager Manager { get { return InboxManager.instance; } }

    static string Friend(string id, string name, int status, string room = "")
    {
        // The status is written as a bare number and the room as a string; an empty room is the
        // default, and the play-with-me test gives one.
        return "{'friendID':'" + id + "','name':'" + name + "','readTime':'0','status':" + status + ",'isOnline':true,'isNotification':true,'badge':'','roomID':'" + room + "'}";
    }

    static string Msg(string from, string name, string text, long time)
    {
        // The time is milliseconds written as a string, and every message is addressed to "me",
        // the signed-in user.
        return "{'time':'" + time + "','userID':'" + from + "','name':'" + name + "','to':'me','toName':'Me','message':'" + text + "','type':''}";
    }

    static string Gift(int id, string from, string name, int status, long time)
    {
        // Each gift carries the same product and is addressed to "me"; the gifts test shows status
        // 0 with Accept available and status 1 once accepted.
        return "{'id':" + id + ",'productID':'Godzilla','from':'" + from + "','fromName':'" + name + "','to':'me','toName':'Me','status':" + status + ",'time':'" + time + "'}";
    }

    /// <summary>What the IM stand-in answers to a message of the type (one line each; single quotes stand for double ones).</summary>
    static void IM(string type, params string[] lines)
    {
        // Since every single quote becomes a double one, no value passed in may hold an
        // apostrophe, or the JSON breaks.
        File.WriteAllLines(Path.Combine(World.ServerData, "im", type + ".txt"), lines.Select(l => l.Replace('\'', '"')));
    }

    static void Serve(string jsp, string json) { World.Serve(jsp, json.Replace('\'', '"')); }

    /// <summary>The JSON of each IM message of the type the game sent.</summary>
    static string[] Sent(string type)
    {
        // Received entries read "IM Type:json"; cutting type.Length + 4 characters drops "IM ",
        // the type and the colon, e.g. 11 characters for IMLogin.
        return World.Server.Received.Where(r => r.StartsWith("IM " + type + ":")).Select(r => r.Substring(type.Length + 4)).ToArray();
    }

    /// <summary>The garage signed in, with the inbox logged in on the IM socket and the friends and messages given.</summary>
    static void Garage(string friends, string messages = "")
    {
        World.Reset();
        // Draining the queue first keeps what earlier tests sent out of Sent.
        while (World.Server.Received.TryDequeue(out _)) { }
        PlayGamesPlatform.TestSignedIn = true;
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(null);
        ConfigFile.UserId = "me";
        PlayerPrefsWrapper.SetString("playerName", "Me");
        // The login answer is three messages in this order: the welcome, the user settings (both
        // 1, which the settings test checks) and the friend list.
        IM("IMLogin", "IMWelcome:{'time':'1700000000000','server':'s','version':'3'}", "IMUserInfo:{'notification_setting':1,'online_state':1}",
            "IMResponeFriends:{'friends':[" + friends + "]}");
        IM("IMRequestMessages", "IMResponeMessages:{'messages':[" + messages + "]}");
        World.Load("MainmenuGarage");
        // Waits with the longer limit of 30 until the game asks for news, before counting the
        // friends.
        World.Until(() => Sent("IMRequestNews").Length > 0, 30);
        // Splitting on friendID gives one more part than there are friends, so "" gives 0 and two
        // friends give 2.
        World.Until(() => Manager.allIMFriends.Count == friends.Split(new[] { "friendID" }, 0).Length - 1);
    }

    static GameObject Find(string path) { return Commands.Find(path); }
    static string Text(string path) { GameObject go = Find(path); return go == null ? null : go.GetComponent<UILabel>().text; }
    static void Click(string path) { Assert.True(UICamera.Click(Find(path)), path); World.Frames(2); }
    /// <summary>
    /// The inbox button is clicked only while the inbox is closed, so Open can also switch tabs on
    /// an open inbox.
    /// </summary>
    static void Open(string tab) { if (Find("Inbox") == null) Click("InboxButton"); Click("Inbox/Tabs/" + tab); }

    /// <summary>The names on the shown rows of a list.</summary>
    static string[] Names(string list)
    {
        // Rows whose parent has a y scale of 0 are hidden, so they are left out.
        return Find(list).GetComponentsInChildren<UILabel>().Where(l => l.name == "Name" && l.transform.parent.localScale.y > 0).Select(l => l.text).ToArray();
    }

    static GameObject Row(string list, string name)
    {
        // First throws when no shown row has the name, which fails the test at once.
        return Find(list).GetComponentsInChildren<UILabel>().First(l => l.name == "Name" && l.text == name && l.transform.parent.localScale.y > 0).transform.parent.gameObject;
    }

    /// <summary>
    /// Waits for the friend's row in the messages list before clicking it, as the list fills after
    /// the page opens.
    /// </summary>
    static void Chat(string name) { Open("Messages"); World.Until(() => Names("Inbox/InboxPage/List").Contains(name)); UICamera.Click(Row("Inbox/InboxPage/List", name)); World.Frames(2); }

    static string[] ChatRows()
    {
        return Find("Inbox/ChatRoom/View/Table").GetComponentsInChildren<UILabel>().Where(l => l.name == "name").Select(l => l.text).ToArray();
    }

    static GameObject Accept(string name) { return Row("Inbox/GiftsPage/Requests/List", name).transform.Find("Accept").gameObject; }

    /// <summary>Clicks a button of the row showing name.</summary>
    static void Press(string list, string name, string button) { Assert.True(UICamera.Click(Row(list, name).transform.Find(button).gameObject)); World.Frames(2); }

    static string Box { get { return Text("MessageBox/Message/Label"); } }
    /// <summary>
    /// Waits for a message box that contains the text, then confirms with its first button.
    /// </summary>
    static void Yes(string text) { World.Until(() => Box != null && Box.Contains(text)); Click("MessageBox/Button1"); }

    [Fact]
    public void InboxLogsInShowsTheConversationAndAMessageSentComesBackWithTheFriendsAnswer()
    {
        Garage(Friend("f1", "Sara", 2), Msg("f1", "Sara", "Race tonight?", 1700000001000));
        // The login carries the user id and the test sign-in token; the first request asks from
        // "0", as no message time is saved yet.
        Assert.Contains(Sent("IMLogin"), j => j.Contains("\"userID\":\"me\"") && j.Contains("\"token\":\"test-play-games-token\""));
        Assert.Contains("{\"from\":\"0\",\"to\":null}", Sent("IMRequestMessages"));
        Open("Messages");
        World.Until(() => Names("Inbox/InboxPage/List").SequenceEqual(new[] { "Sara" }));
        Assert.Equal("Race tonight?", Text("Inbox/InboxPage/List/Friend/LastMessage"));
        // One unread message, and the last one is shown on the row.
        Assert.Equal("1", Text("Inbox/InboxPage/List/Friend/Unread"));

        Chat("Sara");
        // Each chat row reads name, a colour tag and the text.
        Assert.Equal(new[] { "Sara[#FFFFF] : Race tonight?" }, ChatRows());
        // Opening the chat marks messages read up to the last message's time.
        World.Until(() => Sent("IMRequestSetRead").Any(j => j.Contains("\"readTime\":\"1700000001000\"")));
        Click("OtherInboxUsers/Sara");
        World.Until(() => Sent("IMLogin").Any(j => j.Contains("\"userID\":\"f1\"")));
        Commands.Type("Inbox/ChatRoom/Input", "Hello Sara");
        Click("Inbox/ChatRoom/Send");
        // Three rows: the received message, the sent one and the reply; the input is emptied once
        // the message is sent.
        World.Until(() => ChatRows().Length == 3);
        Assert.Contains("Me[#FFFFF] : Hello Sara", ChatRows());
        Assert.Contains("Sara[#FFFFF] : Sara got: Hello Sara", ChatRows());
        Assert.Contains("\"to\":\"f1\"", Sent("IMMessage").First());
        Assert.Equal("", Find("Inbox/ChatRoom/Input").GetComponent<UIInput>().text);
    }

    [Fact]
    public void MessagesAreKeptEncryptedPerFriendAndReadBackAfterARestart()
    {
        Garage(Friend("f1", "Sara", 2), Msg("f1", "Sara", "Race tonight?", 1700000001000));
        string file = Application.persistentDataPath + "/PM_me-f1.txt";
        World.Until(() => File.Exists(file));
        // The file is named by both ids; its first line is empty and each later line is one
        // encrypted message JSON, while the pref named after the file keeps the newest message
        // time.
        string[] lines = File.ReadAllLines(file);
        Assert.Equal("", lines[0]);
        Assert.Contains("\"message\":\"Race tonight?\"", Encrypt.DecryptString(lines[1]));
        Assert.Equal("1700000001000", PlayerPrefsWrapper.GetString("PM_me-f1.txt"));

        // The next start asks only for newer messages, and the old one is read back from the file.
        IM("IMRequestMessages", "IMResponeMessages:{'messages':[]}");
        // Loading without Garage keeps the files and prefs of the first load.
        World.Load("MainmenuGarage");
        World.Until(() => Sent("IMRequestMessages").Contains("{\"from\":\"1700000001000\",\"to\":null}"), 30);
        World.Until(() => Manager.GetFriendById("f1") != null);
        Assert.Equal("Race tonight?", Manager.GetUserLastMessage("f1").message);
    }

    [Fact]
    public void AnEmptyInboxShowsNoRowsAndNoFriends()
    {
        Garage("");
        // The count is taken after login, so only errors from opening the empty pages would change
        // it.
        int exceptions = Engine.ExceptionCount;
        Open("Messages");
        World.Frames(5);
        Assert.Empty(Names("Inbox/InboxPage/List"));
        Open("Friends");
        Assert.Equal("No friends yet", Text("Inbox/FriendsPage/NoFriends"));
        Assert.Equal(exceptions, Engine.ExceptionCount);
    }

    [Fact]
    public void ConversationButtonsMuteNotifyBlockAndDeleteTheFriend()
    {
        Garage(Friend("f1", "Sara", 2) + "," + Friend("f2", "Omar", 2), Msg("f1", "Sara", "hi", 1700000001000) + "," + Msg("f2", "Omar", "yo", 1700000002000));
        Chat("Sara");
        // Mute and Notify each flip one flag and send it at once: mute goes on and notifications
        // go off.
        Click("Inbox/ChatRoom/Mute");
        Click("Inbox/ChatRoom/Notify");
        Assert.Contains("{\"friendID\":\"f1\",\"isMute\":true}", Sent("IMFriendMute"));
        Assert.Contains("{\"friendID\":\"f1\",\"isNotification\":false}", Sent("IMFriendNotification"));

        // A block the server confirms closes the conversation and deletes its history.
        IM("IMRequestFriendStatus", "IMFriendStatus:{'friendID':'f1','status':7}");
        // Block asks first; status 7 is sent only after Yes, and the chat closes once the queued
        // answer comes back.
        Click("Inbox/ChatRoom/Block");
        Yes("Block Sara?");
        World.Until(() => Find("Inbox/ChatRoom") == null);
        Assert.Contains("{\"friendID\":\"f1\",\"status\":7}", Sent("IMRequestFriendStatus"));
        Assert.Contains(Sent("IMFriendMessagesDelete"), j => j.Contains("\"friendID\":\"f1\""));
        Assert.False(File.Exists(Application.persistentDataPath + "/PM_me-f1.txt"));
        // Only the other friend stays in the messages list.
        World.Until(() => Names("Inbox/InboxPage/List").SequenceEqual(new[] { "Omar" }));

        Chat("Omar");
        Click("Inbox/ChatRoom/DeleteFriend");
        // Removing asks as well, then sends status 0; the chat closes and the friend's messages
        // are gone.
        Yes("Remove Omar");
        Assert.Contains("{\"friendID\":\"f2\",\"status\":0}", Sent("IMRequestFriendStatus"));
        Assert.Null(Find("Inbox/ChatRoom"));
        Assert.Empty(Manager.GetUserMessages("f2"));
    }

    [Fact]
    public void PagesListFriendsRequestsAndBlockedPlayersAndAnswerForThem()
    {
        // Statuses 2 and 5 land on the friends page, 4 on requests and 7 on blocked, as the pages
        // below check.
        Garage(Friend("f1", "Sara", 2) + "," + Friend("f2", "Omar", 4) + "," + Friend("f3", "Troll", 7) + "," + Friend("f4", "Nour", 5));
        Serve("profile_info", "{'overall_rank':12,'cars_owned':5,'like_count':40}");
        Open("Friends");
        // Sorted, as the order of the list is not what is checked.
        Assert.Equal(new[] { "Nour", "Sara" }, Names("Inbox/FriendsPage/List").OrderBy(n => n));
        // The rank comes from the profile page after the row shows, hence the wait.
        World.Until(() => Text("Inbox/FriendsPage/List/Friend/Rank") == "12");
        Assert.Null(Find("Inbox/FriendsPage/NoFriends"));

        Open("Requests");
        Assert.Equal(new[] { "Omar" }, Names("Inbox/RequestsPage/List"));
        Press("Inbox/RequestsPage/List", "Omar", "Accept");
        Press("Inbox/RequestsPage/List", "Omar", "Reject");
        Open("Blocked");
        Assert.Equal(new[] { "Troll" }, Names("Inbox/BlockedPage/List"));
        Press("Inbox/BlockedPage/List", "Troll", "Unblock");
        // Accept sends 2, Reject 3 and Unblock 0, in the order pressed.
        Assert.Equal(new[] { "{\"friendID\":\"f2\",\"status\":2}", "{\"friendID\":\"f2\",\"status\":3}", "{\"friendID\":\"f3\",\"status\":0}" },
            Sent("IMRequestFriendStatus"));
    }

    [Fact]
    public void SearchListsOtherPlayersOnceAndAddAsksThemToBeFriends()
    {
        Garage(Friend("f1", "Sara", 2));
        // The answer lists one user twice, the signed-in user and an existing friend.
        Serve("search", "{'users':[{'id':'u9','name':'Rami','country':'jo'},{'id':'u9','name':'Rami','country':'jo'},{'id':'me','name':'Me'},{'id':'f1','name':'Sara'}]}");
        Open("Search");
        // The newline submits the search.
        Commands.Type("Inbox/SearchPage/Input", "Ra\n");
        World.Until(() => Names("Inbox/SearchPage/List").Length == 2);
        Assert.Contains(World.Server.Received, r => r.Contains("/DubaiDriftSearch/search.jsp name=Ra"));
        // The duplicate shows once, the signed-in user not at all, and the existing friend shows
        // without Add.
        Assert.Equal(new[] { "Rami", "Sara" }, Names("Inbox/SearchPage/List"));
        Assert.False(Row("Inbox/SearchPage/List", "Sara").transform.Find("Add").gameObject.activeSelf);
        Assert.True(Row("Inbox/SearchPage/List", "Rami").transform.Find("Add").gameObject.activeSelf);

        // The queued answer returns the user with status 1, which the manager keeps as a pending
        // request.
        IM("IMRequestFriendStatus", "IMResponeFriend:" + Friend("u9", "Rami", 1));
        Press("Inbox/SearchPage/List", "Rami", "Add");
        World.Until(() => Manager.GetFriendById("u9") != null);
        Assert.True(Manager.GetFriendById("u9").isFriendRequestPending());
        Assert.Equal("{\"friendID\":\"u9\",\"status\":1}", Sent("IMRequestFriendStatus").Single());

        File.Delete(Path.Combine(World.ServerData, "search.json"));
        Commands.Type("Inbox/SearchPage/Input", "Zed\n");
        World.Until(() => Find("Inbox/SearchPage/NoResults") != null);
        Assert.Empty(Names("Inbox/SearchPage/List"));
    }

    /// <summary>
    /// Four cases: the same version and a free room joins; a soccer room is refused while the arena
    /// is locked; a room one version older is refused; a token error is refused with its text.
    /// </summary>
    [Theory]
    [InlineData("Free", 0, "{'Token':'tok-1'}", null)]
    [InlineData("Soccer", 0, "{'Token':'tok-1'}", "Soccer Arena")]
    [InlineData("Free", -1, "{'Token':'tok-1'}", "older version")]
    [InlineData("Free", 0, "{'Error':'bad token'}", "bad token")]
    public void PlayWithMeJoinsTheFriendsRoomOnlyPastTheArenaVersionAndTokenChecks(string type, double versionOffset, string token, string refusal)
    {
        Garage(Friend("f1", "Sara", 2, "room_f1"), Msg("f1", "Sara", "join me", 1700000001000));
        // Room versions are compared with 7, and the arena flag is cleared so a soccer room has to
        // be refused.
        NetworkLobby.version = 7;
        ToggleUnlockButton.SoccerArena = false;
        // Region search must end before connecting, and the lobby must be joined so the simulated
        // room is listed.
        World.Until(() => !NetworkLobby.FindingBestRegion);
        if (!PhotonNetwork.connected) PhotonNetwork.ConnectUsingSettings("1.0");
        World.Until(() => PhotonNetwork.connectionStateDetailed == ClientState.JoinedLobby);
        // The room's version is 7 plus the offset, e.g. −1 gives 6.0, the older-version case.
        var props = new Hashtable { { "version", 7.0 + versionOffset }, { "RoomType", type }, { "sessionIsBlocked", false } };
        PhotonNetwork.SimulateRemoteRoom("room_f1", new RoomOptions { maxPlayers = 4, CustomRoomProperties = props, CustomRoomPropertiesForLobby = new[] { "version", "RoomType", "sessionIsBlocked" } },
            "Sara", new Hashtable { { "gameStarted", false } });
        // The get_token answer decides the last check: a Token becomes the player's SessionToken,
        // an Error is shown.
        Serve("get_token", token);
        Chat("Sara");
        Click("Inbox/ChatRoom/PlayWithMe");
        if (refusal == null)
        {
            World.Until(() => PhotonNetwork.inRoom);
            Assert.Equal("room_f1", PhotonNetwork.room.name);
            Assert.Equal("tok-1", PhotonNetwork.player.customProperties["SessionToken"]);
            Assert.Equal("PMPlayWithMe", NetworkLobby.guiState);
            return;
        }
        World.Until(() => Box != null && Box.Contains(refusal));
        // Ten more frames give a join that should not happen time to happen.
        World.Frames(10);
        Assert.False(PhotonNetwork.inRoom);
    }

    [Fact]
    public void SettingsGoToTheServerAndItsBansCloseTheInboxOrWarnOnTheGiftsPage()
    {
        Garage(Friend("f1", "Sara", 2));
        // Both settings come from the login's user info, which sets each to 1.
        Assert.Equal(1, Manager.pushState);
        Assert.Equal(1, Manager.onlineState);
        Open("Gifts");
        IM("IMRequestPushNotificationSetting", "IMUpdateBanInfo:{'reviewBan':false,'avatarBan':false,'giftBan':true,'pmBan':false}");
        // Turning push notifications off sends state 0; the queued answer is a gift ban, shown as
        // a message box on the gifts page.
        Click("PushNotifications");
        Assert.Equal("{\"state\":0}", Sent("IMRequestPushNotificationSetting").Single());
        World.Until(() => Box == "You are banned from sending gifts.");
        Assert.Equal(0, Manager.pushState);

        // The online setting's answer is a ban action with 90000 seconds left, which is 25 hours
        // and shows as 1d 1h 0m.
        IM("IMRequestOnlineStatusSetting", "IMUserBanAction:{'message':'spam','timeRemain':'90000','ban_type':1}");
        Click("ShowOnline");
        // The ban closes the inbox and sets the player's ban flag.
        World.Until(() => Find("Inbox") == null);
        Assert.Equal("{\"state\":0}", Sent("IMRequestOnlineStatusSetting").Single());
        World.Until(() => Box != null && Box.StartsWith("You are banned from messages"));
        Assert.True(PlayerConfig.isBanned);
        Assert.Equal("You are banned from messages: spam\nTime left: 1d 1h 0m", Box);
        Assert.Equal(0, Manager.onlineState);
    }

    [Fact]
    public void ServerTimeIsAskedAndASpeedHackReplyIsShown()
    {
        Garage(Friend("f1", "Sara", 2));
        // The two requests each get their own answer; only the second flags a speed hack, which
        // shows the box.
        IM("IMGetServerTime", "IMGetServerTimeReply:{'serverTime':'1700000100000','speedHacker':false}");
        IM("IMGetServerTime2", "IMGetServerTimeReply2:{'serverTime':'1700000200000','speedHacker':true}");
        World.Until(() => Box == "Speed hack detected.", 30);
        // ServerTime holds the second answer's time, and neither check is left waiting.
        Assert.Equal(1700000200000, InboxManager.ServerTime);
        Assert.False(SpeedHackChecker.Instance.waitServerReply || SpeedHackChecker.Instance.waitServerReply2);
    }

    [Fact]
    public void GiftsPageShowsAReceivedGiftAcceptsItAndAddsTheOneTheServerAnnounces()
    {
        Garage(Friend("f1", "Sara", 2));
        // The first inventory owns two of one car, and one gift waits from the friend with status
        // 0.
        Serve("get_inventory", "{'items':[{'produdctID':'BlackPanther','quantity':2}],'requests':[],'receiveRequests':[" + Gift(7, "f1", "Sara", 0, 1700000000000) + "]}");
        Serve("response_gift", "{'message':'ok'}");
        Open("Gifts");
        World.Until(() => Names("Inbox/GiftsPage/Requests/List").SequenceEqual(new[] { "Sara" }));
        Assert.True(Accept("Sara").activeSelf);
        // Owned cars show their quantity and a ribbon; the gift's car, not yet owned, shows a
        // lock.
        World.Until(() => Text("Inbox/GiftsPage/MyGifts/BlackPanther/frequency") == "2");
        Assert.NotNull(Find("Inbox/GiftsPage/MyGifts/BlackPanther/Ribbon"));
        Assert.NotNull(Find("Inbox/GiftsPage/MyGifts/Godzilla/Lock"));

        // Accepted: the car is in the inventory the page fetches again.
        Serve("get_inventory", "{'items':[{'produdctID':'Godzilla','quantity':1}],'requests':[],'receiveRequests':[" + Gift(7, "f1", "Sara", 1, 1700000000000) + "]}");
        // Accept posts gift 7 with status 1, then the page fetches the inventory again, now
        // holding the car and the gift at status 1, so the ribbon shows and Accept hides.
        Press("Inbox/GiftsPage/Requests/List", "Sara", "Accept");
        World.Until(() => Find("Inbox/GiftsPage/MyGifts/Godzilla/Ribbon") != null);
        Assert.Contains(World.Server.Received, r => r.Contains("/response_gift.jsp") && r.Contains("giftID=7&status=1"));
        Assert.False(Accept("Sara").activeSelf);

        // The online setting's answer carries a new-gift notice, which adds that gift as a second
        // row.
        IM("IMRequestOnlineStatusSetting", "IMNewGiftReceivedNotification:{'request':" + Gift(8, "f4", "Nour", 0, 1700000500000) + "}");
        Click("ShowOnline");
        World.Until(() => Names("Inbox/GiftsPage/Requests/List").Length == 2);
        Assert.Equal(new[] { "Nour", "Sara" }, Names("Inbox/GiftsPage/Requests/List"));
    }
}
