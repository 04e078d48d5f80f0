// The inbox window of the garage (a panel the garage's inbox button shows, Scenes.Inbox.cs): InboxUIHandler with its tabs
// (conversations, friends, friend requests, blocked players, gifts, user search, news from Prefabs.Social.cs), each
// page's list rows, and the open conversation (InboxChatRoom) with its message rows (ChatIcon, as in the chat screen) and friend buttons.
using UnityEngine;

public static partial class Prefabs
{
    /// <summary>The inbox panel under parent, hidden; grid is the garage's car grid the gift car buttons look cars up in.</summary>
    internal static GameObject InboxPanel(GameObject parent, UIGridSelected grid)
    {
        // The panel lives under the garage's parent rather than as a root, and InboxUIHandler on
        // it is what the Close button and News page reach.
        var go = Make.Obj("Inbox", parent);
        var handler = go.AddComponent<InboxUIHandler>();
        // Close sends OnClose to the panel object, so it reaches InboxUIHandler there.
        Make.Send("Close", go, go, "OnClose");
        // Each Tab call below adds its button under "Tabs", points it at its page, and deactivates
        // that page.
        var tabs = Make.Obj("Tabs", go, typeof(Tabs));

        var inbox = Make.Obj("InboxPage", go).AddComponent<InboxPage>();
        // The assignment inside the call stores the list on the page and hands the same list to
        // InboxRow. The "Friend" row template is made under it, and the conversation row then adds
        // last-message and unread labels.
        var row = InboxRow(inbox.betterList = SocialList("List", inbox.gameObject, inbox.gameObject, 4), "Friend");
        row.lastMessageLabel = Make.Label("LastMessage", row.gameObject);
        row.unreadLabel = Make.Label("Unread", row.gameObject);
        // Only Messages is set to activate on start, so the conversations page is the first one
        // shown.
        Tab(tabs, "Messages", inbox.gameObject).activateOnStart = true;

        var friends = Make.Obj("FriendsPage", go).AddComponent<FriendsPage>();
        var list = SocialList("List", friends.gameObject, friends.gameObject, 4);
        // The friends page's row is a GiftFriendsItem, not an InboxItem, so it is built here field
        // by field instead of through InboxRow.
        var friend = Make.Obj("Friend", list.gameObject, typeof(BoxCollider)).AddComponent<GiftFriendsItem>();
        friend.nameLabel = Make.Label("Name", friend.gameObject);
        friend.onlineIcon = Make.Obj("Online", friend.gameObject);
        friend.overallRank = Make.Label("Rank", friend.gameObject);
        friend.carsCount = Make.Label("Cars", friend.gameObject);
        friend.likesCount = Make.Label("Likes", friend.gameObject);
        friends.betterList = list;
        friends.NoFriends = Make.Label("NoFriends", friends.gameObject, "No friends yet").gameObject;
        Tab(tabs, "Friends", friends.gameObject);

        var requests = Make.Obj("RequestsPage", go).AddComponent<FriendRequestsPage>();
        // The row variable is reused. Each InboxRow result gets the buttons its page needs, and
        // those buttons send to the row itself.
        row = InboxRow(requests.betterList = SocialList("List", requests.gameObject, requests.gameObject, 4), "Request");
        row.acceptButton = Make.Send("Accept", row.gameObject, row.gameObject, "OnAccept");
        row.rejectButton = Make.Send("Reject", row.gameObject, row.gameObject, "OnReject");
        Tab(tabs, "Requests", requests.gameObject);

        var blocked = Make.Obj("BlockedPage", go).AddComponent<BlockListPage>();
        row = InboxRow(blocked.betterList = SocialList("List", blocked.gameObject, blocked.gameObject, 4), "Blocked");
        row.unblockButton = Make.Send("Unblock", row.gameObject, row.gameObject, "OnUnblock");
        Tab(tabs, "Blocked", blocked.gameObject);

        // Gifts, Search and News build their own pages. News also gets the handler.
        Tab(tabs, "Gifts", InboxGifts(go, grid));
        Tab(tabs, "Search", InboxSearch(go));
        Tab(tabs, "News", SocialNewsPage(go, handler));
        // The open conversation is not a tab page. It hangs directly under the panel and starts
        // hidden.
        handler.chatRoom = InboxChat(go);
        // The whole panel is left inactive until the garage's inbox button shows it.
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The common part of an inbox row: a clickable InboxItem with a name label and an online
    /// marker.
    /// </summary>
    static InboxItem InboxRow(BetterList list, string name)
    {
        var row = Make.Obj(name, list.gameObject, typeof(BoxCollider)).AddComponent<InboxItem>();
        row.nameLabel = Make.Label("Name", row.gameObject);
        row.onlineIcon = Make.Obj("Online", row.gameObject);
        return row;
    }

    /// <summary>GiftingPage: the cars owned for gifting (a GiftCarButton per garage car) and the gift requests sent and received.</summary>
    static GameObject InboxGifts(GameObject parent, UIGridSelected grid)
    {
        var page = Make.Obj("GiftsPage", parent, typeof(GiftingPage));
        var table = Make.Add<UITable>("MyGifts", page);
        // Passing true includes inactive cars, so every CarInformations under the garage grid gets
        // a gift button named by its carID. For example, car "a" gets the labels "a (not owned)"
        // and "a (owned)".
        foreach (CarInformations info in grid.nodesParent.GetComponentsInChildren<CarInformations>(true))
        {
            var car = Make.Obj(info.carID, table.gameObject, typeof(BoxCollider)).AddComponent<GiftCarButton>();
            car.CarId = info.carID;
            car.grid = grid;
            car.icon = Make.DynTex("icon", car.gameObject);
            Make.Label("Lock", car.gameObject, info.carID + " (not owned)");
            Make.Label("Ribbon", car.gameObject, info.carID + " (owned)");
            Make.Label("frequency", car.gameObject);
        }
        var requests = Make.Obj("Requests", page).AddComponent<GiftRequestPage>();
        requests.betterList = SocialList("List", requests.gameObject, requests.gameObject, 4);
        // The request row's car is a CarButton that starts with an empty CarId and looks cars up
        // in the same garage grid.
        var gift = Make.Obj("Gift", requests.betterList.gameObject).AddComponent<GiftRequestIcon>();
        gift.nameLabel = Make.Label("Name", gift.gameObject);
        gift.avatar = Make.Tex("Avatar", gift.gameObject);
        gift.carIcon = Make.Obj("Car", gift.gameObject, typeof(BoxCollider)).AddComponent<CarButton>();
        gift.carIcon.CarId = string.Empty;
        gift.carIcon.grid = grid;
        gift.carIcon.icon = Make.DynTex("icon", gift.carIcon.gameObject);
        gift.timeLabel = Make.Label("Time", gift.gameObject);
        gift.status = Make.DynTex("Status", gift.gameObject);
        gift.acceptButton = Make.Send("Accept", gift.gameObject, gift.gameObject, "OnAccept");
        // Reject sends OnDelete to the gift row, where the friend request row above uses OnReject.
        gift.rejectButton = Make.Send("Reject", gift.gameObject, gift.gameObject, "OnDelete");
        return page;
    }

    static GameObject InboxSearch(GameObject parent)
    {
        var page = Make.Obj("SearchPage", parent).AddComponent<UserSearchPage>();
        // The text box submits DoSearch to the search page, which fills the list from User rows.
        page.input = Make.Field("Input", page.gameObject, page.gameObject, "DoSearch");
        page.betterList = SocialList("List", page.gameObject, page.gameObject, 4);
        var user = Make.Obj("User", page.betterList.gameObject).AddComponent<UserSearchItem>();
        user.nameLabel = Make.Label("Name", user.gameObject);
        user.countryLabel = Make.Label("Country", user.gameObject);
        user.addButton = Make.Send("Add", user.gameObject, user.gameObject, "OnAdd");
        page.noResults = Make.Label("NoResults", page.gameObject, "No player found").gameObject;
        // The no-result note starts hidden.
        page.noResults.SetActive(false);
        return page.gameObject;
    }

    /// <summary>The open conversation: its messages, the text box, and the friend's buttons (each sends its Do... to the room).</summary>
    static InboxChatRoom InboxChat(GameObject parent)
    {
        var go = Make.Obj("ChatRoom", parent);
        var room = go.AddComponent<InboxChatRoom>();
        room.chatNameLabel = Make.Label("Name", go);
        room.connectedLabel = Make.Label("Connected", go, "Connected");
        room.notConnectedLabel = Make.Label("NotConnected", go, "Not connected");
        room.badge = Make.DynTex("Badge", go);
        room.pendingFriendRequest = Make.Label("Pending", go, "Friend request pending").gameObject;
        // Profile is a clickable LoadUserProfile whose online and offline markers are labels.
        var profile = Make.Obj("Profile", go, typeof(BoxCollider)).AddComponent<LoadUserProfile>();
        profile.onlineIcon = Make.Label("Online", profile.gameObject, "online").gameObject;
        profile.offlineIcon = Make.Label("Offline", profile.gameObject, "offline").gameObject;
        profile.rankLabel = Make.Label("Rank", profile.gameObject);
        profile.carsLabel = Make.Label("Cars", profile.gameObject);
        profile.likesLabel = Make.Label("Likes", profile.gameObject);
        room.profileButton = profile;

        // The conversation reuses ChatRow, the chat screen's message row, as its template. It is
        // kept inactive under its own "Templates" object.
        var view = Make.Obj("View", go).AddComponent<ChatViewInbox>();
        view.table = Make.Add<UITable>("Table", view.gameObject);
        view.table.columns = 1;
        var templates = Make.Obj("Templates", go);
        templates.SetActive(false);
        view.chatIconPrefab = ChatRow(templates);
        room.chatView = view;

        // The text box and Send both call DoSend on the room object, and InboxChatRoom there
        // receives it.
        room.userInput = Make.Field("Input", go, go, "DoSend");
        room.userInput.maxChars = 100;
        room.sendButton = InboxButton("Send", go, "DoSend");
        room.addFriendButton = InboxButton("AddFriend", go, "DoAddFriend");
        room.deleteFriendButton = InboxButton("DeleteFriend", go, "DoDeleteFriend");
        room.muteFriendButton = InboxButton("Mute", go, "DoMuteFriend");
        room.notifFriendButton = InboxButton("Notify", go, "DoNotifyMe");
        room.blockFriendButton = InboxButton("Block", go, "DoBlockFriend");
        room.playWithMeButton = InboxButton("PlayWithMe", go, "DoPlay");
        Make.Send("Back", go, go, "OnClose");
        go.SetActive(false);
        return room;
    }

    /// <summary>
    /// An InboxButton is a UIButtonMessageParam aimed at the room object, with a "texture" child
    /// like the chat screen's Send.
    /// </summary>
    static UIButtonMessageParam InboxButton(string name, GameObject room, string function)
    {
        var b = Make.Button(name, room, typeof(UIButtonMessageParam)).GetComponent<UIButtonMessageParam>();
        b.target = room;
        b.functionName = function;
        Make.DynTex("texture", b.gameObject);
        return b;
    }
}
