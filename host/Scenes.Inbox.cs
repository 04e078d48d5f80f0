// The inbox in the garage: InboxManager (the IM socket, with SpeedHackChecker asking it for the server time), the inbox
// button (SetActive, as the game's inbox opener) and the hidden inbox panel (Prefabs.Inbox.cs), the push and online-status
// checkboxes, and "OtherInboxUsers": the host's stand-in for a friend's phone on the IM stand-in. On click Sara (her id is
// "f1") logs in on the IM socket and answers each private message she gets.
using System;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public static partial class Scenes
{
    [SceneAddon("MainmenuGarage")]
    static void InboxGarage()
    {
        var manager = Make.Obj("InboxManager", null, typeof(InboxManager), typeof(SpeedHackChecker)).GetComponent<InboxManager>();
        // The lists as a scene saves them: empty.
        manager.allIMFriends = new List<IMResponeFriend>();
        manager.allNewMessages = new List<IMMessage>();

        GameObject root = GameObject.Find("UI Root") ?? Make.UiRoot();
        var grid = GameObject.Find("_Inst_GarageScene/carView/camera").GetComponent<UIGridSelected>();
        var open = Make.Button("InboxButton", root, typeof(SetActive)).GetComponent<SetActive>();
        open.go = Prefabs.InboxPanel(root, grid);
        open.enable = true;
        InboxCheckbox("PushNotifications", root, manager.gameObject, "SetPushNotificationState");
        InboxCheckbox("ShowOnline", root, manager.gameObject, "SetOnlineStatus");

        Make.Button("Sara", Make.Obj("OtherInboxUsers", null), typeof(OtherInboxUser)).GetComponent<OtherInboxUser>().id = "f1";
    }

    /// <summary>A checkbox that sends its state (true 1, false 0) to the InboxManager's setting.</summary>
    static void InboxCheckbox(string name, GameObject parent, GameObject manager, string function)
    {
        var box = Make.Button(name, parent, typeof(UICheckboxDynamic)).GetComponent<UICheckboxDynamic>();
        box.checkSprite = Make.Obj("Checked", box.gameObject);
        box.eventReceiver = manager;
        box.functionName = function;
        box.startsChecked = true;
    }
}

/// <summary>A friend's phone on the IM stand-in (see Scenes.Inbox.cs): logs in as id and answers each message she gets.</summary>
public class OtherInboxUser : MonoBehaviour
{
    public string id;
    ClientWebSocket socket;

    void OnClick()
    {
        if (socket == null) Task.Run(Run);
    }

    void OnDestroy() { if (socket != null) socket.Abort(); }

    async Task Run()
    {
        // The ports InboxManager tries on the same host (80 aside).
        foreach (int port in new[] { 12008, 22008 })
        {
            socket = new ClientWebSocket();
            try { await socket.ConnectAsync(new Uri("ws://" + ConfigFile.IM_DOMAIN + ":" + port + "/DubaiDriftIM/im"), CancellationToken.None); break; }
            catch (WebSocketException) { }
        }
        await Send("IMLogin:" + LitJson.JsonMapper.ToJson(new IMLogin { userID = id, name = name, version = 3 }));
        var buffer = new byte[65536];
        while (socket.State == WebSocketState.Open)
        {
            WebSocketReceiveResult r;
            try { r = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None); }
            catch (Exception) { return; }
            string text = Encoding.UTF8.GetString(buffer, 0, r.Count);
            if (!text.StartsWith("IMMessage:")) continue;
            IMMessage got = LitJson.JsonMapper.ToObject<IMMessage>(text.Substring("IMMessage:".Length));
            if (got.userID == id) continue;
            Debug.Log(name + " got from " + got.name + ": " + got.message);
            var reply = new IMMessage { name = name, to = got.userID, toName = got.name, message = name + " got: " + got.message };
            await Send("IMMessage:" + reply.ToJson());
        }
    }

    Task Send(string text)
    {
        return socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None);
    }
}
