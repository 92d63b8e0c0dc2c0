/*
 * Reference data for a bingo game mode: board size, call timing, rule set, pattern set, bingo
 * rates and multipliers, bait costs, sounds and card-select text. The field initializers give
 * every mode these defaults, and loaded data can override them. The constructor only sets the
 * reference.
 */
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	[Group("Stage")]
    public class RDMode : BaseEntityDocument
    {
		/// <summary>
		/// ruleSet holds one of these values, and a mode that never sets it gets MultiBingo, the
		/// zero value.
		/// </summary>
		public enum GameMode
		{
			MultiBingo,
			SpecialObject,
			Classic,
			Pattern,
			BonusPet,
			CherryLimitPerLevel
		};
		
		/// <summary>
		/// patternType likewise defaults to Default, the zero value.
		/// </summary>
		public enum PatternType
		{ 
			Default, 
			Blackout 
		};
		
		/// <summary>
		/// Serves as the default for m_numberOfCalls. m_numberOfBingos also starts at 33, but
		/// through its own literal, so changing this constant does not change it.
		/// </summary>
		public const int DEFAULT_NUMBER_OF_CALLS = 33;

		[EntityReference("M25_PowerupCardSlotMachines",true)]
		public string powerupCardSlotMachineRef;

		[EntityReference("QuickDaubConfigs",true)]
		public string quickDaubConfigReference;

		/// <summary>
		/// Names an entry in M25_BotTimings and defaults to the string default.
		/// </summary>
		[EntityReference("M25_BotTimings", true)]
		public string botType = "default";

		public int id;
		public int numberOfRows ;
		public int numberOfColumns ;
		public int roundOverCountdown ;
		public bool hideWinnersPanel ;
		public bool skipPostcardScreen;


		public float callInterval = 5f;
		public float autodaubCallInterval = 2f;
		public float roundStartCountdown = 5f;
		public float snacksPerCherry = 1f;

        public GameMode ruleSet;
		public List<string> rulesText;
		public List<string> rulesIcons;
		public string rulesPrefabPath;

		public float singleBingoRate				= 0.13807f;
		public float doubleBingoRate				= 0.0169f;
		public float tripleBingoRate				= 0.00205f;
		public float megaBingoRate				    = 0.00022f;
		public float cellDaubRate					= 0.3866667f;


		public double RNGDaubShiftWeight				= 0.0;
		public double RNGBingoShiftWeight				= 0.0;

		public int m_powerupCallInterval 			= 7;
		public int m_numberOfCalls 					= DEFAULT_NUMBER_OF_CALLS;

		/// <summary>
		/// Defaults to the string invalid until the data names a pattern set.
		/// </summary>
		[EntityReference("M25_BingoPatterns", true)]
		public string bingoPatternSet = "invalid";
		public PatternType patternType;

		/// <summary>
		/// The defaults rise with the number of simultaneous bingos: 1, 3, 10 and 15.
		/// </summary>
		public float m_singleBingoMultiplier 		= 1.0f;
		public float m_doubleBingoMultiplier 		= 3.0f;
		public float m_tripleBingoMultiplier 		= 10.0f;
		public float m_quadrupleBingoMultiplier 	= 15.0f;
		public int m_numberOfBingos 				= 33;
		
		/// <summary>
		/// Each sound list defaults to fixed names or asset paths, except daubSounds, which starts
		/// empty.
		/// </summary>
		public List<string> countdownSounds			= new List<string>{ "default/roundBeginsCountdown" };
		public List<string> daubSounds				= new List<string>();
		public List<string> bingoGoodSounds			= new List<string>{ "bingoGood1", "bingoGood2"};
		public List<string> bingoBadSounds			= new List<string>{ "bingoBad1", "bingoBad2"};
		public List<string> daubTransformSounds		= new List<string>{ "Audio/Game/Daubers/highStakesDaubTransform1",
																 "Audio/Game/Daubers/highStakesDaubTransform2",
																 "Audio/Game/Daubers/highStakesDaubTransform3" };
        public List<string> doubleBingoSounds		= new List<string>{ "Audio/Game/HighStakes/bingoDouble1", "Audio/Game/HighStakes/bingoDouble2" };
        public List<string> tripleBingoSounds		= new List<string>{ "Audio/Game/HighStakes/bingoTriple1", "Audio/Game/HighStakes/bingoTriple2" };
        public List<string> megaBingoSounds			= new List<string>{ "Audio/Game/HighStakes/bingoMega1" };

		public int m_betterBaitCost 				= 15;
        public int m_superBaitCost 					= 25;

        public string notificationIconPrefabPath  	= "Prefabs/LobbyView/NotificationIconPostcard";

        //---------------------------
        // CardSelect V2

        public bool showCardSelectWhileLocked      	= true;
        public string m_cardSelectRulesTitle       	= "Collect 5 to win!";
        public int m_standardBaitCost 				= 0;

		public RDMode(string _refName)
        {
            reference = _refName;
        }
    }
}
