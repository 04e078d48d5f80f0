// Stands in for Google Play Games for Unity (namespace GooglePlayGames): PlayGamesPlatform.Activate makes it
// the Social platform, Instance, SignOut. This device's account comes from the setting GAME_PLAYER ("<id>:<name>"):
// set, Authenticate signs that player in; unset, there is no account and Authenticate answers false, unless a test's own
// call sets TestSignedIn (with TestUserId/TestUserName/TestToken).
// GetToken gives the signed-in player's token, or an empty string while nobody is signed in.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		/// <summary>Test hook: false by default and never set by game code. When true, Authenticate signs in.</summary>
		public static bool TestSignedIn = false;
		public static string TestUserId = "g0000000000000000001";
		public static string TestUserName = "TestPlayer";
		public static string TestToken = "test-play-games-token";

		sealed class LocalUser : ILocalUser
		{
			public bool signedIn;
			public string playerId, playerName, token;
			public string id { get { return signedIn ? playerId : string.Empty; } }
			public string userName { get { return signedIn ? playerName : string.Empty; } }
			public bool authenticated { get { return signedIn; } }

			public void Authenticate(Action<bool> callback)
			{
				string account = Environment.GetEnvironmentVariable("GAME_PLAYER") ?? string.Empty;
				int colon = account.IndexOf(':');
				playerId = colon > 0 ? account.Substring(0, colon) : TestUserId;
				playerName = colon > 0 ? account.Substring(colon + 1) : TestUserName;
				token = colon > 0 ? "play-games-token-" + playerId : TestToken;
				signedIn = colon > 0 || TestSignedIn;
				if (callback != null) callback(signedIn);
			}
		}

		static PlayGamesPlatform instance;
		readonly LocalUser user = new LocalUser();

		public static PlayGamesPlatform Instance
		{
			get { return instance ?? (instance = new PlayGamesPlatform()); }
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return user; } }

		public void SignOut() { user.signedIn = false; }

		public string GetToken() { return user.signedIn ? user.token : string.Empty; }
	}
}
