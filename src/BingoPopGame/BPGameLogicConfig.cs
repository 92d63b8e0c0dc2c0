/*
 * Holds the per-round settings for a bingo game, most of them copied from a Stage record by
 * SetStageData. Later calls to SetBetInterval and SetNumberOfCards derive bet-dependent limits,
 * tile counts and the auto-daub call interval. Both end in UpdateExtraCallCost, which prices extra
 * calls from the current bet and card count and picks a matching store item. Reward lists for the
 * round are kept here too: global ones directly, per-card and per-cell ones inside
 * CardRewardDistributionLogic, and per-tier and per-medal ones in two keyed dictionaries.
 */
using Bingo.ReferenceData;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Framework.Casual.Bingo;
using System;

namespace BingoPopGame
{
	public class BPGameLogicConfig : GameLogicConfig
	{
		public string m_userFacebookID = string.Empty;

		public string m_userID = string.Empty;

		/// <summary>
		/// Default only; SetStageData overwrites it with the stage's powerup call interval.
		/// </summary>
		public int m_callsPerPowerup = 7;

		/// <summary>
		/// Holds the card and cell rewards; InitializeRewardDistributionLogic must run after the
		/// card count and stage are set.
		/// </summary>
		protected CardRewardDistributionLogic m_rewardsForCardDistribution = new CardRewardDistributionLogic();

		public List<double> m_botTimingData = new List<double>();

		private List<BPCardCellReward> m_GlobalBingoRewards = new List<BPCardCellReward>();

		/// <summary>
		/// Per-tier reward lists, created on first add, so a tier has no entry until a reward is
		/// added for it.
		/// </summary>
		private Dictionary<EBPRewardType, List<BPCardCellReward>> m_bingoTierRewards = new Dictionary<EBPRewardType, List<BPCardCellReward>>();

		private Dictionary<EBPRewardType, List<BPCardCellReward>> m_bingoRankRewards = new Dictionary<EBPRewardType, List<BPCardCellReward>>();
		public string m_baitType = BPGameLogicConfig.BaitType.standard;

		public Bingo.ReferenceData.RDMode.GameMode m_eGameMode;

		public bool m_playAgainRequested;

		public float m_InitialCallInterval;

		public bool m_jackpotsEnabled;

		public bool m_extraCallsByIAP;

		/// <summary>
		/// Default only; UpdateExtraCallCost replaces it whenever stage data is present.
		/// </summary>
		public int m_extraCallCherryCost = 240;

		public int m_availableExtraCalls;

		public StoreItem m_extraCallStoreItem;

		public bool m_rngFeatureEnabled;

		public bool m_quickDaubFeatureEnabled;

		public bool m_skippedPowerupsScreen;

		public bool m_hintsEnabled;

		public int m_numHints;

		/// <summary>
		/// Stays null until SetJackpots is called.
		/// </summary>
		private List<int> m_gameJackpots;

		public DauberStyle m_gameDauber;

		public DauberStyle m_userDauber;

		public bool m_powerupsChargedThisSession;

		public int m_totalPowerupCost;

		public int m_standardSpins;

		public int m_premiumSpins;

		private Stage m_stageData;

		public RDRiggedGame m_riggedGameData;

		public int m_startingUserLevel;

		/// <summary>
		/// Price by cost threshold: each key is the lowest total cost at which its price applies,
		/// listed in ascending order.
		/// </summary>
		private Dictionary<int, float> ExtraCallsPricePoints = new Dictionary<int, float>
		{

			{
				0,
				0.99f
			},

			{
				51,
				1.99f
			},

			{
				84,
				2.99f
			},

			{
				134,
				4.99f
			},

			{
				217,
				7.99f
			},

			{
				301,
				9.99f
			},

			{
				417,
				14.99f
			},

			{
				584,
				19.99f
			},

			{
				834,
				29.99f
			},

			{
				1334,
				49.99f
			},

			{
				2167,
				79.99f
			},

			{
				3001,
				99.99f
			}
		};

		public bool isResumedGame;

		public int randomSeed;

		public BPGameLogicConfig() : base(string.Empty, null)
		{
		}

		/// <summary>
		/// The base constructor reads stageRef from stageData, then SetStageData copies the rest of
		/// the stage's settings.
		/// </summary>
		public BPGameLogicConfig(Stage stageData) : base(stageData.stageRef, null)
		{
			SetStageData(stageData);
		}

