// The social screens the garage opens: competition board and its prizes, reward claim, profile with badges,
// weekly rewards, return days and achievements, drift club, leaderboards, admin panel; and the news page of the inbox window. (UILabelDynamic's font "theme1/HD/Main"
// comes from Prefabs.Garage.cs.)
using UnityEngine;

public static partial class Prefabs
{
	/// <summary>
	/// Builds the competition board. The CompetitionBoard component sits on a separate "Board"
	/// object, and every button message here (big image, Prev, Next, Prizes) targets that object.
	/// The labels, textures, podium, grid and camera are children of the root instead.
	/// </summary>
	[Prefab("CompetitionBoard")]
	static GameObject SocialCompetitionBoard()
	{
		var go = Make.Obj("CompetitionBoard", null);
		var rows = Make.Obj("Board", null);
		var board = rows.AddComponent<CompetitionBoard>();
		board.infoLabel = Make.Label("Info", go);
		board.competetionImage = Make.Tex("Image", go);
		board.competetionBigImage = Make.Tex("BigImage", go);
		board.competetionBigImage.gameObject.AddComponent<BoxCollider>();
		// The big image gets a collider and a UIButtonMessage aimed at the Board object, so a
		// click calls onClickBigImage there. The next line fetches the same component again to set
		// that function name.
		board.competetionBigImage.gameObject.AddComponent<UIButtonMessage>().target = rows;
		board.competetionBigImage.GetComponent<UIButtonMessage>().functionName = "onClickBigImage";
		var podium = Make.Obj("Podium", go);
		string[] places = { "First", "Second", "Third" };
		// There are exactly three podium slots, index 0 to 2, matching the places array. Each slot
		// is named First, Second or Third and holds an image, a flag and a name label whose text
		// starts as the place name.
		board.winners = new CompetitionBoard.Winner[3];
		for (int i = 0; i < 3; i++)
		{
			var slot = Make.Obj(places[i], podium);
			board.winners[i] = new CompetitionBoard.Winner { image = Make.Tex("Image", slot), flag = Make.DynTex("Flag", slot), label = Make.Label("Name", slot, places[i]) };
		}
		board.prevButton = Make.Send("Prev", go, rows, "PrevButtonClicked");
		board.nextButton = Make.Send("Next", go, rows, "NextButtonClicked");
		board.prizeButton = Make.Send("Prizes", go, rows, "ShowPrize");
		board.rankLabel = Make.DynLabel("MyRank", go);
		board.xpLabel = Make.DynLabel("MyScore", go);
		// The grid's object gets a Camera as well as the UIGridSelected that the board keeps.
		board.grid = Make.Obj("Grid", go, typeof(Camera)).AddComponent<UIGridSelected>();
		board.viewCamera = Make.Add<UIDraggableCamera>("ViewCamera", go);
		// The score row template is built inside the inactive Templates holder under the root, so
		// the template itself never shows; the board keeps it as leaderBoardItemIcon.
		board.leaderBoardItemIcon = SocialScoreRow(SocialTemplates(go));
		// "Board" is created with no parent and attached only here, after every other child, so it
		// ends up as the root's last child.
		rows.transform.parent = go.transform;
		return go;
	}

	/// <summary>An inactive holder for the rows a screen copies (a copy of an active row inside is itself active).</summary>
	static GameObject SocialTemplates(GameObject parent)
	{
		var t = Make.Obj("Templates", parent);
		// Only the holder is switched off; the row under it keeps its own active flag set.
		t.SetActive(false);
		return t;
	}

	/// <summary>A leaderboard row: place, player, score and flag.</summary>
	static GameObject SocialScoreRow(GameObject parent)
	{
		// The row carries LeaderBoardItemIcon, and its four children use exactly these names,
		// including the lowercase "playerlabel" and "flag".
		var row = Make.Obj("Row", parent, typeof(LeaderBoardItemIcon));
		Make.Label("idLabel", row);
		Make.Label("playerlabel", row);
		Make.Label("scoreLabel", row);
		Make.DynTex("flag", row);
		return row;
	}

