using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.ReferenceData;
using Velrilix.Framework.Casual.Sales;

namespace Bingo.ReferenceData
{
	/// <summary>
	/// Stage reference data, filled from the data store. Fields marked Deprecated are kept so older
	/// documents still load, and new art fields go on RDStageArt.
	/// </summary>
	[Group("Stage")]
	public class RDStage : BaseEntityDocument
	{
		public enum UnlockType
		{
			Level,				// Original value
			PostcardStarCount,	// Stars dropped from postcards
			AlwaysUnlocked
		}

		/// <summary>
		/// These values are set explicitly, so data that stores them as numbers keeps its meaning
		/// if members are reordered.
		/// </summary>
		public enum CollectionMode
		{
			None		= 0,
			Postcard	= 1,
			Event 		= 2,
			TreasureTemple = 3
		}

		public enum LobbyKey
		{
			All,
			CommonLobby,
			HighRollerLobby,
			None,
			/// <summary>
			/// Members are not numbered, so inserting one shifts the value of every member after it
			/// in any data stored as numbers.
			/// </summary>
			Hidden,			// Can only be played in special events
		}

		public class LeaderboardType
		{
			public const string hourly = "hourly";
			public const string daily = "daily";
			public const string weekly = "weekly";
			public const string alltime = "alltime";
			public const string collection = "collection_event";
		}

		/// <summary>
		/// Together with m_maxNumberOfCards this gives the range of cards per round, so the minimum
		/// should not exceed the maximum.
		/// </summary>
		public int m_minNumberOfCards = 2;				// The lowest number of cards allowed to be played per round
		public int m_maxNumberOfCards = 4;				// The highest number of cards allowed to be played per round
		public int availableExtraCalls;
		public float extraCallCherryMultiplier = 0.7f;	// The multiplier applied to Cherry reward when using an extra call
		public bool extraCallsByIAP = false;
		public int quadrupleBingoUnlockCost = 16;		// The amount of bet required to unlock quadruple bingo

		public CollectionMode m_collectionMode;

		/// <summary>
		/// This is read only when m_collectionMode is Postcard.
		/// </summary>
		public int m_cost;									// Postcard Collections : How many postcard stars required to collect each postcard
		public int m_sortOrder;
		public int m_baseDaubXpReward;
		public int m_unlockValue;
		public int puzzleTilesToSpawn;

		public float rewardBingoCoinMultiplier;

		public bool hasLeaderboardRewards;

		public float coinTileMultiplierPerCardCost;
		public float cherryTileMultiplierPerCardCost;

		[EntityReference("RewardGroups", true)]
		public string rewardTileGroup;

		/// <summary>
		/// This is ignored in favour of puzzleRewards.Count, so the two can disagree without
		/// effect.
		/// </summary>
		[Deprecated("Uses puzzleRewards.Count as of 4.4")]
		public int m_totalPuzzleCount;
		public List<PuzzleRewardData> puzzleRewards;

		/// <summary>
		/// ONLY USE THIS TO DEFINE DATA, NOT FOR REFERENCES TO OTHER REF OBJECTS
		/// </summary>
		public RDStage(string _refName) {
			reference = _refName;
		}

		public int defaultMapSize;
		[EntityReference("RewardGroups", true)]
		public string defaultMapRewardGroup;
		[EntityReference("RewardGroups", true)]
		public string pirateObjectRewardGroup;

		public int betPerCardMin = 4;					// The minimum bets per card regardless of any BetChart change
		public int betPerCardIncrements;				// The bets per card increment by this value in addition to minimum bets

		public int puzzleTilesPerBetMin;				// The lowest number of puzzle pieces required to play 1 call; number of puzzle pieces is based on the bet per call
		public int betPerCardIncrementValue = 2;		// The value of amounts of bet that puzzle tile count increases
		public float puzzlePerBetIncrementValue = 0.5f;	// The number of puzzle pieces that cost per bet increment

		/// <summary>
		/// -1 is the initial value used when data does not set this field.
		/// </summary>
		public int cherryPerBetMin = -1;				// The lowest number of cherries required to play 1 call; number of cherries is based on the bet per call
		public float cherryPerBetIncrementValue = 1f;	// The number of cherries that cost per bet increment