		public Stage StageData
		{
			get
			{
				return this.m_stageData;
			}
			protected set
			{
				this.m_stageData = value;
			}
		}

		/// <summary>
		/// Set by SetBetInterval; it is 0 unless the caller asks for puzzle tiles.
		/// </summary>
		public int m_currentPuzzleTilesPerCard
		{
			get;
			protected set;
		}

		public int m_currentGachaTilesPerCard
		{
			get;
			protected set;
		}

		public void SetRoundID(string roundId)
		{
			// new Guid(string) throws if the text is not a valid GUID format.
			this.m_roundIdentifier = new Guid(roundId);
		}

		public override int CalculateCurrentBetPerCard()
		{
			return this.m_stageData.CostPerCard(this.m_currentBetInterval);
		}

		/// <summary>
		/// The order matters: m_currentBetPerCard must be computed before the bingo limit and
		/// before UpdateExtraCallCost, which both read it. With no stage, only the interval is
		/// stored and the extra-call update does nothing.
		/// </summary>
		public void SetBetInterval(int betInterval, bool needsPuzzleTiles)
		{
			this.m_currentBetInterval = betInterval;

			if (this.m_stageData != null)
			{
				this.m_currentBetPerCard = this.CalculateCurrentBetPerCard();

				if (this.m_stageData.ruleSet == Bingo.ReferenceData.RDMode.GameMode.MultiBingo)
				{
					// In MultiBingo the fourth bingo per card unlocks at the stage's cost
					// threshold; for example, with a threshold of 100, a bet of 80 per card allows
					// 3 bingos and a bet of 100 allows 4.
					if (this.m_currentBetPerCard < this.m_stageData.quadrupleBingoUnlockCost)
					{
						this.m_maxBingosPerCard = 3;
					}
					else
					{
						this.m_maxBingosPerCard = 4;
					}
				}
				else
				{
					this.m_maxBingosPerCard = 1;
				}

				this.m_currentPuzzleTilesPerCard = 0;

				if (needsPuzzleTiles)
				{
					this.m_currentPuzzleTilesPerCard = this.m_stageData.GetPostcardCount(this.m_currentBetInterval);
				}

				this.m_currentGachaTilesPerCard = this.m_stageData.GetGachaTicketTileCount(this.m_currentBetInterval);

				// Saves the interval under a per-stage key so that GetLastBetInterval can restore
				// it.
				PlayerPrefs.SetInt(GetPlayerPrefsBetIntervalKey(this.m_sStageRef), this.m_currentBetInterval);
			}
			
			UpdateExtraCallCost();
		}

		public void InitializeRewardDistributionLogic()
		{
			// The cell count per card is rows times columns, so a 5x5 stage passes 25.
			this.m_rewardsForCardDistribution.Initialize(this.m_totalCards, this.m_stageData.numberOfRows * this.m_stageData.numberOfColumns, this.m_stageData.ruleSet == Bingo.ReferenceData.RDMode.GameMode.SpecialObject);
		}

		public void UpdateExtraCallCost()
		{
			if (this.m_stageData != null)
			{
				this.m_availableExtraCalls = this.m_stageData.availableExtraCalls;
				this.m_extraCallsByIAP = this.m_stageData.extraCallsByIAP;
				// For example, a multiplier of 0.5 with a bet of 10 per card and 4 cards gives 20;
				// the result is rounded to the nearest int.
				this.m_extraCallCherryCost = Mathf.RoundToInt(this.m_stageData.extraCallCherryMultiplier * this.m_currentBetPerCard * this.m_totalCards);
				this.m_extraCallStoreItem = GetExtraCallStoreItem();
			}
		}

