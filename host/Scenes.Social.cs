// The garage's social objects: the news tickers and support chat, the competition button, the rewards checker,
// the reviews panel, the badges, avatar, captcha and club services, and the buttons that open the social screens
// (Prefabs.Social.cs).
using UnityEngine;

public static partial class Scenes
{
	[SceneAddon("MainmenuGarage")]
	static void SocialGarage()
	{
		GameObject root = GameObject.Find("UI Root") ?? Make.UiRoot();
		Transform camera = root.transform.Find("Camera");
		GameObject cam = camera != null ? camera.gameObject : root;
		Camera uiCamera = cam.GetComponent<Camera>();
		var social = Make.Obj("Social", cam);

		// News: the ticker (get_news.jsp), swiped through its bar, and the in-game ticker (get_news_2.jsp).
		var bar = Make.Obj("NewsBar", social, typeof(BoxCollider));
		var ticker = Make.Obj("NewsLabel", bar, typeof(UILabel)).AddComponent<UILabelNews>();
		ticker.skin = Make.Skin();
		ticker.GuiCamera = uiCamera;
		bar.AddComponent<NewsBackground>().newsLabel = ticker;
		var inGame = Make.Obj("InGameNews", social, typeof(UILabel)).AddComponent<UILabelInGameNews>();
		inGame.skin = Make.Skin();
		inGame.GuiCamera = uiCamera;

		// Support chat: the last answer, and a text box whose text goes with the next poll.
		var support = Make.Obj("Support", social);
		var answer = Make.Obj("SupportLabel", support, typeof(UILabel)).AddComponent<UILabelSupport>();
		answer.skin = Make.Skin();
		var input = Make.Obj("SupportInput", support, typeof(BoxCollider));
		Make.Label("Label", input);
		answer.userInput = input.AddComponent<UIInputDynamic>();
		answer.userInput.eventReceiver = answer.gameObject;
		answer.userInput.functionName = "DoSend";
		Make.Send("SupportSend", support, answer.gameObject, "DoSend");

		// Competitions: countdown and rank; a click opens the board.
		var competition = Make.Button("Competition", social, typeof(CompetitionManager)).GetComponent<CompetitionManager>();
		competition.infoLabel = Make.Label("Countdown", competition.gameObject);
		competition.rankLabel = Make.Label("Rank", competition.gameObject);
		competition.competetionImage = Make.Tex("Image", competition.gameObject);

		// Rewards won: the claim button shows once get_rewards.jsp lists some; reward cars are looked up in the car grid.
		var rewards = Make.Obj("Rewards", social).AddComponent<RewardsChecker>();
		rewards.checkRewardsButton = Make.Send("ClaimRewards", rewards.gameObject, rewards.gameObject, "ShowRewards");
		foreach (UIGridSelected grid in Object.FindObjectsOfType<UIGridSelected>())
			if (grid.nodesParent != null && grid.nodesParent.GetComponentInChildren<CarInformations>() != null) rewards.carsGrid = grid;

		// Reviews: a player id typed here opens that player's reviews.
		var reviews = Make.Obj("ReviewSystem", social).AddComponent<ReviewSystem>();
		reviews.gui = SocialReviewPanel(social);
		Make.Field("ReviewsOf", social, reviews.gameObject, "Load");

		// Services the screens call: badges, avatars, captcha, and the club (kept across scenes, asked for at once).
		Make.Obj("BadgesSystem", social, typeof(BadgesSystem));
		if (Object.FindObjectOfType<DriftClubManager>() == null) Make.Obj("DriftClubManager", null, typeof(DriftClubManager));
		Make.Obj("AvatarManager", social).AddComponent<AvatarManager>().defaultAvatar = new Texture2D(8, 8) { name = "Profile" };
		var captcha = Make.Obj("Captcha", social, typeof(Captcha));
		Make.Send("CaptchaButton", social, captcha, "Show");

		// The screens (Prefabs.Social.cs).
		Make.Opener("ProfileButton", social, "ProfilePage");
		Make.Opener("ClubButton", social, "DriftClub");
		Make.Opener("LeaderBoardButton", social, "LeaderBoard");
		Make.Opener("ScoresButton", social, "telvabex_leaderBoard");
		Make.Opener("AdminButton", social, "AdminPanel");
	}

	static ReviewPage SocialReviewPanel(GameObject parent)
	{
		var page = Make.Obj("ReviewPage", parent);
		var p = page.AddComponent<ReviewPage>();
		p.betterList = Make.Obj("List", page).AddComponent<BetterList>();
		p.betterList.target = page;
		p.betterList.rowsCount = 4;
		var row = Make.Obj("Review", p.betterList.gameObject);
		var item = row.AddComponent<ReviewItem>();
		item.icon = Make.Tex("Avatar", row);
		item.name = Make.Label("Name", row);
		item.reviewText = Make.Label("Text", row);
		item.time = Make.Label("Time", row);
		item.stars = SocialStars("Stars", row, false);
		item.badge = Make.DynTex("Badge", row);
		item.defaultAvatar = new Material((Shader)null);
		p.noReview = Make.Label("NoReview", page, "No reviews yet").gameObject;
		p.WriteAReview = Make.Obj("WriteAReview", page);
		p.writeReviewStars = SocialStars("Stars", p.WriteAReview, true);
		Make.Field("Rating", p.WriteAReview, p.writeReviewStars.gameObject, "SetStars");
		p.writeReviewInput = Make.Input("ReviewInput", p.WriteAReview);
		p.submitButton = Make.Send("Submit", p.WriteAReview, page, "OnReviewSubmit").GetComponent<UIButtonMessage>();
		page.SetActive(false);
		return p;
	}

	/// <summary>Five stars that StarsHandler lights; an interactable one takes the count typed in "Rating".</summary>
	static StarsHandler SocialStars(string name, GameObject parent, bool interactable)
	{
		var go = Make.Obj(name, parent);
		for (int i = 1; i <= 5; i++) Make.DynTex("Star" + i, go);
		var stars = go.AddComponent<StarsHandler>();
		stars.interactable = interactable;
		return stars;
	}
}