	/// <summary>Reward buttons (CarButton) with their icons, looked up in their own grid and sending clicks to handler.</summary>
	static CarButton[] SocialCars(GameObject parent, GameObject handler, int count)
	{
		// Each call makes one grid with an empty "Nodes" object as its nodesParent. The car
		// buttons are children of parent, not of Nodes, and all of them point to this same grid.
		var grid = Make.Obj("Grid", parent).AddComponent<UIGridSelected>();
		grid.nodesParent = Make.Obj("Nodes", grid.gameObject);
		var cars = new CarButton[count];
		for (int i = 0; i < count; i++)
		{
			// Buttons are named Car1 to CarN and spaced 100 units along x; for count 3 they sit at
			// x = 0, 100 and 200, each with a collider so it can be clicked.
			var go = Make.Obj("Car" + (i + 1), parent, typeof(BoxCollider));
			go.transform.localPosition = new Vector3(i * 100, 0, 0);
			cars[i] = go.AddComponent<CarButton>();
			cars[i].icon = go.AddComponent<UITextureDynamic>();
			// The icon file and CarId start as empty strings, not null.
			cars[i].icon.File = string.Empty;
			Make.DynTex("selector", go);
			cars[i].grid = grid;
			cars[i].handler = handler;
			cars[i].CarId = string.Empty;
		}
		return cars;
	}

	[Prefab("Prize&RulesCompetition")]
	static GameObject SocialPrizeRules()
	{
		var go = Make.Obj("Prize&RulesCompetition", null);
		Make.Label("Title", go, "Prizes");
		// Three reward buttons with a null handler, unlike claim_reward, which passes its own root
		// as the handler.
		go.AddComponent<PrizeRulesCompetition>().cars = SocialCars(go, null, 3);
		Make.Send("Close", go, go, "OnClose");
		return go;
	}

	[Prefab("claim_reward")]
	static GameObject SocialClaimReward()
	{
		var go = Make.Obj("claim_reward", null);
		var gui = go.AddComponent<RewardClaimGui>();
		gui.CompetitionImage = Make.Tex("Image", go);
		gui.CompetitionMessage = Make.Label("Message", go);
		// AddRange appends to whatever the cars list already holds. The grid is read from the
		// first button; this works because SocialCars gave all three buttons the same grid.
		gui.cars.AddRange(SocialCars(go, go, 3));
		gui.carsGrid = gui.cars[0].grid;
		return go;
	}

	[Prefab("ProfilePage")]
	static GameObject SocialProfilePage()
	{
		var go = Make.Obj("ProfilePage", null);
		// The badges button gets LoadBadgesGui. Its icon is a dynamic texture created under the
		// page root, as a sibling of the button rather than its child.
		Make.Button("Badges", go, typeof(LoadBadgesGui)).GetComponent<LoadBadgesGui>().icon = Make.DynTex("Icon", go);
		Make.Button("WeeklyRewards", go, typeof(LoadWeeklyRewards));
		Make.Button("Achievements", go, typeof(OpenAchievementTip));
		// The page also carries the return-days meter, placed directly under the page root.
		SocialMeter(go);
		return go;
	}

	/// <summary>The screen the return-days meter opens; it holds the meter (which does nothing when clicked while it is open).</summary>
	[Prefab("ProfileCarsGui")]
	static GameObject SocialProfileCars()
	{
		var go = Make.Obj("ProfileCarsGui", null);
		SocialMeter(go);
		return go;
	}