		protected StoreItem GetExtraCallStoreItem()
		{
			// The total is used to choose a price, either from reference data or from the local
			// threshold table.
			int totalCost = TotalCurrencyCost();
			float cost = 0.0f;

			if (BingoPop.Get().features.GetValue("use_extra_calls_ref_data"))
			{
				ExtraCallsPriceTier tier = BingoPop.Get().extraCallsPriceTiers.GetExtraCallsPriceTier(this.m_availableExtraCalls, totalCost);

				if (tier != null)
				{
					cost = tier.price;
				}
			}
			else
			{
				// This relies on the keys being enumerated in the ascending order they are listed.
				// It keeps the price of the last key not above the total: a total of 100 passes 0,
				// 51 and 84, stops at 134, and gives 2.99. A total below 0 leaves cost at 0.
				foreach (int costPoint in ExtraCallsPricePoints.Keys)
				{
					if (totalCost < costPoint) 
					{
						break;
					}

					cost = ExtraCallsPricePoints[costPoint];
				}
			}

			List<StoreItem> extraCalls = BingoPop.Get().storeItems.GetStoreItemsByProductType(RDStoreItem.ProductType.ExtraCalls);

			foreach (StoreItem item in extraCalls)
			{
				// The store item is found by exact match of its price; if none matches, or no tier
				// was found, null is returned.
				if (cost == item.cost)
				{
					return item;
				}
			}

			return null;
		}

		public class BaitType
		{
			public static string standard = "standard";
			public static string better = "better";
			public static string super = "super";
		}

		/// <summary>
		/// Without stage data or bet scaling, the interval is always 2. Stages with at most 2
		/// increments fall back to 0 when nothing is saved; all other stages fall back to 2.
		/// </summary>
		public int GetLastBetInterval()
		{
			if (this.m_stageData == null || !this.m_stageData.DoesStageUseBetScaling())
			{
				return 2;
			}

			if (this.m_stageData.betPerCardIncrements <= 2)
			{
				return PlayerPrefs.GetInt(GetPlayerPrefsBetIntervalKey(this.m_sStageRef), 0);
			}

			return PlayerPrefs.GetInt(GetPlayerPrefsBetIntervalKey(this.m_sStageRef), 2);
		}

		public int TotalCoinCost()
		{
			return this.m_totalPowerupCost;
		}

		public override void SetNumberOfCards(int numberOfCards)
		{
			// The requested count is kept within the stage's range; with min 1 and max 4, a
			// request of 6 becomes 4. Without a stage it is stored as given.
			this.m_totalCards = this.m_stageData != null ? Mathf.Clamp(numberOfCards, this.m_stageData.m_minNumberOfCards, this.m_stageData.GetMaxCards()) : numberOfCards;

			bool autoDaub = false;

			if (this.m_stageData != null)
			{
				PlayerPrefs.SetInt(GetPlayerPrefsSelectedCardKey(this.m_sStageRef), this.m_totalCards);
				autoDaub = this.m_stageData.IsAutoDaub(this.m_totalCards);
			}

			// With no stage, auto-daub is switched off; SetAutoDaub then leaves the call interval
			// unchanged.
			SetAutoDaub(autoDaub);

			// Runs last because the cherry cost scales with the number of cards.
			UpdateExtraCallCost();
		}

		public override void SetAutoDaub(bool enabled)
		{
			this.m_bEnableAutoDaub = enabled;

			if (this.StageData != null)
			{
				if (this.m_bEnableAutoDaub)
				{
					this.m_callInterval = this.StageData.autodaubCallInterval;
				}
				else
				{
					this.m_callInterval = this.StageData.callInterval;
				}
			}
		}

		public void SetJackpots(List<int> jackpots)
		{
			// An empty list disables jackpots.
			this.m_jackpotsEnabled = (jackpots.Count != 0);
			this.m_gameJackpots = jackpots;
		}

		public List<int> GetCardIndexesOfJackpotCards()
		{
			if (!this.m_jackpotsEnabled)
			{
				return new List<int>();
			}

			// Returns the stored list itself, so changes the caller makes to it are seen here.
			return this.m_gameJackpots;
		}

