using System;
using UnityEngine;

/// <summary>
/// The signed-in user, the switches the remote config sets, the ids the SDKs are started with, and
/// every server address. All addresses come from one setting: the environment variable GAME_SERVER
/// (default "http://127.0.0.1:8090/"). The .jsp bases end with "/", the *_DOMAIN values are the
/// host (IM_DOMAIN, which InboxManager joins with its own port) or host:port of that address.
/// </summary>
public static class ConfigFile
{
	public const string DefaultGameServer = "http://127.0.0.1:8090/";

	public static string UserId = string.Empty;

	private static string userToken = string.Empty;

	/// <summary>
	/// The sign-in session token. While it is empty and the player is signed in, it is asked from the
	/// sign-in platform, which gives an empty string until the token is ready.
	/// </summary>
	public static string UserToken
	{
		get
		{
			if (string.IsNullOrEmpty(userToken) && Social.localUser != null && Social.localUser.authenticated)
			{
				userToken = GooglePlayGames.PlayGamesPlatform.Instance.GetToken() ?? string.Empty;
			}
			return userToken;
		}
		set { userToken = value ?? string.Empty; }
	}

	public static bool underDebugging = false;
	public static bool IOSUnderReview = false;

	public static string defaultFlag = "unknown";

	private static string gameServer;

	/// <summary>
	/// GAME_SERVER, always ending with "/".
	/// </summary>
	public static string GameServer
	{
		get
		{
			if (gameServer == null)
			{
				string s = Environment.GetEnvironmentVariable("GAME_SERVER");
				if (string.IsNullOrEmpty(s))
					s = DefaultGameServer;
				if (!s.EndsWith("/"))
					s += "/";
				gameServer = s;
			}
			return gameServer;
		}
	}

	static Uri GameServerUri { get { return new Uri(GameServer); } }

	public static string SERVER_URL { get { return GameServer; } }
	public static string InformationServer { get { return GameServer; } }
	public static string InAppVerificationServer { get { return GameServer; } }
	public static string REVIEW_SERVER_URL { get { return GameServer; } }
	public static string Ad_URL { get { return GameServer + "get_ad.jsp"; } }
	public static string AD_PRIORITY_URL { get { return GameServer + "get_ad_priority.jsp"; } }

	/// <summary>Host only: InboxManager builds "ws://" + IM_DOMAIN + ":" + port + "/DubaiDriftIM/im".</summary>
	public static string IM_DOMAIN { get { return GameServerUri.Host; } }
	/// <summary>host:port, used as "http://" + SEARCH_DOMAIN + "/DubaiDriftSearch/search.jsp".</summary>
	public static string SEARCH_DOMAIN { get { return GameServerUri.Authority; } }
	/// <summary>host:port, used as "http://" + PHOTON_DOMAIN + "/DubaiDriftPhoton/photon/get_game_list.jsp".</summary>
	public static string PHOTON_DOMAIN { get { return GameServerUri.Authority; } }
	/// <summary>Host only: the master server DifficultyButton pings before a match, and the address on whose LAN
	/// NetworkLobby announces its rooms (UDP).</summary>
	public static string MASTER_SERVER_HOST { get { return GameServerUri.Host; } }

	public static string GooglePlayUrl { get { return "market://details?id=" + GameConfig.bundleIdentifier; } }

	public static string AppName = "Drift";

	public static string deviceUniqueIdentifier { get { return SystemInfo.deviceUniqueIdentifier; } }

	/// <summary>
	/// Folder of the private message and news caches, ending with "/".
	/// </summary>
	public static string PrivateMessagesSavePath { get { return Application.persistentDataPath + "/"; } }

	// Ids the SDKs are started with. They stand for the game's accounts at each service; the
	// stand-ins accept any value.
	public static string ChatAppId = "chat-app";
	public static string PhotonAppId = "photon-app";
	public static string androidKey = "google-play-key";
	public static string UnityAdsGameId = "unity-ads";
	public static string UnityZoneID = "rewardedVideoZone";
	public static string InMobiAppId = "inmobi";
	public static string AdmobUnitId = "admob-interstitial";
	public static string AdmobBannerId = "admob-banner";
	public static string FlurryVideoAdSpace = "video";
	public static string FlurryFullScreenAdSpace = "fullscreen";
	public static string FlurryTopBannerAdSpace = "banner";
	public static string SupersonicAppKey = "supersonic";
	public static string VungleAppIdAndroid = "vungle-android";
	public static string VungleAppIdIOS = "vungle-ios";
	public static string TapjoyPlacementName = "video_unit";
}
