using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velrilix.Framework.Casual.Bingo
{
  /// <summary>
  /// Round settings, together with the player's saved bet tier, card count and daub mode, stored in
  /// PlayerPrefs under keys based on the stage reference.
  /// </summary>
  public class GameLogicConfig
  {
    public string m_sStageRef;
    public List<string> m_lsCollectionEventRefs;
    public int m_currentBetInterval { get; protected set; }
    public int m_currentBetPerCard { get; protected set; }
    public List<float> m_payoutMultipliers { get; protected set;}

    public float m_callInterval = 1f;
    public int m_totalBalls = 29;
    public int m_totalCards = 4;
    public int m_maxBingosPerRound = 33;

    public int m_maxBingosPerCard = 4;
    

    // This might need to be tweaked to ensure valid bingos.
    public double m_RNGDaubShiftWeight = 0;
    public double m_RNGBingoShiftWeight = 0;

    public int m_collectionPointsPerCard = 0;
    public int m_collectionItemsPerCard = 0;

    protected bool m_bEnableAutoDaub;

    /// <summary>
    /// Use these two members to suit your purposes...
    /// </summary>
    public PowerupLogicConfig m_powerupConfig;
    public CollectionLogicConfig m_collectionConfig;

    public bool m_bFreeCenterDaub = true;
    public int m_columns = 5;
    public int m_rows = 5;

    public int m_numBallsPerCall = 1;

    /// <summary>
    /// 29 / 75, roughly 0.39.
    /// </summary>
    public float m_RNGCellDaubRate = (29f / GameData.MaxBallCallCount); //~39% doesn't regress endgame win rates much
    public string m_sbingoPatterns = GameData.defaultBingoPattern;

    public float m_fRoundEndTime = 10f;

    protected List<PowerupData> m_purchasedPowerups = new List<PowerupData>();
    protected List<CollectionEventConfigData> m_activeCollections = new List<CollectionEventConfigData>();

    protected System.Guid m_roundIdentifier;
    private List<int> m_validBets;

    public float m_fBingoDelay;
    /// <summary>
    /// Indexed by bingo tier, and only indices 0 to 3 exist, so any other value throws.
    /// </summary>
    protected float[] bingoRates = new float[4];

    public bool bGameIsActive = false;

    public GameLogicConfig(string sStageRef, List<string> lsActiveCollectionEvents)
    {
      m_sStageRef = sStageRef;
      m_lsCollectionEventRefs = lsActiveCollectionEvents;

      // Starts with one bet of 1, so SetBetInterval always has a valid entry to clamp to.
      m_validBets = new List<int>() { 1 };

      m_powerupConfig = new PowerupLogicConfig();
      m_collectionConfig = new CollectionLogicConfig();

      Initialize();

    }

    /// <summary>
    /// Chances that each card will call a bingo in each tier.
    /// </summary>
    public float GetBingoRate(int bingos)
    {
      return bingoRates [bingos];
    }
    public void SetBingoRate(int bingos, float rate)
    {
      bingoRates [bingos] = rate;
    }

    public void AddPowerup(PowerupData powerup)
    {
      m_purchasedPowerups.Add(powerup);
    }
    public void AddCollectionEvent(CollectionEventConfigData evt)
    {
      m_activeCollections.Add(evt);
    }
    public List<CollectionEventConfigData> GetCollectionEvents()
    {
      return m_activeCollections;
    }
    public List<PowerupData> GetPowerups()
    {
      return m_purchasedPowerups;
    }

    /// <summary>
    ///  Resets all powerup data.
    /// </summary>
    public void ClearPowerups()
    {
      m_purchasedPowerups.Clear();
      if (m_powerupConfig != null && m_powerupConfig.m_powerupDaubRate != null)
      {
        m_powerupConfig.m_powerupDaubRate.Clear();
      }
    }

    /// <summary>
    /// Creates a new round identifier.
    /// </summary>
    public void Initialize()
    {
      m_roundIdentifier = System.Guid.NewGuid();
    }
    /// <summary>
    /// Use this method to return a new round identifier for each round.
    /// </summary>
    public Guid GetRoundID()
    {
      return m_roundIdentifier;
    }

    /// <summary>
    ///  Amount to paid/check for per card and per bet tier.
    /// </summary>
    public virtual int CalculateCurrentBetPerCard() 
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

    public void SetBetInterval(int betInterval, int MaxBingosPerCard)
    {
      SetBetInterval(betInterval, MaxBingosPerCard, UseAutoDaub());
    }

    /// <summary>
    /// Clamps the tier into the valid bet range, e.g. 5 with three bets becomes 2. With an empty
    /// bet list the clamp gives -1 and the lookup throws.
    /// </summary>
    public void SetBetInterval(int betInterval, int maxBingosPerCard, bool autodaub)
    {
      // These ars cohesive bounds checks.
      if (betInterval < 0)
      {
        betInterval = 0;
      }
      if (betInterval > m_validBets.Count - 1)
      {
        betInterval = m_validBets.Count - 1;
      }
      m_currentBetInterval = betInterval;

      // Update the current bet.
      m_currentBetPerCard = m_validBets[m_currentBetInterval];

      // Update the max bingos per card and the multipliers to account for the bet change.
      m_maxBingosPerCard = maxBingosPerCard;

      SetAutoDaub(autodaub);

      // Saves 1 for manual daub and 0 for auto, the reverse of the flag.
      PlayerPrefs.SetInt(GetPlayerPrefsManualDaubKey(m_sStageRef), autodaub ? 0 : 1);
      // The bet tier is saved separately for each daub mode, using a key that ends in "_True" or
      // "_False".
      PlayerPrefs.SetInt(GetPlayerPrefsBetIntervalKey(m_sStageRef + "_" + autodaub.ToString()), m_currentBetInterval);
    }

    public bool GetLastManualDaubSetting()
    {
      return PlayerPrefs.GetInt(GetPlayerPrefsManualDaubKey(m_sStageRef)) > 0;
    }

    public int GetLastBetInterval(bool bAutoDaub)
    {
      // Falls back to tier 2 when nothing has been saved; the caller should still clamp it through
      // SetBetInterval.
      return PlayerPrefs.GetInt(GetPlayerPrefsBetIntervalKey(m_sStageRef + "_" + bAutoDaub.ToString()), 2);
    }

    public int TotalCurrencyCost()
    {
      return m_currentBetPerCard * m_totalCards;
    }

    public int GetLastNumberOfCards()
    {
      return PlayerPrefs.GetInt(GetPlayerPrefsSelectedCardKey(m_sStageRef), 2);
    }
    /// <summary>
    /// Use this to set the number of cards to be played in session
    /// this must happen before calling configure on the game logic
    /// </summary>
    public virtual void SetNumberOfCards(int numberOfCards)
    {
      m_totalCards = numberOfCards;
      PlayerPrefs.SetInt(GetPlayerPrefsSelectedCardKey(m_sStageRef), numberOfCards);
    }

    public virtual void SetAutoDaub(bool enabled)
    {
      m_bEnableAutoDaub = enabled;
    }

    public bool UseAutoDaub()
    {
      return m_bEnableAutoDaub;
    }
    /// <summary>
    /// PlayerPrefs key for manual daub
    /// </summary>
    private string GetPlayerPrefsManualDaubKey(string sStageRef)
    {
      // This key string is what PlayerPrefs holds, so changing its spelling would lose saved
      // settings.
      return sStageRef + "_manaul_daub";
    }
    /// <summary>
    /// PlayerPrefs key for bet
    /// </summary>
    protected string GetPlayerPrefsBetIntervalKey(string sStageRef)
    {
      return sStageRef + "_bet_per_card";
    }
    /// <summary>
    /// PlayerPrefs key for number of cards
    /// </summary>
    protected string GetPlayerPrefsSelectedCardKey(string sStageRef)
    {
      return sStageRef + "_selected_cards";
    }

    public virtual Dictionary<string, object> GetAnalyticsData()
    {
      return new Dictionary<string, object>
      {
        { "number_of_cards", m_totalCards },
        { "bet_per_card", m_currentBetPerCard },
        { "bet_tier", m_currentBetInterval },
        { "total_called", m_totalBalls },
        { "call_interval", m_callInterval },
        { "autodaub", m_bEnableAutoDaub }
      };
    }
  }
}