	/// <summary>
	/// Used by ProfilePage, ProfileCarsGui and ProfileRewardsGui. It adds a clickable RewardMeter
	/// (with a BoxCollider) holding a days label and a progress bar whose moving part is the child
	/// "Bar".
	/// </summary>
	static void SocialMeter(GameObject parent)
	{
		var meter = Make.Obj("RewardMeter", parent, typeof(BoxCollider)).AddComponent<RewardMeter>();
		meter.pbLabel_MonthlyReturn = Make.DynLabel("Days", meter.gameObject);
		meter.pbGui_MonthlyReturn = Make.Obj("Progress", meter.gameObject).AddComponent<progressBarGUI>();
		meter.pbGui_MonthlyReturn.bar = Make.Obj("Bar", meter.pbGui_MonthlyReturn.gameObject).transform;
	}

	[Prefab("BadgesGUI")]
	static GameObject SocialBadgesGui()
	{
		var go = Make.Obj("BadgesGUI", null);
		var handler = go.AddComponent<BadgesUIHandler>();
		// Four fixed badge ids. Each id is both the button's object name and BadgeItem.id, and the
		// info text is the id plus " badge", for example "drifter badge".
		foreach (string id in new[] { "admin", "champion", "drifter", "veteran" })
		{
			var item = Make.Button(id, go, typeof(BadgeItem)).GetComponent<BadgeItem>();
			item.id = id;
			item.icon = Make.Obj("icon", item.gameObject);
			item.icon_d = Make.Obj("icon_d", item.gameObject);
			item.selected = Make.Obj("selected", item.gameObject);
			// The selected marker starts hidden, so no badge shows as selected when the screen is
			// built.
			item.selected.SetActive(false);
			item.info = Make.Label("info", item.gameObject, id + " badge").gameObject;
		}
		// Pin and Close send to the root, where BadgesUIHandler sits.
		handler.pinButton = Make.Send("Pin", go, go, "OnPinningBadge");
		Make.Send("Close", go, go, "OnClose");
		return go;
	}

	[Prefab("ProfileRewardsGui")]
	static GameObject SocialProfileRewards()
	{
		var go = Make.Obj("ProfileRewardsGui", null);
		SocialMeter(go);
		// The meter plus the club reward page under "ClubReward". The drift club builds the same
		// page hidden under its Templates holder.
		SocialRewardInfoPage("ClubReward", go);
		return go;
	}

	/// <summary>The club reward page: the owner's, a member's or the default view, and the club points bar.</summary>
	static GameObject SocialRewardInfoPage(string name, GameObject parent)
	{
		var page = Make.Obj(name, parent);
		var info = page.AddComponent<RewardInfo>();
		// The three alternative reward texts are kept as GameObjects, so RewardInfo refers to
		// whole objects rather than labels.
		info.ownerReward = Make.Label("OwnerReward", page, "Your club earns the owner reward").gameObject;
		info.memberReward = Make.Label("MemberReward", page, "Your club earns the member reward").gameObject;
		info.defaultReward = Make.Label("DefaultReward", page, "Join a club to earn rewards").gameObject;
		info.progress = Make.Obj("Progress", page).AddComponent<progressBarGUI>();
		info.progress.bar = Make.Obj("Bar", info.progress.gameObject).transform;
		// Close sends CloseInfo to the page itself, where RewardInfo sits.
		Make.Send("Close", page, page, "CloseInfo");
		return page;
	}

	[Prefab("Achievmentrules")]
	static GameObject SocialAchievementRules()
	{
		var go = Make.Obj("Achievmentrules", null);
		Make.Label("Rules", go, "Complete achievements to earn money, XP and stars");
		return go;
	}

	[Prefab("AdminPanel")]
	static GameObject SocialAdminPanel()
	{
		var go = Make.Obj("AdminPanel", null);
		var admin = go.AddComponent<AdminPanel>();
		// The PlayerId field reports to GetPlayerInfo on the root; the five labels below are where
		// the AdminPanel puts the results.
		Make.Field("PlayerId", go, go, "GetPlayerInfo");
		admin.name = Make.Label("Name", go);
		admin.playerId = Make.Label("Id", go);
		admin.country = Make.Label("Country", go);
		admin.ip = Make.Label("Ip", go);
		admin.device = Make.Label("Device", go);
		// Four ban toggles, each sending its own handler name to the root.
		admin.reviewBanBtn = SocialBan("ReviewBan", go, "OnReviewBan");
		admin.avatarBanBtn = SocialBan("AvatarBan", go, "OnAvatarBan");
		admin.giftBanBtn = SocialBan("GiftBan", go, "OnGiftingBan");
		admin.pmBanBtn = SocialBan("PmBan", go, "OnPMBan");
		admin.warningBtn = Make.Send("Warning", go, go, "OnWarning");
		return go;
	}

