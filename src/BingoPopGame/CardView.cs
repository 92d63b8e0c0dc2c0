/*
 * Presents one bingo card and its bingo celebrations. ConfigureCard must run first: it picks the
 * standard grid, or the collectible grid in SpecialObject mode, fills it, stores the callbacks and
 * starts loading the card background. Game events for balls, cells and the card are then passed on
 * to that active grid. When the card reports more bingos than have been shown, PlayBingoAnimation
 * waits the daub delay and then staggers the pattern cells' animations. It also sets
 * m_bingoAnimCountdown, which Update runs down before firing the overlay animation that matches
 * the bingo count.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Velrilix.Core;
using Velrilix.Library.Animation;
using Velrilix.Framework.Casual.Bingo;
using Velrilix.Framework.Casual.View;
using System;
using BingoPopGame;
using UnityEngine.UI;

namespace BingoPopGame
{
	public class CardView : MonoBehaviour {
		
		public CardCellGridView m_standardCardCellGrid;
		public CardCellGridView m_collectibleCardGrid;
		public CollectionSocketView m_collectionSockets;

		public GameObject goodOverlay;
		public GameObject badOverlay;
		public GameObject bingoButton;
		public GameObject gameCard;
		public GameObject bingoCard;
		public GameObject clickBlocker;

		public Image numBingoImage;

		[Header( "AnimationSprites" )]
		public Sprite DoubleBingoSprite;
		public Sprite TripleBingoSprite;
		public Sprite MegaBingoSprite;
		public Sprite JackpotBingoSprite;

		[Header ("Temp Card Sprites")]
		public GameObject collectibleHolderTemplate;
		public float collectibleHolderPadding;
		public bool collectibleHolderAnimationInProgress;
		public List<RectTransform> collectibleHolderAnimatables = new List<RectTransform>();
		public bool animateCollectibleHolders;
		public bool animateCollectibleHolderItems;
        /// <summary>
        /// Set from the card data in ConfigureCard and passed back to the controller on clicks so
        /// it can identify this card.
        /// </summary>
        public int m_cardIndex = -1;
        /// <summary>
        /// Number of bingos already animated. It changes only in delayedBingoAnim, so it trails the
        /// card data by the daub delay.
        /// </summary>
        public int m_totalBingoCount;
        /// <summary>
        /// Replaced by the card's m_maxBingos at the end of ConfigureCard. Once m_totalBingoCount
        /// reaches it, balls are no longer forwarded to the grid.
        /// </summary>
        public int m_maxBingoCount = 4;

		public delegate void CellClickedCallback(CardView card, CardCellView cellView);
		private CellClickedCallback m_funcOnCellClick;

		private CardCellGridView m_activeGrid;
		/// <summary>
		/// Seconds left until the bingo overlay plays. Update only acts while it is above zero.
		/// </summary>
		private float m_bingoAnimCountdown;

        private bool m_usingAutoDaub;
        private bool m_bIsJackpotCard;
        private float m_daubDelay;
        private bool m_amBouncing;
        private bool m_specialStage;
        private bool m_moreCallsTriggered;

        private ParticleGameViewController m_ParticleStreamController;

        private System.Action<List<BPCardCellReward>> m_onCellRewardsVisualized;

        private BPCardData m_CardData;

		/// <summary>
		/// The grid choice must come before PopulateGrid, because every later call goes to
		/// m_activeGrid.
		/// </summary>
		public void ConfigureCard(BPCardData card, ParticleGameViewController particleStreamController, CellClickedCallback onClick, BPGameLogicConfig gameConfig, float daubDelay, System.Action<List<BPCardCellReward>> onCellRewardVisualized, DauberStyle dauberStyle)
		{
			m_funcOnCellClick = onClick;
            m_onCellRewardsVisualized = onCellRewardVisualized;
			m_daubDelay = daubDelay;
			m_cardIndex = card.m_cardIndex;
            m_CardData = card;
			m_activeGrid = m_standardCardCellGrid;
            m_ParticleStreamController = particleStreamController;

            m_usingAutoDaub = gameConfig.UseAutoDaub();

			if (gameConfig.m_eGameMode == Bingo.ReferenceData.RDMode.GameMode.SpecialObject)
			{
				m_activeGrid = m_collectibleCardGrid;
				m_specialStage = true;
			}

			// A game with four or fewer cards counts as a treasure-chest layout for the grid.
			bool isTreasureChest = gameConfig.m_totalCards <= 4;

			m_activeGrid.PopulateGrid(card.m_cells, this, m_ParticleStreamController, m_daubDelay, m_specialStage, SendCellRewardsVisualized, dauberStyle, isTreasureChest);

	        if (gameConfig.StageData != null)
	        {
                // The background is chosen in order: the stage path, then the high-roller path,
                // then the jackpot path. The last match wins, so a jackpot card on the high-roller
                // lobby gets the jackpot sprite.
                string spritePath = gameConfig.StageData.GetCardBackgroundSpritePath();
                if (gameConfig.StageData.lobbyKey == Bingo.ReferenceData.RDStage.LobbyKey.HighRollerLobby)
                {
                    //Custom for HR
                    spritePath = "Assets/Bundles/Auto/Sprites/HighRollers/gameCard.png";
                }
                
                // The jackpot flag is recorded only when StageData exists. Without stage data the
                // card never uses the jackpot sprite in the overlay.
                m_bIsJackpotCard = card.m_isJackpotCard;
                if (m_bIsJackpotCard)
                {
                    spritePath = "Sprites/GameView/jackpot-card.png";
                }
                
                if (BingoPop.Get() != null)
                {
                    // The sprite loads asynchronously. Both card images change only on success, so
                    // a failed load leaves the sprites set in the scene.
                    BingoPop.Get().Resources.LoadSprite( spritePath, (bool success, Sprite sprite) => 
    			    { 
    				    if (success)
    				    {
        				    gameCard.GetComponent<Image>().sprite = sprite;
        				    bingoCard.GetComponent<Image>().sprite = sprite;
    				    }
    			    });
                }
			}

			m_maxBingoCount = card.m_maxBingos;
		}

        /// <summary>
        /// Passed to PopulateGrid so the grid can report rewards through the callback supplied to
        /// ConfigureCard.
        /// </summary>
        public void SendCellRewardsVisualized(List<BPCardCellReward> rewards)
        {
            if (m_onCellRewardsVisualized != null) m_onCellRewardsVisualized(rewards);
        }

		public void OnCellStateChanged(CardCellData cellData)
		{
		    m_activeGrid.OnCellStateChanged(cellData);
		}

        public void HighlightCard()
		{
            // A zero daub delay skips the bounce. The m_amBouncing flag stops a second bounce from
            // starting while one is running.
            if (m_daubDelay != 0 && !m_amBouncing)
            {
                m_amBouncing = true;
                VelrilixAnim.Get().BounceScale(gameObject, Vector3.one, Vector3.one * 1.05f, StartDuration: 0.1f, SettleDuration:.2f, 
                () => 
                {
                    // The Unity object may be destroyed before the animation ends, so the flag is
                    // cleared only while it still exists.
                    if (this != null)
                        m_amBouncing = false;
                }, m_daubDelay, VelrilixAnimEaseType.Linear, VelrilixAnimEaseType.Linear);
			}
		}

		public void OnCardStateChanged(CardData cardData)
		{
		    if (m_bingoAnimCountdown > 0)
		    {
		        Debug.Log("Bingo found during oldbingo anim");
		    }

			// A new animation plays only when the data holds more bingos than have been animated.
			// The whole list of valid bingos is passed, not just the new ones.
			if (cardData.GetBingoCount() > m_totalBingoCount)
			{
				PlayBingoAnimation(cardData.m_validBingos);
			}
		}

		public void OnBallCalled(BallData ballData)
		{
		    if(m_totalBingoCount < m_maxBingoCount)
		        m_activeGrid.OnBallCalled(ballData);
		}

        public virtual void ShowGoodBingoOverlay()
        {
            goodOverlay.SetActive(true);
        }

		/// <summary>
		/// The list is stored in a field because the timer callback takes no arguments.
		/// </summary>
		public void PlayBingoAnimation(List<BingoData> validBingos)
		{
            m_validBingos = validBingos;

            VelrilixTimer.SetTimeout(m_daubDelay, delayedBingoAnim); 
		}

        private List<BingoData> m_validBingos;
        /// <summary>
        /// Each bingo's cells start 0.2 s apart. The countdown is the longest pattern plus one more
        /// stagger. For a five-cell pattern, the cells start at 0, 0.2, 0.4, 0.6 and 0.8 s, and the
        /// countdown becomes 1.0 + 0.2 = 1.2 s.
        /// </summary>
        private void delayedBingoAnim()
        {
            m_bingoAnimCountdown = 0;

            float bingoAnimStagger = 0.2f;

            foreach (var bingo in m_validBingos)
            {
                float currentBingoAnimDuration = 0;
                foreach (var cell in bingo.m_patternCells)
                {
                    CardCellView cellView = m_activeGrid.GetCell(cell.m_row, cell.m_column);
                    cellView.ShowBingoCell(m_validBingos.Count, currentBingoAnimDuration, bingoAnimStagger, cell.m_instantBingo);
                    currentBingoAnimDuration += bingoAnimStagger;
                }

                if (currentBingoAnimDuration > m_bingoAnimCountdown)
                {
                    m_bingoAnimCountdown = currentBingoAnimDuration;
                }
            }

            // The count is set to the full list size, so it matches the data at the time
            // PlayBingoAnimation was called.
            m_totalBingoCount = m_validBingos.Count;
            m_bingoAnimCountdown += bingoAnimStagger;
        }

	    /// <summary>
	    /// Near bingos are highlighted one after another, each 1.55 s after the previous one. The
	    /// method then schedules itself again after all have played: with two near bingos, they
	    /// start at 0 and 1.55 s and the loop repeats after 3.1 s. The loop stops only when
	    /// OnMoreCallsTriggered has set the flag.
	    /// </summary>
	    public void HighlightPotentialBingos()
	    {
	        
	        if (!m_moreCallsTriggered)
	        {
	            float animDur = 0.55f;// const
                float waitDur = 1f;
	            int currentBingoNumber = 0;
                foreach (var bingo in m_CardData.m_nearBingos)
                {
                    foreach (var cell in bingo.m_patternCells)
                    {
                        CardCellView cellView = m_activeGrid.GetCell(cell.m_row, cell.m_column);
                        cellView.PotentialBingoHighlight(currentBingoNumber * (animDur + waitDur), waitDur);
                    }
                    currentBingoNumber++;
                }
                VelrilixTimer.SetTimeout((currentBingoNumber) * (animDur + waitDur), HighlightPotentialBingos);
	        }
	    }

        public void OnMoreCallsTriggered()
        {
            m_moreCallsTriggered = true;
        }

        /// <summary>
        /// Chooses the animator trigger from the number of bingos shown. The "Stay" variants are
        /// used when that number has reached the maximum, for single and triple bingos. Counts
        /// outside 1 to 4 leave the trigger empty, so no animation fires.
        /// </summary>
        private void ShowBingoCardOverlay()
		{
		    string triggerName = string.Empty;

			switch (m_totalBingoCount)
			{
				case 1:
					if (m_totalBingoCount >= m_maxBingoCount)
					{
						triggerName = "singleBingoStay";
					}
					else
					{
						triggerName = "singleBingo";
					}
					
                    if(BingoPop.Get() != null)
                        BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnCardSingleBingo);

					break;
				case 2:
					numBingoImage.sprite = DoubleBingoSprite;
					triggerName = "multipleBingo";
					
                    if(BingoPop.Get() != null)
                        BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnCardDoubleBingo);
					
					break;
				case 3:
					numBingoImage.sprite = TripleBingoSprite;
					if (m_totalBingoCount >= m_maxBingoCount)
					{
						triggerName = "multipleBingoStay";
					}
					else
					{
						triggerName = "multipleBingo";
					}

                    if(BingoPop.Get() != null)
                        BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnCardTripleBingo);
                    
					break;
				case 4:
                    if (m_bIsJackpotCard)
                    {
                        numBingoImage.sprite = JackpotBingoSprite;
                        // Marks the card data so other code can tell the jackpot celebration was
                        // shown.
                        m_CardData.m_jackpotBingoShown = true;
                    }
                    else
                    {
                        numBingoImage.sprite = MegaBingoSprite;
                    }

                    triggerName = "megaBingo";

                    if (BingoPop.Get() != null)
                        BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnCardMegaBingo);

                    break;
			}

		    if (!string.IsNullOrEmpty(triggerName))
		        GetComponent<Animator>().SetTrigger(triggerName);
		}

	    /// <summary>
	    /// Runs the countdown set by delayedBingoAnim. The overlay fires once, on the frame the
	    /// countdown crosses zero.
	    /// </summary>
	    public void Update()
	    {
	        if (m_bingoAnimCountdown > 0)
	        {
	            m_bingoAnimCountdown -= Time.deltaTime;
	            if (m_bingoAnimCountdown <= 0)
	            {
	                ShowBingoCardOverlay();
	            }
	        }
	    }

		/// <summary>
		/// Scans a fixed 5 by 5 grid of cells and returns true as soon as any highlight object is
		/// active.
		/// </summary>
		public bool hasHighlightedCell()
		{
			for(int row = 0 ; row < 5 ; ++row)
			{
				for(int column = 0 ; column < 5 ; ++column)
				{
					CardCellView cell = m_activeGrid.GetCell(row, column);
					if(cell.HighlightObject.activeSelf)
					{
						return true;
					}
				}
			}
			return false;
		}

		public void OnCellClicked(CardCellView cellView)
		{
			if(m_funcOnCellClick != null)
			{
				m_funcOnCellClick(this, cellView);
			}
		}

	    public void DisableClickBlocker()
	    {
	        clickBlocker.SetActive(false);
	    }

		public void CheckForEndState () {
			Debug.Log ("This animation used to end the game... we should look at why this was here");
		}

		public void SocketItem(Sprite image, CardCellView cell)
		{
		    m_collectionSockets.SocketObject(image, cell);
		}
	}
}
