/*
 * Moves a stage's unmerged puzzle pieces into its merged pool when the add-pieces button is
 * pressed, and redeems the next puzzle once enough merged pieces exist. Initialize stores the
 * stage and must run before any other call, since every count is read from inventory items named
 * by that stage. A click runs a transaction and then CheckForRedeem. If the next tier's piece
 * count is reached, a timer builds the reward list and shows a reward screen. Its callback then
 * runs RedeemPostcard, which applies the redemption transaction, and refreshes the high-stakes
 * view and the button.
 */
using static Bingo.ReferenceData.RDStage;
using System.Collections.Generic;
using Velrilix.Framework.Casual;
using UnityEngine;
using UnityEngine.UI;

public class AddPiecesController : MonoBehaviour
{
	public GameObject PuzzleImage;
	public GameObject AnimatedPuzzleImage;
	public PostcardView postcard;
	public Animator pulseAnimator;
	public BPUIButton m_AddPiecesButton;
	public PuzzlePieceAnimator PuzzleAnimator;

	/// <summary>
	/// Set true by UpdateState whenever pieces can be merged. OnButtonClicked clears it before its
	/// transaction, so a repeated click does nothing until UpdateState sets it again.
	/// </summary>
	bool CanBeClicked = false;

	private Stage m_stageData;
	/// <summary>
	/// Assigned through SetHighStakesPostcardView. OnRewardScreenShown calls Setup on it, so it
	/// must be set before a redemption finishes.
	/// </summary>
	HighStakesPostcardView highStakesPostcardView;

	/// <summary>
	/// Checking for a redeem here, as well as after a click, lets a tier that was already full when
	/// the view opened be redeemed without a click.
	/// </summary>
	public void Initialize(Stage stageData)
	{
		m_stageData = stageData;
		UpdateState();
		CheckForRedeem();
	}

	/// <summary>
	/// Shows the pulsing button and the puzzle images when MergablePiecesCount is above zero, and
	/// hides them otherwise. It runs again after every transaction so the button reflects the new
	/// inventory.
	/// </summary>
	void UpdateState()
	{
		if (MergablePiecesCount() > 0)
		{
			m_AddPiecesButton.SetState(true, BPButtonColor.BPButtonColors.Blue);
			m_AddPiecesButton.gameObject.SetActive(true);
			pulseAnimator.SetBool("pulse", true);
			CanBeClicked = true;
			// PuzzleImage is optional in this view.
			if (PuzzleImage != null)
			{
				PuzzleImage.SetActive(true);
			}
			AnimatedPuzzleImage.SetActive(true);
		}
		else
		{
			pulseAnimator.SetBool("pulse", false);
			m_AddPiecesButton.gameObject.SetActive(false);
			if (PuzzleImage != null)
			{
				PuzzleImage.SetActive(false);
			}
			AnimatedPuzzleImage.SetActive(false);
		}
	}

	/// <summary>
	/// Returns how many unmerged pieces can go toward the next puzzle: the pieces still missing for
	/// tier completed + 1, capped by the unmerged pieces owned. Example: 10 unmerged, 3 merged, 1
	/// completed and 8 pieces for tier 2 gives 8 - 3 = 5, and Mathf.Min(10, 5) = 5.
	/// </summary>
	private int MergablePiecesCount()
	{
		int unmergedPuzzle = BingoPop.Get().Inventory.QuantityOfItem(m_stageData.UnmergedPuzzleName());
		int mergedPuzzle = BingoPop.Get().Inventory.QuantityOfItem(m_stageData.MergedPuzzleName());
		int completed = BingoPop.Get().Inventory.QuantityOfItem(m_stageData.CompletedPuzzleName());

		// Only a stage whose puzzleRepeatTier is -1 stops offering merges after all puzzles are
		// complete. Other stages go on computing a target for the next tier.
		if (m_stageData.puzzleRepeatTier == -1 && completed >= m_stageData.GetTotalPuzzleCount())
		{
			return 0;
		}
		int goalCompleteTier = completed + 1;
		int puzzlePiecesNeeded = m_stageData.GetTotalPieceCountForPuzzle(goalCompleteTier);
		int piecesNeeded = puzzlePiecesNeeded - mergedPuzzle;
		// Merged pieces can exceed the tier's total. Clamping the shortfall to 0 keeps the result
		// at zero rather than negative.
		if (piecesNeeded < 0)
		{
			piecesNeeded = 0;
		}
		return Mathf.Min(unmergedPuzzle, piecesNeeded);
	}