	/// <summary>
	/// A button sending function to panel. It holds two labels: "enable" with the text "banned" and
	/// "disable" with the text "allowed".
	/// </summary>
	static GameObject SocialBan(string name, GameObject panel, string function)
	{
		var b = Make.Send(name, panel, panel, function);
		Make.Label("enable", b, "banned");
		Make.Label("disable", b, "allowed");
		return b;
	}

	[Prefab("DriftClub")]
	static GameObject SocialDriftClub()
	{
		// A club mate's room is joined from here: a failed join is told (PhotonButtonMultiplayerEnd).
		var go = Make.Obj("DriftClub", null, typeof(PhotonButtonMultiplayerEnd));
		// The DriftClubUIHandler switches between two tabs: the Club object and the event
		// creator's object.
		var ui = go.AddComponent<DriftClubUIHandler>();
		var clubGo = Make.Obj("Club", go);
		var club = clubGo.AddComponent<MyClub>();
		// The event creator's own Create button sends Create to itself. The creator starts
		// inactive, so after building only the Club tab is active.
		ui.createEvent = Make.Obj("CreateEvent", go).AddComponent<DriftClubEventCreator>();
		Make.Send("Create", ui.createEvent.gameObject, ui.createEvent.gameObject, "Create");
		ui.createEvent.gameObject.SetActive(false);
		ui.tabs = new[] { clubGo, ui.createEvent.gameObject };
		var templates = SocialTemplates(go);
		// The club info page is built inside the inactive Templates holder, so it stays hidden
		// where it was built.
		club.infoPage = SocialRewardInfoPage("ClubInfo", templates);

		// Nearly every button on the club page sends to clubGo, where MyClub sits.
		club.clubPage = Make.Obj("ClubPage", clubGo);
		var page = club.clubPage;
		club.clubName = Make.Label("Name", page);
		club.clubPoints = Make.DynLabel("Points", page);
		club.clubRank = Make.DynLabel("Rank", page);
		club.clubImage = Make.Tex("Image", page);
		// The lock button holds the state texture and both the "Locked" and "Open" labels.
		var lockButton = Make.Send("Lock", page, clubGo, "ToggleLock");
		club.lockImage = Make.DynTex("State", lockButton);
		club.lockLabel = Make.Label("Locked", lockButton, "Locked");
		club.unlockLabel = Make.Label("Open", lockButton, "Open");
		club.clubPin = Make.DynLabel("Pin", page);
		club.eventTypeImage = Make.DynTex("EventType", page);
		// The Event button is made inline, and the message label is created as its child.
		club.eventMessage = Make.DynLabel("Message", Make.Send("Event", page, clubGo, "CreateEvent"));
		club.upgradeEventButton = Make.Send("Upgrade", page, clubGo, "UpgradeEvent");
		club.reportButton = Make.Send("Report", page, clubGo, "DoReport");
		club.leaveButton = Make.Send("Leave", page, clubGo, "DoLeave");
		club.infoButton = Make.Send("Info", page, clubGo, "ShowInfo");
		Make.Send("ReportImage", page, clubGo, "OnReportImage");

		// Home and SettingsPage both sit under the club page. Settings calls ShowClubSettings and
		// Back calls ShowClubHome to switch between them.
		club.normalPage = Make.Obj("Home", page);
		Make.Send("Settings", club.normalPage, clubGo, "ShowClubSettings");
		club.settingsPage = Make.Obj("SettingsPage", page);
		Make.Send("Back", club.settingsPage, clubGo, "ShowClubHome");
		club.kickButton = Make.Send("Kick", club.settingsPage, clubGo, "OnMembersKick");
		club.totalMemberCount = Make.DynLabel("Members", page);
		club.onlineMemberCount = Make.DynLabel("Online", page);
		// A list of five rows reporting to clubGo. The Member object made next becomes its first
		// child, which SocialList expects as the row.
		club.membersList = SocialList("MemberList", page, clubGo, 5);
		var member = Make.Obj("Member", club.membersList.gameObject, typeof(BoxCollider)).AddComponent<MemberItem>();
		member.rank = Make.DynLabel("Rank", member.gameObject);
		member.name = Make.DynLabel("Name", member.gameObject);
		member.points = Make.DynLabel("Points", member.gameObject);
		member.flag = Make.DynTex("Flag", member.gameObject);
		member.onlineIcon = Make.Label("online", member.gameObject, "online").gameObject;
		member.playingIcon = Make.Label("playing", member.gameObject, "playing").gameObject;
		member.selectedMark = Make.Label("selected", member.gameObject, "selected").gameObject;
		member.joinButton = Make.Send("Join", member.gameObject, member.gameObject, "OnJoin");
		// The online, playing and selected markers and the Join button all start hidden.
		foreach (var shown in new[] { member.onlineIcon, member.playingIcon, member.selectedMark, member.joinButton }) shown.SetActive(false);

		club.eventPage = Make.Obj("EventPage", clubGo);
		club.eventImage = Make.DynTex("Image", club.eventPage).gameObject;
		club.eventName = Make.DynLabel("Name", club.eventPage);
		club.eventPoints = Make.DynLabel("Points", club.eventPage);
		club.eventTimeLeft = Make.DynLabel("TimeLeft", club.eventPage);
		club.playeventButton = Make.Send("Play", club.eventPage, clubGo, "PlayEvent");
		// Index 1 relies on the button already holding one UIButtonMessage before this line adds
		// another. The new one targets clubGo with Refresh, so one click sends both
		// ShowClubLeaderboard and Refresh.
		var members = Make.Send("Members", club.eventPage, clubGo, "ShowClubLeaderboard");
		members.AddComponent<UIButtonMessage>().target = clubGo;
		members.GetComponents<UIButtonMessage>()[1].functionName = "Refresh";
		club.rewardGUI = Make.Obj("Reward", club.eventPage);
		Make.Label("Text", club.rewardGUI, "Event reward");
		Make.Send("Leaderboard", club.rewardGUI, clubGo, "ShowLeaderboard");
		// The results list also has five rows. Its Result row is its first child and, unlike
		// Member, has no collider.
		club.resultsList = SocialList("ResultList", club.eventPage, clubGo, 5);
		var result = Make.Obj("Result", club.resultsList.gameObject).AddComponent<ResultItem>();
		result.rank = Make.DynLabel("Rank", result.gameObject);
		result.name = Make.DynLabel("Name", result.gameObject);
		result.points = Make.DynLabel("Points", result.gameObject);
		result.flag = Make.DynTex("Flag", result.gameObject);
		return go;
	}

