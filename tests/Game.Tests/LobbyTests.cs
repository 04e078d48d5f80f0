using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using ExitGames.Client.Photon;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>The multiplayer lobby: creating, listing and joining rooms, the checks at the door, the start countdown, the
/// room's teams, LAN discovery, and the race's 3-2-1-GO.</summary>
public class LobbyTests : IDisposable
{
    public void Dispose()
    {
        NetworkLobby.version = -1;
        NetworkLobby.UseWebRooms = false;
        NetworkLobby.guiState = string.Empty;
    }

    static GameObject Find(string path) { return Commands.Find(path); }

    static string Text(string path) { return Find(path).GetComponent<UILabel>().text; }

    /// <summary>The garage of a player of game version 7 who chose a track, with the server's token, time and country.</summary>
    static void Garage(string track = "ParkingDrift", bool token = true)
    {
        GarageTests.Reset();
        if (ThreadTasks.instance == null)
        {
            ThreadTasks.instance = new GameObject("ThreadTasks").AddComponent<ThreadTasks>();
            ThreadTasks.instance.Init();
        }
        NetworkLobby.version = 7;
        if (token) World.Serve("get_token", "{'Token':'tok-me'}");
        World.Serve("verify_token", "{'Valid':1}");
        World.Serve("get_time", "1700000000000");
        World.Serve("get_country", "{'cc':'AE'}");
        PlayerPrefsWrapper.SetString("gameTrack", track);
        World.Load("MainmenuGarage");
        World.Frames(2);
        while (World.Server.Received.TryDequeue(out _)) { }
    }

    static void CreateRoom()
    {
        GarageTests.Click("MultiplayerButton");
        GarageTests.Click("photon_multiplayer_menu/Create");
        World.Until(() => PhotonNetwork.inRoom);
    }

    static string[] Rows(string screen = "photon_multiplayer_players")
    {
        GameObject list = Find(screen + "/Players");
        return list == null ? new string[0] : list.GetComponentsInChildren<MultiplayerUpdatePlayerIcon>().Select(r => r.nameLabel.Label.text).ToArray();
    }

    static PhotonPlayer Player(string name) { return PhotonNetwork.playerList.FirstOrDefault(p => p.name == name); }

    [Fact]
    public void APlayerCreatesARoomAGuestJoinsBothShowAndTheCountdownLoadsTheTrack()
    {
        Garage();
        CreateRoom();
        Assert.Contains(World.Server.Received, r => r.Contains("/get_token.jsp"));
        var room = PhotonNetwork.room.customProperties;
        Assert.Equal("ParkingDrift", room["gameTrack"]);
        Assert.Equal("AE", room["Country"]);
        Assert.InRange((double)room["sessionTime"], 1700000000.0, 1700000100.0);
        Assert.Equal("tok-me", PhotonNetwork.player.customProperties["SessionToken"]);
        World.Until(() => Rows().SequenceEqual(new[] { "player" }));
        NetworkLobby.Instance.SendMessage("OnSendRateChanged", "send rate 15");
        Assert.Equal(15, PhotonNetwork.sendRate);

        GarageTests.Click("Guest");
        World.Until(() => Rows().Length == 2);
        Assert.Equal(new[] { "player", "Guest" }, Rows());
        Assert.Null(Find("Players/player_1/Kick"));
        Assert.NotNull(Find("Players/player_2/Kick"));
        World.Until(() => World.Server.Received.Any(r => r.Contains("/verify_token.jsp") && r.Contains("token=token-Guest")));

        // The guest is not ready: the master counts down from 15, and starts at once when everyone is ready.
        GarageTests.Click("photon_multiplayer_players/Start");
        World.Until(() => Text("Countdown/Count") == "14");
        Assert.Equal(Color.green, Find("Countdown/Count").GetComponent<UILabelDynamic>().color);
        Assert.Equal("Started", Text("Players/player_1/State"));
        Player("Guest").customProperties["readyToStart"] = true;
        World.Until(() => Engine.LoadedLevelName == "ParkingDrift");
        Assert.True(PhotonNetwork.inRoom);
        Assert.Equal(2, PhotonNetwork.playerList.Length);
        World.Until(() => true.Equals(PhotonNetwork.player.customProperties["levelIsLoaded"]));
    }

