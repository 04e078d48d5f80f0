// The multiplayer lobby's screens: the multiplayer menu ("photon_multiplayer_menu": join, create, quick play), the
// create-game screen with its difficulty grid ("photon_CreateGame", PhotonDifficultyButton; "multiplayer_menu" is the
// same with DifficultyButton, which pings the master server first, and is also the single-player difficulty screen the
// track screen opens), the room list ("photon_AllRooms", one MultiplayerUpdateHostIcon row per room) and the room
// ("photon_multiplayer_players" / "multiplayer_players": one MultiplayerUpdatePlayerIcon row per player with its kick
// button, the start button, the countdown, and leave, which goes back to the multiplayer menu).
using UnityEngine;

public static partial class Prefabs
{
    [Prefab("photon_multiplayer_menu")]
    static GameObject MultiplayerMenu()
    {
        var screen = Make.Obj("photon_multiplayer_menu", null, typeof(PhotonShowAllRoomsButton));
        Make.Label("Title", screen, "Multiplayer");
        Make.Button("Join", screen, typeof(ButtonMultiplayerJoin));
        Make.Button("Create", screen, typeof(PhotonCreateHostButton));
        Make.Button("QuickPlay", screen, typeof(MultiplayerQuickPlay));
        Make.Button("Back", screen, typeof(BackWhenClicked));
        return screen;
    }

    [Prefab("photon_CreateGame")]
    static GameObject PhotonCreateGame() { return CreateGame("photon_CreateGame", typeof(PhotonDifficultyButton)); }

    [Prefab("multiplayer_menu")]
    static GameObject ClassicCreateGame() { return CreateGame("multiplayer_menu", typeof(DifficultyButton)); }

    /// <summary>The difficulties of "difficultiesList" on a draggable camera's grid; the first is chosen at once in multiplayer
    /// (and by DifficultyButton in free mode).</summary>
    static GameObject CreateGame(string name, System.Type button)
    {
        var screen = Make.Obj(name, null);
        Make.Label("Title", screen, "Create game");
        var camera = Make.Obj("camera", screen, typeof(Camera), typeof(UIDraggableCamera));
        var items = Make.Obj("items", screen);
        var grid = camera.AddComponent<UIGridSelected>();
        grid.nodesParent = items;
        var difficulties = DifficultyListData.Get().difficulties;
        for (int i = 0; i < difficulties.Length; i++)
        {
            var item = Make.Button(difficulties[i].name, items, typeof(UIDragCamera), button).At(i);
            item.GetComponent<UIDragCamera>().draggableCamera = camera.GetComponent<UIDraggableCamera>();
            if (button == typeof(PhotonDifficultyButton)) item.GetComponent<PhotonDifficultyButton>().index = i;
            else item.GetComponent<DifficultyButton>().index = i;
        }
        Make.Button("Back", screen, typeof(BackWhenClicked));
        return screen;
    }

    [Prefab("photon_AllRooms")]
    static GameObject AllRooms()
    {
        var screen = Make.Obj("photon_AllRooms", null);
        Make.Label("Title", screen, "Rooms");
        var list = Make.Obj("Rooms", screen, typeof(UITable), typeof(MultiplayerRoomsFiller));
        var row = Make.Obj("Room", screen, typeof(BoxCollider), typeof(HostInformation));
        var icon = row.AddComponent<MultiplayerUpdateHostIcon>();
        icon.hostLabel = Make.DynLabel("Host", row);
        icon.playersLabel = Make.DynLabel("Players", row);
        icon.pingLabel = Make.DynLabel("Ping", row);
        icon.trackIcon = Make.Icon("Track", row);
        icon.difficultyIcon = Make.Icon("Difficulty", row);
        icon.modeIcon = Make.Icon("Mode", row);
        var join = row.AddComponent<UIButtonMessage>();
        join.target = list;
        join.functionName = "Join";
        row.SetActive(false);
        var filler = list.GetComponent<MultiplayerRoomsFiller>();
        filler.roomIcon = row;
        filler.table = list.GetComponent<UITable>();
        filler.table.columns = 1;
        // The rows' joins are made here: a failed one is told.
        Make.Button("Back", screen, typeof(BackWhenClicked), typeof(PhotonButtonMultiplayerEnd));
        return screen;
    }

    [Prefab("photon_multiplayer_players"), Prefab("multiplayer_players")]
    static GameObject RoomPlayers(string name)
    {
        var screen = Make.Obj(name, null);
        Make.Label("Title", screen, "Room");
        var list = Make.Obj("Players", screen, typeof(UITable), typeof(MultiplayerPlayersFiller));
        var row = Make.Obj("Player", screen, typeof(MultiplayerPlayerInformation), typeof(PhotonPlayerInformation));
        var icon = row.AddComponent<MultiplayerUpdatePlayerIcon>();
        icon.nameLabel = Make.DynLabel("Name", row);
        icon.stateLabel = Make.DynLabel("State", row);
        icon.pingLabel = Make.DynLabel("Ping", row);
        icon.icon = Make.Icon("HostIcon", row);
        icon.background = Make.Icon("Background", row);
        Make.Button("Kick", row, typeof(PhotonCickPlayer));
        row.SetActive(false);
        var filler = list.GetComponent<MultiplayerPlayersFiller>();
        filler.playerIcon = row;
        filler.table = list.GetComponent<UITable>();
        filler.table.columns = 1;

        var countdown = Make.Obj("Countdown", screen, typeof(ServerCountStart)).GetComponent<ServerCountStart>();
        countdown.titleLabel = Make.Label("Title", countdown.gameObject, "Starting in");
        countdown.label = Make.DynLabel("Count", countdown.gameObject);
        Make.Button("Start", screen, typeof(ButtonMultiplayerStart));
        Make.Button("Leave", screen, typeof(PhotonButtonMultiplayerEnd), typeof(ClearThenDoCommand)).GetComponent<ClearThenDoCommand>().command = "photon_multiplayer_menu";
        return screen;
    }
}