	/// <summary>A BetterList of rows (its first child, added by the caller) that tells target "UpdateItems".</summary>
	static BetterList SocialList(string name, GameObject parent, GameObject target, int rows)
	{
		// The list's row count and target are set here; the caller adds the row after this
		// returns.
		var list = Make.Obj(name, parent).AddComponent<BetterList>();
		list.target = target;
		list.rowsCount = rows;
		return list;
	}

	[Prefab("LeaderBoard")]
	static GameObject SocialLeaderBoard()
	{
		var go = Make.Obj("LeaderBoard", null);
		// One row template, inside an inactive holder, is shared by both the online and the
		// offline board.
		var row = SocialScoreRow(SocialTemplates(go));
		var online = SocialBoard<LeaderBoardView2>("Online", go, row);
		// The online view's grid is the "Types" object directly under the root; the Daily, Weekly
		// and AllTime buttons are placed inside it.
		online.grid = Make.Obj("Types", go).AddComponent<UIGridSelected>();
		// One tab per LeaderGameType value, named by its ToString, so a new enum value gets a tab
		// without other changes. Each tab has "on" and "on_d" children.
		foreach (leaderBoardChange.LeaderGameType game in System.Enum.GetValues(typeof(leaderBoardChange.LeaderGameType)))
		{
			var tab = Make.Button(game.ToString(), go, typeof(leaderBoardChange)).GetComponent<leaderBoardChange>();
			tab.leaderGameType = game;
			tab.leaderBoardView = online;
			Make.Obj("on", tab.gameObject);
			Make.Obj("on_d", tab.gameObject);
		}
		foreach (var type in new[] { LeaderBoardView2.LeaderboardType.Daily, LeaderBoardView2.LeaderboardType.Weekly, LeaderBoardView2.LeaderboardType.AllTime })
		{
			var b = Make.Button(type.ToString(), online.grid.gameObject, typeof(leaderBoardDifficultyButton2)).GetComponent<leaderBoardDifficultyButton2>();
			b.lType = type;
			b.leaderBoardView = online;
			// offset is the button's own object. typeLabel is the first UILabel found under the
			// button, or null if it has none.
			b.offset = b.gameObject;
			b.typeLabel = b.GetComponentInChildren<UILabel>();
		}
		var offline = SocialBoard<LeaderBoardView>("Offline", go, row);
		// The three difficulty buttons are told only the view; the difficulty itself appears only
		// in each button's name.
		foreach (string difficulty in new[] { "Easy", "Medium", "Hard" })
			Make.Button(difficulty, offline.gameObject, typeof(leaderBoardDifficultyButton)).GetComponent<leaderBoardDifficultyButton>().leaderBoardView = offline;
		return go;
	}