    [Fact]
    public void APlayerOfAnotherVersionOrWithoutAGoodTokenIsKeptOut()
    {
        Garage();
        CreateRoom();
        GarageTests.Click("OldGuest");
        World.Frames(3);
        Assert.Null(Player("OldGuest"));

        PhotonNetwork.SimulateRemotePlayerJoin("NoToken", new Hashtable { { "version", 7.0 }, { "CarID", "NissanPatrol" } });
        World.Frames(3);
        Assert.Null(Player("NoToken"));

        World.Serve("verify_token", "{'Valid':0}");
        GarageTests.Click("Guest");
        World.Until(() => World.Server.Received.Any(r => r.Contains("/verify_token.jsp") && r.Contains("token=token-Guest")));
        World.Until(() => Player("Guest") == null);
        World.Until(() => Rows().Length == 1);
    }

    [Fact]
    public void TheMasterKicksAPlayerFromItsRowAndLeaves()
    {
        Garage();
        CreateRoom();
        GarageTests.Click("Guest");
        World.Until(() => Find("Players/player_2/Kick") != null);
        GarageTests.Click("Players/player_2/Kick");
        World.Until(() => Rows().Length == 1);
        Assert.Null(Player("Guest"));
        GarageTests.Click("photon_multiplayer_players/Leave");
        World.Frames(30);
        Assert.False(PhotonNetwork.inRoom);
        Assert.Null(Find("photon_multiplayer_players"));
        Assert.NotNull(Find("photon_multiplayer_menu/Create"));
    }

