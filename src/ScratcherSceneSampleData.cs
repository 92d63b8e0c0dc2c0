/*
 * Inspector-set sample settings for a scratcher scene. LoadGameConfig turns them into a new
 * GameLogicConfig: the call interval constant, ball and card counts, an empty bot timing list, the
 * game mode and auto-daub. It then adds one powerup per listed type, followed by twenty
 * collection-tile rewards and twenty puzzle-tile rewards applied to every card.
 */
using UnityEngine;
using System.Collections.Generic;
using Bingo.ReferenceData.RDMode;
using Bingo.ReferenceData;
using BingoPopGame;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Bingo;
using RDRewardGroup = Bingo.ReferenceData.RDRewardGroup;

/// <summary>
/// Fake data to load a scene with a scratcher game.
/// </summary>
public class ScratcherSceneSampleData : MonoBehaviour
{
    /// <summary>
    /// If this is true, we won't create a ScratcherGameFlow and setup gameplay. ScratchertUIScreen will file with bad
    /// data. (Intended for use with ScratcherBotUIScreen).
    /// </summary>
    public bool RunHeadless;

    /// <summary>
    /// This will show live stats both while the bot is going and at the end.
    /// </summary>
    public bool ShowStatsOnTop;
    
	/// <summary>
	/// Replaced by a fresh instance on each LoadGameConfig call, so inspector edits to it are
	/// discarded.
	/// </summary>
	public BingoPopGame.GameLogicConfig m_gameConfig;
	public Bingo.ReferenceData.RDMode.GameMode GameMode;
	
	public string BingoPattern = "XOOOO,XOOOO,XOOOO,XOOOO,XOOOO;OXOOO,OXOOO,OXOOO,OXOOO,OXOOO;OOXOO,OOXOO,OOXOO,OOXOO,OOXOO;OOOXO,OOOXO,OOOXO,OOOXO,OOOXO;OOOOX,OOOOX,OOOOX,OOOOX,OOOOX;XXXXX,OOOOO,OOOOO,OOOOO,OOOOO;OOOOO,XXXXX,OOOOO,OOOOO,OOOOO;OOOOO,OOOOO,XXXXX,OOOOO,OOOOO;OOOOO,OOOOO,OOOOO,XXXXX,OOOOO;OOOOO,OOOOO,OOOOO,OOOOO,XXXXX;XOOOO,OXOOO,OOXOO,OOOXO,OOOOX;OOOOX,OOOXO,OOXOO,OXOOO,XOOOO;XOOOX,OOOOO,OOOOO,OOOOO,XOOOX";
	public int TotalBalls = 35;
	public int TotalCards = 1;

    public int TotalRounds = 1;
	/// <summary>
	/// Each entry, duplicates included, adds one powerup in LoadGameConfig.
	/// </summary>
	public List<PowerupData.PowerupType> Powerups = new List<PowerupData.PowerupType>();
	
	[System.ObsoleteAttribute]
	public void LoadGameConfig()
	{
		m_gameConfig = new BingoPopGame.GameLogicConfig();
		m_gameConfig.m_callInterval = mc_fCallInterval;
		m_gameConfig.m_totalBalls = TotalBalls;
		m_gameConfig.m_totalCards = TotalCards;
		m_gameConfig.m_botTimingData = new List<double>();
		m_gameConfig.m_gameMode = GameMode;
        Debug.LogError("Error this cant be done!");
		
		m_gameConfig.SetAutoDaub(true);

        foreach (PowerupData.PowerupType powerupType in Powerups)
		{
			List<Reward> rewards = new List<Reward>();

			// Every powerup gets a reward list holding a single xp reward with quantity fixed at
			// 1.
			Reward expReward = new Reward("xp");
			expReward.QuantityMax = expReward.QuantityMin = 1;
			rewards.Add( expReward );
			// Types not matched by the switch keep this default, so they add a cherry-tile
			// powerup.
			string token = "bonus_cherry_tile";

			switch(powerupType)
			{
				case PowerupData.PowerupType.CherryTile:
			    	token = "bonus_cherry_tile"; break;
				case PowerupData.PowerupType.CoinTile:
			    	token = "bonus_coin_tile"; break;
				case PowerupData.PowerupType.DoubleDaub:
			    	token = "double_daub"; break;
				case PowerupData.PowerupType.ExtraDaub:
			    	token = "extra_daub"; break;
				case PowerupData.PowerupType.InstantBingo:
			    	token = "instant_bingo"; break;
				case PowerupData.PowerupType.XpTile:
			    	token = "bonus_xp_tile"; break;
			}
			
			// Only the token and the xp reward vary; the three string arguments are empty.
			PowerupData data = new PowerupData( token, string.Empty, string.Empty, string.Empty, rewards );	
            m_gameConfig.AddPowerup(data);
		}
		
		List<GameRewardData> rewardData = new List<GameRewardData>();
		
		// Adds twenty identical entries, each one unit of the sample collection item, typed as a
		// collection tile, with 100 as the final argument.
		for ( int i = 0; i < 20; i++ )
		{
			Reward droppingItem = new Reward("SampleCollectionItem");
			droppingItem.QuantityMin = 1;
			droppingItem.QuantityMax = 1;
			rewardData.Add(new GameRewardData(droppingItem, string.Empty, "collectionItem", "collectionItems", string.Empty, string.Empty, string.Empty, RDRewardGroup.eRewardType.CollectionTile, 100));
		}
		
		m_gameConfig.AddRewardsToAllCards(rewardData);
		
		List<GameRewardData> puzzleRewardData = new List<GameRewardData>();
		for ( int i = 0; i < 20; i++ )
		{
			// Every puzzle reward uses the same unmerged stage1 puzzle item name built by
			// ItemConstants.
			string itemName = ItemConstants.Puzzle.Unmerged("stage1");
			Reward droppingItem = new Reward( itemName );
			droppingItem.QuantityMax = droppingItem.QuantityMin = 1;
			puzzleRewardData.Add(new GameRewardData(droppingItem, RDRewardGroup.eRewardType.PuzzleTile));
		}
		
		m_gameConfig.AddRewardsToAllCards(puzzleRewardData);
		
	}

    private int gameCount = 0;

    private int m_totalSimulations;

    private int m_frameSimulations;

    /// <summary>
    /// Copied into the config's call interval by LoadGameConfig.
    /// </summary>
    const float mc_fCallInterval = 0.1f;

    private bool isRunning;
}
