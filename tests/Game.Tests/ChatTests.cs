/*
 * Drives the game's chat end to end in a loaded garage scene: ChatManager sending and receiving,
 * ChatFilter masking, chat rows and their buttons, friends, groups and room invites. Other players
 * are Peer objects, and each one holds its own ChatClient on the in-process chat server that the
 * game's client also uses. Each test starts with Garage, which resets the world, serves a word
 * list and waits until Global is joined and the filter is loaded. The player's actions go through
 * clicks and message-box confirmations (Click, Yes). Results are read from row labels, the
 * requests the server received and Photon's room and player state. Dispose puts back the static
 * settings that the tests change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ChatTests : IDisposable
{
    /// <summary>
    /// The word list served for get_word_filter. Its update_time "7" becomes the cached timestamp
    /// that the filter test checks, and its single entry masks "stupid" with six asterisks, which
    /// is what the send tests expect in place of that word.
    /// </summary>
    const string Words = "{\"is_new\":true,\"update_time\":\"7\",\"filter_list\":{\"stupid\":\"******\"}}";

    /// <summary>Another player on the chat server stand-in: its own ChatClient, keeping what it hears.</summary>
    sealed class Peer : IChatClientListener
    {
        public readonly ChatClient Client;
        /// <summary>
        /// Every decoded message this peer heard, on public channels and in private messages, in
        /// arrival order. Heard and Count search it by type.
        /// </summary>
        public readonly List<object> Got = new List<object>();

        public Peer(string id, params string[] channels)
        {
            Client = new ChatClient(this);
            Client.Connect(ConfigFile.ChatAppId, "1.0", new AuthenticationValues { UserId = id });
            // The connect answer waits in the queue until Service runs it. Subscribe returns false
            // unless the client is already connected, so this Service must come first.
            Client.Service();
            if (channels.Length > 0) Client.Subscribe(channels);
            // Runs the subscribe answer, which creates the public channel. Until it exists,
            // messages for that channel are dropped on receipt. Peers made with no channels (ann,
            // cy) only get private messages.
            Client.Service();
        }

        /// <summary>Waits for a message of type T (decoded) that matches.</summary>
        public T Heard<T>(Func<T, bool> match) where T : MessageClass
        {
            T found = null;
            // Service runs inside the wait, so each try delivers whatever the server queued for
            // this peer. A message is matched only once GetIsLoaded is true, because decoding
            // finishes later, as the waits on GetIsLoaded in the first test show.
            World.Until(() => { Client.Service(); return (found = Got.OfType<T>().FirstOrDefault(m => m.GetIsLoaded() && match(m))) != null; });
            return found;
        }

        /// <summary>
        /// Pumps once and does not wait, so callers first wait for the last expected delivery, as
        /// the spam test does with Heard and Frames.
        /// </summary>
        public int Count(string text) { Client.Service(); return Got.OfType<ChatMessage>().Count(m => m.Message == text); }

        public void DebugReturn(DebugLevel level, string message) { }
        public void OnDisconnected() { }
        public void OnConnected() { }
        public void OnChatStateChange(ChatState state) { }
        public void OnGetMessages(string channelName, string[] senders, object[] messages) { Got.AddRange(messages); }
        public void OnPrivateMessage(string sender, object message, string channelName) { Got.Add(message); }
        public void OnSubscribed(string[] channels, bool[] results) { }
        public void OnUnsubscribed(string[] channels) { }
        public void OnStatusUpdate(string user, int status, bool gotMessage, object message) { }
    }

    /// <summary>
    /// xUnit creates the class for each test and disposes it afterwards. That undoes the statics
    /// changed by Garage (UserId), by InviteFromPlayingFriend (version, UseWebRooms), by the Soccer
    /// case and by a chat join (guiState).
    /// </summary>
    public void Dispose()
    {
        ConfigFile.UserId = "";
        NetworkLobby.version = -1;
        ToggleUnlockButton.SoccerArena = true;
        NetworkLobby.guiState = string.Empty;
        NetworkLobby.UseWebRooms = false;
    }

    static ChatManager Chat { get { return ChatManager.Instance; } }

    /// <summary>The garage with the chat client connected on Global (and the country channel when one is saved).</summary>
    static void Garage(string country = null, string club = null)
    {
        World.Reset();
        // ThreadTasks.instance is static. It is created and initialised only while it is null, so
        // a still-set instance is reused by later tests.
        if (ThreadTasks.instance == null)
        {
            ThreadTasks.instance = new GameObject("ThreadTasks").AddComponent<ThreadTasks>();
            ThreadTasks.instance.Init();
        }
        ConfigFile.UserId = "me";
        // A five-second spam window. The spam test moves lastMessage.Time back six seconds, past
        // this window, so that the repeated "ho" goes out.
        NetworkChecker.ChatInterval = 5;
        // Cleared so that a country channel comes only from the "Country" value a test saves on
        // the line below.
        ChatManager.MyCountry = string.Empty;
        if (country != null) EncryptedPlayerPrefs.SetString("Country", country);
        World.Serve("get_word_filter", Words);
        if (club != null) World.Serve("get_club", club);
        World.Load("MainmenuGarage");
        // The tests send, open the chat and read filtered text right away, so setup has to finish
        // first. This waits until Global is joined, at least one filter entry is loaded and the
        // region search is over.
        World.Until(() => Chat.JoinedChannels.Contains("Global") && ChatFilter.Instance.filter.Count > 0 && !NetworkLobby.FindingBestRegion);
    }

    static void OpenChat()
    {
        UICamera.Click(Commands.Find("ChatButton"));
        World.Until(() => Commands.Find("Chat/Connected") != null);
    }

    static void Click(string path) { Assert.True(UICamera.Click(Commands.Find(path)), path); World.Frames(2); }

    static string Row(int i)
    {
        // Rows are named msg_ plus a three-digit index, so row 1 is msg_001. A missing row gives
        // null, and the waits in the tests use that to detect a row's arrival.
        var name = Commands.Find("Chat/View/Table/msg_" + i.ToString("000") + "/ltr/name");
        return name == null ? null : name.GetComponent<UILabel>().text;
    }

    /// <summary>Presses Yes on the open message box whose text holds text.</summary>
    static void Yes(string text)
    {
        GuiManager.Message box = null;
        // Waits for any open message box whose first child label contains text, then presses that
        // box's Button1. This is why the hints and questions are matched by a fragment only.
        World.Until(() => (box = Object.FindObjectsOfType<GuiManager.Message>().FirstOrDefault(m => m.GetComponentInChildren<UILabel>().text.Contains(text))) != null);
        Click(Commands.PathOf(box.transform.Find("Button1").gameObject));
    }

    static bool Box(string text) { return Object.FindObjectsOfType<GuiManager.Message>().Any(m => m.GetComponentInChildren<UILabel>().text.Contains(text)); }

    static ChatMessage Said(string sender, string text, int type = 2)
    {
        // For ChatMessage.INVITE this builds a ChatMessageV2 addressed to "me" with room "room_"
        // plus the sender. InviteFromPlayingFriend names its simulated room the same way, so the
        // invite points at it. Any other type gives a plain ChatMessage.
        return type == ChatMessage.INVITE
            ? new ChatMessageV2 { SenderId = sender, SenderName = sender, Type = type, Message = text, ReceiverId = "me", ReceiverName = "me", RoomName = "room_" + sender }
            : new ChatMessage { SenderId = sender, SenderName = sender, Message = text };
    }

    [Fact]
    public void TypedMessageIsFilteredSentReceivedBackOnItsChannelAndShownAsARow()
    {
        Garage();
        var bob = new Peer("bob", "Global");
        OpenChat();
        UICamera.Type(Commands.Find("Chat/Input"), "you STUPID car");
        UICamera.Key(KeyCode.Return);
        World.Until(() => Row(0) != null);
        // The row joins the sender name, "[#FFFFF] : " and the filtered text. The input is
        // cleared, and the stored message holds the masked text, not what was typed.
        Assert.Equal(Chat.UserName + "[#FFFFF] : you ****** car", Row(0));
        Assert.Equal("", Commands.Find("Chat/Input").GetComponent<UIInput>().text);
        Assert.Equal("you ****** car", ((ChatMessage)Chat.chatMsgs["Global"].Single()).Message);
        Assert.Equal("me", bob.Heard<ChatMessage>(m => m.Message == "you ****** car").SenderId);
        // The player's own row has no pm button. Bob's row further down has one.
        Assert.Null(Commands.Find("Chat/View/Table/msg_000/ltr/pm"));
        // Even a null payload gives a message that becomes loaded, so waiting on it does not hang.
        var empty = Chat.ChatMessageDeserialize(null);
        World.Until(() => empty.GetIsLoaded());
        // A payload that is not JSON does not hold up the messages decoded after it.
        Chat.ChatMessageDeserialize(Encoding.UTF8.GetBytes("{bad"));
        // A round trip through ChatMessageSerialize and ChatMessageDeserialize keeps the text.
        var ok = Chat.ChatMessageDeserialize(Chat.ChatMessageSerialize(Said("bob", "fine")));
        World.Until(() => ok.GetIsLoaded());
        Assert.Equal("fine", ok.Message);

        // Bob's message crosses the shared server into the player's client and becomes row 1.
        bob.Client.PublishMessage("Global", Said("bob", "hi all"));
        World.Until(() => Row(1) != null);
        Assert.Equal("bob[#FFFFF] : hi all", Row(1));
        Assert.NotNull(Commands.Find("Chat/View/Table/msg_001/ltr/pm"));

        // A message without a time shows a blank time, and the rows after it are drawn.
        bob.Client.PublishMessage("Global", new ChatMessage { SenderId = "bob", SenderName = "bob", Message = "early", TimeInSeconds = "" });
        bob.Client.PublishMessage("Global", Said("bob", "later"));
        World.Until(() => Row(3) != null);
        Assert.Equal("bob[#FFFFF] : later", Row(3));
        // Row 2 is "early", sent with an empty TimeInSeconds.
        Assert.Equal("", Commands.Find("Chat/View/Table/msg_002/ltr/time").GetComponent<UILabel>().text);
    }

    [Fact]
    public void FilterIsCachedEncryptedAndMasksOnlyWholeSpaceSeparatedWords()
    {
        Garage();
        string cache = Application.persistentDataPath + "/filter_list.txt";
        // The list is cached encrypted at filter_list.txt, and only decrypting it shows the entry.
        // The update_time of the served list is kept as filter_list_timestamp.
        Assert.Contains("\"stupid\":\"******\"", Encrypt.DecryptString(File.ReadAllText(cache)));
        Assert.Equal("7", PlayerPrefs.GetString("filter_list_timestamp"));
        // Traced: "Stupid," keeps its comma as part of the word and so stays unmasked, while
        // "stupid" and "STUPID" are masked whatever their case.
        Assert.Equal("Stupid, ****** ******", ChatFilter.Instance.ProcessText("Stupid, stupid STUPID"));
        // Input of only spaces comes back empty.
        Assert.Equal(string.Empty, ChatFilter.Instance.ProcessText("   "));

        // Next start: the cached list is in force before (and without) a newer list from the server.
        World.Serve("get_word_filter", "{\"is_new\":false}");
        // The filter is destroyed and a new one made after a frame. The new one must mask from the
        // cache at once.
        Object.Destroy(ChatFilter.Instance);
        World.Frames(1);
        var filter = new GameObject("Filter").AddComponent<ChatFilter>();
        Assert.Equal("******", filter.ProcessText("stupid"));
        // The new filter asks the server with time=7, its cached timestamp. The answer has is_new
        // false, so after five more frames the cached mask still applies.
        World.Until(() => World.Server.Received.Any(r => r.Contains("get_word_filter.jsp") && r.Contains("time=7")));
        World.Frames(5);
        Assert.Equal("******", filter.ProcessText("stupid"));
    }

    [Fact]
    public void SameMessageAgainWithinTheChatIntervalIsDroppedAsSpam()
    {
        Garage();
        var bob = new Peer("bob", "Global");
        // Traced against the five-second window: the second "hi stupid" is dropped, so bob hears
        // "hi ******" once. The second "ho" comes after lastMessage.Time is moved back six
        // seconds, so both arrive. The join announcement is sent twice and arrives twice, so that
        // text is not held back as a repeat.
        Chat.DoSend("Global", "hi stupid");
        Chat.DoSend("Global", "hi stupid");
        Chat.DoSend("Global", "ho");
        Chat.lastMessage.Time = DateTime.Now.AddSeconds(-6);
        Chat.DoSend("Global", "ho");
        Chat.DoSend("Global", "[00FF00]has joined the room!");
        Chat.DoSend("Global", "[00FF00]has joined the room!");
        // Waits for the last send and then a few frames, so that Count sees every earlier
        // delivery.
        bob.Heard<ChatMessage>(m => m.Message == "[00FF00]has joined the room!");
        World.Frames(5);
        Assert.Equal(new[] { 1, 2, 2 }, new[] { bob.Count("hi ******"), bob.Count("ho"), bob.Count("[00FF00]has joined the room!") });
    }

    [Fact]
    public void ChannelsGlobalCountryClubAndGameAreSubscribedAndStatusGoesToFriends()
    {
        // The garage asks for the player's club at its start.
        Garage("ae", "{\"club\":{\"club_info\":{\"ID\":3,\"name\":\"Falcons\",\"active\":true},\"members\":[{\"profileID\":\"me\"},{\"profileID\":\"bob\"}]}}");
        Assert.Contains("ae", Chat.JoinedChannels);
        var bob = new Peer("bob", "ae");
        OpenChat();
        // The Local tab selects the country channel, which is where bob's message shows up as row
        // 0.
        Click("Chat/Local_button");
        World.Frames(10);
        bob.Client.PublishMessage("ae", Said("bob", "salam"));
        World.Until(() => Row(0) == "bob[#FFFFF] : salam");
        Assert.Equal("ae", ChatRoom.Instance.selectedChannelName);

        // Game tab in a race room: the channel is the room's, and the player announces arrival there.
        InRoom("race1");
        // Bob subscribes to the room's channel before the Game tab is opened, so he hears the
        // player's arrival message there.
        bob.Client.Subscribe(new[] { "race1" });
        Click("Chat/Game_button");
        bob.Heard<ChatMessage>(m => m.Message == "[00FF00]has joined the room!" && m.SenderId == "me");
        Assert.Contains("race1", Chat.JoinedChannels);

        // Club chat: the club's channel, whose members become chat friends whose status the player sees.
        World.Until(() => DriftClubManager.instance.joinedClub != null);
        GuiManager.SetGui("ClubChat");
        // Opening club chat joins the channel named after the club and adds its members as chat
        // friends. Bob is already connected, so his status shows as Online.
        World.Until(() => Chat.JoinedChannels.Contains("Falcons") && Chat.GetUserStatus("bob") == ChatUserStatus.Online);
        // Bob's Playing status carries "race9" as its message, which the player keeps in
        // playingOnline.
        bob.Client.SetOnlineStatus(ChatUserStatus.Playing, "race9");
        World.Until(() => Chat.GetUserStatus("bob") == ChatUserStatus.Playing);
        Assert.Equal("race9", Chat.playingOnline["bob"].message);
    }

    [Fact]
    public void ReportSendsTheChannelAndMuteHidesTheSender()
    {
        Garage();
        var bob = new Peer("bob", "Global");
        OpenChat();
        bob.Client.PublishMessage("Global", Said("bob", "buy gold here"));
        Chat.DoSend("Global", "no thanks");
        World.Until(() => Row(1) != null);

        // Row 0 is bob's message. DoReport asks for confirmation before it sends anything.
        Commands.Find("Chat/View/Table/msg_000").SendMessage("DoReport");
        Yes("Report this player?");
        World.Until(() => World.Server.Received.Any(r => r.Contains("report.jsp")));
        string report = World.Server.Received.First(r => r.Contains("report.jsp"));
        Assert.Contains("targetID=bob", report);
        // The report is form-encoded, so '+' is turned back into a space before unescaping. That
        // lets the reported text be found.
        Assert.Contains("buy gold here", Uri.UnescapeDataString(report.Replace('+', ' ')));

        Click("Chat/Mute");
        // The first time mute is used, a how-to hint has to be confirmed before a row's mute
        // button can be pressed.
        Yes("to mute them");  // first use: the how-to hint
        Click("Chat/View/Table/msg_000/ltr/mute");
        Yes("Mute bob?");
        World.Frames(2);
        // Once bob is muted, his row disappears and the player's own message moves up to row 0.
        Assert.Equal(Chat.UserName + "[#FFFFF] : no thanks", Row(0));
        Assert.Null(Row(1));
        Assert.Contains("bob", Chat.MutedFriends);
    }

    [Fact]
    public void FriendAndGroupInvitesAreAnsweredThroughPrivateMessages()
    {
        Garage();
        var ann = new Peer("ann");
        Chat.SendAddFriendRequest("ann");
        // The request reaches ann as a private AddFriendMessage whose text holds the player's
        // name.
        Assert.Equal(Chat.UserName + " wants to add you as friend", ann.Heard<AddFriendMessage>(m => true).Message);
        ann.Client.SendPrivateMessage("me", new AddFriendMessage { Sender = "Ann", Message = "Ann accepted", Accept = true });
        // Ann's acceptance makes her a chat friend, and her current status (Online) reaches the
        // player.
        World.Until(() => Chat.GetUserStatus("ann") == ChatUserStatus.Online);

        var cy = new Peer("cy");
        cy.Client.SendPrivateMessage("me", new AddFriendMessage { Sender = "Cy", Message = "Cy wants to add you as friend" });
        World.Until(() => Box("Cy wants to add you as friend"));
        Assert.Equal("Cy wants to add you as friend", Commands.Find("MessageBox/Message/Label").GetComponent<UILabel>().text);
        // Confirming an incoming friend request sends an accepting AddFriendMessage back to cy
        // with the player's name in it.
        Yes("Cy wants to add you as friend");
        Assert.True(cy.Heard<AddFriendMessage>(m => m.Accept).Message == Chat.UserName + " accepted your friend request");

        var group = new ChatGroup { GroupId = "g_cy", GroupName = "Cy's", Members = new List<string> { "cy" } };
        cy.Client.SendPrivateMessage("me", new InviteMessage { Message = "Cy wants to add you in group : Cy's", Group = group });
        Yes("Cy wants to add you in group");
        // Accepting a group invite joins a channel named by GroupId, and cy gets an accepting
        // InviteMessage carrying the group back.
        World.Until(() => Chat.JoinedChannels.Contains("g_cy"));
        Assert.Equal("g_cy", cy.Heard<InviteMessage>(m => m.Accept).Group.GroupId);

        Chat.SendInviteGroupRequest("ann", "g_cy");
        // The player's invite to ann carries the name of group g_cy, which the player learned from
        // cy's invite.
        Assert.Equal("Cy's", ann.Heard<InviteMessage>(m => !m.Accept).Group.GroupName);
    }

    static void InRoom(string room)
    {
        PhotonNetwork.ConnectUsingSettings("1.0");
        // The room can only be created once Photon has reached the lobby.
        World.Until(() => PhotonNetwork.connectionStateDetailed == ClientState.JoinedLobby);
        PhotonNetwork.CreateRoom(room, new RoomOptions { maxPlayers = 4 }, null);
        World.Until(() => PhotonNetwork.inRoom);
    }

    [Fact]
    public void InviteButtonOnARowInvitesThatPlayerToTheRoom()
    {
        Garage();
        var bob = new Peer("bob", "Global");
        InRoom("race2");
        OpenChat();
        bob.Client.PublishMessage("Global", Said("bob", "race?"));
        World.Until(() => Row(0) != null);
        Assert.Null(Commands.Find("Chat/View/Table/msg_000/ltr/invite"));
        Click("Chat/Invite");
        Yes("to invite them");
        Click("Chat/View/Table/msg_000/ltr/invite");
        Yes("Invite bob?");
        Assert.Equal("race2", bob.Heard<ChatMessageV2>(m => m.Type == ChatMessage.INVITE && m.ReceiverId == "bob").RoomName);
        World.Until(() => Row(1) == "[ffffff]You invited bob to play with you.");
    }

    /// <summary>
    /// Bob plays in his room and invites the player on Global: the received message (ChatManager) and the invite row
    /// (ChatIcon) are the one merged ChatMessage; Join asks for a session token and joins with it.
    /// </summary>
    static void InviteFromPlayingFriend(string bobId, string roomType, bool raceStarted = false)
    {
        Garage();
        // Version 7 and web rooms go with the game list served below, whose room declares version
        // 7.0 and the device's platform and bundle.
        NetworkLobby.version = 7;
        NetworkLobby.UseWebRooms = true;
        string room = "room_" + bobId, props = "{\"gameIsPlaying\":true,\"RoomType\":\"" + roomType + "\",\"version\":7.0,\"platform\":\"" + NetworkLobby.DevicePlatform + "\",\"bundle\":\"" + GameConfig.bundleIdentifier + "\"}";
        World.Serve("get_game_list", "[{\"GameId\":\"" + room + "\",\"ActorNr\":1,\"Region\":\"eu\",\"CreateOptions\":{\"MaxPlayers\":4,\"CustomProperties\":" + props + "}}]");
        var roomProps = new Hashtable { { "gameTrack", "ParkingDrift" }, { "gameIsPlaying", true }, { "sessionIsBlocked", false }, { "RoomType", roomType } };
        // Bob's room is simulated on the Photon side. His gameStarted property is what decides
        // between a late join into a race under way and waiting in the garage.
        PhotonNetwork.SimulateRemoteRoom(room, new RoomOptions { maxPlayers = 4, CustomRoomProperties = roomProps }, bobId, new Hashtable { { "gameStarted", raceStarted } });
        var bob = new Peer(bobId, "Global");
        // Bob's status is Playing, with the room name as its message, and he is added as a friend,
        // as a playing friend's invite needs.
        bob.Client.SetOnlineStatus(ChatUserStatus.Playing, room);
        FriendsManager.Instance.AddFriend(new AddFriendMessage { Sender = bobId });
        OpenChat();
        bob.Client.PublishMessage("Global", Said(bobId, "Invite", ChatMessage.INVITE));
        // Waits until row 0 shows a join button, passing 15 as Until's second argument.
        World.Until(() => Commands.Find("Chat/View/Table/msg_000/ltr/join") != null, 15);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void InviteRowOfAPlayingFriendJoinsHisRoomWithASessionToken(bool raceStarted)
    {
        // Each case uses its own sender ID, so the room and the friend differ between the two
        // runs.
        InviteFromPlayingFriend(raceStarted ? "bob_late" : "bob", "Free", raceStarted);
        var received = (ChatMessage)Chat.chatMsgs["Global"].Single();
        Assert.IsType<ChatMessageV2>(received);
        // The row holds the very object ChatManager stored, not a copy.
        Assert.Same(received, Commands.Find("Chat/View/Table/msg_000").GetComponent<ChatIcon>().currentChatMessage);
        Assert.Equal("[ffffff]" + received.SenderName + " invited you to play", Row(0));

        World.Serve("get_token", "{\"Token\":\"tok-1\",\"Vip\":true}");
        Click("Chat/View/Table/msg_000/ltr/join");
        Yes("Join " + received.SenderName + "'s game?");
        World.Until(() => PhotonNetwork.inRoom);
        Assert.Equal("room_" + received.SenderName, PhotonNetwork.room.name);
        // The token from get_token is set as the player's SessionToken property in the room that
        // was joined.
        Assert.Equal("tok-1", PhotonNetwork.player.customProperties["SessionToken"]);
        Assert.Equal("ChatJoin", NetworkLobby.guiState);
        // A race under way is joined late: its track loads; otherwise the chat closes and the player waits in the garage.
        World.Until(() => Engine.LoadedLevelName == (raceStarted ? "ParkingDrift" : "MainmenuGarage") && (raceStarted || Commands.Find("Chat") == null));
    }

    [Theory]
    [InlineData("Soccer", "{\"Token\":\"tok-1\"}", "Soccer Arena")]
    [InlineData("Free", "{\"Error\":\"bad token\"}", "bad token")]
    public void JoinFromAnInviteStopsWithoutTheSoccerArenaOrAValidToken(string roomType, string token, string refusal)
    {
        // The sender ID includes the room type, so each case has its own room.
        InviteFromPlayingFriend("bob_" + roomType, roomType);
        ToggleUnlockButton.SoccerArena = false;
        World.Serve("get_token", token);
        Click("Chat/View/Table/msg_000/ltr/join");
        // A Soccer room is refused while the arena is locked, before any question is asked. Only
        // the Free room asks to join and then fails on the error token.
        if (roomType == "Free") Yes("Join");
        World.Until(() => Box(refusal));
        World.Frames(10);
        Assert.False(PhotonNetwork.inRoom);
        // After a refusal the player is in no room and has no SessionToken property.
        Assert.False(PhotonNetwork.player.customProperties.ContainsKey("SessionToken"));
    }
}
