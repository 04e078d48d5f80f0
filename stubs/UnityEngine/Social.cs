// Stands in for Unity's Social API (UnityEngine.Social over UnityEngine.SocialPlatforms): the game reads
// Social.localUser (authenticated, userName, id) and calls Authenticate. Until a platform is activated
// (Google Play Games' stand-in does that), the local user is not signed in and Authenticate answers false.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string id { get; }
		string userName { get; }
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static partial class Social
	{
		sealed class NoSignIn : ISocialPlatform, ILocalUser
		{
			public ILocalUser localUser { get { return this; } }
			public string id { get { return string.Empty; } }
			public string userName { get { return string.Empty; } }
			public bool authenticated { get { return false; } }
			public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
		}

		static ISocialPlatform active;

		public static ISocialPlatform Active
		{
			get { return active ?? (active = new NoSignIn()); }
			set { active = value; }
		}

		public static ILocalUser localUser { get { return Active.localUser; } }
	}
}