		public void SetStageData(Stage stageData)
		{
			// A null stage leaves every setting as it was.
			if (stageData == null)
			{
				return;
			}

			this.m_stageData = stageData;
			this.m_eGameMode = stageData.ruleSet;
			this.m_totalBalls = this.m_stageData.m_numberOfCalls;
			this.m_maxBingosPerRound = this.m_stageData.m_numberOfBingos;

			if (this.m_bEnableAutoDaub)
			{
				this.m_callInterval = stageData.autodaubCallInterval;
			}
			else
			{
				this.m_callInterval = this.StageData.callInterval;
			}

			this.m_fRoundEndTime = this.StageData.roundOverCountdown;

			if (BingoPop.Get() != null)
			{
				// The user and game daubers each get their own Clone call, so replacing the game
				// dauber below leaves the user dauber as it is.
				this.m_userDauber = BingoPop.Get().userController.GetActiveDauber().Clone();
				this.m_gameDauber = BingoPop.Get().userController.GetActiveDauber().Clone();
			}
			else
			{
				this.m_userDauber = new DauberStyle(string.Empty, null, string.Empty);
				this.m_gameDauber = new DauberStyle(string.Empty, null, string.Empty);
			}

			// Two stages get a fixed game dauber. Special-object stages keep the user's style but
			// hide it.
			if (StageData.stageRef == "stage33")
			{
				string dauberImagePath = "Sprites/GameView/GameArea/daubTreasureTemple";
				string coverImagePath = "Sprites/GameView/GameArea/daubTreasureTempleCover";

				this.m_gameDauber = new DauberStyle(dauberImagePath, null, string.Empty);
				this.m_gameDauber.m_DauberImagePaths.Add(DauberViewSlidingDoor.cover_image_key, coverImagePath);

				this.m_gameDauber.m_DauberPrefab = DauberViewSlidingDoor.DauberViewPrefab;
			}
			else if (StageData.stageRef == "stage26")
			{
				string goldDauberImagePath = "Assets/Bundles/Auto/Sprites/Stages/Themes/stage26/digdaub.png";
				this.m_gameDauber = new DauberStyle(goldDauberImagePath, null, string.Empty);
			}
			else if (this.m_eGameMode == Bingo.ReferenceData.RDMode.GameMode.SpecialObject)
			{
				this.m_gameDauber.IsVisible = false;
			}

			// The clamp keeps a card count set earlier within the new stage's range.
			this.m_totalCards = Mathf.Clamp(this.m_totalCards, this.m_stageData.m_minNumberOfCards, this.m_stageData.GetMaxCards());
			this.m_callsPerPowerup = this.m_stageData.m_powerupCallInterval;
			this.m_rows = this.StageData.numberOfRows;
			this.m_columns = this.StageData.numberOfColumns;
			this.m_bFreeCenterDaub = (this.m_eGameMode == Bingo.ReferenceData.RDMode.GameMode.MultiBingo);

			this.m_sbingoPatterns = JoinBingoPatterns(this.StageData.bingoPatterns);

			// Index 0 to 3 holds the single, double, triple and mega bingo rates.
			this.bingoRates = new float[4];
			this.bingoRates[0] = this.StageData.singleBingoRate;
			this.bingoRates[1] = this.StageData.doubleBingoRate;
			this.bingoRates[2] = this.StageData.tripleBingoRate;
			this.bingoRates[3] = this.StageData.megaBingoRate;
			this.m_RNGCellDaubRate = this.StageData.cellDaubRate;
			this.m_RNGDaubShiftWeight = this.StageData.RNGDaubShiftWeight;
			this.m_RNGBingoShiftWeight = this.StageData.RNGBingoShiftWeight;
			this.m_powerupConfig.m_powerupActivateDelay = 0.0f;
			this.m_powerupConfig.m_powerupCallInterval = this.StageData.m_powerupCallInterval;
			this.m_powerupConfig.m_useRNGPowerups = Velrilix.Framework.Casual.Bingo.PowerupLogicConfig.RNGPowerups.Off;
		}

		// Rewards management ---------------------------------------------- START
		public List<BPCardCellReward> GetAllCardRewards()
		{
			List<BPCardCellReward> result = new List<BPCardCellReward>();

			// Builds a new list on each call: global rewards first, then the distributed card
			// rewards.
			result.AddRange(m_GlobalBingoRewards);
			result.AddRange(m_rewardsForCardDistribution.GetAllRewards());

			return result;
		}

		public void AddGlobalBingoReward(BPCardCellReward reward)
		{
			m_GlobalBingoRewards.Add(reward);
		}

		public List<BPCardCellReward> GetGlobalBingoRewards()
		{
			return m_GlobalBingoRewards;
		}

		public void AddBingoRankReward(EBPRewardType bingoMedal, BPCardCellReward reward)
		{
			if (!m_bingoRankRewards.ContainsKey(bingoMedal))
			{
				m_bingoRankRewards.Add(bingoMedal, new List<BPCardCellReward>());
			}

			m_bingoRankRewards[bingoMedal].Add(reward);
		}

