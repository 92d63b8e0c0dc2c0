// Stands in for the Google Play Games plugin for Unity: its clients (the editor's DummyClient, the device's
// NativeClient over an AndroidClient), its configuration and its logger. No client reaches Play Games
// services, so none ever signs in.
using System;

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
	}

	public class DummyClient : IPlayGamesClient
	{
		public void Authenticate(Action<bool> callback, bool silent)
		{
			OurUtils.Logger.d("DummyClient.Authenticate: nobody to sign in.");
			if (callback != null)
			{
				callback(false);
			}
		}

		public bool IsAuthenticated()
		{
			return false;
		}

		public void SignOut()
		{
		}
	}
}

namespace GooglePlayGames.Android
{
	public class AndroidClient
	{
	}
}

namespace GooglePlayGames.Native
{
	using GooglePlayGames.Android;
	using GooglePlayGames.BasicApi;

	public class NativeClient : IPlayGamesClient
	{
		readonly PlayGamesClientConfiguration m_configuration;
		readonly AndroidClient m_androidClient;

		public NativeClient(PlayGamesClientConfiguration configuration, AndroidClient androidClient)
		{
			m_configuration = configuration;
			m_androidClient = androidClient;
		}

		public void Authenticate(Action<bool> callback, bool silent)
		{
			OurUtils.Logger.d("NativeClient.Authenticate: Play Games services are not here.");
			if (callback != null)
			{
				callback(false);
			}
		}

		public bool IsAuthenticated()
		{
			return false;
		}

		public void SignOut()
		{
		}
	}
}

namespace GooglePlayGames.OurUtils
{
	public static class Logger
	{
		public static void d(string msg)
		{
			if (PlayGamesPlatform.DebugLogEnabled)
			{
				UnityEngine.Debug.Log("[Play Games Plugin] DEBUG: " + msg);
			}
		}
	}
}