    [Fact]
    public void WithoutASessionTokenNoRoomIsMadeAndTheNextTryAsksAgain()
    {
        Garage(token: false);
        GarageTests.Click("MultiplayerButton");
        GarageTests.Click("photon_multiplayer_menu/Create");
        World.Until(() => Find("MessageBox/Message/Label") != null);
        Assert.StartsWith("Online drift is not available: 404", Text("MessageBox/Message/Label"));
        Assert.False(PhotonNetwork.inRoom);

        World.Serve("get_token", "{'Token':'tok-me'}");
        GarageTests.Click("MessageBox/Button1");
        GarageTests.Click("photon_multiplayer_menu/Create");
        World.Until(() => PhotonNetwork.inRoom);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheRoomListShowsTheRoomsOfThisVersionAndJoinsTheChosenOne(bool web)
    {
        Garage();
        NetworkLobby.UseWebRooms = web;
        World.Serve("get_game_list", "[{'GameId':'room-of-Ali','ActorNr':1,'Region':'EU','CreateOptions':{'MaxPlayers':6,'CustomProperties':" +
            "{'playerName':'Ali','gameTrack':'ParkingDrift','version':7.0}}},{'GameId':'old','ActorNr':1,'Region':'EU','CreateOptions':" +
            "{'MaxPlayers':6,'CustomProperties':{'playerName':'Old','gameTrack':'Emirates','version':6.0,'platform':'IOS'}}}]");
        GarageTests.Click("HostAli");
        GarageTests.Click("MultiplayerButton");
        GarageTests.Click("photon_multiplayer_menu/Join");
        World.Until(() => Find("photon_AllRooms/Rooms/room_0") != null);
        Assert.Null(Find("photon_AllRooms/Rooms/room_1"));
        Assert.Equal("Ali", Text("room_0/Host"));
        Assert.Equal("1/6", Text("room_0/Players"));
        if (web) Assert.Contains(World.Server.Received, r => r.Contains("/DubaiDriftPhoton/photon/get_game_list.jsp") && r.Contains("multiplayerVersion=7"));

        GarageTests.Click("photon_AllRooms/Rooms/room_0");
        World.Until(() => Rows().Length == 2);
        Assert.Equal("room-of-Ali", PhotonNetwork.room.name);
        Assert.Equal("eu", PhotonNetwork.networkingPeer.CloudRegion);
        Assert.Equal(new[] { "Ali", "player" }, Rows());
        Assert.Equal(7.0, PhotonNetwork.player.customProperties["version"]);
        Assert.Null(Find("Players/player_1/Kick"));
    }

    [Fact]
    public void AFailedJoinFromTheRoomListSaysSo()
    {
        Garage();
        NetworkLobby.UseWebRooms = true;
        World.Serve("get_game_list", "[{'GameId':'gone','ActorNr':1,'Region':'EU','CreateOptions':{'MaxPlayers':6,'CustomProperties':" +
            "{'playerName':'Ali','gameTrack':'ParkingDrift','version':7.0}}}]");
        GarageTests.Click("MultiplayerButton");
        GarageTests.Click("photon_multiplayer_menu/Join");
        World.Until(() => Find("photon_AllRooms/Rooms/room_0") != null);
        GarageTests.Click("photon_AllRooms/Rooms/room_0");
        World.Until(() => Find("MessageBox/Message/Label") != null);
        Assert.Equal("Failed to join the room.", Text("MessageBox/Message/Label"));
        Assert.False(PhotonNetwork.inRoom);

        // Back in the garage while still in the lobby, the region search is called off and the lobby kept.
        World.Until(() => PhotonNetwork.connectionStateDetailed == ClientState.JoinedLobby);
        World.Load("MainmenuGarage");
        World.Frames(60);
        Assert.Equal(ClientState.JoinedLobby, PhotonNetwork.connectionStateDetailed);
    }

    [Fact]
    public void TheClassicCreateButtonPingsTheMasterServerThenOpensTheRoom()
    {
        Garage();
        GarageTests.Click("MultiplayerButton");
        GarageTests.Click("photon_multiplayer_menu/Join");
        World.Until(() => Find("photon_AllRooms") != null);
        GuiManager.SetGui("multiplayer_menu");
        World.Until(() => Rows("multiplayer_players").Length == 1);
        Assert.Equal(900, PlayerPrefsWrapper.GetInt("gameTime"));
        Assert.Equal("Easy", PhotonNetwork.room.customProperties["Difficulty"]);
    }

    [Fact]
    public void SoccerRoomPlayersAreSplitIntoTwoTeams()
    {
        Garage("SoccerDrift");
        CreateRoom();
        Assert.Equal("Soccer", PhotonNetwork.room.customProperties["RoomType"]);
        World.Until(() => PhotonNetwork.player.customProperties["FootballTeam"] != null);
        GarageTests.Click("Guest");
        World.Until(() => Player("Guest").customProperties["FootballTeam"] != null);
        PhotonNetwork.SimulateRemotePlayerJoin("Third", new Hashtable { { "version", 7.0 }, { "SessionToken", "t" }, { "CarID", "NissanPatrol" } });
        World.Until(() => Player("Third").customProperties["FootballTeam"] != null);
        Assert.Equal(new object[] { FootballTeam.Blue, FootballTeam.Red, FootballTeam.Blue },
            PhotonNetwork.playerList.Select(p => p.customProperties["FootballTeam"]).ToArray());
    }

    [Fact]
    public void RoomsAnnouncedOnTheLanAreFoundOnLoopbackAndListedFirst()
    {
        Garage();
        var lobby = NetworkLobby.Instance;
        byte[] packet = Encoding.UTF8.GetBytes(JsonMapper.ToJson(new NetworkLobby.Room { Name = "lan", Version = 7, MaxPlayers = 4, PlayersCount = 1 }));
        using (var udp = new UdpClient()) World.Until(() => { udp.Send(packet, packet.Length, "127.0.0.1", 15151); World.Frames(30); return lobby.LanRooms.Any(r => r.Name == "lan"); });

        Hashtable Props(double time) { return new Hashtable { { "version", 7.0 }, { "sessionTime", time } }; }
        var rooms = new System.Collections.Generic.List<RoomInfo> { new RoomInfo("lan", Props(1), 1, 4, true), new RoomInfo("newer", Props(2), 1, 4, true) };
        NetworkLobby.SortRooms(ref rooms);
        Assert.Equal(new[] { "lan", "newer" }, rooms.Select(r => r.name));
        lobby.LanRooms.Clear();
        NetworkLobby.SortRooms(ref rooms);
        Assert.Equal(new[] { "newer", "lan" }, rooms.Select(r => r.name));
    }

    [Fact]
    public void TheRaceWaitsForTheTutorialThenCountsThreeTwoOneGo()
    {
        World.Reset();
        GameManager.SetGameLogicType("time");
        World.Load("ParkingDrift");
        var proxy = PlayMakerProxy.Instance;
        var session = GameSession.instance;
        World.Until(() => proxy.tutorialObject != null && proxy.tutorialObject.activeSelf);
        World.Frames(150);
        Assert.False(proxy.sprite3.activeSelf);
        Commands.Key("Return");
        Assert.False(proxy.tutorialObject.activeSelf);
        var sprites = new[] { proxy.sprite3, proxy.sprite2, proxy.sprite1, proxy.spriteGo };
        foreach (var sprite in sprites)
        {
            World.Until(() => sprite.activeSelf);
            Assert.Single(sprites, s => s.activeSelf);
        }
        World.Until(() => session.gameStarted);
        Assert.DoesNotContain(sprites, s => s.activeSelf);
        Assert.True(proxy.pauseButton.activeSelf);
    }
}