	/// <summary>
	/// T must derive from LeaderBoardView, so this one builder serves both LeaderBoardView and
	/// LeaderBoardView2. It wires the shared row template, a "Rows" parent and the rank and score
	/// labels.
	/// </summary>
	static T SocialBoard<T>(string name, GameObject parent, GameObject row) where T : LeaderBoardView
	{
		var view = Make.Obj(name, parent).AddComponent<T>();
		view.leaderBoardItemIcon = row;
		view.rowsParent = Make.Obj("Rows", view.gameObject).transform;
		view.rankLabel = Make.DynLabel("MyRank", view.gameObject);
		view.xpLabel = Make.DynLabel("MyScore", view.gameObject);
		return view;
	}

	/// <summary>The old leaderboard: mode, time, arena and level filters, and a row of labels per score.</summary>
	[Prefab("telvabex_leaderBoard")]
	static GameObject SocialScoresBoard()
	{
		var go = Make.Obj("telvabex_leaderBoard", null);
		var board = go.AddComponent<telvabex_leaderBoard>();
		// The innermost call runs first, giving the path Camera/Anchor/Panel/window under the
		// root.
		var window = Make.Obj("window", Make.Obj("Panel", Make.Obj("Anchor", Make.Obj("Camera", go))));
		// The players area sits under window/playersView/Anchor and is not kept in any field.
		Make.Obj("players", Make.Obj("Anchor", Make.Obj("playersView", window)));
		board.loading = Make.Label("Loading", window, "Loading...").gameObject;
		board.cellHeight = 30;
		string[] columns = { "No", "Player", "Points", "Kind", "Place", "Detail" };
		board.colomns = new Transform[columns.Length];
		for (int i = 0; i < columns.Length; i++)
		{
			// Six column headers, 120 units apart: "No" at x = 0 through "Detail" at x = 600. The
			// array length follows the columns list.
			board.colomns[i] = Make.Label(columns[i], window, columns[i]).transform;
			board.colomns[i].localPosition = new Vector3(i * 120, 0, 0);
		}
		// The level and time filters tell their choice first: the mode's panel swap drops what they tell during it.
		board.levels = Make.Obj("Levels", window);
		SocialFilter("Level", board.levels, go, "onLevelChanged", "Easy", "Medium", "Hard", "all");
		board.times = Make.Obj("Times", window);
		SocialFilter("Time", board.times, go, "onTimeChanged", "Today", "Week", "Month", "all");
		// Mode has two choices and no "all" entry, unlike the other filters.
		SocialFilter("Mode", window, go, "onModeChanged", "path", "time");
		SocialFilter("Arena", window, go, "onArenaChanged", "Dubai", "Desert", "Harbour", "all");
		return go;
	}

