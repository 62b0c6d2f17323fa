// Stands in for the games service's platform (GooglePlayGames.PlayGamesPlatform and
// GooglePlayGames.BasicApi.PlayGamesClientConfiguration). Its player is UnityEngine.Social.localUser;
// once that player is signed in, GetServerAuthCode gives a code if the configuration asked for one.
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		internal bool serverAuthCode;

		public class Builder
		{
			bool serverAuthCode;

			public Builder RequestServerAuthCode(bool forceRefresh)
			{
				serverAuthCode = true;
				return this;
			}

			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration { serverAuthCode = serverAuthCode }; }
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;

		static PlayGamesPlatform()
		{
			Host.OnReset += () => instance = null;
		}

		PlayGamesClientConfiguration config;

		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

		public static bool DebugLogEnabled { get; set; }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			instance = new PlayGamesPlatform { config = configuration };
		}

		public static PlayGamesPlatform Activate() { return Instance; }

		public ILocalUser localUser { get { return Social.localUser; } }

		public string GetServerAuthCode()
		{
			return localUser.authenticated && config.serverAuthCode ? "local-server-auth-code" : null;
		}
	}
}
