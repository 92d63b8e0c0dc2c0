/*
 * Holds the settings for one bingo round: stage data, bet level, card count, call timing, daubers,
 * rewards and purchased powerups. SetStageData must run first with non-null stage data. It copies
 * the mode, ball count, bingos per round, call interval and round-end time from the stage, and
 * picks the daubers. SetBetInterval and SetNumberOfCards then derive bet per card, bingo caps,
 * puzzle tiles and auto-daub, save the player's choices to PlayerPrefs per stage, and end by
 * repricing extra calls. Initialize, IsMaxBet and GetAnalyticsData read stage data without a null
 * check.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameLogicConfig {
	
	/// <summary>
	/// Values for m_baitType; they are reported unchanged under "bait_type" in analytics.
	/// </summary>
	public class BaitType
	{
		public static string standard = "standard";
		public static string better = "better";
		public static string super = "super";
	}
	
	public enum GameMode
	{
		MultiBingo,
		SpecialObject,
		Classic,
		Pattern
	}
	
	/// <summary>
	/// SetStageData reads this flag to choose its call interval, so auto-daub set before the stage
	/// exists still gets the matching interval.
	/// </summary>
	protected bool m_bEnableAutoDaub = false;       // True - Autodaub is enabled
	
	public float m_InitialCallInterval;             // The delay before the first called ball, in seconds
	public float m_callInterval = 5.0f;             // How long we wait between balls, in seconds

	/// <summary>
	/// Replaced by the stage's m_numberOfCalls in SetStageData.
	/// </summary>
	public int m_totalBalls = 29;                   // Total Balls called then reset
	/// <summary>
	/// Changed through SetNumberOfCards; it scales both the extra-call cherry cost and
	/// TotalCherryCost, and Initialize passes it to the reward distribution.
	/// </summary>
	public int m_totalCards = 4;                    // Total Cards
	public int m_maxBingosPerRound = 33;
	public int m_maxBingosPerCard = 4;
	
	public Dictionary<string, JackpotEventData> m_availableJackpots = new Dictionary<string, JackpotEventData>();

	// Extra calls
	public bool m_extraCallsByIAP;
	public int m_availableExtraCalls;
	public int m_extraCallCherryCost = 240;
	public NDStoreItem m_extraCallStoreItem;
	/// <summary>
	/// Keys are cherry-cost thresholds and values are store prices. GetExtraCallStoreItem walks the
	/// keys in enumeration order and expects them to ascend.
	/// </summary>
	private Dictionary<int, float> ExtraCallsPricePoints = new Dictionary<int, float>()
	{
		{ 0, 0.99f },
		{ 51, 1.99f },
		{ 84, 2.99f },
		{ 134, 4.99f },
		{ 217, 7.99f },
		{ 301, 9.99f },
		{ 417, 14.99f },
		{ 584, 19.99f },
		{ 834, 29.99f },
		{ 1334, 49.99f },
		{ 2167, 79.99f },
		{ 3001, 99.99f }
	};
	
	// Feature flag
	public bool m_rngFeatureEnabled;
	
	public bool m_skippedPowerupsScreen = false;	//	True if player has skipped the pre-call detail screen for stages w/o powerups

	/// <summary>
	/// Replaced by the mode's roundOverCountdown in SetStageData.
	/// </summary>
	public float m_fRoundEndTime = 60.0f;	//	Time that the client will stay on the Round_Over/Claim-reward screen after bingoing.
	
	public string m_userFacebookID = string.Empty;
	public string m_userID = string.Empty;
	
	public DauberStyle m_gameDauber;
	public DauberStyle m_userDauber;

	public System.Guid m_roundIdentifier;

	public int m_totalPowerupCost = 0;
	/// <summary>
	/// The default is replaced in Initialize by the stage's m_powerupCallInterval.
	/// </summary>
	public int m_callsPerPowerup = 7;
	
	public RiggedGameData m_riggedGameData; // This is used for the current game state, NOT to be set from Pre-Game session request
	
	protected CardRewardDistributionLogic m_rewardsForCardDistribution = new CardRewardDistributionLogic();
	protected List<PowerupData> m_purchasedPowerups = new List<PowerupData>();
	
	public List<double> m_botTimingData = new List<double>();

	public int m_startingUserLevel = 0;
	public bool isResumedGame = false;
	
	public int randomSeed = 0;

	/// <summary>
	/// Global rewards are kept here; tier and rank rewards are grouped into lists keyed by reward
	/// type.
	/// </summary>
	List<GameRewardData> m_GlobalBingoRewards = new List<GameRewardData>();
	Dictionary<GameRewardData.eRewardType, List<GameRewardData>> m_bingoTierRewards = new Dictionary<GameRewardData.eRewardType, List<GameRewardData>>();
	Dictionary<GameRewardData.eRewardType, List<GameRewardData>> m_bingoRankRewards = new Dictionary<GameRewardData.eRewardType, List<GameRewardData>>();

	private StageData m_stageData = null;
	public StageData StageData
	{
		get
		{
			return m_stageData;
		}
		protected set
		{
			m_stageData = value; 
		}
	}
	
	public GameMode m_gameMode = GameMode.MultiBingo;
	
	public string m_baitType = BaitType.standard;  // "standard", "better", or "super"
	public int m_baitCost = 0;	// Zero for standard bait. Non-zero for better or super bait

	public bool bGameIsActive;
	
	/// <summary>
	/// Index into the stage's bet table, passed to CostPerCard and GetPostcardCount and saved per
	/// stage.
	/// </summary>
	public int m_currentBetInterval { get; protected set; }

	public void Initialize()
	{
		// Has no null check, so it needs SetStageData first. Cells per card are rows times columns
		// (a 5x5 card gives 25), and wildcards are enabled only for the SpecialObject rule set.
		ModeData modeData = m_stageData.Mode();
		bool bHasWildcards = modeData.ruleSet == GameLogicConfig.GameMode.SpecialObject;
		m_rewardsForCardDistribution.Initialize(m_totalCards, modeData.numberOfRows * modeData.numberOfColumns, bHasWildcards );
		m_callsPerPowerup = m_stageData.m_powerupCallInterval;
	}

	public GameLogicConfig()
	{
		// Each config gets a fresh Guid; GetRoundID returns its string form for analytics.
		m_roundIdentifier = System.Guid.NewGuid();
	}

	public string GetRoundID()
	{
		return m_roundIdentifier.ToString();
	}
	
	public int m_currentBetPerCard { get; protected set; }
	public int m_currentPuzzleTilesPerCard { get; protected set; }

	/// <summary>
	/// Computed on each call and not stored; SetBetInterval stores the result in
	/// m_currentBetPerCard.
	/// </summary>
	public int CalculateCurrentBetPerCard()
	{	
		return m_stageData.CostPerCard(m_currentBetInterval);
	}

	/// <summary>
	/// The interval is stored even without stage data, but bet, bingo cap and tiles are only
	/// derived when a stage exists. Bet per card is computed first because the bingo cap and the
	/// extra-call cost both depend on it.
	/// </summary>
	public void SetBetInterval(int betInterval, bool needsPuzzleTiles)
	{
		m_currentBetInterval = betInterval;
		if(m_stageData != null)
		{
			m_currentBetPerCard = CalculateCurrentBetPerCard();
			if (m_stageData.Mode().ruleSet == GameMode.MultiBingo)
			{
				// Example: with an unlock cost of 100, a bet of 80 caps each card at 3 bingos and
				// a bet of 100 allows 4. Non-MultiBingo modes always cap at 1.
				if (m_currentBetPerCard < m_stageData.quadrupleBingoUnlockCost)
				{
					m_maxBingosPerCard = 3;
				}
				else
				{
					m_maxBingosPerCard = 4;
				}
			}
			else
			{
				m_maxBingosPerCard = 1;
			}

			// Reset first so that turning puzzle tiles off clears a count left from an earlier
			// call.
			m_currentPuzzleTilesPerCard = 0;
			if (needsPuzzleTiles)
			{
				m_currentPuzzleTilesPerCard = m_stageData.GetPostcardCount(m_currentBetInterval);
			}

			PlayerPrefs.SetInt(GetPlayerPrefsBetIntervalKey(), m_currentBetInterval);
		}
		// Runs even without a stage, where it changes nothing.
		UpdateExtraCallCost();
	} 

	public bool HasFreeCenterDaub()
	{
		return (m_gameMode == GameMode.MultiBingo);
	}

	public void UpdateExtraCallCost()
	{
		if (m_stageData != null)
		{
			m_availableExtraCalls = m_stageData.availableExtraCalls;
			m_extraCallsByIAP = m_stageData.extraCallsByIAP;
			// Example: a multiplier of 1.5, a bet of 20 per card and 4 cards give 120 cherries.
			m_extraCallCherryCost = Mathf.RoundToInt(m_stageData.extraCallCherryMultiplier * m_currentBetPerCard * m_totalCards);
			// The store item follows TotalCherryCost, which also includes bait cost.
			m_extraCallStoreItem = GetExtraCallStoreItem(); 
		}
	}

	protected NDStoreItem GetExtraCallStoreItem()
	{
		NDStores storesData = BingoPop.Get().networkDataController.GetDataSource(NetData.DataKey.store) as NDStores;
		int totalCost = TotalCherryCost();
		
		// Determine closest match (go until we pass our cost, then use the previous element)
		float price = 0f;
		// Keeps the price of the last threshold not above the cost. Example: for a cost of 100,
		// thresholds 0, 51 and 84 pass and 134 breaks, giving 2.99. Any cost of 3001 or more gets
		// 99.99.
		foreach ( int value in ExtraCallsPricePoints.Keys )
		{
			if(totalCost < value)
			{
				break;
			}

			price = ExtraCallsPricePoints[value];
		}

		return storesData.GetSpecialOfferStoreItem(price);
	}
	
	public int GetLastBetInterval()
	{
		int betInterval;
		// Without a stage or bet scaling the interval is 2. Otherwise the saved value is used,
		// defaulting to 0 for stages with at most 2 increments and to 2 otherwise.
		if(m_stageData == null || m_stageData.DoesStageUseBetScaling() == false)
		{
			betInterval = 2;
		}
		else
		{	
			if(m_stageData.betPerCardIncrements <= 2)
			{
				betInterval = PlayerPrefs.GetInt(GetPlayerPrefsBetIntervalKey(), 0);
			}
			else
			{
				betInterval = PlayerPrefs.GetInt(GetPlayerPrefsBetIntervalKey(), 2);
			}
		}
		return betInterval;
	}

	private string GetPlayerPrefsBetIntervalKey()
	{
		// Keys are built from stageRef, so each stage remembers its own bet and card count. Null
		// means no stage, and callers check for a stage before using the key.
		if(m_stageData == null)
		{
			return null;
		}
		string betIntervalKey = m_stageData.stageRef + "_bet_per_card";
		return betIntervalKey;
	}
	
	private string GetPlayerPrefsSelectedCardKey()
	{
		if(m_stageData == null)
		{
			return null;
		}
		string selectedCardKey = m_stageData.stageRef + "_selected_cards";
		return selectedCardKey;
	}

	public int TotalCherryCost()
	{
		// Example: a bet of 25, 4 cards and a bait of 50 cost 150 cherries.
		return m_currentBetPerCard * m_totalCards + m_baitCost;
	}
	
	public int GetLastNumberOfCards()
	{
		// Defaults to 2 cards when there is no stage or nothing has been saved.
		if(m_stageData == null)
		{
			return 2;
		}
		int lastCardAmount = PlayerPrefs.GetInt(GetPlayerPrefsSelectedCardKey(), 2);
		return lastCardAmount;
	}

	/// <summary>
	/// Auto-daub is decided by the stage for this card count and is false without a stage. Extra
	/// calls are repriced because their cost scales with card count.
	/// </summary>
	public void SetNumberOfCards(int numberOfCards)
	{
		m_totalCards = numberOfCards;
		bool autoDaub = false;
		if(m_stageData != null)
		{
			PlayerPrefs.SetInt(GetPlayerPrefsSelectedCardKey(), numberOfCards);
			autoDaub = this.m_stageData.IsAutoDaub(this.m_totalCards);
		}
		SetAutoDaub(autoDaub);
		UpdateExtraCallCost();
	}
	
	public void SetAutoDaub(bool enabled)
	{
		m_bEnableAutoDaub = enabled;
		// Without stage data only the flag changes and the call interval is kept.
		if (this.StageData != null)
		{
			if (m_bEnableAutoDaub == true)
			{
				this.m_callInterval = this.StageData.Mode().autodaub_callInterval;
			}
			else
			{
				this.m_callInterval = this.StageData.Mode().callInterval;
			}
		}
	}
	
	public bool UseAutoDaub()
	{
		return m_bEnableAutoDaub;
	}
	
	public bool GetIsJackpotAvailable(string reference)
	{
		return m_availableJackpots.ContainsKey(reference);
	}

	public List<int> GetCardIndexesOfJackpotCards()
	{
		List<int> indexes = new List<int>();
		
		// Uses the largest jackpotCardsUnlocked of any jackpot. Indexes step by 4, so 3 unlocked
		// cards give 0, 4 and 8.
		int numberOfJackpotCards = 0;
		if(this.m_availableJackpots != null)
		{
			foreach(JackpotEventData jackpot in this.m_availableJackpots.Values)
			{
				numberOfJackpotCards = Mathf.Max(numberOfJackpotCards, jackpot.jackpotCardsUnlocked);
			}
		}
		for(int i = 0; i < numberOfJackpotCards; i++)
		{
			indexes.Add(i * 4);
		}
		return indexes;
	}
	
	public void SetStageData(StageData stageData)
	{
		if(stageData == null)
		{
			return;
		}
			
		this.m_stageData = stageData;
		
		m_gameMode = stageData.Mode().ruleSet;
		
		m_totalBalls = this.m_stageData.m_numberOfCalls;
		
		m_maxBingosPerRound = this.m_stageData.m_numberOfBingos;
		
		// Same choice as SetAutoDaub, made here because the flag may have been set before the
		// stage.
		if (m_bEnableAutoDaub == true)
		{
			this.m_callInterval = this.StageData.Mode().autodaub_callInterval;
		}
		else
		{
			this.m_callInterval = this.StageData.Mode().callInterval;
		}
		
		m_fRoundEndTime = this.StageData.Mode().roundOverCountdown;

		// Without a BingoPop instance both daubers become empty placeholders.
		if ( BingoPop.Get() != null )
		{
			m_userDauber = BingoPop.Get().userController.GetActiveDauber().Clone();
			m_gameDauber = BingoPop.Get().userController.GetActiveDauber().Clone();
		}
		else
		{
			m_userDauber = new DauberStyle(string.Empty, null, string.Empty);
			m_gameDauber = new DauberStyle(string.Empty, null, string.Empty);
		}
		
		// Stage "stage33" replaces only the game dauber with a sliding-door style and a cover
		// image; the user dauber is kept. SpecialObject mode hides the game dauber instead.
		if(this.StageData.stageRef == "stage33")
		{
			string dauberImagePath = "Sprites/GameView/GameArea/daubTreasureTemple";
			string coverImagePath = "Sprites/GameView/GameArea/daubTreasureTempleCover";
			m_gameDauber = new DauberStyle(dauberImagePath, null, string.Empty);
			m_gameDauber.m_DauberImagePaths.Add(DauberViewSlidingDoor.cover_image_key, coverImagePath);
			m_gameDauber.m_DauberPrefab = DauberViewSlidingDoor.DauberViewPrefab;
		}
		else if(m_gameMode == GameMode.SpecialObject)
		{
			m_gameDauber.IsVisible = false;
		}
	}
	
	public int TotalCoinCost()
	{
		return m_totalPowerupCost;
	}

	/// <summary>
	/// Builds a new list each call, with global rewards first and the distribution's rewards after
	/// them.
	/// </summary>
	public List<GameRewardData> GetAllCardRewards()
	{
		List<GameRewardData> rewards = new List<GameRewardData>();
		rewards.AddRange(m_GlobalBingoRewards);
		rewards.AddRange(m_rewardsForCardDistribution.GetAllRewards());
		return rewards;
	}
	
	public void AddGlobalBingoReward(GameRewardData reward)
	{
		// Overwrites the reward's type, so any type the caller set is lost.
		reward.m_type = GameRewardData.eRewardType.GlobalBingo;
		m_GlobalBingoRewards.Add(reward);
	}
	
	/// <summary>
	/// Returns the stored list itself, so a caller's edits change the config.
	/// </summary>
	public List<GameRewardData> GetGlobalBingoRewards()
	{
		return m_GlobalBingoRewards;
	}
	
	public void AddBingoRankReward(GameRewardData.eRewardType bingoMedal, GameRewardData reward)
	{
		if(!m_bingoRankRewards.ContainsKey(bingoMedal))
		{
			m_bingoRankRewards.Add(bingoMedal, new List<GameRewardData>());
		}

		m_bingoRankRewards[bingoMedal].Add(reward);
	}

	/// <summary>
	/// Returns null for an unknown medal, whereas GetTierBingoRewards returns a new empty list that
	/// is not stored.
	/// </summary>
	public List<GameRewardData> GetBingoMedalReward(GameRewardData.eRewardType bingoMedal)
	{
		if(m_bingoRankRewards.ContainsKey(bingoMedal))
		{
			return m_bingoRankRewards[bingoMedal];
		}
		return null;
	}

	// For Multi-Bingo ONLY.
	public void AddTierBingoReward(GameRewardData.eRewardType bingoTier, GameRewardData reward)
	{
		if(!m_bingoTierRewards.ContainsKey(bingoTier))
		{
			m_bingoTierRewards.Add(bingoTier, new List<GameRewardData>());
		}
		
		m_bingoTierRewards[bingoTier].Add(reward);
	}
	
	public List<GameRewardData> GetTierBingoRewards(GameRewardData.eRewardType bingoTier)
	{
		if(!m_bingoTierRewards.ContainsKey(bingoTier))
		{
 			return new List<GameRewardData>();
		}
		return m_bingoTierRewards[bingoTier];
	}

	// For Special-Object Mode
	public List<GameRewardData> GetCellReward(int cardIndex)
	{
		return m_rewardsForCardDistribution.GetCellReward(cardIndex);
	}

	public void AddRewardsToAllCards(List<GameRewardData> rewards)
	{
		m_rewardsForCardDistribution.AddRewardsToAllCards(rewards);
	}
	
	public void AddRewardsToCell(int cardIndex, List<GameRewardData> rewards)
	{
		m_rewardsForCardDistribution.AddRewardsToCell(cardIndex, rewards);
	}	
	
	public void AddRewardsToAllCells(List<GameRewardData> rewards)
	{
		m_rewardsForCardDistribution.AddRewardsToAllCells(rewards);
	}

	public void AddPowerup(PowerupData powerup)
	{
		m_purchasedPowerups.Add(powerup);
	}
	
	/// <summary>
	/// Returns the live list; ClearPowerups empties that same list.
	/// </summary>
	public List<PowerupData> GetPowerups()
	{
		return m_purchasedPowerups;
	}
	
	public void ClearPowerups()
	{
		m_purchasedPowerups.Clear();
	}

	public bool IsMaxBet()
	{
		// Exact equality with the stage's maximum; needs stage data.
		if(m_currentBetPerCard == this.StageData.MaxBetPerCard())
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Needs stage data. Powerups are added as powerup_0, powerup_1 and so on, in purchase order.
	/// </summary>
	public Dictionary<string, object> GetAnalyticsData()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add(GameLogConstants.RoundID, GetRoundID());
		data.Add("stage_ref", StageData.stageRef);
		data.Add("stage_type", this.StageData.Mode().ruleSet.ToString());
		data.Add("number_of_cards", m_totalCards);
		data.Add("bet_per_card", m_currentBetPerCard);
		data.Add("bet_tier", m_currentBetInterval);
		data.Add("total_called", m_totalBalls);
		
		data.Add("bait_type", m_baitType);
		data.Add("bait_cost", m_baitCost);

		data.Add("total_powerup_cost", m_totalPowerupCost);

		data.Add("game_mode", m_gameMode.ToString());
		data.Add("call_interval", m_callInterval);
		data.Add("autodaub", m_bEnableAutoDaub);
		
		data.Add("resumed_game", isResumedGame);

		List<PowerupData> powerups = GetPowerups();
		int counter = 0;
		foreach (PowerupData powerup in powerups)
		{
			data.Add("powerup_" + counter++, powerup.m_powerupItemName);
		}

		return data;
	}
}
