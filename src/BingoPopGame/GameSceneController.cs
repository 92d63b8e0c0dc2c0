/*
 * Drives one bingo round scene from start to exit. Initialize hides the view template and calls
 * StartGame, which logs the match, picks music, fixes the random seed, fills the game config with
 * every reward type and then charges the player and builds the view and game controller. Any
 * exception in that path refunds what was charged and quits. QuitGame records whether the round
 * was over and starts a one-second timer. Update counts that timer down and then calls ExitGame,
 * which goes to the summary (paying out winnings) or back to the intro scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events;
using Velrilix.Framework.Casual.Events.Collections;
using Bingo.ReferenceData;
using DistributorTile = Bingo.ReferenceData.RewardDistributors.DistributorTile;
using CollectionEvent = Velrilix.Framework.Casual.Events.Collections.CollectionEvent;

namespace BingoPopGame
{
	public class GameSceneController : BaseSceneController
	{
        #region variables_and_properties
        
		/// <summary>
		/// Shared by type, so the scene name is available without an instance.
		/// </summary>
		public static string sceneName = "BingoGameScene";
            
		public GameViewController	m_gameViewControllerTemplate				=	null;
		public GameObject			m_gameObjectContainer						=	null;
		
		// Runtime
		protected GameViewController m_activeGameViewController					=	null;
		protected GameController		m_gameController							=	null;
		protected BPGameSummaryData		m_gameSummaryData							=	null;
        protected BPGameLogicConfig		m_gameConfig								=	null;
		/// <summary>
		/// Set by QuitGame and read by ExitGame to choose between the summary screen and the intro
		/// scene.
		/// </summary>
		private bool					m_bIsFinishedGame							=	false;
		/// <summary>
		/// Seconds left before ExitGame runs; Update only counts it down while it is above zero.
		/// </summary>
		private float					m_exitAnimationTime							=	0;
		/// <summary>
		/// True only after ChargeForGame has taken tokens, so the error path refunds tokens only
		/// when they were actually spent.
		/// </summary>
		private bool					chargedForGame								=	false;
        
        #endregion // End Preamble
        
        #region init_and_webview

		public override void Initialize ()
		{
			bPreventSleepOnScreen = true;
			// The template stays inactive; only the copy made in SetupNewGame is shown.
			m_gameViewControllerTemplate.gameObject.SetActive(false);
			// The background path is stored before base.Initialize runs.
			LastBackgroundSprite = GetBackgroundSpritePath();
			base.Initialize();
            
			try
			{
				// Everything from reward setup to charging happens inside this call, so a failure
				// at any step lands in the refund path below.
				StartGame();
			}
			catch(Exception e)
			{
				Debug.LogError("GameSceneController.Initialize: Exception caught. Quitting...\n" + e.Message);
				
				// A refund needs the inventory and stage data; without them the scene just logs
				// the error and quits.
				if(Game != null && Game.Inventory != null && m_gameConfig != null && m_gameConfig.StageData != null)
				{
					// Refund if charged
					Dictionary<string, int> refundData = new Dictionary<string, int>();
					// Costs are clamped at zero, so a negative configured cost can never turn the
					// refund into a charge.
					int tokensCost = Mathf.Max(m_gameConfig.TotalCurrencyCost(), 0);
					int coinsCost = Mathf.Max(m_gameConfig.TotalCoinCost(), 0);
					
					// Tokens are returned only if they were taken; resumed games are never
					// charged, so they get no token refund.
					if(chargedForGame)
					{
						refundData.Add("tokens", tokensCost);
					}
					
					// Coins are refunded under the "cash" key only when powerups were charged this
					// session.
					if(m_gameConfig.m_powerupsChargedThisSession)
					{
						refundData.Add("cash", coinsCost);
					}
					
					if(refundData.Count > 0)
					{
						Game.Inventory.Transaction(refundData, "charge_for_game_error_refund", m_gameConfig.StageData.stageRef);
					}
					// Clearing both flags means a later pass through this code will not refund the
					// same spend again.
					chargedForGame = false;
					m_gameConfig.m_powerupsChargedThisSession = false;
				}
				
				// The exception message is sent to analytics before quitting.
				Dictionary<string, object> analyticsData = new Dictionary<string, object>(){
					{"message", e.Message}
				};
				BingoPop.Get().analytics.SendLegacyLog("start_game_exception", "exception_message", analyticsData);	
				QuitGame();
			}
		}
        
		public override string GetBackgroundSpritePath ()
		{
			// With a game present, the background comes from the current stage; otherwise the base
			// path is used.
			if(Game != null)
			{
				return Game.m_CurrentGameConfig.StageData.BackgroundSpritePath;
			}
            
			return base.GetBackgroundSpritePath();
		}
        
		public override void OnSceneLoaded ()
		{
			base.OnSceneLoaded ();
            
			try
			{
				// The view may not exist if setup failed or charging was refused, so the
				// transition is skipped then.
				if(m_activeGameViewController != null)
				{
					m_activeGameViewController.TransitionViewsIn();
				}
			}
			catch(Exception e)
			{
				// A failure while animating in quits the round instead of leaving a half-shown
				// scene.
				Debug.LogError("GameSceneController.OnSceneLoaded: Exception caught. Quitting...\n" + e.Message);
				QuitGame();
			}
		}
        
		public override void TransitionIn(Action completion, bool animated)
		{
			base.TransitionIn (completion, animated);
		}
        
        #endregion // End init_and_webview
        
        #region game_logic
        
        /// <summary>
        /// Start a new game and respect the existing game's setup if there is one
        /// </summary>
		public void StartGame()
		{
            // Setup our card
            m_gameConfig = Game.m_CurrentGameConfig;
			// The match start is logged before music, seeding or charging.
			LogGameStartData();
            
			// Load and setup our music
			string stageMusic = m_gameConfig.StageData.GetBackgroundMusicPath();
			// If the stage track cannot be found in resources, the stage's fallback track plays
			// instead.
			if(!BingoPop.Get().Resources.Exists<AudioClip>(stageMusic))
			{
				stageMusic = m_gameConfig.StageData.GetFallbackMusicTrack();
			}
			BingoPop.Get().audioManager.SetBackgroundMusic(stageMusic, true, 2f);
            
			if(Game != null)
			{
				// For a fresh game, the seed is the current time in milliseconds (e.g. Time.time
				// 12.3456 s gives 12346) and the config is saved for resuming. When saved data
				// exists, it is cleared and the seed already on the config is kept.
				if(!BingoPop.Get().resumeGameController.SavedDataExists())
				{
					m_gameConfig.randomSeed = Mathf.RoundToInt(UnityEngine.Time.time * 1000);
					BingoPop.Get().resumeGameController.SaveGameLogicConfig(m_gameConfig);
				}
				else
				{
					BingoPop.Get().resumeGameController.ClearSavedData();
				}
			}
			else
			{
				m_gameConfig.randomSeed = Mathf.RoundToInt(UnityEngine.Time.time * 1000);
			}
			
			// We now always initialize with the random seed for a given game
			// This creates a more fair environment for timesink and resumed games/PTGs
			UnityEngine.Random.InitState(m_gameConfig.randomSeed);
			
			// Rewards are placed while the seeded generator is active, and the game is only set up
			// (and charged) after that.
			LoadStageConfigurationData();
			SetupNewGame(m_gameConfig);
		}
		
		void LogGameStartData()
		{
			Dictionary <string, object> gameProperties = m_gameConfig.GetAnalyticsData();
			string isOffline = Game.m_networkStatus.IsNetworkAvailable() && !m_gameConfig.isResumedGame ? "Online" : "Offline";
			gameProperties.Add("game_type", isOffline);
			
			List<TileBoosterEvent> activeBoosters = BingoPop.Get().tileBoosterEvents.GetActiveBoosterEvents();
			foreach(TileBoosterEvent booster in activeBoosters)
			{
				gameProperties.Add(booster.reference, true);
			}
			BingoPop.Get().analytics.LogMatchStart(m_gameConfig.GetRoundID(), gameProperties);
		}
        
        /// <summary>
        /// Load the stage's configuration data, populating a card with all of a given configuration
        /// </summary>
		public virtual void LoadStageConfigurationData()
		{
            // Without stage data no rewards are placed and the seed set in StartGame is never
            // replaced.
            if (m_gameConfig.StageData == null)
            {
                Debug.Log("GameSceneController: Error no stage data present!");
                return;
            }
			// Setup the stage's reward set
			// Each reward tiles typically becomes a cell per card SO make sure you're adding as many as you need
			List<Reward> stageRewards = m_gameConfig.StageData.GetRewardTiles(m_gameConfig.m_currentBetPerCard, false);
			List<BPCardCellReward> cardCellRewards = new List<BPCardCellReward>();
			foreach(Reward r in stageRewards)
			{
				string imagePath = string.Empty;
				// XP tiles use a fixed sprite; any other item needs a catalog entry, and items
				// without one are dropped.
				if(r.ItemName == "xp")
				{
					imagePath = "Sprites/GameView/RewardTiles/bingoCardBonusTileXP.png";
				}
				else
				{
					RDLegacyCollectibleItem collectibleItem = null;
					if(Game.Catalogs != null)
					{
						collectibleItem = Game.Catalogs.GetCollectibleItem(r.ItemName);
					}
					if(collectibleItem == null)
					{
						Debug.Log("Error invalid? item type for: " + r.ItemName);
						continue;
					}
					imagePath = collectibleItem.image;
				}
				
				// Each unit of GetNumRewards becomes its own cell reward; for example, a reward
				// with 3 tiles adds three bonus tiles to every card.
				for(int j = 0; j < r.GetNumRewards(); j++)
				{
					BPCardCellReward cellReward = new BPCardCellReward(r, imagePath, "Bonus Tile", "Bonus Tiles", string.Empty, string.Empty, EBPRewardType.StageTile);
					cardCellRewards.Add(cellReward);
				}
			}
			// These per-card tiles go through AddRewardsToAllCards, while the daub rewards below
			// go through AddRewardsToAllCells.
			m_gameConfig.AddRewardsToAllCards(cardCellRewards);
            
			// Setup the mini game's reward set
			// The mini game rewards are repeatable pick up or land on game objects that can give xp and currency
			List<Reward> cellRewards = m_gameConfig.StageData.GetCellRewardTiles(m_gameConfig.m_currentBetPerCard);
			List<BPCardCellReward> miniGameCellRewards = new List<BPCardCellReward>();
			foreach(Reward r in cellRewards)
			{
				miniGameCellRewards.Add(new BPCardCellReward(r, EBPRewardType.DaubTile));
			}
			m_gameConfig.AddRewardsToAllCells(miniGameCellRewards);
            
			// Snacks are added only when the "enable_pets" feature is on; boosters are added every
			// time.
			if(Game.features.GetValue("enable_pets"))
			{
				AddSnacks();
			}
			
			AddBoosters();
			
			// Setup the level up rewards
			// These are items you can gain during gameplay like Gacha tickets, Puzzles, stage spinner items, etc.
			List<Reward> rewardTiles = m_gameConfig.StageData.GetGachaRewards(m_gameConfig.m_currentGachaTilesPerCard);
			// The gacha image and singular/plural names are looked up once and shared by all gacha
			// tiles.
			if(rewardTiles.Count > 0)
			{
				List<BPCardCellReward> cardCellRewardTiles = new List<BPCardCellReward>();
				string imagePath = InventoryHelper.GetInventoryItemSpritePath("gacha_tickets", false);
				string summary1 = InventoryHelper.GetInventoryItemName("gacha_tickets", 1);
				string summary2 = InventoryHelper.GetInventoryItemName("gacha_tickets", 2);
				
				foreach(Reward r in rewardTiles)
				{
					cardCellRewardTiles.Add(new BPCardCellReward(r, imagePath, summary1, summary2, imagePath, imagePath, EBPRewardType.StageTile));
				}
				
				m_gameConfig.AddRewardsToAllCards(cardCellRewardTiles);
			}
			
			List<Reward> postcardRewards = m_gameConfig.StageData.GetPostcardRewards(m_gameConfig.m_currentPuzzleTilesPerCard);
			List<BPCardCellReward> postcardCellRewards = new List<BPCardCellReward>();
			foreach(Reward r in postcardRewards)
			{
				postcardCellRewards.Add(new BPCardCellReward(r, EBPRewardType.PuzzleTile));
			}
			m_gameConfig.AddRewardsToAllCards(postcardCellRewards);
            
			// Add the Global Bingo Rewards
			List<Reward> globalBingoRewards = m_gameConfig.StageData.GetRewardForSingleSpecialBingo(m_gameConfig.m_currentBetPerCard);
			foreach(Reward r in globalBingoRewards)
			{
				// Each global bingo reward is registered separately under the GlobalBingo type.
				m_gameConfig.AddGlobalBingoReward(new BPCardCellReward(r, EBPRewardType.GlobalBingo));
			}

			// Add the Tier Bingo Rewards
            
			// For each bingo tier. The first 4 are reserved EBPRewardType's
			for(int i = 0; i < 4; ++i)
			{
				// The loop index picks the tier: 0 Single, 1 Double, 2 Triple, 3 Mega.
				EBPRewardType rewardType = EBPRewardType.SingleBingo;
				if(i == 1)	rewardType = EBPRewardType.DoubleBingo;
				if(i == 2)	rewardType = EBPRewardType.TripleBingo;
				if(i == 3)	rewardType = EBPRewardType.MegaBingo;
                
                // These use a 1-indexed tier key
				List<Reward> tierRewards = m_gameConfig.StageData.GetBingoTierRewards(i + 1, m_gameConfig.m_currentBetPerCard);
				foreach(Reward r in tierRewards)
				{
					m_gameConfig.AddTierBingoReward(rewardType, new BPCardCellReward(r, rewardType));
				}
			}
            
			foreach (RDStage.TopBingoReward topReward in m_gameConfig.StageData.bingoMedalRewards)
			{
				List<Reward> rewards = m_gameConfig.StageData.GetRewards(topReward, m_gameConfig.m_currentBetPerCard);
				foreach(Reward r in rewards)
				{
					BPCardCellReward reward = new BPCardCellReward(r, topReward.medalRewardType);
					// Medal rewards are filed under each medal entry's own reward type.
					m_gameConfig.AddBingoRankReward(topReward.medalRewardType, reward);
				}
			}
            
			// Setup the bot timings from the stage
			if(Game != null)
			{
				// Bot timings are only loaded when a game object exists.
				m_gameConfig.m_botTimingData = Game.simpleBotTimings.getOfflineBotTimesForStage(m_gameConfig.StageData.botType);
			}
			
			if(m_gameConfig.isResumedGame)
			{
				// A resumed game plays with no offline bot timings.
				m_gameConfig.m_botTimingData.Clear();
			}
            
            if (m_gameConfig.m_eGameMode == RDMode.GameMode.SpecialObject)
            {
                AddSpecialObjectItems();
            }
			
			// Set a temp seed
			int randomSeed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
			
			// This allows us to mix different reward mechanics together
			if(Game != null && !m_gameConfig.isResumedGame)
			{
				List<CollectionEvent> collectionEvents = BingoPop.Get().m_collectionEvents.GetAllActiveCollections(BingoPop.Get().GetCurrentTime());
				List<FarmCollectionEvent> farmCollectionEvents = BingoPop.Get().farmCollectionEvents.GetActiveCollectionEvents(BingoPop.Get().GetCurrentTime());
                List<DistributorTile> cardCellDistributorTiles = new List<DistributorTile>();
                
				foreach(CollectionEvent collectionEvent in collectionEvents)
				{
					// Collection events are filtered by the stage's mode, while farm events below
					// are filtered by the stage itself.
					if(collectionEvent.IsActiveForMode(m_gameConfig.StageData.modeKey, Game.GetCurrentTime()))
					{
						RDRewardDistributor distributor = collectionEvent.GetRewardDistributor();
                        cardCellDistributorTiles.AddRange(BingoPop.Get().rewardDistributors.GetDistributorTiles(collectionEvent.collectionItem.reference, distributor, m_gameConfig));
					}
				}

				foreach (FarmCollectionEvent collectionEvent in farmCollectionEvents)
				{
					if (collectionEvent.IsActiveForStage(m_gameConfig.StageData.stageRef, Game.GetCurrentTime()))
					{
						RDRewardDistributor distributor = collectionEvent.GetRewardDistributor();
                        cardCellDistributorTiles.AddRange(BingoPop.Get().rewardDistributors.GetDistributorTiles(collectionEvent.CollectionItemRef, distributor, m_gameConfig));
					}
				}

				List<BPCardCellReward> collectionCellRewards = new List<BPCardCellReward>();
                
				foreach(DistributorTile tile in cardCellDistributorTiles)
				{
					// Tiles whose item has no catalog entry are logged and skipped.
					RDCollectionItem item = Game.Catalogs.GetCollectionItem(tile.itemName);
					if(item == null)
					{
						Debug.Log("Error invalid? item type for: " + tile.itemName);
						continue;
					}
					Reward reward = new Reward(tile.itemName);
					// Each distributor tile is one collectible token, and its point value comes
					// from the tile quantity.
					reward.SetNumRewards(1); //tokens need to collect
					reward.SetQuantity(tile.quantity);
					// The tile image depends on the quantity compared with the tile's maximum
					// points per cell.
					BPCardCellReward cellReward = new BPCardCellReward(reward, item.GetImageForValue(reward.GetQuantity(), tile.maxPointsOnCell), "Point", "Points", string.Empty, item.summary_icon, EBPRewardType.CollectionTile);
					cellReward.hideOnCard = tile.hideOnCard;
					collectionCellRewards.Add(cellReward);
				}
				m_gameConfig.AddRewardsToAllCards(collectionCellRewards);
			}
			
			// Set back to random so its really random after this
			UnityEngine.Random.InitState(randomSeed);
		}
        
        private void AddSnacks()
        {
            // Snack lists use the bet per card computed fresh from the config.
            List<List<BPCardCellReward>> snackRewards = m_gameConfig.StageData.GetSnacksForStage(m_gameConfig.CalculateCurrentBetPerCard());
            
            // Every card gets each snack list, one AddRewardsToCell call per list, so the call
            // count is cards times lists.
            for (int c = 0; c < m_gameConfig.m_totalCards; c++)
            {
                for (int i = 0; i < snackRewards.Count; ++i)
                {
                    m_gameConfig.AddRewardsToCell(c, snackRewards[i]);
                }
            }
        }
        
        private void AddBoosters()
        {
            List<List<BPCardCellReward>> boosterRewards = new List<List<BPCardCellReward>>();
            List<TileBoosterEvent> activeBoosterEvents = BingoPop.Get().tileBoosterEvents.GetActiveBoosterEvents();
            
            foreach(TileBoosterEvent booster in activeBoosterEvents)
            {
                string image = InventoryHelper.GetInventoryItemSpritePath(booster.itemRef, false);
                Reward r = null;
                EBPRewardType cellType;
                // Postcard and puzzle boosters are skipped when the stage hides postcards or its
                // puzzles are finished.
                if(booster.itemRef == "postcards" || booster.itemRef.Contains("puzzle"))
                {
                    if(!m_gameConfig.StageData.ShouldShowPostcards() || m_gameConfig.StageData.ArePuzzlesCompleted())
                        continue;

                    List<Reward> postcardRewards = m_gameConfig.StageData.GetPostcardRewards(1);
                    // Only the first postcard reward is used; if the list is empty, r stays null
                    // and the booster is skipped below.
                    if(postcardRewards.Count != 0)
                    {
                        r = m_gameConfig.StageData.GetPostcardRewards(1)[0];
                    }
                    
                    cellType = EBPRewardType.PuzzleTile;
                }
                else
                {
                    r = m_gameConfig.StageData.GetModifiedStageReward(booster.itemRef, m_gameConfig.CalculateCurrentBetPerCard());
                    cellType = EBPRewardType.StageTile;
                }
                
                if (r == null)
                {
                    Debug.LogError("Null tile booster: " + booster.itemRef);
                    continue;
                }
                
                // Each booster tile is wrapped in its own list, so every tile is added as a
                // separate cell entry; for example, boosters with 3 and 1 tiles give four entries
                // per card.
                for (int c = 0; c < booster.tiles; c++)
                {                    
                    // The plural name is chosen by the reward quantity, and the flag below marks
                    // the tile to animate onto its cell.
                    BPCardCellReward cellReward = new BPCardCellReward(r, image, InventoryHelper.GetInventoryItemName(booster.itemRef, 1), InventoryHelper.GetInventoryItemName(booster.itemRef, r.GetQuantity()), image, image, cellType);
                    cellReward.animateToCell = true;
                    boosterRewards.Add(new List<BPCardCellReward>() {cellReward});
                }
            }
            
            // Every booster entry is added to every card.
            for (int c = 0; c < m_gameConfig.m_totalCards; c++)
            {
                for (int i = 0; i < boosterRewards.Count; ++i)
                {
                    m_gameConfig.AddRewardsToCell(c, boosterRewards[i]);
                }
            }
        }

		public void AddSpecialObjectItems()
		{
            SpecialObjectDistributor distributor = m_gameConfig.StageData.GetSpecialDistributor(m_gameConfig.m_baitType);

			// Without a distributor for the current bait type, no special objects are placed.
			if(distributor == null)
				return;
            
			for (int c = 0; c < m_gameConfig.m_totalCards; c++)
			{
                // COLLECTIBLE items
                List<Reward> cellRewards = new List<Reward>();
                // Items are drawn separately for each card, so cards can get different special
                // objects; empty draws are dropped.
                for (int i = 0; i < m_gameConfig.StageData.GetSpecialCollectibleCount(); i++)
                {
                    Reward chosenItemReward = distributor.ChooseSpecialItem();
                    if (chosenItemReward != null)
                        cellRewards.Add(chosenItemReward);
                }

                // SPECIAL OBJECT items
                List<List<BPCardCellReward>> cellOfRewards = new List<List<BPCardCellReward>>();
                // The treasure map reference for this stage decides whether an item becomes a map
                // tile or a plain special tile.
                string mapRef = ItemConstants.TreasureMap.Unmerged(m_gameConfig.StageData.stageRef);
                foreach (Reward chosenItemReward in cellRewards)
                {
                    string image = "";
                    string summaryName = "";
                    string summaryNameMany = "";

                    RDSpecialObjectItem specialObjectItem = BingoPop.Get().Catalogs.GetSpecialObjectItem(chosenItemReward.ItemName);
                    if (specialObjectItem == null)
                    {
                        BPLog.LogError("SpecialObjectItem not available in catalogue! ItemName: " + chosenItemReward.ItemName);
                        // Items missing from the catalog are logged and left off the card.
                        continue;
                    }

                    image = specialObjectItem.m_image;
                    summaryName = specialObjectItem.m_name;

                    // The random star value drawn from the generator also chooses the payout
                    // below.
                    float itemValue = UnityEngine.Random.Range(0f, 1f);
                    
                    // Map tiles show the item's own name; other special tiles use the stage's
                    // summary names.
                    bool isTreasureMap = chosenItemReward.ItemName == mapRef;
                    BPCardCellReward item = new BPCardCellReward(
                        chosenItemReward, image, 
                        isTreasureMap ? summaryName : m_gameConfig.StageData.GetSpecialSummaryName(), 
                        isTreasureMap ? summaryName : m_gameConfig.StageData.GetSpecialSummaryNamePlural(), "", summaryNameMany,
                        isTreasureMap ? EBPRewardType.MapTile : EBPRewardType.SpecialTile
                    );
                    item.m_specialObjectStarValue = itemValue;
                    List<BPCardCellReward> row = new List<BPCardCellReward>();
                    // The row is registered before it is filled; the payout rewards are added to
                    // it first and the item itself last.
                    cellOfRewards.Add(row);

					SpecialObjectItemPayout payout = m_gameConfig.StageData.GetSpecialPayoutForItem(specialObjectItem, itemValue);
					if (payout != null)
					{
						List<Reward> rewards = BingoPop.Get().m_rewardGroups.GetRewardGroup(payout.m_rewardGroup).GetRewards(Game.Inventory);
						foreach (Reward reward in rewards)
						{
							// Payout quantities are scaled by the stage modifier; for example, 10
							// coins with a modifier of 2 become 20.
							reward.SetQuantity(reward.GetQuantity() * m_gameConfig.StageData.GetSpecialObjectPayoutModifier());
							BPCardCellReward cellReward = new BPCardCellReward(reward, isTreasureMap ? EBPRewardType.MapPayout : EBPRewardType.SpecialPayout);
							row.Add(cellReward);
						}
					}
					
                    row.Add(item);
                }
                
                for (int i = 0; i < cellOfRewards.Count; ++i)
                {
                    m_gameConfig.AddRewardsToCell(c, cellOfRewards[i]);
                }
			}
		}
        #endregion // End Game logic
        
        #region game_setup
        
		public bool CanAffordGame()
		{
			int gameCost = m_gameConfig.TotalCurrencyCost();
			// Without a game object the cost is not checked and the game counts as affordable.
			if(Game != null && gameCost > Game.Inventory.QuantityOfItem("tokens"))
			{
				return false;
			}
			return true;
		}
		
		public bool ChargeForGame()
		{
			// Resumed games are treated as already paid and leave chargedForGame false.
			if(m_gameConfig.isResumedGame)
			{
				return true;
			}
            
			if(CanAffordGame() && Game)
			{
				Game.Inventory.Transaction("tokens", -m_gameConfig.TotalCurrencyCost(), "charge_for_game", m_gameConfig.StageData.stageRef);
				// Inventory is saved right after the deduction, before the flag that enables an
				// error refund is set.
				Game.Inventory.Save();
				chargedForGame = true;
				return true;
			}
            
			return false;
		}
        
		public void SetupNewGame(BPGameLogicConfig config)
		{
			// Summary data exists even when charging fails and the scene quits.
			m_gameSummaryData = new BPGameSummaryData(config);
			
			if(ChargeForGame())
			{
				// Create our game view controller
				if(m_activeGameViewController != null)
				{
					// Any earlier view is destroyed before the new one is created, so only one
					// game view is live at a time.
					UnityEngine.Object.Destroy( m_activeGameViewController.gameObject );
				}
				m_activeGameViewController = UnityEngine.Object.Instantiate(m_gameViewControllerTemplate).GetComponent<GameViewController>();
				// The copy is parented without keeping world position, so it takes its layout from
				// the container.
				m_activeGameViewController.transform.SetParent(m_gameObjectContainer.transform, false);
				m_activeGameViewController.gameObject.SetActive(true);
                
				// The new view also becomes the scene's UI controller.
				m_uiController = m_activeGameViewController;
                
				if(m_activeGameViewController == null)
				{
					BPLog.LogError("ViewController was not created in time!");
				}
                
				// Now create our game controller, we're going to automatically start the game here
				m_gameController = new GameController(m_gameSummaryData);
				m_gameController.SetGameViewController(m_activeGameViewController, this);
				m_gameController.NewGame(config);
				m_gameController.StartGameCountdown();
				
				// Goal stuff
				TrackRoundStartGoalData();
			}
			else
			{
				// If the player cannot pay, the round never starts and the scene begins its exit.
				QuitGame();
			}
		}
        
		public void TrackRoundStartGoalData()
		{
			// Each matching condition adds one to its scoreboard event: high-roller lobby, highest
			// playable stage for the player's level, and jackpots enabled.
			if(m_gameConfig.StageData.lobbyKey == RDStage.LobbyKey.HighRollerLobby)
			{
				m_gameSummaryData.TrackScoreboardEventProgress(BPScoreboardEvents.EventType.HighRollerRounds, 1);
			}
            
			if(Game != null)
			{
				Stage stage = BingoPop.Get().stages.GetHighestPlayableStage(Game.Inventory.Level);
                
				if(m_gameConfig.StageData.stageRef == stage.stageRef)
				{
					m_gameSummaryData.TrackScoreboardEventProgress(BPScoreboardEvents.EventType.PlayHighestStage, 1);
				}
                
				if(m_gameConfig.m_jackpotsEnabled)
				{
					m_gameSummaryData.TrackScoreboardEventProgress(BPScoreboardEvents.EventType.JackpotRounds, 1);
				}
			}
		}
        
        #endregion // End Game Setup
        
        #region quit_and_finish_game
        
		public void QuitGame()
		{
			m_bIsFinishedGame = false;
			if(m_gameController != null)
			{
				// The summary is only shown when the controller has reached RoundOver; quitting
				// earlier counts as unfinished.
				m_bIsFinishedGame = m_gameController.GetState() == BPGameLogic.GameState.RoundOver;
			}
			
			// Start transition off screen
			m_exitAnimationTime = 1f;
            
			if(m_activeGameViewController != null)
			{
				m_activeGameViewController.TransitionViewsOut();
			}
			BingoPop.Get().audioManager.SetBackgroundMusic("Audio/Music/MenuMusic", true, 2f);
			// Menu music and the crash prefs reset happen right away, before the delayed exit.
			BingoPop.Get().ResetCrashPlayerPrefs();
		}
		
		// After transition animations, actually do exit & load whatever scene should show to the player
		private void ExitGame()
		{
			if(Game != null)
			{
				// Saved resume data is cleared on every exit, finished or not.
				BingoPop.Get().resumeGameController.ClearSavedData();
			}

            // This checks whether or not you won or lost and take you to either game summary or the main menu
            // Game summary screen will go to the main menu
			if(m_bIsFinishedGame)
			{
				// The summary path pays out and moves to the next flow step; otherwise the intro
				// scene is loaded.
				GoToGameSummary();
			}
			else if(Game != null)
			{
				Game.facebookGraph.ClearFacebookProfileImageCache();
				Game.gameFlowController.GoToStep(eGameFlowID.GameIntroScene);
			}
		}
		
		private void GoToGameSummary()
		{
			// The summary is finalized and handed to the game before winnings are paid out.
			CommitGameSummaryData();
			
			// Payout game winnings & Track goal progress
			m_gameSummaryData.PayoutGameWinnings();
			m_gameSummaryData.TrackGameEndGoalProgress();
			
			// Track that we finished the stage for sorting our stages
			if(Game != null)
			{
				// The last completed stage is stored for stage sorting, and one "played_game" item
				// is added.
				PlayerPrefs.SetString("LastCompletedStage", m_gameConfig.StageData.stageRef);
				BingoPop.Get().Inventory.Transaction("played_game", 1, "completed_game", m_gameConfig.StageData.stageRef);
			}
			Game.facebookGraph.ClearFacebookProfileImageCache();
			Game.gameFlowController.GoToNextStep();
		}
		
		protected override void TransitionOutComplete(Action completion)
		{
			base.TransitionOutComplete(completion);
		}

        #endregion // End exit & complete game
        
        #region save_and_commit_game_summary
        
		protected virtual void CommitGameSummaryData()
		{
			m_gameSummaryData.FinalizeRoundData();
			// The game keeps this summary so the next scene can read it.
			Game.m_GameSummaryData = m_gameSummaryData;
		}
        
        #endregion

		// Good ol update function, this just steps our logic controller otherwise it just handles the exit code
		protected override void Update ()
		{
			// Nothing runs until StartGame has set the config, including the exit countdown.
			if(m_gameConfig == null)
			{
				return;
			}
            
			float	deltaTime = Time.deltaTime;
			// The game logic steps before the exit timer, so the frame that ends the timer still
			// updates the game.
			StepFrame( deltaTime );
            
			if ( m_exitAnimationTime > 0f )
			{
				m_exitAnimationTime -= deltaTime;
				// With 0.016 s frames, the one-second timer ends on the 63rd frame; ExitGame runs
				// once because the timer then stays at or below zero.
				if ( m_exitAnimationTime <= 0f )
				{
					ExitGame();
				}
			}
			base.Update();
		}
		
		protected virtual void StepFrame( float deltaTime )
		{
			// Before SetupNewGame creates the controller, or when charging failed, there is
			// nothing to step.
			if (m_gameController != null)
			{
				m_gameController.Update(deltaTime);
			}
		}
        
		public override void TransitionOut (Action completion, bool animated)
		{
			base.TransitionOut (completion, animated);
		}
	}
}