		public List<BPCardCellReward> GetBingoMedalReward(EBPRewardType bingoMedal)
		{
			// An unknown medal gives null, unlike GetTierBingoRewards, which gives a new empty
			// list.
			if (m_bingoRankRewards.ContainsKey(bingoMedal))
			{
				return m_bingoRankRewards[bingoMedal];
			}
			else
			{
				return null;
			}
		}

		public void AddTierBingoReward(EBPRewardType bingoTier, BPCardCellReward reward)
		{
			if (!m_bingoTierRewards.ContainsKey(bingoTier))
			{
				m_bingoTierRewards.Add(bingoTier, new List<BPCardCellReward>());
			}

			m_bingoTierRewards[bingoTier].Add(reward);
		}

		public List<BPCardCellReward> GetTierBingoRewards(EBPRewardType bingoTier)
		{
			if (!m_bingoTierRewards.ContainsKey(bingoTier))
			{
				return new List<BPCardCellReward>();
			}
			else
			{
				return m_bingoTierRewards[bingoTier];
			}
		}

		public List<BPCardCellReward> GetCellReward(int cardIndex)
		{
			return m_rewardsForCardDistribution.GetCellReward(cardIndex);
		}

		public void AddRewardsToAllCards(List<BPCardCellReward> rewards)
		{
			m_rewardsForCardDistribution.AddRewardsToAllCards(rewards);
		}

		public void AddRewardsToCell(int cardIndex, List<BPCardCellReward> rewards)
		{
			m_rewardsForCardDistribution.AddRewardsToCell(cardIndex, rewards);
		}

		public void AddRewardsToAllCells(List<BPCardCellReward> rewards)
		{
			m_rewardsForCardDistribution.AddRewardsToAllCells(rewards);
		}
		// Rewards management ---------------------------------------------- END

		// Utilities ------------------------------------------------------- START
		public bool IsMaxBet()
		{
			// True only when the bet equals the stage maximum exactly.
			if (this.m_currentBetPerCard == this.StageData.MaxBetPerCard())
			{
				return true;
			}

			return false;
		}
		// Utilities ------------------------------------------------------- END

		// Analytics ------------------------------------------------------- START
		public override Dictionary<string, object> GetAnalyticsData()
		{
			// Dictionary.Add throws on a duplicate key, so none of these keys may already be in
			// the base data.
			Dictionary<string, object> analyticsData = base.GetAnalyticsData();

			analyticsData.Add(GameLogConstants.RoundID, GetRoundID().ToString());
			analyticsData.Add("stage_ref", this.StageData.stageRef);
			analyticsData.Add("stage_type", this.StageData.ruleSet.ToString());
			analyticsData.Add("bait_type", this.m_baitType);
			analyticsData.Add("total_powerup_cost", this.m_totalPowerupCost);
			analyticsData.Add("game_mode", this.m_eGameMode.ToString());
			analyticsData.Add("resumed_game", this.isResumedGame);
			int number_of_completed_puzzles = BingoPop.Get().Inventory.QuantityOfItem(this.StageData.CompletedPuzzleName());
			analyticsData.Add(this.StageData.stageRef + "_completed_puzzles", number_of_completed_puzzles);
			analyticsData.Add("standard_powerup_spins", this.m_standardSpins);
			analyticsData.Add("premium_powerup_spins", this.m_premiumSpins);

			List<PowerupData> powerups = this.GetPowerups();
			int i = 0;

			// The keys are numbered from zero in list order: powerup_0, powerup_1 and so on.
			foreach (PowerupData powerup in powerups)
			{
				analyticsData.Add("powerup_" + i++, powerup.m_powerupItemName);
			}

			return analyticsData;
		}
		// Analytics ------------------------------------------------------- END

		public bool QuickDaubEnabled()
		{
			// Quick daub needs auto-daub off, the feature flag on and a quick-daub config on the
			// stage.
			return !this.m_bEnableAutoDaub && this.m_quickDaubFeatureEnabled && this.m_stageData.quickDaubConfig != null;
		}

		private string JoinBingoPatterns(List<string> patternList)
		{
			string patternString = string.Empty;

			int i = 0;
			foreach (string pattern in patternList)
			{
				// A separator goes after every pattern except the last, so A, B and C join as
				// "A;B;C".
				patternString += pattern + (i + 1 < patternList.Count ? ";" : string.Empty);
				i++;
			}

			return patternString;
		}
	}
}
