/*
 * Dialog that shows the reward for redeeming a stage's next puzzle and then applies it.
 * Setup(stageKey) calls Configure, which reads the completion count and reward, before the base
 * setup. Start fills the texts from that reward, and closes the window at once if there is none.
 * On confirm, RedeemPostcard shows a spinner and flies the token reward to the wallet for
 * non-daily-bonus rewards. TriggerRedeem then logs and applies the inventory transaction, and
 * OnPostCardRedeemComplete offers sharing and hides the window.
 */
using UnityEngine;
using Velrilix.Library.Animation;
using Velrilix.Framework.Casual;
using System.Collections.Generic;

public class PostcardRedeemWindowView : WindowController
{
    public static string PrefabPath = "Prefabs/LobbyView/PostcardRedeemWindowView";

    // Series of BPTexts for pulsing and other
    public GameObject image;
	public GameObject pulseContainer;
    public GameObject spinner;
    public GameObject confirmButton;
    public BPText rewardTitle;
    public BPText rewardText;
    public BPText labelBonusReward;
    public BPText labelRewardNumber;

    private Bingo.ReferenceData.RDStage.PuzzleRewardData postcardReward;
    
    public string stageKey;
    PostcardLogger postcardLogger;
    /// <summary>
    /// Set by Configure. If Start runs without Configure, it stays 0 and the window uses the reward
    /// at index 0.
    /// </summary>
    private int completions = 0;
    /// <summary>
    /// Configure resets it to 0, and TriggerRedeem logs it.
    /// </summary>
    private int earnedTokens = 0;

    public void Setup(string stageKey)
    {
        Configure(stageKey);
        Setup();
    }

	public override void Start()
	{
		base.Start();

		Stage stageData = BingoPop.Get().stages.GetStage(stageKey);

        // Read again here so a null reward closes the window before any text refers to it.
        postcardReward = stageData.GetCurrentPuzzleRewardForIndex(completions);

        if (postcardReward == null) {
            Debug.Log("PostcardRedeemWindow: Error Invalid postcard redemption tier [Value=" + completions + "]");
			Hide(0);
            return;
        }

        // Calculate Points Reward based on completion count
        
        int nTokenAwards = 0;
        if (stageData.IsDailyBonus(postcardReward))
        {
            nTokenAwards = stageData.GetDailyBonusTokenQuantity(postcardReward);
            // Set text
            string additionalTokensText = "+" + nTokenAwards.ToString();
			string cherryString = "CHERRIES";
			// Only the daily bonus branch switches to the singular word, when exactly one token is
			// awarded; the other branch always uses the plural.
			if (nTokenAwards == 1)
				cherryString = "CHERRY";
            rewardText.SetText(string.Format(LM.Text("BP#You've redeemed a puzzle! Collect your awesome bonus of {0} {1}!"), nTokenAwards, cherryString), false, false);
            labelBonusReward.SetText("BP#Every Day", true, false);
            labelRewardNumber.SetText(additionalTokensText, false, false);
            rewardTitle.SetText(LM.Text("BP#Daily Bonus Increased!"), true, false);
        }
        else
        {
            // Only the "tokens" amount of the reward is shown, matching the single token entry
            // this class writes into its transaction.
            nTokenAwards = stageData.GetRewardAmount(postcardReward, "tokens");

            string cherryString = "CHERRIES";
            rewardText.SetText(string.Format(LM.Text("BP#You've redeemed a puzzle! Collect your awesome bonus of {0} {1}!"), nTokenAwards, cherryString), false, false);
            labelBonusReward.SetText("BP#BONUS REWARD", true, false);
            labelRewardNumber.SetText(string.Format("{0}", nTokenAwards), false, false);
            rewardTitle.SetText(LM.Text("BP#Great Job!"), true, false);
        }
		
        // Pulse the animation cycle
        VelrilixAnim.Get().Pulse(image.gameObject, 1, new Vector3(0.60852f, 0.60852f, 1));
		VelrilixAnim.Get().Pulse(pulseContainer.gameObject, 1, new Vector3(1.10f, 1.10f, 1f));
	}

	public void Configure(string stageKey)
	{
		this.stageKey = stageKey;

		Stage stageData = BingoPop.Get().stages.GetStage(this.stageKey);

		// Initialize the logger
		postcardLogger = new PostcardLogger(stageData);

		completions = BingoPop.Get().Inventory.QuantityOfItem(stageData.CompletedPuzzleName());
		postcardReward = stageData.GetCurrentPuzzleRewardForIndex(completions);

		earnedTokens = 0;
	}

