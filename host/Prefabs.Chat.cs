// The chat screen the garage opens ("Chat", ChatRoom on its Global/Country/Game tabs; "ClubChat", the same screen on
// the club's channel): the tabs, the text box and send button, the PM/mute/invite modes, and the ChatView list with
// its ChatIcon row (both text directions, with options, report, invite, join, mute and PM buttons).
using UnityEngine;

public static partial class Prefabs
{
    /// <summary>
    /// The Chat prefab is the shared screen with ChatRoom starting on its Global room type;
    /// ClubChat below differs only in its object name and in starting on the Club room type.
    /// </summary>
    [Prefab("Chat")]
    static GameObject Chat() { return ChatScreen("Chat", ChatRoom.RoomType.Global); }

    [Prefab("ClubChat")]
    static GameObject ClubChat() { return ChatScreen("ClubChat", ChatRoom.RoomType.Club); }

    /// <summary>
    /// Every button built here targets the screen object itself, so Unity's SendMessage reaches
    /// each component on it: ChatRoom and PhotonButtonMultiplayerEnd alike.
    /// </summary>
    static GameObject ChatScreen(string name, ChatRoom.RoomType type)
    {
        // An invite's room is joined from here: a failed join is told (PhotonButtonMultiplayerEnd).
        var go = Make.Obj(name, null, typeof(PhotonButtonMultiplayerEnd));
        var room = go.AddComponent<ChatRoom>();
        room.roomType = type;
        // A DynLabel has one font entry, so ChatRoom can write the room's title through its
        // UILabelDynamic.
        room.currentChatLabel = Make.DynLabel("Title", go);
        room.connectedLabel = Make.Label("Connected", go, "Connected");
        room.notConnectedLabel = Make.Label("NotConnected", go, "Connecting...");
        // Each tuple is a button's name and the message it sends to the screen. For example,
        // "Local_button" sends "OnLocal". Every tab also gets a "back_bg" texture child.
        foreach (var tab in new[] { ("Global_button", "OnGlobal"), ("Local_button", "OnLocal"), ("Game_button", "OnGame"), ("eng_button", "OnEN"), ("ar_button", "OnAR") })
            Make.DynTex("back_bg", Make.Send(tab.Item1, go, go, tab.Item2));
        // Flag is found by name, so it depends on the loop above having made "Local_button"
        // directly under the screen. Renaming that entry leaves Find returning null, and reading
        // .gameObject then throws.
        Make.DynTex("Flag", go.transform.Find("Local_button").gameObject);
        room.pmBtn = Make.Send("PM", go, go, "ShowPM");
        room.muteBtn = Make.Send("Mute", go, go, "ShowMute");
        room.inviteButton = Make.Send("Invite", go, go, "ShowInvite");
        // This runs after the three fields are set, so each mode button gets its own "back_bg"
        // texture.
        foreach (var b in new[] { room.pmBtn, room.muteBtn, room.inviteButton }) Make.DynTex("back_bg", b);
        // The text box and the Send button both end in DoSend on the screen; maxChars caps what
        // can be typed at 100 characters.
        room.userInput = Make.Field("Input", go, go, "DoSend");
        room.userInput.maxChars = 100;
        // Send carries a UIButtonMessageParam rather than Make.Send's UIButtonMessage, so its
        // target and function are set by hand here.
        var send = Make.Button("Send", go, typeof(UIButtonMessageParam));
        room.sendButton = send.GetComponent<UIButtonMessageParam>();
        room.sendButton.target = go;
        room.sendButton.functionName = "DoSend";
        Make.DynTex("texture", send);

        // The view's own collider doubles as bigChatCollider; one table column stacks the message
        // rows.
        var view = Make.Obj("View", go, typeof(BoxCollider)).AddComponent<ChatView>();
        view.table = Make.Add<UITable>("Table", view.gameObject);
        view.table.columns = 1;
        view.bigChatCollider = view.GetComponent<BoxCollider>();
        view.GlobalChatLabel = Make.Label("GlobalChat", view.gameObject, "Global");
        view.GameChatLabel = Make.Label("GameChat", view.gameObject, "Game");
        view.chatCamera = Make.Obj("ChatCamera", view.gameObject, typeof(Camera));
        // Templates is inactive, so the row template under it stays hidden, and Commands.Show
        // skips it because it isn't active in the hierarchy.
        var templates = Make.Obj("Templates", go);
        templates.SetActive(false);
        view.chatIconPrefab = ChatRow(templates);
        room.chatView = view;
        return go;
    }

    /// <summary>One message row: the left-to-right and right-to-left widget sets ChatIcon switches between.</summary>
    static GameObject ChatRow(GameObject parent)
    {
        // The row's own collider and ChatIcon sit above both direction sets, which are built from
        // the same layout.
        var row = Make.Obj("Row", parent, typeof(BoxCollider));
        var icon = row.AddComponent<ChatIcon>();
        icon.backImage = Make.Obj("back", row, typeof(UISprite));
        icon.LeftToRight = ChatRowSide("ltr", row);
        icon.RightToLeft = ChatRowSide("rtl", row);
        return row;
    }

    /// <summary>
    /// The invite, join, mute and PM buttons send their Do... message to the row, where ChatIcon is
    /// the component that can take them; report is a bare object.
    /// </summary>
    static ChatIcon.LangeGuiItems ChatRowSide(string name, GameObject row)
    {
        var side = Make.Obj(name, row);
        var items = new ChatIcon.LangeGuiItems
        {
            messageOut = Make.Obj("out", side),
            messageIn = Make.Obj("in", side),
            messageOptions = Make.Button("options", side, typeof(ChatOptions)),
            report = Make.Obj("report", side),
            invite = Make.Send("invite", side, row, "DoInvite"),
            join = Make.Send("join", side, row, "DoJoin"),
            mute = Make.Send("mute", side, row, "DoMute"),
            pm = Make.Send("pm", side, row, "DoPM"),
            badge = Make.DynTex("badge", side),
            messageName = Make.Label("name", side),
            messageText = Make.Label("text", side),
            messageTime = Make.Label("time", side),
        };
        // The options popup starts inactive under its button, and ChatOptions holds it in its
        // Popup field.
        var popup = Make.Obj("Popup", items.messageOptions);
        popup.SetActive(false);
        items.messageOptions.GetComponent<ChatOptions>().Popup = popup;
        return items;
    }
}
