// Stands in for the Google Play Games plugin for Unity (GooglePlayGames): activating it makes it Unity's social
// platform, and its user is never signed in (every sign-in answers false; Play Games services are not here).
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	public interface IPlayGamesClient
	{
		void Authenticate(Action<bool> callback, bool silent);
		bool IsAuthenticated();
		void SignOut();
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform s_instance;

		readonly IPlayGamesClient m_client;
		readonly PlayGamesLocalUser m_localUser;

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new PlayGamesPlatform(new DummyClient());
				}
				return s_instance;
			}
		}

		public PlayGamesPlatform(IPlayGamesClient client)
		{
			m_client = client;
			m_localUser = new PlayGamesLocalUser(this);
		}

		public static PlayGamesPlatform Activate()
		{
			OurUtils.Logger.d("Activating PlayGamesPlatform.");
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return m_localUser; }
		}

		public bool IsAuthenticated()
		{
			return m_client.IsAuthenticated();
		}

		public void Authenticate(Action<bool> callback, bool silent)
		{
			m_client.Authenticate(callback, silent);
		}

		public void SignOut()
		{
			m_client.SignOut();
		}

		/// <summary>
		/// Sends nothing and answers false, as ReportScore below does; the real plugin hands the
		/// progress or score to its client, which passes it on to Play Games services when the user
		/// is signed in.
		/// </summary>
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (callback != null)
			{
				callback(false);
			}
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (callback != null)
			{
				callback(false);
			}
		}

		public void ShowAchievementsUI()
		{
			OurUtils.Logger.d("ShowAchievementsUI: not signed in, nothing shown.");
		}

		public void ShowLeaderboardUI()
		{
			OurUtils.Logger.d("ShowLeaderboardUI: not signed in, nothing shown.");
		}
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		readonly PlayGamesPlatform m_platform;

		internal PlayGamesLocalUser(PlayGamesPlatform platform)
		{
			m_platform = platform;
		}

		public bool authenticated
		{
			get { return m_platform.IsAuthenticated(); }
		}

		public void Authenticate(Action<bool> callback)
		{
			m_platform.Authenticate(callback, false);
		}

		public void Authenticate(Action<bool> callback, bool silent)
		{
			m_platform.Authenticate(callback, silent);
		}
	}
}