    /// <summary>
    /// Builds the redemption changes: the stage's completed-puzzle item set to 1, plus either the
    /// daily bonus helper's items added key by key or a single tokens entry. Example: a
    /// non-daily-bonus reward of 200 tokens yields {completed: 1, tokens: 200}. A missing reward
    /// returns an empty dictionary, so nothing is granted.
    /// </summary>
    Dictionary<string, int> GetPostcardRedemptionTransaction()
    {
        Stage stageData = BingoPop.Get().stages.GetStage(this.stageKey);
        Dictionary<string, int> transaction = new Dictionary<string, int>();

        if (postcardReward == null)
        {
            postcardReward = stageData.GetCurrentPuzzleRewardForIndex(completions);
        }

        if (postcardReward == null)
        {
            Debug.Log("PostcardRedeemWindowView:GetPostcardRedemptionTransaction - invalid completion tier [Value=" + completions + "]");
            return transaction;
        }

        transaction[stageData.CompletedPuzzleName()] = 1;

        RewardGroup rewardGroup = stageData.GetRewards(postcardReward);
        if (stageData.IsDailyBonus(postcardReward))
        {
            Dictionary<string, int> dailybonusTransaction = InventoryHelper.GetDailyBonusTransactionsForRewards(rewardGroup);
            foreach (string transactionItem in dailybonusTransaction.Keys)
            {
                if (!transaction.ContainsKey(transactionItem))
                {
                    transaction.Add(transactionItem, 0);
                }
                transaction[transactionItem] += dailybonusTransaction[transactionItem];
            }
        }
        else
        {
            transaction["tokens"] = stageData.GetRewardAmount(postcardReward, "tokens");
        }

        return transaction;
    }

    /// <summary>
    /// The confirm button is hidden and the spinner shown while the token animation runs.
    /// TriggerRedeem is passed as the animation's final callback, and daily bonus rewards call it
    /// directly because no tokens fly.
    /// </summary>
    public void RedeemPostcard()
    {
        spinner.SetActive(true);
        confirmButton.SetActive(false);
        // Animate away our tokens
        Stage stageData = BingoPop.Get().stages.GetStage(stageKey);
        if (!stageData.IsDailyBonus(postcardReward))
            BingoPop.Get().rewardWalletController.AnimateToRewardWallet("tokens",
                                                                        stageData.GetRewardAmount(postcardReward, "tokens"),
                                                                        pulseContainer.transform.position,
                                                                        false,
                                                                        TriggerRedeem);
        else
            TriggerRedeem();
    }

    void TriggerRedeem()
    {
        Stage stageData = BingoPop.Get().stages.GetStage(stageKey);
        int quantity = BingoPop.Get().Inventory.QuantityOfItem(stageData.MergedPuzzleName());

        // completions + 1 is the tier this redemption completes.
        postcardLogger.LogRedeem(quantity, completions + 1, earnedTokens);

        Dictionary<string, int> transaction = GetPostcardRedemptionTransaction();

        BingoPop.Get().Inventory.Transaction(transaction, "postcard", stageKey);
        OnPostCardRedeemComplete(true);
    }

    /// <summary>
    /// Activates the merged item. If the authenticator reports a connection and a share image URL
    /// exists for the stage, it opens an auto-closing share dialog carrying this window's game flow
    /// step. The window hides after either outcome, including the error path.
    /// </summary>
    private void OnPostCardRedeemComplete(bool success)
    {
        Stage stageData = BingoPop.Get().stages.GetStage(stageKey);
        if (success)
        {
            // Update the inventory state
            BingoPop.Get().Inventory.ActivateItem(stageData.MergedPuzzleName());
            // Show Facebook SHARE modal
            if (BingoPop.Get().authenticator.IsFacebookConnected())
            {
                if (!string.IsNullOrEmpty(BingoPop.Get().facebookShareImages.UrlForReference(stageData.stageRef + "_postcard")))
                {
                    SharePuzzleWindowView shareWindow = (SharePuzzleWindowView)WindowController.InstantiateWindowController(SharePuzzleWindowView.windowPrefab);
                    shareWindow.Setup("BP#Share your achievement!", "Sprites/Stages/Themes/" + stageData.stageRef + "/postcard", true, "BP#Share!", null, "BP#No");
                    shareWindow.localizedMessage = true;
                    shareWindow.showCloseButton = DialogController.ConditionalBool.False;
                    shareWindow.SetupShare(LM.Text("BP#Postcard from Bingo Pop!"),
                        string.Format(LM.Text("BP#I collected a Postcard from {0} and wanted to share it. Join me in the stylish and exciting Bingo Pop!"), stageData.name),
                        BingoPop.Get().facebookShareImages.UrlForReference(stageData.stageRef + "_postcard"));
                    shareWindow.SetAutoCloseOnConfirm(true);
                    shareWindow.SetAutoCloseOnReject(true);
                    shareWindow.pulseConfirmButton();


					//Logging
					shareWindow.SetActiveGameFlow(activeGameFlowStep);


                    shareWindow.Show();
                }
            }

        }
        else
        {
            ShowErrorMessage();
        }
		Hide(0f);
    }

    /// <summary>
    /// Opens a generic error dialog that closes itself on confirm, and returns it so a caller can
    /// adjust it further.
    /// </summary>
    public static GenericWindowView ShowErrorMessage()
    {
        GenericWindowView genericWindowView = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab);
        genericWindowView.Setup("BP#Sorry, something went wrong,\nplease try again.", "Sprites/Dialogs/Modals/somethingWentWrong", false, "BP#Ok");
        genericWindowView.SetAutoCloseOnConfirm(true);
        genericWindowView.Show();

        return genericWindowView;
    }
}
