/*
 * Chooses the Play Games client for where the game is running: a DummyClient inside the Unity
 * editor, otherwise a NativeClient built from the config and a new AndroidClient.
 */
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using UnityEngine;

namespace GooglePlayGames
{
	internal class PlayGamesClientFactory
	{
		internal static IPlayGamesClient GetPlatformPlayGamesClient(GooglePlayGames.BasicApi.PlayGamesClientConfiguration config)
		{
			// Editor builds get the dummy, so play mode needs no device services.
			if (Application.isEditor)
			{
				GooglePlayGames.OurUtils.Logger.d("Creating IPlayGamesClient in editor, using DummyClient.");
				return new GooglePlayGames.BasicApi.DummyClient();
			}
			else
			{
				GooglePlayGames.OurUtils.Logger.d("Creating Android IPlayGamesClient Client");
				// Android native implemented
				return new GooglePlayGames.Native.NativeClient(config, new GooglePlayGames.Android.AndroidClient());
			}
		}
	}
}
