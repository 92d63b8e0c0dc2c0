/*
 * Holds one bingo stage's settings, filled from a JSON dictionary by ParseStageData, and answers
 * gameplay questions from them: per-card bet cost, cherry payouts by bingo count, reward tiles
 * scaled by bet, postcard and treasure map progress, unlock state, asset bundle status, and which
 * sound or music path to play. Most methods read live game state through BingoPop.Get()
 * (inventory, reward groups, data sources, asset controller), so that singleton must exist when
 * they run. Mode() caches the stage's mode data on its first call. Caller voice playback is a
 * chain of asynchronous loads that share the last ball's column letter and number through two
 * private fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using UnityEngine;
using Bingo;
using Bingo.ReferenceData;
using Velrilix.Core.Extensions;
using Velrilix.Library.Audio;
using Velrilix.Library.AssetBundles;
using Velrilix.Framework.Casual;
using RDRewardGroup = Bingo.ReferenceData.RDRewardGroup;

namespace Bingo.Deprecated
{
	public class StageData
	{
        public static string ResourceType = "Stage";
        /// <summary>
        /// Call intervals below this many units count as fast in IsFastCall, for both the normal
        /// and the auto-daub interval.
        /// </summary>
        public const float FAST_CALL_THRESHOLD = 2.0f;
		/// <summary>
		/// Starting value for m_numberOfCalls; ParseStageData replaces it when "number_of_calls" is
		/// present.
		/// </summary>
		public const int DEFAULT_NUMBER_OF_CALLS = 33;

		public int m_numberOfCalls = DEFAULT_NUMBER_OF_CALLS;
		public int m_numberOfBingos = 33;
		public bool showInEventHud;
		public bool showInEventHudWhenLocked;
		public string eventHudIcon;
		public string eventHudTextLocked;
		public string eventHudTextUnlocked;
		public string eventID;
		public string stageRef;
		public string modeKey;
		public string bingoPatterns;
		/// <summary>
		/// ParseStageData reads this with a fixed fallback of 0, not the current value, so every
		/// parse resets it when the key is absent.
		/// </summary>
		public int availableExtraCalls = 0;
		public bool extraCallsByIAP = false;
		/// <summary>
		/// Set from "collection_mode"; any unrecognised string, including an empty one, maps to
		/// None.
		/// </summary>
		public CollectionMode m_collectionMode = CollectionMode.None;
		/// <summary>
		/// Cache filled lazily by Mode(). Once it is non-null, Mode() keeps returning it even if
		/// modeKey changes later.
		/// </summary>
		public ModeData m_mode;

		public int m_minNumberOfCards = 2;
		public int m_powerupCallInterval = 7;
		/// <summary>
		/// Upper card limit from JSON; GetMaxCards returns the environment's MaxCards instead when
		/// the debug override flag is on.
		/// </summary>
		public int m_maxNumberOfCards = 4;

		public int m_cost;
		public int m_sortOrder;
		public int m_baseDaubXpReward;
		public int m_unlockValue;
		public string botType = "default";
		public int puzzleTilesToSpawn = 0;
		/// <summary>
		/// Coins per invested cherry for a single special bingo; 0 makes
		/// GetRewardForSingleSpecialBingo return an empty list.
		/// </summary>
		public int rewardBingoCoinMultiplier = 0;
		public int bingosRemainingWarningCount = 0;
		public bool hasLeaderboardRewards = false;
		public float extraCallCherryMultiplier = 0.7f;
		public float singleBingoRate = 0.13807f;
		public float doubleBingoRate = 0.0169f;
		public float tripleBingoRate = 0.00205f;
		public float megaBingoRate = 0.00022f;

		/// <summary>
		/// Payout multipliers applied to the cherry investment by GetBingoCherryAmount, chosen by
		/// how many bingos were scored.
		/// </summary>
		public float m_singleBingoMultiplier = 1;
		public float m_doubleBingoMultiplier = 3;
		public float m_tripleBingoMultiplier = 10;
		public float m_quadrupleBingoMultiplier = 15;
		/// <summary>
		/// Minimum investment needed before four or more bingos pay the quadruple multiplier
		/// instead of the triple one.
		/// </summary>
		public int quadrupleBingoUnlockCost = 16;
		public List<TopBingoReward> bingoMedalRewards = new List<TopBingoReward>();
		public int puzzleRepeatTier = -1;

		/// <summary>
		/// Kind of prize a postcard entry grants; ParseStageData maps "bulk", "daily_bonus" and
		/// "reward_group" to these values.
		/// </summary>
		public enum PuzzleReward
		{
			Bulk,
			DailyBonus,
			RewardGroup
		}
		/// <summary>
		/// Name looked up in BingoPop's reward groups to build the stage's reward tiles; null or
		/// empty means no tiles at all.
		/// </summary>
		public string rewardTileGroup;
		/// <summary>
		/// Per-unit-of-cost bonus added to "cash" and "tokens" tile quantities in
		/// GetModifiedStageRewardGroup; the result is rounded up.
		/// </summary>
		public float coinTileMultiplierPerCardCost;
		public float cherryTileMultiplierPerCardCost;
		/// <summary>
		/// Count of puzzles that caps GetTotalPieceCountForPuzzle and decides ArePuzzlesCompleted;
		/// ParseStageData uses 3 when "max_puzzle_count" is missing.
		/// </summary>
		public int m_totalPuzzleCount;
		/// <summary>
		/// Sorted by each entry's index after parsing, and looked up by list position, so a skipped
		/// JSON entry shifts the positions of the entries after it.
		/// </summary>
		public List< PuzzleRewardData > puzzleRewards;
		/// <summary>
		/// Replaced as a whole when the JSON has "map_tiers"; GetMapTierData falls back to
		/// defaultMapSize for tiers not listed here.
		/// </summary>
		public List<Bingo.ReferenceData.RDStage.MapTierData> mapTiers = new List<Bingo.ReferenceData.RDStage.MapTierData>();
		public int defaultMapSize;
		public string defaultMapRewardGroup;
		public string pirateObjectRewardGroup;
		/// <summary>
		/// Number of bet steps above betPerCardMin; MaxBetPerCard prices this step as the top bet.
		/// </summary>
		public int betPerCardIncrements;
		/// <summary>
		/// With bet scaling, the cost per card is betPerCardMin plus one betPerCardIncrementValue
		/// per bet step.
		/// </summary>
		public int betPerCardMin = 4;
		public int betPerCardIncrementValue = 2;
		public int puzzleTilesPerBetMin;
		public float puzzlePerBetIncrementValue = 0.5f;
		public int cherryPerBetMin = -1;
		public float cherryPerBetIncrementValue = 1.0f;

		public int m_standardBaitCost;
		public int m_betterBaitCost = 10;
		public int m_superBaitCost = 20;
		public string m_baitScreenTitle;
		public string	m_cardSelectRulesTitle;

		public string name;
		public string notificationIconPrefabPath;
		public string collectionGroupName;
		public string collectionButtonTitle;
		public bool collectionButtonTitleLocalized = false;
		public string collectionButtonImage;
		public string cellRevealSoundPath;
		public string rewardPrefabPath;
		public string genericGameSummaryIcon;
		public string genericGameSummaryName;
		public bool genericGameSummaryNameLocalized = false;
		public string genericGameSummaryNamePlural;
		public bool genericGameSummaryNamePluralLocalized = false;
		public string genericGameSummaryParticle;
		public string rulesPrefabPath;
		public string powerupCardSlotMachineRef;
		public string achievementID;

		/// <summary>
		/// Read in order by GetAllUnlockedSpecialObjectStarRewards, one entry per unlocked reward
		/// level.
		/// </summary>
		public List< string > m_dailyBonusReward = new List< string >();

		/// <summary>
		/// Overwritten by "card_background_1" and then by "collection_card_bg" during parsing, the
		/// later key winning.
		/// </summary>
		public string cardBackground = "Assets/Bundles/Auto/Sprites/Stages/Themes/ThemeKey/bingoCard1Background.png";
		public string cardOverlay = "Assets/Bundles/Auto/Sprites/Stages/Themes/default/bingoCard1Overlay.png";
		public string stageTheme = "default";
        public bool showCardSelectWhileLocked = true;
		public List< string > additonalBundles = new List< string >();
		public List<Velrilix.Library.AssetBundles.AssetBundleData> bundleDatas = new List<Velrilix.Library.AssetBundles.AssetBundleData>();
        public string voicePrefix = "default";
        public List< string > musicTracks = new List< string >();
        /// <summary>
        /// These sound lists start with defaults; ParseStageData clears and refills a list only
        /// when its JSON array is present.
        /// </summary>
        public List<string> countdownSounds = new List<string>() { "default/roundBeginsCountdown" };
        public List<string> daubSounds = new List<string>();
        public List<string> bingoGoodSounds = new List<string>() { "bingoGood1", "bingoGood2" };
        public List<string> bingoBadSounds = new List<string>() { "bingoBad1", "bingoBad2" };

        public string leaderboard;
        public string leaderboardCategory;

        public UnlockType unlockType;
        public LobbyKey lobbyKey;

		public bool unlocksLobby;
		public class LeaderboardType
		{
			public const string daily	= "daily"; 
			public const string weekly	= "weekly";
			public const string alltime	= "alltime";
			public const string collection = "collection_event";
		}

        public enum BingoRewardType { Coins, Cherries, Slot_Tokens, Count }

        /// <summary>
        /// IsStageUnlocked evaluates only Level and PostcardStarCount; any other value logs a
        /// warning and reports the stage as locked.
        /// </summary>
        public enum UnlockType { Level, PostcardStarCount, StageUnlocked }

        /// <summary>
        /// ParseStageData never assigns All; an unknown or missing "lobby_key" becomes CommonLobby.
        /// Scratcher stages skip bet scaling of reward tiles.
        /// </summary>
        public enum LobbyKey { All, CommonLobby, HighRollerLobby, Scratcher, BottomIcon }

        public enum CollectionMode { None, Postcard, Event, TreasureTemple }

        /// <summary>
        /// Parsed from the "main_frame_color" hex string through ColorHelper.HexToRGB.
        /// </summary>
        public Color cardSelectFrameColour = Color.white;
        public List<string> cellCoverSoundPaths = new List<string>();
        public List<string> daubSelectHitSoundPaths = new List<string>();
        public List<string> daubSelectAnimateSoundPaths = new List<string>();
        public List<string> daubSelectSpecialSoundPaths = new List<string>();
        public List<string> daubSelectMissSoundPaths = new List<string>();
        public List<string> daubSelectLandSoundPaths = new List<string>();
        public List<string> rulesText = new List<string>();
        public List<string> rulesIcons = new List<string>();
        /// <summary>
        /// Unlike the good and bad bingo sounds, these paths are returned exactly as stored, with
        /// no folder prefix added.
        /// </summary>
        public List<string> daubTransformSounds = new List<string>() { "Audio/Game/Daubers/highStakesDaubTransform1", "Audio/Game/Daubers/highStakesDaubTransform2", "Audio/Game/Daubers/highStakesDaubTransform3" };
		public List<string> doubleBingoSounds = new List<string>() { "Audio/Game/HighStakes/bingoDouble1", "Audio/Game/HighStakes/bingoDouble2" };
		public List<string> tripleBingoSounds = new List<string>() { "Audio/Game/HighStakes/bingoTriple1", "Audio/Game/HighStakes/bingoTriple2" };
		public List<string> megaBingoSounds = new List<string>() { "Audio/Game/HighStakes/bingoMega1" };

        public List<string> leaderboardBoards = new List<string>();

		/// <summary>
		/// Card count at or above which the stage counts as auto-daub; the comparison is inclusive.
		/// </summary>
		public int autoDaubThreshold = 8;
        /// <summary>
        /// Supplies the star count and reward level used by GetAllUnlockedSpecialObjectStarRewards;
        /// that method returns an empty list if this is null.
        /// </summary>
        public SpecialObjectStageConfig m_specialObjectStageConfig = new SpecialObjectStageConfig();

		/// <summary>
		/// Returns a one-item list holding a single "tokens" tile whose min and max quantity both
		/// equal GetBingoCherryAmount(tier, totalCherryInvestment). For tier 2 with 10 cherries and
		/// the default double multiplier of 3, the tile carries 30. Tier 0 still adds a tile, with
		/// quantity 0.
		/// </summary>
		public List<Reward> GetMultibingoRewards(int tier, int totalCherryInvestment)
		{
			List<Reward> rewardTiles = new List<Reward>();

			Reward cherryTile = new Reward("tokens");
			cherryTile.QuantityMin = cherryTile.QuantityMax = GetBingoCherryAmount(tier, totalCherryInvestment);
			cherryTile.NumRewardsMax = cherryTile.NumRewardsMin = 1;
			rewardTiles.Add(cherryTile);

			return rewardTiles;
		}
		
		/// <summary>
		/// The debug branch is controlled by the environment's DebugOverrideNumberOfCalls flag but
		/// returns its MaxCards value.
		/// </summary>
		public int GetMaxCards()
		{
			if(BingoPop.Get().BingoEnvironment.DebugOverrideNumberOfCalls)
			{
				return BingoPop.Get().BingoEnvironment.MaxCards;
			}
			return m_maxNumberOfCards;
		}

		/// <summary>
		/// Multiplies the investment by the multiplier for the bingo count and floors the result.
		/// Any count other than 0 to 3, including negative ones, takes the default branch. For four
		/// bingos, an investment of 12 and an unlock cost of 16, the triple multiplier applies and
		/// the payout is 12 * 10 = 120; with projected set the quadruple multiplier applies and it
		/// is 12 * 15 = 180.
		/// </summary>
		public int GetBingoCherryAmount(int numBingos, int investment, bool projected = false)
		{
			float rewardCherriesFloat = investment;
			switch (numBingos)
			{
				case 0:
					rewardCherriesFloat = 0f;
					break;
				case 1:
					rewardCherriesFloat *= m_singleBingoMultiplier;
					break;
				case 2:
					rewardCherriesFloat *= m_doubleBingoMultiplier;
					break;
				case 3:
					rewardCherriesFloat *= m_tripleBingoMultiplier;
					break;
				default:
					if(investment >= quadrupleBingoUnlockCost || projected)
					{
						rewardCherriesFloat *= m_quadrupleBingoMultiplier;
					}
					else
					{
						rewardCherriesFloat *= m_tripleBingoMultiplier;
					}
					break;
			}
			return (int)Mathf.Floor(rewardCherriesFloat);
		}
		
		/// <summary>
		/// Base postcards plus the bet step times the per-step rate, rounded up. With
		/// puzzleTilesPerBetMin 1, a rate of 0.5 and step 3, the result is 1 + ceil(1.5) = 3.
		/// Returns 0 while ShouldShowPostcards is false.
		/// </summary>
		public int GetPostcardCount(int currentBetInterval)
		{
			if (ShouldShowPostcards ())
			{
				return puzzleTilesPerBetMin + Mathf.CeilToInt(currentBetInterval * puzzlePerBetIncrementValue);
			}
			return 0;
		}
		
		public bool DoesStageUseBetScaling()
		{
			// && binds tighter than ||, so a Standard mode always scales while SpecialObject
			// scales only when betPerCardIncrements is above 0; the parentheses do not change
			// that.
			if(Mode().ruleSet == RDMode.GameMode.Standard || (Mode().ruleSet == RDMode.GameMode.SpecialObject) && betPerCardIncrements > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// With bet scaling the cost grows linearly with the step: min 4, increment 2 and step 3
		/// give 4 + 3 * 2 = 10. Without it, every step costs the flat m_cost.
		/// </summary>
		protected int GetCherryCost(int currentBetInterval)
		{
			if (DoesStageUseBetScaling ())
			{
				return betPerCardMin + (currentBetInterval * betPerCardIncrementValue);
			} 
			else
			{
				return m_cost;
			}
		}

		/// <summary>
		/// Each tile is a separate Clone of one prototype holding a single unmerged piece for this
		/// stage, so callers can change one tile without touching the others. A requestedAmount of
		/// 0 or less yields an empty list.
		/// </summary>
		public List<Reward> GetPostcardRewards(int requestedAmount)
		{
			Reward currentPuzzle = new Reward( ItemConstants.Puzzle.Unmerged( stageRef ) );
			currentPuzzle.NumRewardsMax = 1;
			currentPuzzle.NumRewardsMin = 1;
			currentPuzzle.QuantityMax = 1;
			currentPuzzle.QuantityMin = 1;
			List< Reward > rewardTiles = new List< Reward >();
			
			for (int i = 0; i < requestedAmount; i++)
			{
				rewardTiles.Add(currentPuzzle.Clone());
			}
			
			return rewardTiles;
		}
		
		/// <summary>
		/// Built from stageRef, not from stageTheme or cardBackground, so the asset folder must be
		/// named after the stage reference.
		/// </summary>
		public string GetBackgroundSpritePath()
		{
			return "Assets/Bundles/Auto/Sprites/Stages/Themes/" + stageRef + "/backgroundGame.jpg";
		}
		
		public string GetCardBackgroundSpritePath()
		{
			return "Assets/Bundles/Auto/Sprites/Stages/Themes/" + stageRef + "/bingoCard1Background.png";
		}
		
		/// <summary>
		/// The coin amount is the multiplier times the cherries invested, then capped by the
		/// "MaxSingleBingoCoinReward" game setting when that setting is present. With a multiplier
		/// of 5, 20 cherries and a cap of 80, the 100 coins become 80. Convert.ToInt32 throws on a
		/// setting that is not a whole number.
		/// </summary>
		public List<Reward> GetRewardForSingleSpecialBingo(int cherriesInvested)
		{
			List<Reward> rewardTiles = new List<Reward>();
            if (rewardBingoCoinMultiplier != 0)
            {
                Reward coins = new Reward("cash");
                coins.SetQuantity(rewardBingoCoinMultiplier *cherriesInvested);
                if(BingoPop.Get() != null)
                {
                    string maxCoinRewardString = BingoPop.Get().gameSettings.GetString("MaxSingleBingoCoinReward");
                    if (!string.IsNullOrEmpty(maxCoinRewardString))
                    {
                        int maxCoinReward = Convert.ToInt32(maxCoinRewardString);
                        if (coins.QuantityMin > maxCoinReward)
                        {
                            coins.SetQuantity(maxCoinReward);
                        }
                    }
                }
                coins.NumRewardsMax = coins.NumRewardsMin = 1;
                rewardTiles.Add(coins);
            }
			return rewardTiles;
		}
		
		/// <summary>
		/// The number of completed postcards in the inventory is used as the puzzle index, which
		/// selects the postcard now being collected. Returns 0 when no entry matches or its piece
		/// count is not positive.
		/// </summary>
		public int CurrentPostcardPieceCount()
		{
			int totalCompletePostcards = BingoPop.Get().Inventory.QuantityOfItem(ItemConstants.Puzzle.Complete( stageRef ));
			
			PuzzleRewardData currentPuzzle = GetCurrentPuzzleRewardForIndex( totalCompletePostcards );
			
			int currentPostcardTotalPieceCount = 0;
			if( currentPuzzle != null && currentPuzzle.numPieces > 0 )
			{
				currentPostcardTotalPieceCount = currentPuzzle.numPieces;
			}
			return currentPostcardTotalPieceCount;
		}
		
		/// <summary>
		/// With no BingoPop instance this falls back to NDModes.DefaultModeData(). If GetModeByKey
		/// returns null, m_mode stays null and the next call tries the lookup again.
		/// </summary>
		public ModeData Mode()
		{
			if (m_mode == null)
			{
				if( BingoPop.Get() == null )
				{
					m_mode = NDModes.DefaultModeData();
				}
				else
				{
					NDModes modes = BingoPop.Get().networkDataController.GetDataSource( Environment.DataSource.MODES ) as NDModes;
					m_mode = modes.GetModeByKey(modeKey);
				}
			}
			
			return m_mode;
		}

		/// <summary>
		/// A stage-specific rulesPrefabPath takes precedence over the mode's prefab; Resources.Load
		/// yields null when nothing exists at that path.
		/// </summary>
		public GameObject RulesScreenPrefab()
		{
			if(!string.IsNullOrEmpty(rulesPrefabPath))
			{
				return Resources.Load<GameObject>(rulesPrefabPath);
			}
			
			return Mode().RulesScreenPrefab();
		}
		
		/// <summary>
		/// Returns the first N daily bonus rewards, where N is the reward level for the current
		/// star count, stopping early if the list holds fewer entries than N.
		/// </summary>
		public List<string> GetAllUnlockedSpecialObjectStarRewards()
		{
			List<string> rewards = new List<string>();

			if(m_specialObjectStageConfig == null)
			{
				return rewards;
			}

			int levels = m_specialObjectStageConfig.GetRewardLevelForStarCount(m_specialObjectStageConfig.GetStarCount());
			
			for(int i = 0; i < levels; i ++)
			{
				if(m_dailyBonusReward.Count > i)
				{
					rewards.Add(m_dailyBonusReward[i]);
				}
			}
			return rewards;
		}
		
		public string CardPrefab()
		{
			// Fills the mode's format string with the row count as {0} and the column count as
			// {1}.
			return string.Format(Mode().cardPrefabFormatString, Mode().numberOfRows, Mode().numberOfColumns);
		}
		
		/// <summary>
		/// Public entry point for the per-card bet price; it returns GetCherryCost unchanged.
		/// </summary>
		public int CostPerCard(int currentBetInterval)
		{
			int baseCost = GetCherryCost(currentBetInterval);
			return baseCost;
		}
		
		public List<Reward> GetBingoTierRewards( int bingoTier, int cherryInvestment )
		{
			List<Reward> rewardTiles = new List<Reward>();
			rewardTiles = GetMultibingoRewards( bingoTier , cherryInvestment );
			return rewardTiles;
		}
		
		/// <summary>
		/// Level unlocks compare the player's level with m_unlockValue. Star unlocks compare with
		/// the postcard star total across the stage's lobby, read from the STAGE data source.
		/// </summary>
		public bool IsStageUnlocked()
		{
			if( unlockType == UnlockType.Level )
			{
				return BingoPop.Get().Inventory.Level >= m_unlockValue;
			}
			else if( unlockType == UnlockType.PostcardStarCount )
			{
				NDStages stages = BingoPop.Get().networkDataController.GetDataSource(Environment.DataSource.STAGE) as NDStages;
				int starCount = stages.GetPostcardStarCountForLobbyKey(lobbyKey);
				return starCount >= m_unlockValue;
			}
			else
			{
				Debug.LogWarning("Warning: invalid unlockType of " + unlockType + " on " + stageRef);
				return false;
			}
		}
		
		/// <summary>
		/// The bet argument does not affect the result: the list always holds one xp tile worth
		/// m_baseDaubXpReward.
		/// </summary>
		public List<Reward> GetCellRewardTiles(int currentBetPerCard)
		{
			List< Reward > rewardTiles = new List< Reward >();
			
			Reward xp = new Reward("xp");
			
			xp.SetQuantity(m_baseDaubXpReward);
			xp.SetNumRewards(1);
			rewardTiles.Add (xp);
			
			return rewardTiles;
		}
		
		/// <summary>
		/// When forPowerups is false, tiles with NumRewardsMax of 0 or less are removed in place
		/// from the group's Rewards list. The loop runs backwards so RemoveAt does not shift
		/// entries that are still to be checked.
		/// </summary>
		public List<Reward> GetRewardTiles(int currentBetPerCard, bool forPowerups)
		{
			RewardGroup rewardGroup = GetModifiedStageRewardGroup(currentBetPerCard);
			if(rewardGroup != null)
			{
				if(!forPowerups)
				{
					for(int i = rewardGroup.Rewards.Count - 1; i >= 0; i --)
					{
						if(rewardGroup.Rewards[i].NumRewardsMax <= 0)
						{
							rewardGroup.Rewards.RemoveAt(i);
						}
					}
				}
				return rewardGroup.Rewards;
			}
			return new List<Reward>();
		}
		
		/// <summary>
		/// Maps each bonus powerup name to the item it rewards; an unknown name returns null.
		/// </summary>
		public Reward GetRewardTileForPowerup(string powerupName, int currentBetPerCard)
		{
			switch(powerupName)
			{
			case "bonus_cherry_tile":
				return GetRewardTileForItem("tokens", currentBetPerCard, true);
			case "bonus_coin_tile":
				return GetRewardTileForItem("cash", currentBetPerCard, true);
			case "bonus_xp_tile":
				return GetRewardTileForItem("xp", currentBetPerCard, true);
			}
			return null;
		}
		
		/// <summary>
		/// Returns the first tile whose ItemName matches exactly, or null. Passing forPowerup as
		/// true keeps tiles with zero NumRewardsMax in the search.
		/// </summary>
		public Reward GetRewardTileForItem(string item, int currentBetPerCard, bool forPowerup)
		{
			List< Reward > rewardTiles = GetRewardTiles(currentBetPerCard, forPowerup);
			foreach(Reward rewardTile in rewardTiles)
			{
				if(item == rewardTile.ItemName)
				{
					return rewardTile;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Returns null when no group name is set, and the group unchanged for Scratcher lobbies.
		/// Otherwise it raises both the min and max quantity of each "tokens" and "cash" tile by
		/// ceil(cost multiplier * per-cost rate); other items gain 0. A bet of 6 in a Standard mode
		/// with a cherry rate of 0.5 adds ceil(3.0) = 3 to the tokens tile.
		/// </summary>
		public RewardGroup GetModifiedStageRewardGroup(int currentBetPerCard)
		{
			if( string.IsNullOrEmpty(rewardTileGroup) )
			{
				return null;
			}
			
			RewardGroup stageRewardGroup = BingoPop.Get().m_rewardGroups.GetRewardGroup( rewardTileGroup );
			
			if (lobbyKey == LobbyKey.Scratcher)
			{
				return stageRewardGroup;
			}

            float costMultiplier = GetStageCostMultiplier(currentBetPerCard);

            for (int i = stageRewardGroup.Rewards.Count - 1; i >= 0; i--)
            {
                int multipliedReward = 0;
                if (stageRewardGroup.Rewards[i].ItemName == "tokens")
                {
                    multipliedReward = (int)Mathf.Ceil(costMultiplier * cherryTileMultiplierPerCardCost);
                }
                else if (stageRewardGroup.Rewards[i].ItemName == "cash")
                {
                    multipliedReward = (int)Mathf.Ceil(costMultiplier * coinTileMultiplierPerCardCost);
                }
                stageRewardGroup.Rewards[i].QuantityMax += multipliedReward;
                stageRewardGroup.Rewards[i].QuantityMin += multipliedReward;
            }
			return stageRewardGroup;
		}

		/// <summary>
		/// Standard modes scale by the chosen bet per card; every other mode uses the stage's flat
		/// m_cost.
		/// </summary>
		public float GetStageCostMultiplier(int currentBetPerCard)
		{
			float costMultiplier = m_cost;
			if(Mode().ruleSet == RDMode.GameMode.Standard)
			{
				costMultiplier = currentBetPerCard;
			}
			return costMultiplier;
		}
		
		public DauberStyle GetDauberStyle()
		{
			return BingoPop.Get().userController.GetActiveDauber();
		}
		
		/// <summary>
		/// Returns the first listed entry for the tier. Otherwise it builds a new entry sized
		/// defaultMapSize, which is not added to mapTiers.
		/// </summary>
		public RDStage.MapTierData GetMapTierData(int tier)
		{
			foreach (RDStage.MapTierData tierdata in mapTiers) 
			{
				if(tierdata.tier == tier)
				{
					return tierdata;
				}
			}
			
			return new RDStage.MapTierData()
			{
				tier = tier,
				numPieces = defaultMapSize
			};
		}
		
		/// <summary>
		/// A listed tier with a rewardName grants exactly one of that item. A listed tier without
		/// one, or a tier not in the list, grants every item of the default map reward group at its
		/// quantity. Dictionary.Add throws if the group contains the same item name twice.
		/// </summary>
		public Dictionary<string, int> GetMapRewardTransaction(int tier)
		{
			Dictionary<string, int> rewardTransaction = new Dictionary<string, int>();
			RewardGroup defaultRewardGroup = BingoPop.Get().m_rewardGroups.GetRewardGroup(defaultMapRewardGroup);
			
			foreach (RDStage.MapTierData tierdata in mapTiers) 
			{
				if(tierdata.tier == tier)
				{
					if(string.IsNullOrEmpty(tierdata.rewardName))
					{
						List<Reward> rewards = defaultRewardGroup.GetRewards();
						if(rewards != null)
						{
							foreach (Reward reward in rewards) 
							{
								rewardTransaction.Add(reward.ItemName, reward.GetQuantity());
							}
						}
						
					}
					else
					{
						rewardTransaction.Add(tierdata.rewardName, 1);
					}
					
					return rewardTransaction;
				}
			}
			
			List<Reward> rewardsForDefaultRewardGroup = defaultRewardGroup.GetRewards();
			if(rewardsForDefaultRewardGroup != null)
			{
				foreach (Reward reward in rewardsForDefaultRewardGroup) 
				{
					rewardTransaction.Add(reward.ItemName, reward.GetQuantity());
				}
			}
			return rewardTransaction;
		}
		
		/// <summary>
		/// Sums the piece counts of tiers 0 through the number of completed maps, inclusive, and
		/// subtracts the merged pieces held. With one map complete, tiers of 5 and 8 pieces and 3
		/// held, the result is 13 - 3 = 10.
		/// </summary>
		public int GetCurrentMapProgress()
		{
			int totalComplete = BingoPop.Get().Inventory.QuantityOfItem(ItemConstants.TreasureMap.Complete( stageRef ));
			int currentlyHeld = BingoPop.Get().Inventory.QuantityOfItem(ItemConstants.TreasureMap.Merged( stageRef ));
			int totalProgress = 0;
			for (int i = 0; i <= totalComplete; i++)
			{
				RDStage.MapTierData tierdata = GetMapTierData(i);
				totalProgress += tierdata.numPieces;
			}
			
			int currentProgress = totalProgress - currentlyHeld;
			
			return currentProgress;
		}
		
		//SOUNDS
		public string GetDaubSound()
		{
			// Stage daub sounds win and are placed under the Daubers folder. Otherwise the user's
			// dauber sound is used, replaced by a random clip from the default dauber folder when
			// it is null or lies under "/Default".
			if(daubSounds.Count > 0)
			{
				return "Audio/Game/Daubers/" + daubSounds[UnityEngine.Random.Range(0, daubSounds.Count)];
			}
			string dauberPath = BingoPop.Get().userController.GetDaubSoundPath();
			
			if(dauberPath == null || dauberPath.Contains("/Default"))
			{
				List<string> pathList = BingoPop.Get().Resources.GetAssetPathsMatching("Audio/Game/Daubers/Default/");
				dauberPath = pathList[UnityEngine.Random.Range(0,pathList.Count)];
			}
			return dauberPath;
		}

		public string GetDaubTransformSoundPath()
		{
			// Returns an empty string when there are no transform sounds, so callers can check for
			// that before playing.
			if(daubTransformSounds.Count > 0)
			{
				return daubTransformSounds[UnityEngine.Random.Range(0, daubTransformSounds.Count)];
			}
			
			return string.Empty;
		}
		
		public string GetCountDownSoundPath()
		{
			// Expects countdownSounds to hold at least one entry; the integer Random.Range upper
			// bound is exclusive, so every entry can be picked.
			return "Audio/Game/Countdown/" + countdownSounds[UnityEngine.Random.Range(0, countdownSounds.Count)];
		}

		public string GetRoundStartSound()
		{
			return "Audio/Game/Stages/Themes/" + stageRef + "/onEnterGame";
		}
		
		public string GetGoodBingoSoundPath(int cardIndex)
		{
			// Picks uniformly from bingoGoodSounds and prefixes the BingoGood folder; the card
			// index does not affect the choice.
			return "Audio/Game/BingoGood/" + bingoGoodSounds[UnityEngine.Random.Range(0, bingoGoodSounds.Count)];
		}
		
		public string GetBadBingoSoundPath(int cardIndex)
		{
			return "Audio/Game/BingoBad/" + bingoBadSounds[UnityEngine.Random.Range(0, bingoBadSounds.Count)];
		}

        public string LocalizedVoiceKey
        {
            get
            {
                // Only these six prefixes have their own localized key set; any other voicePrefix
                // uses the default caller key.
                switch(voicePrefix)
                {
                    case "zenMan1":
                        return "Caller.ZenMan1";
                    case "man1":
                        return "Caller.Man1";
                    case "man2":
                        return "Caller.Man2";
                    case "man3":
                        return "Caller.Man3";
                    case "woman1":
                        return "Caller.Woman1";
                    case "woman2":
                        return "Caller.Woman2";
                }
                return "Caller.Default";
            }
        }

        public string FallbackLocalizedVoiceKey
        {
            get
            {
                return "Caller.Default";
            }
        }

		public float VoiceFlavourProbability()
		{
			// Fixed 5% chance, independent of the stage's settings.
			return 0.05f;
		}
        
        /// <summary>
        /// Carry the last ball's column letter and number into the load callbacks, whose signature
        /// passes only the success flag and the clip.
        /// </summary>
        private string lastBallTitleSoundHack = string.Empty;
        private string lastBallNumberSoundHack = string.Empty;
        /// <summary>
        /// Columns 0 to 4 map to the letters of BINGO; any other column keeps "B". With voicePrefix
        /// "man1", column 2 and number 40, the requested clip is "Caller.Man1.N40". The two fields
        /// must be set before the load starts because the callbacks rebuild fallback names from
        /// them.
        /// </summary>
        public void PlayCallerSoundForBall(int column, int number)
        {
            string columnString = "B";
            switch (column)
            {
                case 0:
                    columnString = "B";
                    break;
                case 1:
                    columnString = "I";
                    break;
                case 2:
                    columnString = "N";
                    break;
                case 3:
                    columnString = "G";
                    break;
                case 4:
                    columnString = "O";
                    break;
            }

            string clipName = string.Format("{0}.{1}{2}", LocalizedVoiceKey, columnString, number.ToString());
            
            lastBallTitleSoundHack = columnString;
            lastBallNumberSoundHack = number.ToString();

            BingoPop.Get().Resources.LoadLocalizedAudioClip(clipName, OnLocalizedCallSoundLoaded, false);
        }

        /// <summary>
        /// On failure the same ball is requested again under the default caller key, for example
        /// "Caller.Default.N40".
        /// </summary>
        private void OnLocalizedCallSoundLoaded(bool success, AudioClip clip)
        {
            if(success)
            {
                PlayBingoCallerSound(success, clip);
            }
            else
            {
                string clipName = string.Format("{0}.{1}{2}", FallbackLocalizedVoiceKey, lastBallTitleSoundHack, lastBallNumberSoundHack);
                BingoPop.Get().Resources.LoadLocalizedAudioClip(clipName, OnLocalizedFallbackSoundLoaded, false);
            }
        }

        /// <summary>
        /// When the default localized clip is also missing, a direct Resources path is tried, such
        /// as the fallback voice path followed by "-N40". Only if that fails too is a warning
        /// logged and nothing played.
        /// </summary>
        private void OnLocalizedFallbackSoundLoaded(bool success, AudioClip clip)
        {
            if (success)
            {
                PlayBingoCallerSound(success, clip);
            }
            else
            {
                //If we can't load the file with either language, this will retry using the non localized default.
                string clipName = string.Format("{0}-{1}{2}", GetFallbackCallerVoice(), lastBallTitleSoundHack, lastBallNumberSoundHack);
                AudioClip loadClip = Resources.Load<AudioClip>(clipName);
                if (loadClip != null)
                {
                    PlayBingoCallerSound(true,loadClip);
                }
                else
                {
                    Debug.LogWarning("PlayCallerSoundForBall: AudioClip not found!");
                }
            }
        }

        private void PlayBingoCallerSound(bool success, AudioClip clip)
        {
            if (success)
            {
                // Plays through the BingoCaller sound category with no sound modifier.
                BingoPop.Get().audioManager.PlaySound(clip, SoundCategory.BingoCaller, (VelrilixSoundModifier)null);
            }
        }

		public string GetFallbackMusicTrack()
		{
			return "Assets/Resources/Audio/Music/RoundBG3";
		}

		public string GetBackgroundMusicPath()
		{
			// Pick a random BG track that matches the theme			
			bool firstVariation = UnityEngine.Random.Range(0,100) > 50 ?
				true : false;
			
			// Configured tracks take priority: directory and extension are stripped and the name
			// is placed under the Music folder. After that come the pairs fixed for six known
			// stage references, then RoundBG3 for any other stage.
			if(musicTracks.Count > 0)
			{
				return "Assets/Resources/Audio/Music/"
					+System.IO.Path.GetFileNameWithoutExtension( musicTracks[ UnityEngine.Random.Range(0, musicTracks.Count) ] );
			}
			else if(stageRef == "stage1" || stageRef == "stage5")
			{
				if(firstVariation)
				{
					return "Assets/Resources/Audio/Music/RoundBG3";
				}
				else
				{
					return "Assets/Resources/Audio/Music/RoundBG4";
				}
			}
			else if(stageRef == "stage2" || stageRef == "stage6")
			{
				if(firstVariation)
				{
					return "Assets/Resources/Audio/Music/RoundBG2";
				}
				else
				{
					return "Assets/Resources/Audio/Music/RoundBG5";
				}
			}
			else if(stageRef == "stage3" || stageRef == "stage4")
			{
				if(firstVariation)
				{
					return "Assets/Resources/Audio/Music/RoundBG1";
				}
				else
				{
					return "Assets/Resources/Audio/Music/RoundBG6";
				}
			}
			return "Assets/Resources/Audio/Music/RoundBG3";
		}

		public string GetFallbackCallerVoice()
		{
			return "Audio/Voices/Localized/en/default/default";
		}
		
		/// <summary>
		/// Adds the piece counts of puzzles 0 to index - 1, stopping at m_totalPuzzleCount. With
		/// index 5 and a total of 3, only puzzles 0, 1 and 2 count. Positions past the reward list
		/// use the unlimited entry when one exists.
		/// </summary>
		public int GetTotalPieceCountForPuzzle(int index)
		{
			int totalPieceCount = 0;
			for( int i = 0; i < index; i++ )
			{
				if (i >= m_totalPuzzleCount) { break; }
				
				PuzzleRewardData currentPuzzle = GetCurrentPuzzleRewardForIndex( i );
				if( currentPuzzle != null )
				{
					totalPieceCount += currentPuzzle.numPieces;
				}
			}
			return totalPieceCount;
		}
		
		public PuzzleRewardData GetCurrentPuzzleRewardForIndex( int index )
		{
			// puzzleRewards is only created when the JSON has a non-empty postcard_prizes list, so
			// without one there is no reward to return.
			if( puzzleRewards == null )
			{
				return null;
			}
			// Inside the list the entry is taken by position. Past its end, the first entry marked
			// unlimited is returned, or null if none is marked.
			if( index < puzzleRewards.Count )
			{
				return puzzleRewards[ index ];
			}
			else
			{
				// try and find the unlimited reward
				PuzzleRewardData unlimitedReward = null;
				
				foreach( PuzzleRewardData currentReward in puzzleRewards )
				{
					if( currentReward.unlimited )
					{
						unlimitedReward = currentReward;
						break;
					}
				}
				
				return unlimitedReward;
			} 
		}

		public bool IsAutoDaub(int numCards)
		{
			return numCards >= autoDaubThreshold;
		}

		/// <summary>
		/// Which interval is compared depends on auto-daub: at the default threshold of 8, eight
		/// cards compare autodaub_callInterval and seven compare callInterval.
		/// </summary>
		public bool IsFastCall(int numCards)
		{
			if(IsAutoDaub(numCards))
			{
				return Mode().autodaub_callInterval < FAST_CALL_THRESHOLD;
			}
			return Mode().callInterval < FAST_CALL_THRESHOLD;
	  }
		
		public string ExtraCallsTopBarIcon()
		{
			return "Sprites/Icons/TopBar/iconTopBar3More";
		}

		public bool IsPackageReady()
		{
			// A stage without a reference needs no download and counts as ready; otherwise
			// readiness is whether a bundle named after stageRef is downloaded.
			if ( string.IsNullOrEmpty( stageRef ) )
				return true;
			return BingoPop.Get().m_assetController.IsBundleDownloaded( stageRef );
		}

		public GameObject NotificationIconPrefab()
		{
			GameObject iconPrefab = Resources.Load<GameObject>(notificationIconPrefabPath);
			return iconPrefab;
		}

		/// <summary>
		/// Only a level-based unlock can hide postcards, and only while the player's level is below
		/// m_unlockValue; every other unlock type shows them.
		/// </summary>
		public bool ShouldShowPostcards()
		{
			if (unlockType == UnlockType.Level && BingoPop.Get().Inventory.Level < m_unlockValue)
			{
				return false;
			}
			return true;
		}
		
		public bool ArePuzzlesCompleted()
		{
			int totalCompletePostcards = BingoPop.Get().Inventory.QuantityOfItem(ItemConstants.Puzzle.Complete( stageRef ));
			
			// Counts as finished once completed postcards reach m_totalPuzzleCount, so an
			// inventory above the cap also counts.
			if(totalCompletePostcards >= m_totalPuzzleCount)
			{
				return true;
			}
			return false;
		}

		public bool AreAllBundleDatasValid()
		{
			// Checks only for null entries; it does not look at download state.
			foreach(AssetBundleData assetBundleData in bundleDatas)
			{
				if(assetBundleData == null)
				{
					Debug.LogWarning("Invalid stage bundle: null for stage " + stageRef);
					return false;
				}
			}
			return true;
		}

		public void RefreshDownloadState()
		{
			// Calls DownloadAssetBundle by bundle name for each entry whose IsDownloaded() reports
			// true.
			foreach(AssetBundleData assetBundleData in bundleDatas)
			{
				if(assetBundleData.IsDownloaded())
				{
					BingoPop.Get().m_assetController.DownloadAssetBundle(assetBundleData.bundleName);
				}
			}
		}

		public bool AreAllBundleDatasDownloaded()
		{
			foreach(AssetBundleData assetBundleData in bundleDatas)
			{
				if(!BingoPop.Get().m_assetController.IsBundleDownloaded(assetBundleData))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// A null entry, Error or Unknown ends the scan at once. An in-progress status replaces the
		/// running state, so the last in-progress entry decides the result. For [Downloaded,
		/// Queued, DownloadingFromServer] the result is DownloadingFromServer, and an
		/// all-Downloaded or empty list stays Downloaded.
		/// </summary>
		public AssetBundleData.Status GetAggregateBundleDatasStatus()
		{
			AssetBundleData.Status state = AssetBundleData.Status.Downloaded;
			
			foreach(AssetBundleData bundleData in bundleDatas)
			{
				if(bundleData == null)
				{
					return AssetBundleData.Status.Error;
				}
				
				if(bundleData.status == AssetBundleData.Status.DownloadingFromServer ||
				   bundleData.status == AssetBundleData.Status.DownloadingFromStreamingAssets ||
				   bundleData.status == AssetBundleData.Status.Queued)
				{
					state = bundleData.status;
				}

				else if(bundleData.status == AssetBundleData.Status.Error ||
						bundleData.status == AssetBundleData.Status.Unknown)
				{
					return bundleData.status;
				}
			}
			
			return state;
		}

		public float GetBundleDatasProgress()
		{
			// No bundles means nothing to wait for, so progress is reported as complete.
			if(bundleDatas == null || bundleDatas.Count <= 0)
			{
				return 1f;
			}
			
			float count = 0;
			float totalProgress = 0;
			// Averages downloadProgress over the non-null entries only; null entries are left out
			// of both the sum and the count.
			foreach(AssetBundleData assetBundleData in bundleDatas)
			{
				if(assetBundleData == null)
				{
					continue;
				}
				
				count ++;
				totalProgress += assetBundleData.downloadProgress;
			}
			
			return totalProgress / count;
		}

		public string GetDoubleBingoSoundPath(int cardIndex)
		{
			// Returns the stored path as is; these lists hold full resource paths, unlike the good
			// and bad bingo lists.
			return doubleBingoSounds[UnityEngine.Random.Range(0, doubleBingoSounds.Count)];
		}

		public string GetTripleBingoSoundPath(int cardIndex)
		{
			return tripleBingoSounds[UnityEngine.Random.Range(0, tripleBingoSounds.Count)];
		}
		
		public string GetQuadrupleBingoSoundPath(int cardIndex)
		{
			return megaBingoSounds[UnityEngine.Random.Range(0, megaBingoSounds.Count)];
		}

		public int MinBetForPostcard()
		{
			// One bet step above the minimum: with the defaults that is 4 + 2 = 6.
			return betPerCardMin + betPerCardIncrementValue;
		}

		public int MaxBetPerCard()
		{
			// Prices the top bet step: with scaling, a min of 4, an increment of 2 and 5 steps
			// give 4 + 5 * 2 = 14; without scaling it is m_cost.
			return CostPerCard(betPerCardIncrements);
		}
		
		public bool ParseStageData(Dictionary<string, object> stageJSON)
		{
			// Most reads pass the field's current value as the fallback argument, so fields keep
			// their initial values for keys the JSON leaves out. The method returns true on every
			// path that completes.
			name = stageJSON.AsString("name", name);
			stageRef = stageJSON.AsString("reference", stageRef);
			leaderboardCategory	= stageJSON.AsString("leaderboard_category", leaderboardCategory);
			showInEventHud = stageJSON.AsBool("show_in_event_hud", showInEventHud);
			showInEventHudWhenLocked = stageJSON.AsBool("show_in_event_hud_locked", showInEventHudWhenLocked);
			eventHudIcon = stageJSON.AsString("event_hud_icon", eventHudIcon);
			// "event_hud_text" seeds both texts first, and the locked and unlocked keys then
			// override each one separately.
			eventHudTextUnlocked = stageJSON.AsString("event_hud_text", string.Empty);
			eventHudTextLocked = stageJSON.AsString("event_hud_text", string.Empty);
			eventHudTextUnlocked = stageJSON.AsString("event_hud_text_unlocked", eventHudTextUnlocked);
			eventHudTextLocked = stageJSON.AsString("event_hud_text_locked", eventHudTextLocked);
            showCardSelectWhileLocked = stageJSON.AsBool("show_card_select_while_locked", showCardSelectWhileLocked);
			modeKey = stageJSON.AsString("mode", modeKey);
			
			stageTheme = stageJSON.AsString("image_name", stageTheme);
			bingoPatterns = stageJSON.AsString("bingo_patterns", bingoPatterns);
			
			m_minNumberOfCards = stageJSON.AsInt("min_number_of_cards", m_minNumberOfCards);
			m_powerupCallInterval = stageJSON.AsInt("powerup_call_interval", m_powerupCallInterval);
			// The older "card_select_option_2" key is read first, and "max_number_of_cards"
			// overrides it when present.
			m_maxNumberOfCards = stageJSON.AsInt("card_select_option_2", m_maxNumberOfCards);
			m_maxNumberOfCards =  stageJSON.AsInt("max_number_of_cards", m_maxNumberOfCards);
			
			m_numberOfBingos = stageJSON.AsInt("number_of_bingos", m_numberOfBingos);
			cardBackground = stageJSON.AsString("card_background_1", cardBackground);
			m_cost = stageJSON.AsInt("cost", m_cost);
			powerupCardSlotMachineRef = stageJSON.AsString("powerup_card_slot_machine_ref", powerupCardSlotMachineRef);
			hasLeaderboardRewards = stageJSON.AsBool("has_leaderboard_rewards", hasLeaderboardRewards);
			
			m_unlockValue = stageJSON.AsInt("unlock_value", m_unlockValue);
			unlocksLobby = stageJSON.AsBool("unlocks_lobby", unlocksLobby);
			m_sortOrder = stageJSON.AsInt("sort_order",m_sortOrder);
			leaderboard = stageJSON.AsString("leaderboard", leaderboard);
			eventID = stageJSON.AsString("event_id", eventID);
			autoDaubThreshold = stageJSON.AsInt("auto_daub_threshold", autoDaubThreshold);
			singleBingoRate = stageJSON.AsFloat("single_bingo_rate", singleBingoRate);
			doubleBingoRate = stageJSON.AsFloat("double_bingo_rate", doubleBingoRate);
			tripleBingoRate = stageJSON.AsFloat("triple_bingo_rate", tripleBingoRate);
			megaBingoRate = stageJSON.AsFloat("mega_bingo_rate", megaBingoRate);
			
			// A missing or unknown unlock type falls back to Level.
			string unlockTypeString = stageJSON.AsString("unlock_type", string.Empty);
			switch(unlockTypeString)
			{
			case "level":
				unlockType = UnlockType.Level;
				break;
			case "postcard_star_count":
				unlockType = UnlockType.PostcardStarCount;
				break;
			case "stage_unlocked":
				unlockType = UnlockType.StageUnlocked;
				break;
			default:
				unlockType = UnlockType.Level;
				break;
			}
			
			string lobbyKeyString = stageJSON.AsString("lobby_key", string.Empty);
			
			switch(lobbyKeyString)
			{
			case "high_roller":
				lobbyKey = LobbyKey.HighRollerLobby;
				break;
			case "scratchers":
				lobbyKey = LobbyKey.Scratcher;
				break;
			case "bottom_icon":
				lobbyKey = LobbyKey.BottomIcon;
				break;
			default:
				lobbyKey = LobbyKey.CommonLobby;
				break;
			}
			
			// Each element must be a dictionary holding "board_type". Boards are appended, so a
			// second parse adds to the boards already stored.
			if( stageJSON.ContainsKeyAndValueNotNull( "leaderboard_boards" ) )
			{
				List<object> leaderboardBoardsList = stageJSON.AsList( "leaderboard_boards");
				foreach(Dictionary<string, object> leaderboardBoardDictionary in leaderboardBoardsList)
				{
					leaderboardBoards.Add( leaderboardBoardDictionary[ "board_type" ].ToString() );
				}
			}
			
			
			m_baseDaubXpReward = stageJSON.AsInt( "reward_daub_xp", m_baseDaubXpReward );

            voicePrefix = stageJSON.AsString("voice_prefix", voicePrefix);
			
			bingosRemainingWarningCount = stageJSON.AsInt( "bingos_remaining_warning", bingosRemainingWarningCount );

			// replaceList is true here, so a supplied array replaces the defaults instead of
			// adding to them.
			AddJSONStringArrayToStringList(stageJSON, "music_tracks", musicTracks, true);
			AddJSONStringArrayToStringList(stageJSON, "countdownSounds", countdownSounds, true);
			AddJSONStringArrayToStringList(stageJSON, "daubSounds", daubSounds, true);
			AddJSONStringArrayToStringList(stageJSON, "bingoGoodSounds", bingoGoodSounds, true);
			AddJSONStringArrayToStringList(stageJSON, "bingoBadSounds", bingoBadSounds, true);
			AddJSONStringArrayToStringList(stageJSON, "additional_bundles", additonalBundles, true);

			rewardTileGroup = stageJSON.AsString("reward_tile_group_name", rewardTileGroup);
			coinTileMultiplierPerCardCost = stageJSON.AsFloat("coin_tile_multiplier_per_card_cost", coinTileMultiplierPerCardCost);
			cherryTileMultiplierPerCardCost = stageJSON.AsFloat("cherry_tile_multiplier_per_card_cost", cherryTileMultiplierPerCardCost);
			puzzleRepeatTier = stageJSON.AsInt("puzzle_tier_repeat", puzzleRepeatTier);
			
			if (stageJSON.ContainsKeyAndValueNotNull("top_bingo_prizes"))
			{
				// Keys top_bingo_1 to top_bingo_3 map to medals 1 to 3. An entry is kept only when
				// it has "cherry_base_reward", and it must then also hold the three other reward
				// keys, since they are read with the indexer.
				for (int i = 1; i < 4; i++)
				{
					RDRewardGroup.eRewardType bingoMedalType = RDRewardGroup.eRewardType.BingoMedal1;
					if (i == 2)
					{
						bingoMedalType = RDRewardGroup.eRewardType.BingoMedal2;
					}
					else if (i == 3)
					{
						bingoMedalType = RDRewardGroup.eRewardType.BingoMedal3;
					}
					string topKey = string.Format("top_bingo_{0}", i);
					Dictionary<string, object> topRewardObject = stageJSON.AsDictionary("top_bingo_prizes");
					if (topRewardObject.ContainsKeyAndValueNotNull(topKey))
					{
						String title = string.Empty;
						Dictionary<string, object> topDetails = (Dictionary<string, object>)topRewardObject[topKey];
						if (topDetails.ContainsKey("title"))
						{
							title = topDetails["title"].ToString();
						}
						if (topDetails.ContainsKeyAndValueNotNull("cherry_base_reward"))
						{
							TopBingoReward topBingoReward = new TopBingoReward(title, bingoMedalType);
							topBingoReward.cherryBaseReward = Convert.ToInt32(topDetails["cherry_base_reward"]);
							topBingoReward.cherryCostPerCardMultiplierReward = Convert.ToInt32(topDetails["cherry_cost_per_card_multiplier_reward"]);
							topBingoReward.coinBaseReward = Convert.ToInt32(topDetails["coin_base_reward"]);
							topBingoReward.coinCostPerCardMultiplierReward = Convert.ToInt32(topDetails["coin_cost_per_card_multiplier_reward"]);
							bingoMedalRewards.Add(topBingoReward);
						}
					}
				}
			}
			
			// These two settings fall back to fixed values rather than their current ones, so a
			// parse without the keys resets them.
			availableExtraCalls = stageJSON.AsInt("available_extra_calls", 0);
			extraCallCherryMultiplier = stageJSON.AsFloat("extra_call_cherry_multiplier", extraCallCherryMultiplier);

			extraCallsByIAP = stageJSON.AsBool("extra_calls_iap", false);
			
			achievementID = stageJSON.AsString("achievement_id", achievementID);
			collectionGroupName = stageJSON.AsString("collection_group_name", collectionGroupName);
			notificationIconPrefabPath = stageJSON.AsString("notification_icon_prefab", notificationIconPrefabPath);
			
			string collectionModeString = stageJSON.AsString("collection_mode", string.Empty);
			switch (collectionModeString)
			{
			case "collection_mode_postcard":
				m_collectionMode = CollectionMode.Postcard;
				break;
			case "collection_mode_event":
				m_collectionMode = CollectionMode.Event;
				break;
			case "collection_mode_treasure_temple":
				m_collectionMode = CollectionMode.TreasureTemple;
				break;
			case "collection_mode_none":
			default:
				m_collectionMode = CollectionMode.None;
				break;
			}

			//Default hex code is white for safety.
			string frameColour = stageJSON.AsString("main_frame_color", "#FFFFFF");
			cardSelectFrameColour = ColorHelper.HexToRGB(frameColour);

			collectionButtonTitle = stageJSON.AsString( "collection_button_title", collectionButtonTitle );
			// The localized key overrides the plain one when present, and the localized flag is
			// set to true whichever key supplied the value.
			collectionButtonTitle = stageJSON.AsString( "collection_button_title_localized", collectionButtonTitle );
			collectionButtonTitleLocalized = true;
			collectionButtonImage = stageJSON.AsString( "collection_button_image", collectionButtonImage );
			
			rewardBingoCoinMultiplier = stageJSON.AsInt("reward_bingo_cash_multiplier", rewardBingoCoinMultiplier);
			// Both this field and puzzleTilesPerBetMin read "postcard_per_bet_min".
			puzzleTilesToSpawn = stageJSON.AsInt("postcard_per_bet_min", puzzleTilesToSpawn);
			m_singleBingoMultiplier = stageJSON.AsFloat("single_bingo_multiplier", m_singleBingoMultiplier);
			m_doubleBingoMultiplier = stageJSON.AsFloat("double_bingo_multiplier", m_doubleBingoMultiplier);
			m_tripleBingoMultiplier = stageJSON.AsFloat("triple_bingo_multiplier", m_tripleBingoMultiplier);
			m_quadrupleBingoMultiplier = stageJSON.AsFloat("quadruple_bingo_multiplier", m_quadrupleBingoMultiplier);
			quadrupleBingoUnlockCost = stageJSON.AsInt("quadruple_bingo_unlock_cost", quadrupleBingoUnlockCost);		
			m_numberOfCalls = stageJSON.AsInt( "number_of_calls", m_numberOfCalls);
			betPerCardIncrements = stageJSON.AsInt("bet_per_card_increments",betPerCardIncrements);
			betPerCardMin = stageJSON.AsInt("bet_per_card_min", betPerCardMin);
			// Read as an int, so the increment is a whole number of cherries per bet step.
			betPerCardIncrementValue  = stageJSON.AsInt("bet_per_card_increment_value", betPerCardIncrementValue);
			puzzleTilesPerBetMin = stageJSON.AsInt("postcard_per_bet_min", puzzleTilesPerBetMin);
			puzzlePerBetIncrementValue = stageJSON.AsFloat("postcard_per_bet_increment_value", puzzlePerBetIncrementValue);
			cherryPerBetMin = stageJSON.AsInt("cherry_per_bet_min", cherryPerBetMin);
			cherryPerBetIncrementValue = stageJSON.AsFloat("cherry_per_bet_increment_value", cherryPerBetIncrementValue);

			AddJSONStringArrayToStringList(stageJSON, "double_bingo_sounds", doubleBingoSounds, true);
			AddJSONStringArrayToStringList(stageJSON, "triple_bingo_sounds", tripleBingoSounds, true);
			AddJSONStringArrayToStringList(stageJSON, "quadruple_bingo_sounds", megaBingoSounds, true);

			AddJSONStringArrayToStringList(stageJSON, "daubTransformSounds", daubTransformSounds, true);
			
			m_standardBaitCost = stageJSON.AsInt( "standard_bait_cost", m_standardBaitCost);
			m_betterBaitCost = stageJSON.AsInt( "better_bait_cost", m_betterBaitCost);
			m_superBaitCost = stageJSON.AsInt( "super_bait_cost", m_superBaitCost);
			m_baitScreenTitle = stageJSON.AsString( "bait_screen_title", m_baitScreenTitle);
			m_cardSelectRulesTitle = stageJSON.AsString("card_select_rules_title", m_cardSelectRulesTitle);
			
			// Read after "card_background_1", so this key wins when both are present.
			cardBackground = stageJSON.AsString( "collection_card_bg", cardBackground);
			botType = stageJSON.AsString("bot_type", botType);
			
			pirateObjectRewardGroup = stageJSON.AsString("hidden_object_reward_group", pirateObjectRewardGroup);
			
			defaultMapRewardGroup = stageJSON.AsString("default_map_reward_group_name", defaultMapRewardGroup);
			defaultMapSize = stageJSON.AsInt("default_map_size", defaultMapSize);
			//list objects
			
			foreach( object obj in stageJSON.AsList("hidden_object_daub_hit_sounds") )
			{
				// These hidden-object and rules lists are appended to without clearing, and each
				// element is stored through ToString().
				daubSelectHitSoundPaths.Add( obj.ToString() );
			}
			
			foreach( object obj in stageJSON.AsList("hidden_object_sound_daub_animate") )
			{
				daubSelectAnimateSoundPaths.Add( obj.ToString() );
			}
			
			foreach( object obj in stageJSON.AsList("hidden_object_sound_cell_cover") )
			{
				cellCoverSoundPaths.Add( obj.ToString() );
			}
			
			foreach( object obj in stageJSON.AsList("hidden_object_special_sounds") )
			{
				daubSelectSpecialSoundPaths.Add( obj.ToString() );
			}
			
			foreach( object obj in stageJSON.AsList("hidden_object_daub_miss_sounds") )
			{
				daubSelectMissSoundPaths.Add( obj.ToString() );
			}

			foreach( object obj in stageJSON.AsList("hidden_object_land_sounds") )
			{
				daubSelectLandSoundPaths.Add( obj.ToString() );
			}

			foreach( object obj in stageJSON.AsList("rules_text") )
			{
				rulesText.Add( obj.ToString() );
			}
			
			foreach( object obj in stageJSON.AsList("rules_icon") )
			{
				rulesIcons.Add( obj.ToString() );
			}
			
			rulesPrefabPath = stageJSON.AsString("rules_prefab", rulesPrefabPath);

			cellRevealSoundPath = stageJSON.AsString("hidden_object_sound_cell_reveal", cellRevealSoundPath);
			
			rewardPrefabPath = stageJSON.AsString("hidden_object_reward_prefab_path", rewardPrefabPath);
			
			genericGameSummaryIcon = stageJSON.AsString("hidden_object_generic_game_summary_icon", genericGameSummaryIcon);
			
			genericGameSummaryName = stageJSON.AsString("hidden_object_generic_game_summary_name", genericGameSummaryName);
			// Same pattern as the collection button title: the localized key wins and the flag is
			// set regardless of which key supplied the value.
			genericGameSummaryName = stageJSON.AsString("hidden_object_generic_game_summary_name_localized", genericGameSummaryName);
			genericGameSummaryNameLocalized = true;
			
			genericGameSummaryNamePlural = stageJSON.AsString("hidden_object_generic_game_summary_name_plural", genericGameSummaryNamePlural);
			genericGameSummaryNamePlural = stageJSON.AsString("hidden_object_generic_game_summary_name_plural_localized", genericGameSummaryNamePlural);
			genericGameSummaryNamePluralLocalized = true;
			
			genericGameSummaryParticle = stageJSON.AsString("hidden_object_generic_game_summary_particle", genericGameSummaryParticle);
			
			// Uses a fixed fallback of 3, not the current field, so a parse without the key resets
			// the cap.
			m_totalPuzzleCount = stageJSON.AsInt("max_puzzle_count", 3);
			
			if( stageJSON.ContainsKeyAndValueNotNull("postcard_prizes" ) )
			{
				// The list is created only when there is at least one entry, leaving puzzleRewards
				// null otherwise.
				List< object > postcardList = stageJSON.AsList( "postcard_prizes");
				
				if (postcardList.Count > 0)
				{
					puzzleRewards = new List< PuzzleRewardData >();

					foreach( Dictionary<string,object> currentPuzzleObject in postcardList )
					{
						// Only entries whose reward_type is "reward_group" are parsed, so the
						// switch below always resolves to PuzzleReward.RewardGroup; other types
						// are skipped without a message.
						if( currentPuzzleObject["reward_type"].ToString() == "reward_group" )
						{
							
							string currentRewardGroup = string.Empty;
							if (currentPuzzleObject.ContainsKeyAndValueNotNull("reward_group_name"))
							{
								currentRewardGroup = currentPuzzleObject["reward_group_name"].ToString();
							}
							// Entries lacking "unlimited" are logged and skipped, which shifts the
							// list positions of later entries.
							if (!currentPuzzleObject.ContainsKey ("unlimited")) {
								Debug.LogWarning("YOUR DEFAULT DATA FOR POSTCARDS IS WRONG!");
								continue;
							}
							string tempPuzzleRewardType = currentPuzzleObject["reward_type"].ToString();
							PuzzleReward tempPuzzleReward = PuzzleReward.RewardGroup;
							switch(tempPuzzleRewardType)
							{
							case "bulk":
								tempPuzzleReward = PuzzleReward.Bulk;
								break;
							case "daily_bonus":
								tempPuzzleReward = PuzzleReward.DailyBonus;
								break;
							case "reward_group":
								tempPuzzleReward = PuzzleReward.RewardGroup;
								break;
							}
							
							// value, index, number_of_pieces and unlimited are required; each is
							// turned into a string and converted, so a missing key or an
							// unparsable value throws.
							PuzzleRewardData puzzleReward = new PuzzleRewardData(
								tempPuzzleReward, 
								Convert.ToInt32(currentPuzzleObject["value"].ToString()), 
								currentRewardGroup, 
								Convert.ToInt32(currentPuzzleObject["index"].ToString()),
								Convert.ToInt32(currentPuzzleObject["number_of_pieces"].ToString()),
								Convert.ToBoolean(currentPuzzleObject["unlimited"].ToString())
								);
							
							puzzleRewards.Add( puzzleReward );
						}
					}
					// Orders entries by their index field so that positional lookups follow it;
					// List.Sort is not stable, so entries with equal index may end up in either
					// order.
					puzzleRewards.Sort (
						delegate(PuzzleRewardData x, PuzzleRewardData y) {
							return x.index.CompareTo (y.index);
						});
				}
			}
			
			if(stageJSON.ContainsKeyAndValueNotNull("map_tiers") )
			{
				// The constructor's tier list is replaced, not extended. Each tier needs "tier"
				// and "size", while "reward_item" is optional.
				mapTiers = new List<RDStage.MapTierData>();
				List< object > tiersList = stageJSON.AsList( "map_tiers");
				foreach(Dictionary<string, object> tierObject in tiersList)
				{
					RDStage.MapTierData tier = new RDStage.MapTierData();
					tier.tier = Convert.ToInt32(tierObject["tier"].ToString());
					tier.numPieces = Convert.ToInt32(tierObject["size"].ToString());
					if(tierObject.ContainsKeyAndValueNotNull("reward_item"))
					{
						tier.rewardName = tierObject["reward_item"].ToString();
					}
					mapTiers.Add(tier);
				}
			}

			return true;
		}
		
		/// <summary>
		/// Copies a JSON string array into the list, optionally clearing it first, and strips a
		/// known image or audio extension from each path. Nothing changes when the key is missing
		/// or null; the value must be a List&lt;object&gt;.
		/// </summary>
		private void AddJSONStringArrayToStringList(Dictionary<string, object> stageJSON, string arrayName, List<string> list, bool replaceList = false)
		{
			if(stageJSON.ContainsKeyAndValueNotNull(arrayName))
			{
				if(replaceList)
				{
					list.Clear();
				}
				
				List<object> rawList = (List<object>)stageJSON[arrayName];
				
				foreach(object obj in rawList)
				{
					string path = obj.ToString();
					// Only the last five characters are checked, enough to hold ".jpeg"; Mathf.Min
					// keeps the start index from going negative for shorter strings.
					string lastBit = path.Substring(path.Length - Mathf.Min(5,path.Length));

					if(lastBit.Contains(".png"))
					{
						// Replace removes every occurrence of the extension in the path, not just
						// the one at the end: "music/Theme.mp3" becomes "music/Theme".
						path = path.Replace(".png", string.Empty);
					}
					else if(lastBit.Contains(".jpg"))
					{
						path = path.Replace(".jpg", string.Empty);
					}
					else if(lastBit.Contains(".jpeg"))
					{
						path = path.Replace(".jpeg", string.Empty);
					}
					else if(lastBit.Contains(".mp3"))
					{
						path = path.Replace(".mp3", string.Empty);
					}
					else if(lastBit.Contains(".wav"))
					{
						path = path.Replace(".wav", string.Empty);
					}
					list.Add( path );
				}
			}
		}
	}
}