		public float gachaTilesPerBetMin;				// The lowest number of ticket pieces required to play 1 call; number of ticket pieces is based on the bet per call
		public float gachaTilesPerBetIncrement;			// The number of ticket that cost per bet

		public int gachaTicketsPerTile;					// Number of tickets obtained from a gacha tile

		[EntityReference("RewardGroups", true)]
		public List<string> m_dailyBonusReward = new List<string>();

		public string m_baitScreenTitle;				// The title shown in the bait screen.
														// Use keys from resource languages to have the title customized based on the current language

		[Description("The number of postcard stars required to unlock the deluxe stage")]
		public int deluxeUnlockStars = 3;

		[Description("The reference of the stage to be loaded when user clicks the stage toggle button")]
		[EntityReference("M29_Stages", true)]
		public string deluxeToggleStageRef;

		public bool isDeluxe;

		[Description("Shown as an event icon on the lobby HUD (ShowStageUnlockHudAction), when locked only with showInEventHudWhenLocked")]
		public bool showInEventHud;
		public bool showInEventHudWhenLocked;
		public string eventHudTextLocked;
		public string eventHudTextUnlocked;

		[EntityReference("StageArt", true)]
		public string m_stageArtReference;

		[Deprecated ("See StageArt instead as of 4.4")]
		public string backgroundSpritePath;
		[Deprecated ("See StageArt instead as of 4.4")]
		public string postcardSpritePath;
		[Deprecated ("See StageArt instead as of 4.4")]
		public string cardBackground = "Assets/Bundles/Auto/Sprites/Stages/Themes/ThemeKey/bingoCard1Background.png";
		[Deprecated ("See StageArt instead as of 4.4")]
		public string cardOverlay = "Assets/Bundles/Auto/Sprites/Stages/Themes/default/bingoCard1Overlay.png";
		[Deprecated ("See StageArt instead as of 4.4")]
		public string voicePrefix = "default";
		[Deprecated ("See StageArt instead as of 4.4")]
		public List<string> musicTracks = new List<string>();
		[Deprecated ("See StageArt instead as of 4.4")]
		public string mainFrameColor = "#FFFFFF";

		[Deprecated ("See StageArt instead as of 4.4")]
		public string name;
		[Deprecated ("See StageArt instead as of 4.4")]
		public string assetBundle;
		[Deprecated ("See StageArt instead as of 4.4")]
		public string genericGameSummaryName;
		[Deprecated ("See StageArt instead as of 4.4")]
		public string rulesPrefabPath;
		[Deprecated ("See StageArt instead as of 4.4")]
		public List<string> rulesText = new List<string>();
		[Deprecated ("See StageArt instead as of 4.4")]
		public List<string> rulesIcons = new List<string>();

		[EntityReference("LeaderboardConfigs", true)]
		public List<string> leaderboardConfigs = new List<string>();

		public string achievementID;		// The corresponding Google Play Games achievement ID for this stage

		public List<TopBingoReward> bingoMedalRewards = new List<TopBingoReward>();
		
		public UnlockType unlockType;

		public LobbyKey lobbyKey;
		public bool unlocksLobby;	// When true, the act of unlocking this stage will unlock it's associated lobby
		[EntityReference("M25_SpecialStageConfigs", true)]
		public string specialStageConfig;

		/// <summary>
		/// -1 is the initial value used when data does not set this field.
		/// </summary>
		public int puzzleRepeatTier = -1;				// The map tier used to select a puzzle to repeat
		public List<MapTierData> mapTiers = new List<MapTierData>();
		public int autoDaubThreshold = 8;

		[EntityReference("JackpotEventss", true)]
		public List<string> m_jackpotReferences = new List<string>();

		[EntityReference("M27_Modes", true)]
		public string modeKey;

		[EntityReference("M29_StageModifierGroups", true)]
		public string stageModifierGroupReference;

		/// <summary>
		/// This builds a single stage with the reference "stage0". The loop bound of 1 makes it run
		/// exactly once.
		/// </summary>
		public static RDStage[] GenerateTestData()
		{
			List<RDStage> stages = new List<RDStage>();

			for (int i = 0; i < 1; i++)
			{
				stages.Add(new RDStage("stage" + i));
			}

			return stages.ToArray();
		}

