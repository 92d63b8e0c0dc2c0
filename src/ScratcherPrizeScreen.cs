/*
 * Shows the completed-card prize window and credits its rewards. Setup stores the totals and picks
 * the display variant, icon layout and texts, and Show plays an opening sound matching that
 * variant. CollectPrize credits everything in one inventory transaction and animates cherries and
 * coins into the wallet. The window hides once each animation it started has finished, running the
 * caller's callback once.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class ScratcherPrizeScreen : WindowController
{
    public static string ScratcherViewPrefab = "Prefabs/Scratchers/CardCompleted";
    public ObjectSwapView swapView;
    public List<AudioClip> openingSounds = new List<AudioClip>();

    public ScratchCard scratchCard;
		public GameObject m_coinContainer;
    public BPText m_coinText;
		public GameObject m_cherryContainer;
		public BPText m_cherryText;
		public GameObject m_puzzleContainer;
    public BPText m_puzzleText;
		public List<Transform> m_IconPositions;
		public List<Transform> m_IconPositionsNoPuzzle;
    public GameObject buttonTextCollect;
    public GameObject buttonTextTryAgain;

    private ScratcherController m_gameController;
    private int m_bingoCount;
    private int m_cherriesFromTiles;
    private int m_cherriesFromBingos;
    private int m_coinsFromBingos;
    private int m_puzzlePieces;
    private Stage m_stage;
    private bool m_prizeClaimed;
    private bool m_coinsComplete;
    private bool m_cherryComplete;
    private bool m_hiding;
    private System.Action onHideCallback;

    public void Setup(ScratchCard card, Stage stage, int totalBingos, int cherriesFromRewardTiles, int bingoCoins, int bingoCherries, int pieces, System.Action callback)
    {
        this.scratchCard = card;
        this.onHideCallback = callback;
        this.m_prizeClaimed = false;
        this.m_coinsComplete = false;
        this.m_cherryComplete = false;
        this.m_stage = stage;
        this.m_hiding = false;
        this.m_bingoCount = totalBingos;
        this.m_cherriesFromTiles = cherriesFromRewardTiles;
        this.m_puzzlePieces = pieces;
        this.m_cherriesFromBingos = bingoCherries;
        this.m_coinsFromBingos = bingoCoins;

        // Swap index: 0 for no bingos and no tile cherries, with the "try again" label; 1 for tile
        // cherries only; 1 plus the bingo count otherwise, so 3 bingos shows variant 4.
        if (this.m_bingoCount == 0) {
          if (cherriesFromRewardTiles == 0) {
            this.swapView.SwapObject(0); // card completed with 0 bingos
            this.buttonTextCollect.SetActive(false);
            this.buttonTextTryAgain.SetActive(true);
          } else {
            this.swapView.SwapObject(1); // 0 bingos, but rewards from tiles
          }
        } else {
          this.buttonTextCollect.SetActive(true);
          this.buttonTextTryAgain.SetActive(false);
          this.swapView.SwapObject(1 + this.m_bingoCount); // 1-4 bingos
        }

        int aggregateCherries = cherriesFromRewardTiles + m_cherriesFromBingos;
				m_coinText.SetText(m_coinsFromBingos.ToString());
        m_cherryText.SetText(aggregateCherries.ToString());
        m_puzzleText.SetText(m_puzzlePieces.ToString());

				// With the puzzle feature on, coins and cherries take the m_IconPositions spots
				// and the puzzle counter shows; otherwise they use the no-puzzle spots and it is
				// hidden.
				if (BingoPop.Get().features.GetValue("BP_Scratchers_Puzzle"))
				{
					m_coinContainer.transform.localPosition = m_IconPositions[0].localPosition;
					m_cherryContainer.transform.localPosition = m_IconPositions[1].localPosition;
					m_puzzleContainer.SetActive(true);
				}
				else
				{
					m_coinContainer.transform.localPosition = m_IconPositionsNoPuzzle[0].localPosition;
					m_cherryContainer.transform.localPosition = m_IconPositionsNoPuzzle[1].localPosition;
					m_puzzleContainer.SetActive(false);
				}

        Setup();
    }

    /// <summary>
    /// The sound index follows Setup's variant: 0 with no rewards, 1 with tile cherries only, else
    /// 1 plus the bingo count, so covering four bingos takes six clips in openingSounds.
    /// </summary>
    public override void Show(float delay = 0.0f)
    {
      base.Show(delay);

      if (this.m_cherriesFromBingos ==0 && this.m_coinsFromBingos ==0 && this.m_cherriesFromTiles == 0) {
        BingoPop.Get().audioManager.PlaySound(this.openingSounds [0], SoundCategory.SFX, null);
      } else if (this.m_cherriesFromBingos ==0 && this.m_coinsFromBingos ==0 ) {
        BingoPop.Get().audioManager.PlaySound(this.openingSounds [1], SoundCategory.SFX, null);
      } else {
        BingoPop.Get().audioManager.PlaySound(this.openingSounds [1+this.m_bingoCount], SoundCategory.SFX, null);
      }
    }

    /// <summary>
    /// The first call credits tokens, cash and puzzle pieces together and dispatches a
    /// PlayScratchers event; with nothing to animate it hides at once, otherwise the count-up
    /// callbacks hide it. A later call hides immediately.
    /// </summary>
    public void CollectPrize()
    {
        if (!m_prizeClaimed)
        {
            m_prizeClaimed = true;
            bool instantHide = true;

						int totalCherryReward = m_cherriesFromTiles + m_cherriesFromBingos;

            var transaction = new Dictionary<string, int>();
						if (totalCherryReward > 0)
            {
                transaction.Add("tokens", totalCherryReward);
                BingoPop.Get().rewardWalletController.AnimateToRewardWallet("tokens", totalCherryReward, this.buttonTextCollect.GetRectTransform().position, true, new System.Action(this.CherryCountUpComplete));
                instantHide = false;
            }

            if (m_coinsFromBingos > 0) {
              transaction.Add("cash", m_coinsFromBingos);
              BingoPop.Get().rewardWalletController.AnimateToRewardWallet("cash", m_coinsFromBingos, this.buttonTextCollect.GetRectTransform().position, true, new System.Action(this.CoinCountUpComplete));
              instantHide = false;
            }

            if (m_puzzlePieces > 0)
            {
                string puzzleName = m_stage.UnmergedPuzzleName();
                transaction.Add(puzzleName, m_puzzlePieces);
            }

            BingoPop.Get().Inventory.Transaction(transaction, "scratch_card", "collect_prize");
					

						BPScoreboardEventBusController eventBus = BingoPop.Get().scoreboardEventBusController;
						eventBus.DispatchEvent(BPScoreboardEvents.EventType.PlayScratchers, 1);

            if (instantHide)
            {
                HideWindow();
            }
        }
        else
        {
            HideWindow();
        }
    }

    /// <summary>
    /// Hides when no coin animation was started or it has already finished; CoinCountUpComplete
    /// mirrors this, so whichever animation ends last closes the window.
    /// </summary>
    private void CherryCountUpComplete()
    {
        m_cherryComplete = true;
        if (m_coinsFromBingos <= 0 || m_coinsComplete)
        {
            HideWindow();
        }
    }

    private void CoinCountUpComplete()
    {
        m_coinsComplete = true;
				int totalCherryReward = m_cherriesFromTiles + m_cherriesFromBingos;
        if (totalCherryReward <= 0 || m_cherryComplete)
        {
            HideWindow();
        }
    }

    private void HideWindow()
    {
        this.Hide();
    }

    /// <summary>
    /// m_hiding makes onHideCallback run once even when count-ups and a repeated collect all reach
    /// here.
    /// </summary>
    public override void Hide(float delay = 0)
    {
        if (m_hiding)
            return;

        m_hiding = true;

        if (null != onHideCallback)
            onHideCallback();

        base.Hide(0);
    }
}
