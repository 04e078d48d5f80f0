// Stands in for Google Play Games for Unity (namespace GooglePlayGames): PlayGamesPlatform.Activate makes it
// the Social platform, Instance, SignOut. There is no Google account here: the player is not signed in and
// Authenticate answers false, unless a test's own call sets TestSignedIn (with TestUserId/TestUserName/TestToken).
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
			public string id { get { return signedIn ? TestUserId : string.Empty; } }
			public string userName { get { return signedIn ? TestUserName : string.Empty; } }
			public bool authenticated { get { return signedIn; } }

			public void Authenticate(Action<bool> callback)
			{
				signedIn = TestSignedIn;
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

		public string GetToken() { return user.signedIn ? TestToken : string.Empty; }
	}
}
