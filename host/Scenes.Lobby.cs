// The multiplayer lobby in the garage: the NetworkLobby (kept across scenes, with its PhotonView) and the button that
// opens the multiplayer menu (Prefabs.Lobby.cs). "OtherDevices" is the host's stand-in for the other players' phones,
// which Photon's in-process stand-in only simulates: Guest joins the local player's room with this game's version,
// OldGuest with another, and HostAli opens a room hosted by Ali for the local player to find and join.
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

public static partial class Scenes
{
    [SceneAddon("MainmenuGarage")]
    static void LobbyGarage()
    {
        if (Object.FindObjectOfType<NetworkLobby>() == null) Make.Obj("NetworkLobby", null, typeof(PhotonView), typeof(NetworkLobby));
        GameObject root = GameObject.Find("UI Root") ?? Make.UiRoot();
        Make.Opener("MultiplayerButton", root, "photon_multiplayer_menu");

        var devices = Make.Obj("OtherDevices", null);
        Make.Button("Guest", devices, typeof(OtherDevice)).GetComponent<OtherDevice>().player = "Guest";
        var old = Make.Button("OldGuest", devices, typeof(OtherDevice)).GetComponent<OtherDevice>();
        old.player = "OldGuest";
        old.versionOffset = -1;
        var host = Make.Button("HostAli", devices, typeof(OtherDevice)).GetComponent<OtherDevice>();
        host.player = "Ali";
        host.hostsRoom = true;
    }
}

/// <summary>Another player's device: on click its player joins the local player's room, or opens a room of its own.</summary>
public class OtherDevice : MonoBehaviour
{
    public string player;
    public double versionOffset;
    public bool hostsRoom;

    void OnClick()
    {
        var me = new Hashtable { { "version", NetworkLobby.version + versionOffset }, { "SessionToken", "token-" + player },
            { "CarID", "NissanPatrol" }, { "rank", 0f }, { "platform", NetworkLobby.DevicePlatform } };
        if (!hostsRoom)
        {
            PhotonNetwork.SimulateRemotePlayerJoin(player, me);
            return;
        }
        // The room as NetworkLobby.TakeTheToken creates it.
        var room = new Hashtable { { "gameTrack", "ParkingDrift" }, { "playerName", player }, { "RoomType", "" }, { "gameIsPlaying", false },
            { "sessionIsBlocked", false }, { "sessionTime", (double)(NetworkLobby.ServerTime / 1000) }, { "version", NetworkLobby.version },
            { "platform", NetworkLobby.DevicePlatform }, { "room_password", "" }, { "cycle_map", "false" }, { "MaxPlayers", 4 }, { "PlayersCount", 1 } };
        var keys = room.Keys.Select(k => (string)k).ToArray();
        PhotonNetwork.SimulateRemoteRoom("room-of-" + player, new RoomOptions { maxPlayers = 6, CustomRoomProperties = room, CustomRoomPropertiesForLobby = keys }, player, me);
    }
}
