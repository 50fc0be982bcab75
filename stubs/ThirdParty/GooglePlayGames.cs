// SDK stand-ins (stubs/ThirdParty): own code written from the game's calls, not Google's.
// Stands in for Google Play Games for Unity (namespaces GooglePlayGames, GooglePlayGames.BasicApi), including this
// project's own additions to PlayGamesPlatform, get_current_progress(string) and reveal_achievement(string).
// There is no Google Play on this machine: sign-in is refused (Authenticate's callback gets false) and every other
// call answers as for a player who is not signed in (reports and loads answer false, the UIs do not open, the local
// user is anonymous with no friends). Callbacks come on the main thread at the start of the next frame
// (ThirdParty.SdkCallbacks), as the plugin's do.
using System;
using ThirdParty;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public const string NOT_AUTHENTICATED_MESSAGE = "Google Play Games: the player is not signed in (no Google Play on this machine)";

		private static PlayGamesPlatform s_instance = null;
		private static PlayGamesClientConfiguration s_configuration = PlayGamesClientConfiguration.DefaultConfiguration;

		private readonly PlayGamesLocalUser m_local_user = new PlayGamesLocalUser();

		private PlayGamesPlatform()
		{
		}

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new PlayGamesPlatform();
				}
				return s_instance;
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			s_configuration = configuration;
		}

		/// <summary>Makes Play Games the active social platform (here: nothing to switch) and returns it.</summary>
		public static PlayGamesPlatform Activate()
		{
			debug_log("activated" + (s_configuration.saved_games_enabled() ? " with saved games" : string.Empty));
			return Instance;
		}

		internal static void reset()
		{
			s_instance = null;
			s_configuration = PlayGamesClientConfiguration.DefaultConfiguration;
			DebugLogEnabled = false;
		}

		public ILocalUser localUser
		{
			get { return m_local_user; }
		}

		public bool IsAuthenticated()
		{
			return false;
		}

		/// <summary>Sign-in is refused: the callback gets false.</summary>
		public void Authenticate(Action<bool> callback, bool silent)
		{
			debug_log("sign-in refused (" + (silent ? "silent" : "with prompt") + ")");
			answer(callback, false);
		}

		public void SignOut()
		{
		}

		public void ShowAchievementsUI()
		{
			debug_log(NOT_AUTHENTICATED_MESSAGE);
		}

		public void ShowLeaderboardUI()
		{
			debug_log(NOT_AUTHENTICATED_MESSAGE);
		}

		public void ShowLeaderboardUI(string leaderboard_id)
		{
			debug_log(NOT_AUTHENTICATED_MESSAGE);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			answer(callback, false);
		}

		public void ReportProgress(string achievement_id, double progress, Action<bool> callback)
		{
			answer(callback, false);
		}

		public void IncrementAchievement(string achievement_id, int steps, Action<bool> callback)
		{
			answer(callback, false);
		}

		public void LoadFriends(ILocalUser user, Action<bool> callback)
		{
			answer(callback, false);
		}

		/// <summary>This project's addition: the achievement's current steps; nothing is known when signed out (0).</summary>
		public int get_current_progress(string achievement_id)
		{
			return 0;
		}

		/// <summary>This project's addition: reveals a hidden achievement; nothing to do when signed out.</summary>
		public void reveal_achievement(string achievement_id)
		{
			debug_log(NOT_AUTHENTICATED_MESSAGE);
		}

		private static void answer(Action<bool> callback, bool result)
		{
			if (callback != null)
			{
				SdkCallbacks.post(() => callback(result));
			}
		}

		private static void debug_log(string message)
		{
			if (DebugLogEnabled)
			{
				Debug.Log("[Play Games] " + message);
			}
		}
	}

	/// <summary>The local player as Play Games sees them: not signed in, so anonymous and friendless.</summary>
	public class PlayGamesLocalUser : ILocalUser
	{
		private static readonly IUserProfile[] s_no_friends = new IUserProfile[0];

		public string id
		{
			get { return string.Empty; }
		}

		public string userName
		{
			get { return string.Empty; }
		}

		public Texture2D image
		{
			get { return null; }
		}

		public IUserProfile[] friends
		{
			get { return s_no_friends; }
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

		private readonly bool m_enable_saved_games;

		private PlayGamesClientConfiguration(Builder builder)
		{
			m_enable_saved_games = builder.saved_games_enabled();
		}

		public bool saved_games_enabled()
		{
			return m_enable_saved_games;
		}

		public class Builder
		{
			private bool m_enable_saved_games = false;

			public Builder EnableSavedGames()
			{
				m_enable_saved_games = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration(this);
			}

			internal bool saved_games_enabled()
			{
				return m_enable_saved_games;
			}
		}
	}
}