	/// <summary>
	/// list takes the choices in the order given. prefKey is "leaderBoard" plus the name, for
	/// example "leaderBoardTime". Each choice is forwarded to board by calling function.
	/// </summary>
	static void SocialFilter(string name, GameObject parent, GameObject board, string function, params string[] list)
	{
		var f = Make.Button(name, parent, typeof(telvabex_selectFromList)).GetComponent<telvabex_selectFromList>();
		f.list = list;
		f.label = f.GetComponentInChildren<UILabel>();
		f.prefKey = "leaderBoard" + name;
		f.forwardTo = board;
		f.function = function;
	}

	/// <summary>
	/// A bare object holding only a UILabel.
	/// </summary>
	[Prefab("leaderBoardLabel")]
	static GameObject SocialLeaderBoardLabel() { return Make.Obj("leaderBoardLabel", null, typeof(UILabel)); }

	/// <summary>The news page of the inbox window (under inbox, with its InboxUIHandler): the news list and the open news.</summary>
	internal static GameObject SocialNewsPage(GameObject inbox, InboxUIHandler handler)
	{
		// The news list has four rows and reports back to the NewsPage itself.
		var page = Make.Obj("NewsPage", inbox).AddComponent<NewsPage>();
		page.betterList = SocialList("List", page.gameObject, page.gameObject, 4);
		// The News row becomes the list's first child and gets a collider so it can be clicked;
		// its View button sends OnView to the row.
		var item = Make.Obj("News", page.betterList.gameObject, typeof(BoxCollider)).AddComponent<NewsItem>();
		item.icon = Make.Tex("Icon", item.gameObject);
		item.unreadBg = Make.DynTex("Unread", item.gameObject);
		item.subject = Make.Label("Subject", item.gameObject);
		item.time = Make.Label("Time", item.gameObject);
		Make.Send("View", item.gameObject, item.gameObject, "OnView");

		// The details view is a sibling of the page under inbox. It is handed to the handler
		// because only the page is returned.
		var details = Make.Obj("NewsDetails", inbox).AddComponent<NewsDetails>();
		handler.newsDetails = details;
		details.icon = Make.Tex("Icon", details.gameObject);
		details.image = Make.Tex("Image", details.gameObject);
		details.subject = Make.Label("Subject", details.gameObject);
		details.details = Make.Label("Text", details.gameObject);
		details.link = Make.Label("Link", details.gameObject);
		details.time = Make.Label("Time", details.gameObject);
		// The Open button sends OnView to the details. Its first child UILabel becomes linkLabel,
		// and its text is overwritten with "Read more".
		details.button = Make.Send("Open", details.gameObject, details.gameObject, "OnView");
		details.linkLabel = details.button.GetComponentInChildren<UILabel>();
		details.linkLabel.text = "Read more";
		details.viewCamera = Make.Obj("ViewCamera", details.gameObject, typeof(CreditScrollUp)).AddComponent<UIDraggableCamera>();
		// The details start hidden; only the inbox handler holds a reference to them.
		details.gameObject.SetActive(false);
		return page.gameObject;
	}
}
