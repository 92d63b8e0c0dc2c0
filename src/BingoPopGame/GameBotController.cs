/*
 * Simulates other players winning. The constructor stores precomputed bot bingo times and requests
 * profiles to represent the bots. CheckForWinners, called with the elapsed game time, reports each
 * bot whose time has passed to the game logic as a winner. Profiles arrive asynchronously in
 * OnQueryComplete and are queued, and a bot that wins while the queue is empty is reported as a
 * guest with a random dauber style.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Velrilix.Library.Web;
using BingoPopGame;

namespace BingoPopGame
{
	
	public class GameBotController
	{
		BPGameLogic m_gameLogic;

		string[] m_botDauberSprites = {"dauber_classic", "dauber_classic", "dauber_classic", "dauber_classic", "dauber_cat", "dauber_mushroom", "dauber_heart", "dauber_flower", "dauber_smiley"};
		List<double> botBingoTimes = new List<double>();
		Queue<WinnerData> bingoProfiles = new Queue<WinnerData>();
		float botTimeScale = 1f;

		public GameBotController(BPGameLogic gameLogic, List<double> botTimingData, float callInterval)
		{
			// Times are scaled against a 5 second call interval: with callInterval 2.5 the scale
			// is 2, so 10 seconds of play checks bot times below 20.
			botTimeScale = 5f / callInterval;

			m_gameLogic = gameLogic;
			botBingoTimes = botTimingData;
			GetFacebookProfiles();
		}

		public void GetFacebookProfiles()
		{
			if (BingoPop.Get() == null)
			{
				return;
			}

			Dictionary<string, object> postData = new Dictionary<string, object>();
			postData.Add("num_profiles", "33");
			string facebookProfileEndpoint = BingoPop.Get().userController.Endpoints.FacebookProfiles;
			if (!string.IsNullOrEmpty(facebookProfileEndpoint))
			{
				VelrilixWebController.Get().Send(facebookProfileEndpoint, Velrilix.Core.VelrilixRequestType.GET, postData, OnQueryComplete, null, true);
			}
			else
			{
				Debug.Log("No profiles available!");
			}
		}

		void OnQueryComplete(bool success, VelrilixRequest request)
		{
			// A failed or empty response leaves the queue empty, so every bot winner becomes a
			// guest.
			if (!success || request == null || request.HasError() || request.json == null)
			{
				Debug.Log("No profiles available! Query failed.");
			}
			else
			{
				Dictionary<string, object> data = request.json as Dictionary<string, object>;
				if (data != null && data.ContainsKey("facebook_profiles"))
				{
					List<object> fbProfiles = data["facebook_profiles"] as List<object>;
					// Each profile ID starts an image download and is queued with a randomly
					// chosen dauber style, or a blank style when none is found.
					foreach(object profileId in fbProfiles)
					{
						DauberStyle style = null;
						if (BingoPop.Get() != null)
						{
							style = BingoPop.Get().dauberController.GetStyleByName(m_botDauberSprites[Random.Range(0, m_botDauberSprites.Length)], false);
						}
						if (style == null)
						{
							style = new DauberStyle(string.Empty, null, string.Empty);
						}
						string userId = profileId.ToString();
						if (string.IsNullOrEmpty(userId))
						{
							userId = "N/A";
						}
						BingoPop.Get().facebookGraph.DownloadFacebookProfileImage(userId, null);
						bingoProfiles.Enqueue(new WinnerData(-1, string.Empty, userId, style, false));
					}
				}
			}
		}


		public void CheckForWinners(float currentGameTime)
		{
			float modifiedGameTime = currentGameTime * botTimeScale;

			//Check the bots here for winners
			for (int bindex = botBingoTimes.Count-1; bindex >= 0; bindex-- )
			{
				if (botBingoTimes[bindex] < modifiedGameTime)
				{
					botBingoTimes.RemoveAt(bindex);
					WinnerData botdata = null;
					if (bingoProfiles.Count > 0)
					{
						botdata = bingoProfiles.Dequeue();
					}
					else
					{
						DauberStyle style = null;
						if (BingoPop.Get() != null)
						{
							style = BingoPop.Get().dauberController.GetStyleByName(m_botDauberSprites[Random.Range(0, m_botDauberSprites.Length)], true);
						}
						if (style == null)
						{
							style = new DauberStyle(string.Empty, null, string.Empty);
						}
						botdata = new WinnerData(-1, "guest", string.Empty, style, false);
					}
					m_gameLogic.AddWinner(botdata, true);
				}
			}
		}
	}
}
