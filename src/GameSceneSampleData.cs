/*
 * Sample settings for a bingo game scene, editable in the inspector, that LoadGameConfig turns
 * into a new GameLogicConfig. It copies the timing, ball, card, mode and RNG fields and sets the
 * starting level to 1. It loads testBotTimings as bot timing data, turns auto-daub on and calls
 * Initialize. It then adds one powerup for each Powerups entry, and gives all cards
 * CollectionItemPerCard collection tiles and PuzzlePiecePerCard puzzle tiles.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Bingo.ReferenceData;
using BingoPopGame;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Bingo;
using RDRewardGroup = Bingo.ReferenceData.RDRewardGroup;

public class GameSceneSampleData : MonoBehaviour
{
  // * General Configuration Properties *
  public bool RNGFeature;
  public bool RunHeadless;
  public bool ShowStatsOnTop;
  public BingoPopGame.GameLogicConfig m_gameConfig;
  public Bingo.ReferenceData.RDMode.GameMode GameMode;
  private int gameCount;

  // Timing statistics
  private int m_totalSimulations;
  private int m_frameSimulations;
  private bool isRunning;

  /// <summary>
  /// LoadGameConfig appends these values, in this order, to m_botTimingData.
  /// </summary>
  public double[] testBotTimings = new double[]
  {
    33.302457018187155,
    57.88889610881233,
    77.46829719585894,
    86.31330040682658,
    86.69062654513988,
    90.45617501129482,
    94.0272265208954,
    94.62322841239626,
    94.95307440541261,
    95.0722049209503,
    97.28873504679997,
    100.40141643805653,
    100.52378665683973,
    105.43220031373968,
    105.59263703167468,
    110.05664816207923,
    110.5893895768966,
    114.2806374808935,
    114.81242578717084,
    117.16341735472332,
    119.81661514178478,
    122.32571374158385,
    127.87167319557264,
    128.5760054941359,
    129.1139560889449,
    129.45440550166188,
    130.80884690266606,
    130.8377266479695,
    138.6320050838632,
    139.53374385382904,
    140.44864084947892,
    148.42475802293723,
    153.43014396134015,
  };

  // * Bingo Card Configuration Properties *
  public string BingoPattern = "XOOOO,XOOOO,XOOOO,XOOOO,XOOOO;OXOOO,OXOOO,OXOOO,OXOOO,OXOOO;OOXOO,OOXOO,OOXOO,OOXOO,OOXOO;OOOXO,OOOXO,OOOXO,OOOXO,OOOXO;OOOOX,OOOOX,OOOOX,OOOOX,OOOOX;XXXXX,OOOOO,OOOOO,OOOOO,OOOOO;OOOOO,XXXXX,OOOOO,OOOOO,OOOOO;OOOOO,OOOOO,XXXXX,OOOOO,OOOOO;OOOOO,OOOOO,OOOOO,XXXXX,OOOOO;OOOOO,OOOOO,OOOOO,OOOOO,XXXXX;XOOOO,OXOOO,OOXOO,OOOXO,OOOOX;OOOOX,OOOXO,OOXOO,OXOOO,XOOOO;XOOOX,OOOOO,OOOOO,OOOOO,XOOOX";
  public float CallInterval = 1f;
  public int TotalBalls = 75;
  public int TotalCards = 4;
  public int TotalRounds = 10000;
  /// <summary>
  /// Number of collection tile rewards built per load. Each has quantity 1, and all cards receive
  /// them.
  /// </summary>
  public int CollectionItemPerCard = 20;
  /// <summary>
  /// Number of puzzle tile rewards built per load, handled the same way as collection items.
  /// </summary>
  public int PuzzlePiecePerCard = 20;

  // * General Powerup Configuration Properties *
  public int CallsPerPowerup = 7;
  public List<PowerupData.PowerupType> Powerups = new List<PowerupData.PowerupType>();

  [Obsolete]
  public void LoadGameConfig()
  {
    // *1* Construct the GameLogicConfiguration Properties
    m_gameConfig = new GameLogicConfig();
    m_gameConfig.m_callInterval = CallInterval;
    m_gameConfig.m_totalBalls = TotalBalls;
    m_gameConfig.m_totalCards = TotalCards;
    m_gameConfig.m_botTimingData = new List<double>();
    m_gameConfig.m_gameMode = GameMode;
    m_gameConfig.m_rngFeatureEnabled = RNGFeature;
    m_gameConfig.m_startingUserLevel = 1;
    m_gameConfig.m_botTimingData.AddRange(testBotTimings);

    Debug.LogError("This can't be done!");
    m_gameConfig.SetAutoDaub(true);
    // Initialize runs after the basic fields and auto-daub are set, and before any powerup or card
    // reward is added.
    m_gameConfig.Initialize();

    foreach (PowerupData.PowerupType powerup in Powerups)
    {
      // Each powerup gets the same reward list: exactly one xp, since min and max are both 1.
      List<Reward> rewards = new List<Reward>();
      Reward reward = new Reward("xp");
      reward.QuantityMax = 1;
      reward.QuantityMin = 1;
      rewards.Add(reward);

      // A type with no case below keeps this default and is added as the cherry tile.
      string powUpName = "bonus_cherry_tile";
      switch (powerup)
      {
        case PowerupData.PowerupType.CherryTile:
          powUpName = "bonus_cherry_tile";
          break;
        case PowerupData.PowerupType.CoinTile:
          powUpName = "bonus_coin_tile";
          break;
        case PowerupData.PowerupType.DoubleDaub:
          powUpName = "double_daub";
          break;
        case PowerupData.PowerupType.ExtraDaub:
          powUpName = "extra_daub";
          break;
        case PowerupData.PowerupType.InstantBingo:
          powUpName = "instant_bingo";
          break;
        case PowerupData.PowerupType.XpTile:
          powUpName = "bonus_xp_tile";
          break;
      }

      // Only the name and rewards carry data. The three middle string arguments are empty.
      PowerupData data1 = new PowerupData(powUpName, string.Empty, string.Empty, string.Empty, rewards);
      m_gameConfig.AddPowerup(data1);
    }

    List<GameRewardData> collectionRewards = new List<GameRewardData>();
    for (int idx = 0; idx < CollectionItemPerCard; ++idx)
    {
      Reward rewItem = new Reward("SampleCollectionItem");
      rewItem.QuantityMin = rewItem.QuantityMax = 1;
      // All entries share one item name, icon path and labels, typed as CollectionTile.
      collectionRewards.Add(new GameRewardData(rewItem, "Sprites/Icons/vegetablecollectionSummaryIcon", "collectionItem", "collectionItems", String.Empty, String.Empty, String.Empty, RDRewardGroup.eRewardType.CollectionTile, 100));
    }
    // By default, 20 collection entries go to all cards as one list.
    m_gameConfig.AddRewardsToAllCards(collectionRewards);

    List<GameRewardData> puzzleRewards = new List<GameRewardData>();
    for (int idx = 0; idx < PuzzlePiecePerCard; ++idx)
    {
      // Every puzzle entry uses the same unmerged stage1 item name.
      string itemName = ItemConstants.Puzzle.Unmerged("stage1");
      Reward rewItem = new Reward(itemName);
      rewItem.QuantityMax = rewItem.QuantityMin = 1;
      puzzleRewards.Add(new GameRewardData(rewItem, RDRewardGroup.eRewardType.PuzzleTile));
    }

    m_gameConfig.AddRewardsToAllCards(puzzleRewards);
  }
}