	/// <summary>
	/// Re-reads inventory first so CanBeClicked is current before deciding to merge.
	/// </summary>
	public void OnButtonClicked()
	{
		UpdateState();
		if (CanBeClicked)
		{
			CanBeClicked = false;
			int mergablePieces = MergablePiecesCount();
			// One transaction both removes the pieces from the unmerged item and adds them to the
			// merged item, tagged with the postcard source and the stage reference, so the two
			// counts change together.
			BingoPop.Get().Inventory.Transaction(new Dictionary<string, int>() {
				{ m_stageData.UnmergedPuzzleName(), -mergablePieces },
				{ m_stageData.MergedPuzzleName(), mergablePieces }
			}, "postcard", m_stageData.stageRef);

			// Must follow the transaction, because CheckForRedeem reads the merged count, which
			// now includes the pieces just added.
			CheckForRedeem();

			UpdateState();

			// The postcard view gets the active merged piece count from inventory, while the
			// animator gets only the number just merged.
			int mergedPuzzle = BingoPop.Get().Inventory.ActiveMergedPostcardPieces(m_stageData);
			postcard.SetPieces(mergedPuzzle, true);


			postcard.UpdatePieces();

			PuzzleAnimator.AnimatePieces(mergablePieces, true);
		}
	}

	/// <summary>
	/// Schedules a redemption when merged pieces reach the piece count of tier completed + 1, and
	/// does nothing once every puzzle is completed. Example: with 1 completed and 8 pieces required
	/// for tier 2, any merged count of 8 or more triggers it.
	/// </summary>
	void CheckForRedeem()
	{
		int mergedPuzzle = BingoPop.Get().Inventory.QuantityOfItem(m_stageData.MergedPuzzleName());
		int completed = BingoPop.Get().Inventory.QuantityOfItem(m_stageData.CompletedPuzzleName());
		if (completed >= m_stageData.GetTotalPuzzleCount())
		{
			return;
		}
		int goalCompleteTier = completed + 1;
		int requiredPieceCount = m_stageData.GetTotalPieceCountForPuzzle(goalCompleteTier);
		if (mergedPuzzle >= requiredPieceCount)
		{
			BPTimerController.ScheduleTimer(2f, () => {
				// The completion count is read again when the timer fires, so the reward matches
				// the inventory at that moment.
				int completions = BingoPop.Get().Inventory.QuantityOfItem(m_stageData.CompletedPuzzleName());
				PuzzleRewardData rewardQueue = m_stageData.GetCurrentPuzzleRewardForIndex(completions);
				List<RewardScreenView.RewardItem> rewardList = new List<RewardScreenView.RewardItem>();
				if (m_stageData.IsDailyBonus(rewardQueue))
				{
					string dailyBonusIcon = InventoryHelper.GetInventoryItemSpritePath("dailybonus");
					int dailyBonusQuantity = m_stageData.GetDailyBonusTokenQuantity(rewardQueue);
					string dailyBonusDisplayName = InventoryHelper.GetInventoryItemName("dailybonus", dailyBonusQuantity);
					rewardList.Add(new RewardScreenView.RewardItem(dailyBonusIcon, dailyBonusQuantity, dailyBonusDisplayName, "dailybonus"));
				}
				else
				{
					RewardGroup rewardGroup = BingoPop.Get().m_rewardGroups.GetRewardGroup(rewardQueue.rewardGroupName);
					if (rewardGroup != null)
					{
						for (int i = 0; i < rewardGroup.Rewards.Count; i++)
						{
							Velrilix.Framework.Casual.Reward rewardItem = rewardGroup.Rewards[i];
							string itemIcon = InventoryHelper.GetInventoryItemSpritePath(rewardItem.ItemName);
							int itemQuantity = rewardItem.GetQuantity();
							string itemDisplayName = InventoryHelper.GetInventoryItemName(rewardItem.ItemName, itemQuantity);
							rewardList.Add(new RewardScreenView.RewardItem(itemIcon, itemQuantity, itemDisplayName, rewardItem.ItemName));
						}
					}
				}
				// A reward with no items skips the screen and redeems at once, so redemption
				// happens on either path.
				if (rewardList.Count > 0)
				{
					ShowRewardScreen(rewardList);
				}
				else
				{
					OnRewardScreenShown();
				}
			}, 0f, "_timer");
		}
	}

	/// <summary>
	/// Redemption runs only through the callback passed to the screen's Setup.
	/// </summary>
	void ShowRewardScreen(List<RewardScreenView.RewardItem> rewardList)
	{
		RewardScreenView rewardScreen = (RewardScreenView.InstantiateWindowView(rewardList, RewardScreenView.ScreenType.Puzzle));
		rewardScreen.Setup(() => {
			OnRewardScreenShown();
		});
		rewardScreen.Show();
	}

	void OnRewardScreenShown()
	{
		RedeemPostcard();
		// A destroyed Unity component compares equal to null. The view refresh is therefore
		// skipped if this controller was destroyed while the reward screen was open, but the
		// redemption above still runs.
		if (this != null)
		{
			highStakesPostcardView.Setup();
			UpdateState();
		}
	}

