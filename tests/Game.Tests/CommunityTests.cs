/*
 * Drives the garage scene through the World and Commands harness and checks the community features
 * against canned server replies: news, support chat, inbox news, reviews, competitions, rewards,
 * badges, achievements, avatars, moderation, captcha, clubs and leaderboards. Most tests call
 * Garage first, which resets the world, queues the replies, then loads the scene. They click and
 * type through Commands, wait with World.Until, and assert on UI labels and on the request lines
 * recorded in World.Server.Received. Static state such as ConfigFile.UserId, PlayerPrefsWrapper
 * and the singletons carries across tests, so Garage and Dispose reset the parts these tests
 * depend on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>
/// News, reviews, competitions, rewards, badges and achievements, avatars, moderation, the drift club and the
/// leaderboards, each opened from the garage as the host builds it and fed by the server stand-in.
/// </summary>
public class CommunityTests : IDisposable
{
	/// <summary>
	/// xUnit calls this after each test, so a test that called SignIn cannot leave a signed-in
	/// user, id or token for the next one.
	/// </summary>
	public void Dispose()
	{
		PlayGamesPlatform.TestSignedIn = false;
		PlayGamesPlatform.Instance.SignOut();
		ConfigFile.UserId = ConfigFile.UserToken = "";
	}

	/// <summary>Signs in as "me" (the inbox, which badges wait for, is authenticated once signed in).</summary>
	static void SignIn()
	{
		PlayGamesPlatform.TestSignedIn = true;
		PlayGamesPlatform.Activate();
		Social.localUser.Authenticate(null);
		// "me" is the id the tests then look for in requests, such as userID=me in leave_club and
		// reporterID=me in report.
		ConfigFile.UserId = "me";
		PlayerPrefsWrapper.SetString("playerName", "Me");
	}

	/// <summary>The garage, with the server's answers (single quotes stand for double ones).</summary>
	static void Garage(params (string jsp, string json)[] replies)
	{
		World.Reset();
		// The user id is cleared here, so any test that needs "me" must set it, or call SignIn,
		// after Garage returns, as the club and badge tests do.
		ConfigFile.UserId = "";
		// Draining the queue means Sent sees only the requests made in this test.
		while (World.Server.Received.TryDequeue(out _)) { }
		// Replies are registered before the scene loads, so requests made while the garage starts
		// already get them.
		foreach (var r in replies) Serve(r.jsp, r.json);
		World.Load("MainmenuGarage");
	}

	/// <summary>
	/// Lets the JSON be written inline without escaping; as a result, a reply value can never
	/// contain an apostrophe.
	/// </summary>
	static void Serve(string jsp, string json) { World.Serve(jsp, json.Replace('\'', '"')); }
	static GameObject Find(string path) { return Commands.Find(path); }
	/// <summary>
	/// Returns null when the object is absent, so Until predicates can compare labels before the
	/// page exists without throwing.
	/// </summary>
	static string Text(string path) { GameObject go = Find(path); return go == null ? null : go.GetComponent<UILabel>().text; }
	/// <summary>
	/// The leading slash and trailing space make the match exact: Sent("get_news.jsp") matches
	/// "/get_news.jsp " but not "/get_news_2.jsp ".
	/// </summary>
	static string[] Sent(string jsp) { return World.Server.Received.Where(r => r.Contains("/" + jsp + " ")).ToArray(); }
	/// <summary>
	/// The message box label, or null while no box is open.
	/// </summary>
	static string Box { get { return Text("MessageBox/Message/Label"); } }
	/// <summary>
	/// Clicks each button in the given order, for flows that open a page and then a tab or a
	/// confirm button.
	/// </summary>
	static void Open(params string[] buttons) { foreach (string b in buttons) Commands.Click(b); }

	[Fact]
	public void TickersShowTheNewsAndTheSupportChatSendsWhatIsTyped()
	{
		// get_news feeds the ticker and support chat; get_news_2 feeds the in-game news label.
		Garage(("get_news", "{'News':'Season starts\\nNew cars','NextUpdate':60,'SupportMessages':[{'Text':'How can we help?','IsAdmin':true}]}"),
			("get_news_2", "{'News':'Race news','NextUpdate':60}"));
		World.Until(() => Text("InGameNews") == "Race news" && Text("SupportLabel") == "How can we help?", 60);
		// The ticker shows one line of News at a time, split on the newline.
		var ticker = Find("NewsBar/NewsLabel").GetComponent<UILabelNews>();
		Assert.Equal("Season starts", Text("NewsBar/NewsLabel"));
		ticker.LineIndex++;
		Assert.Equal("New cars", Text("NewsBar/NewsLabel"));
		// With two lines, index 2 wraps back to the first line.
		ticker.LineIndex++;
		Assert.Equal("Season starts", Text("NewsBar/NewsLabel"));

		// The trailing newline submits the input.
		Commands.Type("SupportInput", "My car is gone\n");
		// The typed text travels as msgText on the next get_news request, form-encoded with + for
		// spaces.
		World.Until(() => Sent("get_news.jsp").Any(r => r.Contains("msgText=My+car+is+gone")));
		Assert.Equal("", Find("SupportInput").GetComponent<UIInput>().text);
	}

	[Fact]
	public void TheSupportChatStillSendsWhatIsTypedAfterANewsReplyWithoutSupportMessages()
	{
		Garage(("get_news", "{'News':'Season starts','NextUpdate':60}"));
		// Waiting for a get_news request that carries userId= ensures the typing below happens
		// after a news poll whose reply had no SupportMessages.
		World.Until(() => Text("NewsBar/NewsLabel") == "Season starts" && Sent("get_news.jsp").Any(r => r.Contains("userId=")));
		Commands.Type("SupportInput", "My car is gone\n");
		World.Until(() => Sent("get_news.jsp").Any(r => r.Contains("msgText=My+car+is+gone")));
	}

	[Fact]
	public void TheInboxNewsPageListsTheNewsOfTheImSocketNewestFirstAndOpensOne()
	{
		// Skips Garage because the IM socket files must be written, and the user signed in, before
		// the scene loads.
		World.Reset();
		SignIn();
		// Files in the im folder script the IM socket: IMLogin.txt holds the lines sent on login
		// and IMRequestNews.txt the answer to a news request.
		string im = System.IO.Path.Combine(World.ServerData, "im");
		System.IO.File.WriteAllText(System.IO.Path.Combine(im, "IMLogin.txt"), "IMWelcome:{\"time\":\"1700000000000\"}\nIMResponeFriends:{\"friends\":[]}");
		System.IO.File.WriteAllText(System.IO.Path.Combine(im, "IMRequestNews.txt"), ("IMResponeNews:{'news':[{'createTime':'1700000000','header':'Old'," +
			"'detail':'First'},{'createTime':'1700500000','header':'New','detail':'Second','link':'https://news.test/'}]}").Replace('\'', '"'));
		World.Load("MainmenuGarage");
		// Both news items must reach InboxManager before the page is opened, or the list would be
		// built short.
		World.Until(() => InboxManager.instance.allNews.Count == 2, 30);
		Open("InboxButton", "Tabs/News");
		World.Frames(2);
		var rows = Find("Inbox/NewsPage/List").GetComponentsInChildren<NewsItem>();
		// Ordering is by createTime, so 1700500000 ("New") comes before 1700000000 ("Old").
		Assert.Equal(new[] { "New", "Old" }, rows.Take(2).Select(r => r.subject.text));
		// A third row exists but is collapsed to zero height.
		Assert.Equal(0f, rows[2].transform.localScale.y);

		// Clicking View opens the details and marks that news item as read.
		UICamera.Click(rows[0].transform.Find("View").gameObject);
		World.Frames(2);
		Assert.Equal("Second", Text("Inbox/NewsDetails/Text"));
		Assert.True(rows[0].news.read);
		Commands.Click("NewsDetails/Open");
		// The Open button uses the item's link field.
		Assert.Equal("https://news.test/", Application.lastOpenedURL);
	}

	[Fact]
	public void ReviewsShowNewestFirstAndAPostIsRefusedUntilItHasStarsAndText()
	{
		// Omar's review is newer (1700100000 against 1700000000), so it heads the list.
		Garage(("get_review", "{'reviews':[{'userID':'u2','time':'1700000000','name':'Sara','review':'Great','rating':4,'badge':''}," +
			"{'userID':'u3','time':'1700100000','name':'Omar','review':'Fast','rating':5,'badge':'champion'}]}"), ("add_review", "{'message':'ok'}"));
		// The name typed in ReviewsOf chooses whose reviews are loaded and becomes the to= of a
		// post.
		Commands.Type("ReviewsOf", "friend1\n");
		World.Until(() => Text("ReviewPage/List/Review/Name") == "Omar");
		var rows = Find("ReviewPage/List").GetComponentsInChildren<ReviewItem>();
		Assert.Equal("Sara", rows[1].name.text);
		// A rating of 4 lights four of the five stars and leaves the fifth off.
		Assert.Equal(new[] { "rating", "rating", "rating", "rating", "rating_off" }, rows[1].stars.GetComponentsInChildren<UITextureDynamic>().Select(s => s.File));
		Assert.Null(Find("ReviewPage/NoReview"));

		// Validation checks the rating before the text, and a text of only spaces counts as empty;
		// neither refusal sends add_review.
		Commands.Click("Submit");
		Assert.Equal("Please choose a rating.", Box);
		Commands.Click("MessageBox/Button1");
		Commands.Type("Rating", "4\n");
		Commands.Type("ReviewInput", "   ");
		Commands.Click("Submit");
		Assert.Equal("Please write your review first.", Box);
		Commands.Click("MessageBox/Button1");
		Assert.Empty(Sent("add_review.jsp"));

		Commands.Type("ReviewInput", "Nice lines");
		Commands.Click("Submit");
		// A successful post reloads the list, which is why get_review is sent a second time.
		World.Until(() => Sent("get_review.jsp").Length == 2);
		Assert.Contains("&to=friend1&review=Nice+lines&rating=4", Sent("add_review.jsp").Single());
		Assert.Equal("", Find("ReviewInput").GetComponent<UIInput>().text);
		// After posting, both the text and the chosen stars are reset.
		Assert.Equal(0, Find("WriteAReview/Stars").GetComponent<StarsHandler>().starsCount);
	}

	/// <summary>
	/// Unix time in milliseconds, the unit the competition replies use for Start, End and Now.
	/// </summary>
	static long Now { get { return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds; } }

	/// <summary>
	/// Builds a get_competition_2 reply. top keeps the first players of Ali, Sara and Omar, and
	/// only Ali has a country code. list holds the ids 5 and 6, and the player is rank 4 with score
	/// 120.
	/// </summary>
	static string Competition(int id, long start, long end, long now, int top = 2)
	{
		string players = string.Join(",", new[] { "{'name':'Ali','score':900,'guid':'g1','country_code':'ae'}", "{'name':'Sara','score':700,'guid':'g2'}",
			"{'name':'Omar','score':500,'guid':'g3'}" }.Take(top));
		return "{'Detail':{'ID':" + id + ",'Start':'" + start + "','End':'" + end + "','ImageURL':'http://127.0.0.1:" + World.Port +
			"/img.jsp','Rewards':['nos_5','smoke_3']},'Now':'" + now + "','Top':[" + players + "],'list':[5,6],'Rank':4,'Score':120}";
	}

	[Fact]
	public void CompetitionCountsDownAndItsBoardShowsPlayersPrizesAndAFinishedPodium()
	{
		long now = Now, day = 86400000;
		// End is one day plus 9,000,000 ms (2.5 h) away, so the countdown reads 1d 2h 30m less the
		// seconds that pass, shown as " 1d 2h 29m".
		Garage(("get_competition_2", Competition(7, now - day, now + day + 9000000, now)));
		World.Until(() => Text("Competition/Rank") == "Rank:4");
		// One more frame lets the countdown label update after the reply arrives.
		World.Frames(1);
		Assert.StartsWith(" 1d 2h 29m", Text("Competition/Countdown"));
		Assert.Equal("http://127.0.0.1:" + World.Port + "/img.jsp", PlayerPrefsWrapper.GetString("LastCompetetionImage"));
		// The raw reply is also cached encrypted under the request name.
		Assert.Contains("'ID':7", EncryptedPlayerPrefs.GetString("get_competition_2").Replace('"', '\''));

		Commands.Click("Competition");
		World.Frames(2);
		Assert.Equal(new[] { "Ali", "Sara" }, new[] { "player_0", "player_1" }.Select(p => Text("Board/" + p + "/playerlabel")));
		Assert.Equal("4", Text("CompetitionBoard/MyRank"));
		// A running competition shows neither a podium nor a Next button.
		Assert.Null(Find("CompetitionBoard/Podium"));
		Assert.Null(Find("CompetitionBoard/Next"));
		Commands.Click("CompetitionBoard/Prizes");
		var prize = UnityEngine.Object.FindObjectOfType<PrizeRulesCompetition>();
		// The prizes nos_5 and smoke_3 map to the icons NOS_Win and Wheel_Win, and the third prize
		// slot is hidden.
		Assert.Equal(new[] { "NOS_Win", "Wheel_Win" }, prize.cars.Take(2).Select(c => c.icon.File));
		Assert.False(prize.cars[2].gameObject.activeSelf);

		// The reply for competition 6, which ended two days ago with three players, is served
		// before Prev is clicked.
		Serve("get_competition_2", Competition(6, now - 9 * day, now - 2 * day, now, 3));
		Commands.Click("CompetitionBoard/Prev");
		World.Until(() => Find("CompetitionBoard/Podium") != null && Text("CompetitionBoard/Info") == "Finished");
		Assert.Contains("list=0&version=2&id=6", Sent("get_competition_2.jsp").Last());
		Assert.Equal(new[] { "Ali", "Sara", "Omar" }, new[] { "First", "Second", "Third" }.Select(p => Text("Podium/" + p + "/Name")));
		// A finished competition drops Prizes and offers Next instead.
		Assert.Null(Find("CompetitionBoard/Prizes"));
		Assert.NotNull(Find("CompetitionBoard/Next"));
	}

	[Theory]
	[InlineData(1, 2, "Starts in: 1d")]
	[InlineData(-2, -1, "Results")]
	public void CompetitionCountdownBeforeTheStartAndAfterTheEnd(int startDays, int endDays, string shown)
	{
		long now = Now, day = 86400000;
		// The extra minute on the start keeps "1d" stable while the test runs. In the past case,
		// the start plus one minute is still two days back.
		Garage(("get_competition_2", Competition(7, now + startDays * day + 60000, now + endDays * day, now)));
		World.Until(() => Text("Competition/Rank") == "Rank:4");
		World.Frames(1);
		Assert.StartsWith(shown, Text("Competition/Countdown"));
	}

	[Fact]
	public void WithNoLiveCompetitionTheLastListedOneIsAskedAndKept()
	{
		// ID 0 with Start and End of -1 is the reply for no live competition.
		Garage(("get_competition_2", "{'Detail':{'ID':0,'Start':'-1','End':'-1'},'Now':'" + Now + "','Top':[],'list':[3,4],'Rank':0}"));
		World.Until(() => Sent("get_competition_2.jsp").Length == 2);
		// The follow-up asks for id 4, the last entry of list [3,4].
		Assert.Contains("&id=4", Sent("get_competition_2.jsp")[1]);
	}

	[Fact]
	public void ClaimingMergedNosRewardsCreditsTheirSumThenTheNextRewardOpens()
	{
		// Two nos rewards and one smoke reward; the nos ones are claimed together.
		Garage(("get_rewards", "{'Rewards':[{'ID':11,'Message':'Cup A','Rewards':['nos_5']},{'ID':12,'Message':'Cup B','Rewards':['nos_10']}," +
			"{'ID':13,'Message':'Cup C','Rewards':['smoke_3']}]}"), ("claim_reward", "{'Message':'ok'}"));
		int nos = PlayerPrefsWrapper.GetInt("NOS"), smoke = PlayerPrefsWrapper.GetInt("SMOKE");
		World.Until(() => Find("ClaimRewards") != null);
		Commands.Click("ClaimRewards");
		Assert.Equal("Cup A", Text("claim_reward/Message"));
		Commands.Click("claim_reward/Car1");
		// nos_5 and nos_10 merge into a single claim of 15.
		Assert.Equal("Claim nos 15?", Box);
		Commands.Click("MessageBox/Button1");
		World.Until(() => PlayerPrefsWrapper.GetInt("NOS") == nos + 15);
		// One request carries both ids and both products, URL-encoded: [11,12] and
		// ["nos_5","nos_10"].
		Assert.Contains("competitionIDs=%5B11%2C12%5D&products=%5B%22nos_5%22%2C%22nos_10%22%5D", Sent("claim_reward.jsp").Single());

		World.Until(() => Text("claim_reward/Message") == "Cup C");
		Commands.Click("claim_reward/Car1");
		Commands.Click("MessageBox/Button1");
		World.Until(() => PlayerPrefsWrapper.GetInt("SMOKE") == smoke + 3);
		// Claiming the smoke reward leaves the NOS total unchanged.
		Assert.Equal(nos + 15, PlayerPrefsWrapper.GetInt("NOS"));
	}

	[Theory]
	[InlineData("{'Error':'already claimed'}")]
	[InlineData(null)]
	public void ARefusedClaimShowsItsMessageAndCreditsNothing(string reply)
	{
		Garage(("get_rewards", "{'Rewards':[{'ID':11,'Message':'Cup A','Rewards':['nos_5']}]}"));
		// In the null case no claim_reward reply is served at all, and the result must match the
		// error reply.
		if (reply != null) Serve("claim_reward", reply);
		int nos = PlayerPrefsWrapper.GetInt("NOS");
		World.Until(() => Find("ClaimRewards") != null);
		Open("ClaimRewards", "claim_reward/Car1", "MessageBox/Button1");
		// The ?? guards against Text returning null before the box appears.
		World.Until(() => (Text("MessageBox/Message/Label") ?? "").StartsWith("The reward could not be claimed"));
		Assert.Equal(nos, PlayerPrefsWrapper.GetInt("NOS"));
	}

	[Theory]
	[InlineData("me", "ProfileRewardsGui/ClubReward/OwnerReward")]
	[InlineData("boss", "ProfileRewardsGui/ClubReward/MemberReward")]
	[InlineData(null, "ProfileRewardsGui/ClubReward/DefaultReward")]
	public void WeeklyRewardsShowTheReturnDaysAndTheClubRewardOfThePlayer(string owner, string shown)
	{
		// With no owner the reply is "{}", meaning the player is in no club.
		Garage(("get_club", owner == null ? "{}" : Club(owner)));
		ConfigFile.UserId = "me";
		PlayerPrefsWrapper.SetInt("RewardDays", 12);
		// The garage holds the club manager from its start (asking DriftClubManager.instance would make one).
		World.Until(() => UnityEngine.Object.FindObjectOfType<DriftClubManager>() is DriftClubManager m && (m.joinedClub != null || owner == null));
		Open("ProfileButton", "WeeklyRewards");
		// The frames let the meters fill before they are read.
		World.Frames(120);
		Assert.Equal("12/30", Text("ProfileRewardsGui/RewardMeter/Days"));
		// 12 of 30 days gives a progress of 40.
		Assert.Equal(40, Find("ProfileRewardsGui/RewardMeter/Progress").GetComponent<progressBarGUI>().progress);
		Assert.NotNull(Find(shown));
		// Exactly one of the owner, member and default club rewards is shown.
		Assert.Single(new[] { "Owner", "Member", "Default" }, r => Find("ProfileRewardsGui/ClubReward/" + r + "Reward") != null);
		if (owner == "me") Assert.Equal(20, Find("ClubReward/Progress").GetComponent<progressBarGUI>().progress);
		// Clicking the meter switches to the cars view, which shows the same day count.
		Open("ProfileRewardsGui/RewardMeter");
		Assert.Equal("12/30", Text("ProfileCarsGui/RewardMeter/Days"));
		Open("ClubReward/Close");
		Assert.Null(Find("ProfileRewardsGui"));
		Assert.NotNull(Find("ProfileButton"));
	}

	[Fact]
	public void BadgesPageShowsOwnedBadgesAndPinningOnePostsIt()
	{
		// Owning the admin badge sets BadgesSystem.isAdmin; drifter is the pinned badge.
		Garage(("get_badge", "{'badges':['champion','drifter','admin'],'selectedBadge':'drifter'}"), ("post_badge", "{}"));
		SignIn();
		Open("ProfileButton", "Badges");
		// An unowned badge such as veteran has no icon, only icon_d, so its missing icon shows the
		// page is filled in.
		World.Until(() => Find("BadgesGUI") != null && Find("BadgesGUI/veteran/icon") == null);
		Assert.NotNull(Find("BadgesGUI/champion/icon"));
		Assert.NotNull(Find("BadgesGUI/veteran/icon_d"));
		Assert.NotNull(Find("BadgesGUI/drifter/selected"));
		// Pin appears only once another badge is picked.
		Assert.Null(Find("BadgesGUI/Pin"));
		Assert.True(BadgesSystem.isAdmin);

		Commands.Click("BadgesGUI/champion");
		Commands.Click("BadgesGUI/Pin");
		World.Until(() => Sent("post_badge.jsp").Length == 1);
		Assert.EndsWith("&badge=champion", Sent("post_badge.jsp")[0]);
		// Pinning also updates the profile icon right away, and Pin hides again.
		Assert.Equal("champion", Find("ProfilePage/Icon").GetComponent<UITextureDynamic>().File);
		Assert.Null(Find("BadgesGUI/Pin"));
	}

	[Fact]
	public void AnAchievementGivesItsXpOnceAndTheTipOpensItsRules()
	{
		Garage();
		int xp = GameData.Current.xp, done = AchievementsManager.Instance.AchievementCompletedCount();
		// The second call gives nothing: the XP rises by 100 and the completed count by one, once.
		GameData.HatsOff();
		GameData.HatsOff();
		Assert.Equal(xp + 100, GameData.Current.xp);
		Assert.Equal(done + 1, AchievementsManager.Instance.AchievementCompletedCount());
		// AchievementCompleted returns -1 once the achievement is done.
		Assert.Equal(-1, AchievementsManager.Instance.AchievementCompleted("hatsoff"));

		Open("ProfileButton", "Achievements");
		Assert.NotNull(Find("Achievmentrules"));
	}

	[Fact]
	public void AvatarsAreFetchedThroughThePlayerInfoAndUploadsArePosted()
	{
		// The player info points avatar_url at pic.jsp on the test server, which answers "PNG".
		Garage(("get_player_info", "{'avatar_url':'http://127.0.0.1:" + World.Port + "/pic.jsp?id=7'}"), ("pic", "PNG"), ("post_avatar", "{}"));
		DownloadTask got = null;
		AvatarManager.GetAvatar("p7", AvatarManager.AvatarSize.Medium, d => got = d);
		World.Until(() => got != null);
		Assert.Null(got.error);
		Assert.Equal("p7", got.id);
		// The Medium size adds size=64 to the avatar URL.
		Assert.EndsWith("/pic.jsp?id=7&size=64", got.url);
		Assert.Contains("userID=p7&", Sent("get_player_info.jsp").Single());

		var tex = new Texture2D(4, 4);
		// Zero serves as "no result yet" until the callback fires.
		var result = (AvatarManager.CallBacks)0;
		AvatarManager.UploadImage(tex, r => result = r);
		World.Until(() => result != 0);
		Assert.Equal(AvatarManager.CallBacks.UploadSuccess, result);
		// A successful upload makes the uploaded texture the large avatar.
		Assert.Same(tex, AvatarManager.myAvatarLarge);
		Assert.Contains("name=\"image\"", Sent("post_avatar.jsp").Single());

		// An avatar_url of "null" gets no download callback at all.
		World.Serve("get_player_info", "{\"avatar_url\":\"null\"}");
		// Deleting the served reply file leaves the upload without an answer, so it fails.
		System.IO.File.Delete(System.IO.Path.Combine(World.ServerData, "post_avatar.json"));
		got = null;
		AvatarManager.GetAvatar("p8", AvatarManager.AvatarSize.Small, d => got = d);
		AvatarManager.UploadImage(new Texture2D(4, 4), r => result = r);
		World.Until(() => result == AvatarManager.CallBacks.UploadFailed);
		Assert.Null(got);
		// A failed upload keeps the previous large avatar.
		Assert.Same(tex, AvatarManager.myAvatarLarge);
	}

	[Fact]
	public void AdminInspectsAPlayerAndPostsOnlyTheBansItChanges()
	{
		// Only avatarBan is set, so the avatar ban shows as enabled and the gift ban as disabled.
		Garage(("player_inspect", "{'name':'Bad Guy','playerId':'p9','countryCode':'ae','ip':'10.0.0.9','device':'Pixel','avatarBan':true}"),
			("player_inspect_action", "{}"));
		Commands.Click("AdminButton");
		Commands.Type("AdminPanel/PlayerId", "p9\n");
		World.Until(() => Text("AdminPanel/Name") == "Bad Guy");
		Assert.Contains("&playerID=p9", Sent("player_inspect.jsp").Single());
		Assert.NotNull(Find("AvatarBan/enable"));
		Assert.NotNull(Find("GiftBan/disable"));

		// A gift ban is posted at once, with no dialog.
		Commands.Click("AdminPanel/GiftBan");
		World.Until(() => Sent("player_inspect_action.jsp").Length == 1);
		Assert.EndsWith("&playerID=p9&giftBan=true", Sent("player_inspect_action.jsp")[0]);
		Commands.Click("AdminPanel/PmBan");
		Commands.Type("MessageBox/Input", "Spam");
		Commands.Type("MessageBox/Days", "3");
		Commands.Click("MessageBox/Button1");
		World.Until(() => Sent("player_inspect_action.jsp").Length == 2);
		// The pm ban asks for a reason and a number of days: 3 days × 86,400,000 ms = 259200000,
		// and the reason is sent lowercased as "spam".
		Assert.EndsWith("&playerID=p9&pmBan=true&period=259200000&reason=spam", Sent("player_inspect_action.jsp")[1]);
		Assert.NotNull(Find("PmBan/enable"));

		Serve("player_inspect", "{'error':'no such player'}");
		// An error reply removes the player's details and the ban buttons.
		Commands.Type("AdminPanel/PlayerId", "nobody\n");
		World.Until(() => Find("AdminPanel/Name") == null);
		Assert.Null(Find("AdminPanel/GiftBan"));
	}

	[Fact]
	public void CaptchaPassesOnlyTheCodeItShows()
	{
		Garage();
		bool passed = false;
		Captcha.Instance.Show(ok => passed = ok);
		// The code is read back from the box text after its prefix.
		string code = Box.Substring("Type the code: ".Length);
		// A wrong entry does not pass, and the box shows the same code again.
		Commands.Type("MessageBox/Input", code.ToUpper() + "x");
		Commands.Click("MessageBox/Button1");
		World.Until(() => Find("MessageBox") != null);
		Assert.False(passed);
		Assert.Equal("Type the code: " + code, Box);
		Commands.Type("MessageBox/Input", code);
		Commands.Click("MessageBox/Button1");
		Assert.True(passed);
	}

	/// <summary>
	/// Builds a get_club reply in which ownerId decides whether "me" is the owner or a member. The
	/// event end is in seconds, 90,000 s (25 h) ahead.
	/// </summary>
	static string Club(string owner)
	{
		return "{'club':{'club_info':{'ID':3,'name':'Desert Kings','ownerId':'" + owner + "','password':'1234','isPublic':false,'point':5000}," +
			"'club_event':{'ID':8,'title':'Night Drift','end':'" + (Now / 1000 + 90000) + "','type':0}," +
			"'members':[{'profileID':'m1','name':'Ali','point':300},{'profileID':'m2','name':'Sara','point':200}],'rank':2}}";
	}

	static void OpenClub(string owner)
	{
		Garage(("get_club", Club(owner)), ("club_kick", "{}"), ("leave_club", "{}"), ("report", "{}"), ("get_token", "{'Token':'tok'}"),
			("get_club_event_result", "{'results':[{'name':'Ali','score':300,'guid':'m1'},{'name':'Sara','score':450,'guid':'m2'}]}"));
		ConfigFile.UserId = "me";
		// Creates a chat manager when the scene lacks one, since the club page and the status
		// updates use it.
		if (UnityEngine.Object.FindObjectOfType<ChatManager>() == null) new GameObject("ChatManager", typeof(ChatManager));
		// The club button is clicked only after region finding ends.
		World.Until(() => !NetworkLobby.FindingBestRegion);
		Commands.Click("ClubButton");
		World.Until(() => Text("ClubPage/Name") == "Desert Kings");
	}

	[Fact]
	public void TheClubOwnerSeesTheMembersKicksOneSeesTheEventResultsAndLeaves()
	{
		OpenClub("me");
		Assert.Equal("5000", Text("ClubPage/Points"));
		Assert.Equal("Password: 1234", Text("ClubPage/Pin"));
		Assert.Equal(new[] { "Ali", "Sara" }, new[] { 0, 1 }.Select(i => Find("MemberList").GetComponentsInChildren<MemberItem>()[i].name.Label.text));
		// An owner cannot report their own club.
		Assert.Null(Find("ClubPage/Report"));

		Commands.Click("ClubPage/Home/Settings");
		Commands.Click("MemberList/Member");
		Commands.Click("SettingsPage/Kick");
		// Only one member is selected, so the count is 1.
		Assert.Equal("Remove 1 members from the club?", Box);
		Commands.Click("MessageBox/Button1");
		World.Until(() => Sent("club_kick.jsp").Length == 1);
		Assert.EndsWith("&ownerID=me&members=m1", Sent("club_kick.jsp")[0]);
		Commands.Click("SettingsPage/Back");
		// Going back shows the member count after the kick.
		World.Until(() => Text("ClubPage/Members") == "1");

		Open("ClubPage/Event", "EventPage/Reward/Leaderboard");
		World.Until(() => Find("EventPage/ResultList/Result") != null);
		var results = Find("EventPage/ResultList").GetComponentsInChildren<ResultItem>();
		// Results rank by score, so Sara (450) is first, ahead of Ali (300); eventID 8 comes from
		// club_event.
		Assert.Equal("Sara", results[0].name.Label.text);
		Assert.Equal("1", results[0].rank.Label.text);
		Assert.Contains("&eventID=8", Sent("get_club_event_result.jsp").Single());

		// Leaving clears joinedClub and closes the club page.
		Open("EventPage/Members", "ClubPage/Leave", "MessageBox/Button1");
		World.Until(() => DriftClubManager.instance.joinedClub == null);
		Assert.Contains("userID=me&", Sent("leave_club.jsp").Single());
		Assert.Null(Find("ClubPage/Name"));
	}

	[Fact]
	public void AnOwnerWhoseIdHasMorePartsLocksTheClub()
	{
		// An owner id with more parts after the separator still counts as "me", so Lock is
		// offered; the club is private, and locking posts isPublic=true.
		OpenClub("me" + utiles.IdSeparator + "x");
		Commands.Click("ClubPage/Lock");
		World.Until(() => Sent("lock_club.jsp").Length == 1);
		Assert.Contains("isPublic=true", Sent("lock_club.jsp")[0]);
	}

	[Fact]
	public void AMemberReportsTheClubAndJoinsAClubMatesRoom()
	{
		OpenClub("boss");
		// A member gets no Lock button.
		Assert.Null(Find("ClubPage/Lock"));
		Open("ClubPage/Report", "MessageBox/Button1");
		World.Until(() => Sent("report.jsp").Length == 1);
		Assert.Contains("&reporterID=me&type=", Sent("report.jsp")[0]);

		// The room properties match this client's platform, bundle and version, with a game
		// playing and the session not blocked.
		var props = new ExitGames.Client.Photon.Hashtable { { "gameIsPlaying", true }, { "platform", NetworkLobby.DevicePlatform },
			{ "bundle", GameConfig.bundleIdentifier }, { "version", NetworkLobby.version }, { "sessionIsBlocked", false } };
		var options = new RoomOptions { maxPlayers = 4, CustomRoomProperties = props, CustomRoomPropertiesForLobby = props.Keys.Cast<string>().ToArray() };
		PhotonNetwork.SimulateRemoteRoom("room-of-ali", options, "Ali", null);
		// A status update naming m1's room makes a Join button appear on that member.
		ChatManager.Instance.OnStatusUpdate("m1", 6, true, "room-of-ali");
		World.Until(() => Find("MemberList/Member/Join") != null);
		Commands.Click("MemberList/Member/Join");
		World.Until(() => PhotonNetwork.room != null);
		Assert.Equal("room-of-ali", PhotonNetwork.room.name);
		// The token from get_token is set as the player's SessionToken when joining.
		Assert.Equal("tok", PhotonNetwork.player.customProperties["SessionToken"]);
	}

	[Fact]
	public void LeaderBoardsShowTheTopPlayersAndAskAgainForEachTabTypeAndDifficulty()
	{
		// The one reply serves every tab, type and difficulty.
		Garage(("get_leaderboard", "{'Rank':5,'Score':1200,'Top':[{'name':'Ali','score':3000,'guid':'g1'},{'name':'Sara','score':2500,'guid':'g2'}]}"));
		Commands.Click("LeaderBoardButton");
		World.Until(() => Find("Online/Rows/player_1") != null && Find("Offline/Rows/player_1") != null);
		Assert.Equal("Sara", Text("Online/Rows/player_1/playerlabel"));
		Assert.Equal("5", Text("Online/MyRank"));
		Open("LeaderBoard/DDG", "Types/Weekly", "Offline/Hard");
		// Two first requests, one each for Online and Offline, plus one per click make five.
		World.Until(() => Sent("get_leaderboard.jsp").Length == 5);
		string[] sent = Sent("get_leaderboard.jsp");
		Assert.Contains(sent, r => r.EndsWith("&game=DDG&type=Weekly"));
		// The offline board asks with game=DD and the difficulty.
		Assert.Contains(sent, r => r.EndsWith("&game=DD&difficulty=Hard"));
		Assert.NotNull(Find("LeaderBoard/DDG/on"));
		Assert.NotNull(Find("Types/Weekly/Label"));
	}

	[Fact]
	public void TheOldLeaderBoardAsksWithItsFiltersAndListsTheScoresHighestFirst()
	{
		// Sara's 1200 outranks Ali's 950.5 although her score is listed second.
		Garage(("get_scores", "{'succeed':true,'scores':[{'name':'Ali','score':950.5,'mode':'path','arena':'Dubai','level':'Easy','time':'01:20'}," +
			"{'name':'Sara','score':1200,'mode':'path','arena':'Dubai','level':'Hard','time':'01:05'}]}"));
		Commands.Click("ScoresButton");
		World.Until(() => Find("players").transform.childCount == 12);
		// The first request uses the default filters: Today, Dubai, Easy and path.
		Assert.Contains("time=Today&arena=Dubai&level=Easy&mode=path", Sent("get_scores.jsp").Last());
		string[] texts = Find("players").GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
		Assert.Equal(new[] { "1", "Sara", "1200", "path", "Dubai", "Hard", "2", "Ali", "950.5" }, texts.Take(9));

		Commands.Click("window/Mode");
		// In time mode the label at index 5 shows the time, 01:05, instead of the level.
		World.Until(() => Sent("get_scores.jsp").Last().Contains("mode=time") && Find("players").transform.childCount == 12 &&
			Find("players").GetComponentsInChildren<UILabel>()[5].text == "01:05");
		Assert.NotNull(Find("window/Times"));
	}
}