		[System.Obsolete]
		public class MapTierData
		{
			public int tier;
			public int numPieces;
			public string rewardName;
		}

		[System.Obsolete]
		public struct TopBingoReward
		{
			public string label;
			public int coinBaseReward;
			public float coinCostPerCardMultiplierReward;
			public int cherryBaseReward;
			public float cherryCostPerCardMultiplierReward;
			public EBPRewardType medalRewardType;

			/// <summary>
			/// Every reward amount starts at zero. Only the label and the medal type come from the
			/// arguments.
			/// </summary>
			public TopBingoReward(string aLabel, EBPRewardType medalReward)
			{
				label = aLabel;
				coinBaseReward = 0;
				coinCostPerCardMultiplierReward = 0;
				cherryBaseReward = 0;
				cherryCostPerCardMultiplierReward = 0;
				medalRewardType = medalReward;
			}
		}

		[System.Obsolete]
		public class PuzzleRewardData
		{
			[EntityReference("RewardGroups", true)]
			public string rewardGroupName;
			public int numPieces;
			public bool unlimited;

			/// <summary>
			/// The parameterless constructor must stay so deserialization can create the object.
			/// </summary>
			public PuzzleRewardData ()
			{
				// For JSON parsing only
			}

			public PuzzleRewardData(string rewardGroup, int puzzleCount, bool _unlimited)
			{
				rewardGroupName = rewardGroup;
				numPieces = puzzleCount;
				unlimited = _unlimited;
			}
		}
	}
}

/// <summary>
/// This is declared outside the Bingo.ReferenceData namespace, so callers inside that namespace
/// need no extra using directive, while others refer to it from the global namespace.
/// </summary>
[Group("Stage")]
public class RDStageArt : BaseEntityDocument
{
	[Description("The full path to the background asset; MUST include file extension")]
	public string backgroundSpritePath;
	[Description("The full path to the postcard asset; MUST include file extension")]
	public string postcardSpritePath;
	public string cardBackground = "Assets/Bundles/Auto/Sprites/Stages/Themes/ThemeKey/bingoCard1Background.png";
	public string cardOverlay = "Assets/Bundles/Auto/Sprites/Stages/Themes/default/bingoCard1Overlay.png";
	public string voicePrefix = "default";
	public List<string> musicTracks = new List<string>();
	public string mainFrameColor = "#FFFFFF";

	public string name;
	public string assetBundle;
	public string genericGameSummaryName;
	public string rulesPrefabPath;
	public List<string> rulesText = new List<string>();
	public List<string> rulesIcons = new List<string>();
}

namespace Bingo.ReferenceData
{
	/// <summary>
	/// Each modifier defaults to 1.0, so a modifier left unset in data leaves its value unchanged
	/// when applied as a multiplier.
	/// </summary>
	public class TopBingoRewardModifier 
	{
		public EBPRewardType medalRewardType;
		public float coinBaseRewardModifier = 1.0f;
		public float coinCostPerCardRewardModifier = 1.0f;
		public float cherryBaseRewardModifier = 1.0f;
		public float cherryCostPerCardRewardModifier = 1.0f;
	}
	
	[Group("Stage")]
	public class RDStageModifierGroup : BaseEntityDocument
	{
		/// <summary>
		/// These default to 1 so that groups which omit them leave the reward unchanged.
		/// </summary>
		public float m_singleBingoModifier = 1;
		public float m_doubleBingoModifier = 1;
		public float m_tripleBingoModifier = 1;
		public float m_quadrupleBingoModifier = 1;
		
		public float singleBingoRateModifier = 1.0f;
		public float doubleBingoRateModifier = 1.0f;
		public float tripleBingoRateModifier = 1.0f;
		public float megaBingoRateModifier = 1.0f;
		public float rewardBingoCoinModifier = 1.0f;
		
		public List<TopBingoRewardModifier> bingoMedalRewardModifiers = new List<TopBingoRewardModifier>();
	}
}
