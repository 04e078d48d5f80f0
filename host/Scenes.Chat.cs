// The garage's chat: the chat client and word filter (on an object that lives across scenes, as on the game's
// persistent managers), the buttons that open the chat screens (Prefabs.Chat.cs), and "OtherChatUsers": the host's
// stand-in for another player's phone on the chat server. On click Sara comes online, asks the player to be friends,
// plays in her own room and invites the player to it on Global (as her game's ChatManager.DoInvite would), then logs
// what she hears back. Her room is listed to the player as the server lists rooms (get_game_list.json in the server
// stand-in's data) when the config turns web rooms on.
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using UnityEngine;

public static partial class Scenes
{
    [SceneAddon("MainmenuGarage")]
    static void ChatGarage()
    {
        if (ChatManager.Instance == null)
            Object.DontDestroyOnLoad(Make.Obj("ChatManager", null, typeof(ChatFilter), typeof(ChatManager)));
        GameObject root = GameObject.Find("UI Root") ?? Make.UiRoot();
        var button = Make.Opener("ChatButton", root, "Chat");
        button.AddComponent<ChatButton>();
        Make.Obj("Bubble", button, typeof(ChatBubble));
        Make.Opener("ClubChatButton", root, "ClubChat");
        Make.Button("Sara", Make.Obj("OtherChatUsers", null), typeof(OtherChatUser));
    }
}

/// <summary>Another player on the chat server stand-in (see Scenes.Chat.cs).</summary>
public class OtherChatUser : MonoBehaviour, IChatClientListener
{
    ChatClient client;

    void OnClick()
    {
        client = new ChatClient(this);
        client.Connect(ConfigFile.ChatAppId, "1.0", new AuthenticationValues { UserId = name });
    }

    void Update() { if (client != null) client.Service(); }

    public void OnConnected()
    {
        string room = "room-of-" + name, me = ChatManager.Instance.chatClient.UserId;
        // Her room as NetworkLobby.TakeTheToken creates it, with the race under way.
        var props = new Hashtable { { "gameTrack", "ParkingDrift" }, { "playerName", name }, { "RoomType", "Free" }, { "gameIsPlaying", true },
            { "sessionIsBlocked", false }, { "version", NetworkLobby.version }, { "platform", NetworkLobby.DevicePlatform }, { "room_password", "" } };
        var options = new RoomOptions { maxPlayers = 4, CustomRoomProperties = props, CustomRoomPropertiesForLobby = props.Keys.Cast<string>().ToArray() };
        PhotonNetwork.SimulateRemoteRoom(room, options, name, new Hashtable { { "gameStarted", false } });
        client.Subscribe(new[] { "Global" });
        client.SetOnlineStatus(ChatUserStatus.Playing, room);
        client.SendPrivateMessage(me, new AddFriendMessage { Sender = name, Message = name + " wants to add you as friend" });
        client.PublishMessage("Global", new ChatMessageV2 { SenderId = name, SenderName = name, Type = ChatMessage.INVITE, Message = "Invite", ReceiverId = me, RoomName = room });
    }

    public void OnPrivateMessage(string sender, object message, string channelName)
    {
        if (sender != name) Debug.Log(name + " got from " + sender + ": " + ((MessageClass)message).Message);
    }

    public void DebugReturn(DebugLevel level, string message) { Debug.Log(name + ": " + message); }
    public void OnDisconnected() { }
    public void OnChatStateChange(ChatState state) { }
    public void OnGetMessages(string channelName, string[] senders, object[] messages) { }
    public void OnSubscribed(string[] channels, bool[] results) { }
    public void OnUnsubscribed(string[] channels) { }
    public void OnStatusUpdate(string user, int status, bool gotMessage, object message) { }
}
