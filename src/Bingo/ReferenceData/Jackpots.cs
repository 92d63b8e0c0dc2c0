/*
 * Groups jackpot reference documents by stage and answers two questions: which jackpots a bet
 * qualifies for, and which one a round pays out. OnDataUpdated rebuilds every Jackpot from the
 * data store and recomputes payouts, so bot-win state held by earlier instances is dropped.
 * GetJackpotForNumberOfJackpotsWon picks the prize. SetLocalWinner records the player as the
 * winner, and GetWinReward turns the current value into a logged token reward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.ReferenceData;
using Velrilix.Library.Analytics;
using Velrilix.Framework.Casual;

namespace Bingo.ReferenceData
{
	public class Jackpots : DepotController<BPDataStoreController>
	{
		/// <summary>
		/// Keyed by stageId; each list keeps document order.
		/// </summary>
		private Dictionary<string,List<Jackpot>> m_jackpots = new Dictionary<string, List<Jackpot>>(); //store the jackpots in a dictionary to make searching easier

		public Jackpots (BPDataStoreController controller) : base(controller)
		{
		}
		
		public override void OnDataUpdated ()
		{
			base.OnDataUpdated ();

			// clear out any old values
			m_jackpots.Clear ();

			foreach(RDJackpot jackpot in m_dataStoreController.Data.JackpotEvents.GetDocuments())
			{ 
				if(!m_jackpots.ContainsKey(jackpot.stageId))
				{//check if this stageID has any jackpots
					m_jackpots.Add(jackpot.stageId,new List<Jackpot>());
				}

				m_jackpots[jackpot.stageId].Add(new Jackpot(jackpot)); //add this jackpot
			}

			// New Jackpot instances hold zero payouts until this runs.
			CalculateAllPayoutValues ();
		}

		public void CalculateAllPayoutValues()
		{
			foreach (List<Jackpot> jackpots in m_jackpots.Values)
			{
				foreach(Jackpot jackpot in jackpots)
				{
					jackpot.CalculatePayoutValues();
				}
			}
		}

		public List<Jackpot> GetAvailableJackpots(string stage, bool maxBet, int numCards)
		{
			List<Jackpot> allJackpots = GetAllJackpotsByStageKey(stage);
			List<Jackpot> availableJackpots = new List<Jackpot>();

			for(int i = 0; i < allJackpots.Count; i++)
			{
				if(allJackpots[i].IsAvailable(maxBet,numCards))
				{
					availableJackpots.Add(allJackpots[i]);
				}
			}

			return availableJackpots;
		}

		public List<Jackpot> GetAllJackpotsByStageKey(string stage)
		{
			//returns all jackpots regardless of whether they meet the requirements

			List<Jackpot> jackpots;

			// Returns the stored list itself, so callers that modify it change the cache; an
			// unknown stage yields a fresh empty list.
			if(m_jackpots.TryGetValue(stage,out jackpots) && jackpots.Count > 0)
			{
				return jackpots;
			}

			return new List<Jackpot>();
		}
		
		public Jackpot GetJackpotForNumberOfJackpotsWon(Stage stage, int betPerCard, int numCards, int jackpotsMegaBingoed)
		{
			// No mega bingos means no jackpot, so the scan is skipped.
			if(jackpotsMegaBingoed == 0) {
				return null;
			}

			List<Jackpot> jackpots = GetAllJackpotsByStageKey(stage.stageRef);
			List<Jackpot> availableJackpots = new List<Jackpot>();
			
			foreach (Jackpot jackpot in jackpots)
			{
				// Counts as max bet when betPerCard is at or above the stage's maximum.
				if (jackpot.IsAvailable(betPerCard >= stage.MaxBetPerCard(), numCards))
				{
					availableJackpots.Add(jackpot);
				}
			}

			Jackpot jackpotResult = null;
			
			// Keeps the qualifying jackpot with the highest MegaBingosRequired not above
			// jackpotsMegaBingoed: with requirements 1, 3 and 5 and 4 won, the one needing 3 wins;
			// on ties the earliest stays.
			foreach(Jackpot jackpot in availableJackpots)
			{
				if(jackpotsMegaBingoed >= jackpot.MegaBingosRequired)
				{
					if (jackpotResult == null || jackpot.MegaBingosRequired > jackpotResult.MegaBingosRequired)
					{
						jackpotResult = jackpot;
					}
				}
			}
			return jackpotResult;	
		}
			
		public void SetLocalWinner(Jackpot jackpot)
		{
			DateTime currentTINT = BingoPop.Get().time.UtcNow();
			
			// Restarts growth from basePayout now; nextBotWinTime is left unchanged, so the next
			// scheduled bot win still replaces this.
			jackpot.lastBotWinTime = currentTINT;
			string lastWinName = "Guest " + BingoPop.Get().userController.UserID;
			
			if(BingoPop.Get().authenticator.IsFacebookConnected())
			{
				FacebookUserData data = BingoPop.Get().userController.facebookUserData;
				
				if(!string.IsNullOrEmpty(data.firstName))
				{
					lastWinName = data.firstName;
				}
				if(!string.IsNullOrEmpty(data.lastName))
				{				
					// Only the first letter of the last name is kept, matching the bot name
					// format.
					lastWinName = lastWinName + " " + Char.ToUpper(data.lastName[0]) + ".";
				}
			}

			jackpot.lastWinName = lastWinName;
		}

		public Reward GetWinReward(Jackpot jackpot)
		{
			// Reading the value also advances the bot schedule; calling SetLocalWinner before this
			// would read back about basePayout.
			int value = jackpot.GetCurrentJackpotValue ();
			Reward tokenReward = new Reward("tokens");

			tokenReward.SetQuantity (value);
			tokenReward.SetNumRewards (1);

			AnalyticsEventLog eventLog = BPAnalyticsLogger.Get().Create("jackpot", "won_jackpot");
			
			eventLog.EventData("stage", jackpot.StageID);
			eventLog.EventData("current_pot", value);
			eventLog.EventData("pot_type", "tokens");
			eventLog.Send();

			return tokenReward;
		}
	}
}
