using UnityEngine;
using System;
using System.Collections.Generic;


namespace Velrilix.Framework.Casual.Bingo.Logic
{
    public class GameLogicConfig
    {
		public enum GameMode
		{
            MultiBingo,
            SpecialObject,
            Classic,
            Pattern
		}

        public GameMode m_eGameMode;
        public string m_sStageRef;                      // reference to the stage or template we're playing on
        /// <summary>
        /// In seconds.
        /// </summary>
        public float m_callInterval = 1f;	            // how often we check to call the next ball
		public int m_totalBalls = 29;					// maximum amount of balls that can be called
		public int m_totalCards = 4;					// total amount of bingo cards
        public int m_maxBingosPerRound = 33;            // total amount of Server allowed bingos per round
        public int m_maxBingosPerCard = 4;

		public bool m_bFreeCenterDaub = true;			// true to daub the free center spot automatically
		public int   m_columns          = 5;            //amount of columns per card
        public int m_rows             = 5;              //amount of rows per card

        public string m_sbingoPatterns = GameData.defaultBingoPattern;															//bingo combinations to check for good solutions	

        public float m_fRoundEndTime = 10f;															//total amount of time for the post-round after a win
        protected bool m_bEnableAutoDaub = false;

        public PowerupLogicConfig m_powerupConfig;
        protected List<PowerupData> m_purchasedPowerups = new List<PowerupData>();

        private Guid m_roundIdentifier;

        /// <summary>
        /// One rate per bingo count; indexes 0 to 3 are valid, and any other index throws.
        /// </summary>
        protected float[] bingoRates = new float[] { 0.123077f, 0.0132626f, 0.0014442f, 0.0001465f };

        /// <summary>
        /// Index into the valid bets; only SetBetInterval changes it.
        /// </summary>
        public int m_currentBetInterval { get; protected set; }
        public int m_currentBetPerCard { get; protected set; }
        private List<int> m_validBets;
        public List<float> m_payoutMultipliers { get; protected set; }

		public bool bGameIsActive = false;	

        public GameLogicConfig (string sStageRef, GameMode eMode)
        {
            m_sStageRef = sStageRef;
            m_eGameMode = eMode;
            // Starts with a single bet of 1 so SetBetInterval has a value before SetBetOptions is
            // called.
            m_validBets = new List<int> {1};

            m_powerupConfig = new PowerupLogicConfig();
        }

        public float GetBingoRate(int bingos)
        {
            return bingoRates[bingos];
        }

        public void SetBingoRate(int bingos, float rate)
        {
            bingoRates[bingos] = rate;
        }

        public void AddPowerup(PowerupData powerup)
        {
            m_purchasedPowerups.Add(powerup);
        }

        public List<PowerupData> GetPowerups() { return m_purchasedPowerups; }

        public void ClearPowerups()
        {
            m_purchasedPowerups.Clear();
        }

        /// <summary>
        /// Each call starts a new round identifier; before the first call GetRoundID returns the
        /// all-zero Guid.
        /// </summary>
        public void Initialize()
        {
            m_roundIdentifier = Guid.NewGuid();
        }

        public string GetRoundID()
        {
            return m_roundIdentifier.ToString();
        }

        public int CalculateCurrentBetPerCard()
        {
            return m_currentBetPerCard;
        }

        public void SetPayoutMultipliers(IEnumerable<float> payouts)
        {
            m_payoutMultipliers = new List<float>(payouts);
        }

        public void SetBetOptions(IEnumerable<int> ieBets)
        {
            m_validBets.Clear();
            m_validBets.AddRange(ieBets);
        }

        /// <summary>
        /// The interval is clamped to the valid bets; with an empty bet list it becomes -1 and the
        /// lookup throws.
        /// </summary>
        public void SetBetInterval(int betInterval, int maxBingosPerCard)
        {
            if (betInterval < 0)
                betInterval = 0;
            
            if (betInterval > m_validBets.Count - 1)
                betInterval = m_validBets.Count - 1;

            m_currentBetInterval = betInterval;
            m_currentBetPerCard = m_validBets[m_currentBetInterval];

            m_maxBingosPerCard = maxBingosPerCard;
            
            // Saved per stage so GetLastBetInterval can restore it.
            PlayerPrefs.SetInt(GetPlayerPrefsBetIntervalKey(m_sStageRef), m_currentBetInterval);
        }

        public int GetLastBetInterval()
        {
            // 2 should be the default bet interval
            // Adding this for consistency, but we save it to playerprefs in SetBetInterval()
            return PlayerPrefs.GetInt(GetPlayerPrefsBetIntervalKey(m_sStageRef), 2);
        }

        public int TotalCurrencyCost()
        {
			// Example: a bet of 10 on 4 cards costs 40.
			return m_currentBetPerCard * m_totalCards;
        }

        public int GetLastNumberOfCards()
        {
            // 2 is the default number of cards
            // SetNumberOfCards() should record the last number of cards selected to PlayerPrefs
            return PlayerPrefs.GetInt(GetPlayerPrefsSelectedCardKey(m_sStageRef), 2);
        }

        public void SetNumberOfCards(int numberOfCards)
        {
            m_totalCards = numberOfCards;
            PlayerPrefs.SetInt(GetPlayerPrefsSelectedCardKey(m_sStageRef), numberOfCards);

            // Playing more than 4 cards turns auto daub on; 4 or fewer turns it off.
            if( m_totalCards > 4)
            {
                SetAutoDaub( true);
            }
            else
            {
                SetAutoDaub( false);
            }
        }

        public void SetAutoDaub(bool enabled)
        {
            m_bEnableAutoDaub = enabled;
        }

        public bool UseAutoDaub()
        {
            return m_bEnableAutoDaub;
        }

        /// <summary>
        /// Keys combine the stage reference, so each stage keeps its own saved choices.
        /// </summary>
        private string GetPlayerPrefsBetIntervalKey(string sStageRef)
        {
            return sStageRef + "_bet_per_card";
        }

        private string GetPlayerPrefsSelectedCardKey(string sStageRef)
        {
            return sStageRef + "_selected_cards";
        }

        public virtual Dictionary<string, object> GetAnalyticsData()
        {
            Dictionary<string, object> gameData = new Dictionary<string, object>
            {
                { "number_of_cards" , m_totalCards },
                { "bet_per_card", m_currentBetPerCard },
                { "bet_tier", m_currentBetInterval },
                { "total_called", m_totalBalls },
                { "call_interval", m_callInterval },
                { "autodaub", m_bEnableAutoDaub },
            };

            return gameData;
        }
    }
}