	/// <summary>
	/// Logs the redeem with the merged count, the tier being completed and zero tokens. It then
	/// applies the transaction built from the current completion count, raises one CompletePuzzle
	/// scoreboard event and activates the merged item. If the authenticator reports a connection
	/// and a share image URL exists for stageRef plus "_postcard", it opens an auto-closing share
	/// dialog showing the stage's postcard sprite.
	/// </summary>
	void RedeemPostcard()
	{
		int mergedPuzzle = BingoPop.Get().Inventory.QuantityOfItem(m_stageData.MergedPuzzleName());
		int completed = BingoPop.Get().Inventory.QuantityOfItem(m_stageData.CompletedPuzzleName());

		PostcardLogger logger = new PostcardLogger(m_stageData);
		logger.LogRedeem(mergedPuzzle, completed + 1, 0);
		Dictionary<string, int> transaction = GetPostcardRedemptionTransaction(completed);
		PuzzleRewardData rewardQueue = m_stageData.GetCurrentPuzzleRewardForIndex(completed);

		BingoPop.Get().Inventory.Transaction(transaction, "postcard", m_stageData.stageRef);
		// Dispatch that an Individual Game Piece was completed
		BingoPop.Get().scoreboardEventBusController.DispatchEvent(BPScoreboardEvents.EventType.CompletePuzzle, 1);
		// Update the inventory state
		BingoPop.Get().Inventory.ActivateItem(m_stageData.MergedPuzzleName());
		if (BingoPop.Get().authenticator.IsFacebookConnected())
		{
			if (!string.IsNullOrEmpty(BingoPop.Get().facebookShareImages.UrlForReference(m_stageData.stageRef + "_postcard")))
			{
				SharePuzzleWindowView shareWindow = (SharePuzzleWindowView)WindowController.InstantiateWindowController(SharePuzzleWindowView.windowPrefab);
				shareWindow.Setup("BP#Share your achievement!", "Sprites/Stages/Themes/" + m_stageData.stageRef + "/postcard", true, "BP#Share!", null, "BP#No");
				shareWindow.localizedMessage = true;
				shareWindow.showCloseButton = DialogController.ConditionalBool.False;
				shareWindow.SetupShare(LM.Text("BP#Postcard from Bingo Pop!"),
					string.Format(LM.Text("BP#I collected a Postcard from {0} and wanted to share it. Join me in the stylish and exciting Bingo Pop!"), m_stageData.name),
					BingoPop.Get().facebookShareImages.UrlForReference(m_stageData.stageRef + "_postcard"));
				shareWindow.SetAutoCloseOnConfirm(true);
				shareWindow.SetAutoCloseOnReject(true);
				shareWindow.pulseConfirmButton();
				shareWindow.Show();
			}
		}
	}

	/// <summary>
	/// Builds the inventory changes for redeeming the puzzle at index completions: the stage's
	/// completed-puzzle item set to 1, plus the reward items, with repeated item names summed.
	/// Example: a group holding tokens 50 and tokens 25 yields {completed: 1, tokens: 75}. With no
	/// reward for the index, the dictionary comes back empty and no completion is granted.
	/// </summary>
	System.Collections.Generic.Dictionary<string, int> GetPostcardRedemptionTransaction(int completions)
	{
		PuzzleRewardData rewardQueue = m_stageData.GetCurrentPuzzleRewardForIndex(completions);

		Dictionary<string, int> transaction = new Dictionary<string, int>();

		if (rewardQueue == null)
		{
			rewardQueue = m_stageData.GetCurrentPuzzleRewardForIndex(completions);
		}

		if (rewardQueue == null)
		{
            Debug.Log("PostcardRedeemWindowView:GetPostcardRedemptionTransaction - invalid completion tier [Value=" + completions + "]");
			return transaction;
		}

		transaction[m_stageData.CompletedPuzzleName()] = 1;

		RewardGroup rewardGroup = m_stageData.GetRewards(rewardQueue);
		if (rewardGroup != null)
		{
			if (m_stageData.IsDailyBonus(rewardQueue))
			{
				Dictionary<string, int> dailybonusTransaction = InventoryHelper.GetDailyBonusTransactionsForRewards(rewardGroup);
				foreach (string transactionItem in dailybonusTransaction.Keys)
				{
					if (!transaction.ContainsKey(transactionItem))
					{
						transaction.Add(transactionItem, 0);
					}
					// Adding into an existing entry, rather than assigning, keeps any amount
					// already present under the same key.
					transaction[transactionItem] += dailybonusTransaction[transactionItem];
				}
			}
			else
			{
				if (rewardGroup != null)
				{
					for (int i = 0; i < rewardGroup.Rewards.Count; i++)
					{
						Velrilix.Framework.Casual.Reward rewardItem = rewardGroup.Rewards[i];
						int itemQuantity = rewardItem.GetQuantity();
						if (!transaction.ContainsKey(rewardItem.ItemName))
						{
							transaction.Add(rewardItem.ItemName, 0);
						}
						transaction[rewardItem.ItemName] += itemQuantity;
					}
				}
			}
		}

		return transaction;
	}

	public void SetHighStakesPostcardView (HighStakesPostcardView view)
	{
		highStakesPostcardView = view;
	}
}
