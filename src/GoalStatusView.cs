/*
 * Fills one row of the goals list from a goal: title, icon, description, progress, reward button,
 * tier indicator and an optional countdown. Setup picks a state: locked when the player's level is
 * below the goal's requirement, redeemed, or a collect or incomplete reward button depending on
 * completion. Collecting redeems through the goals controller, then either rebuilds the owning
 * window's rows or re-runs Setup on this row. Network callbacks enable or disable the collect
 * button, and Update asks for a window refresh once an event goal's end time passes.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.Goals;
using Bingo.Goals.ExtensionMethods;

public class GoalStatusView : NetworkStatusBehaviour
{
    public Goal goalViewModel;
    public GoalLength goalLength;
    public double endTime;
    public GoalsWindowView windowView;
    public Image goalIcon;
    public Image progressBarFill;
    public GoalRewardButtonView incompleteButton;
    public GoalRewardButtonView collectButton;
    public GameObject redeemedButton;
    public GameObject lockedButton;
    public BPText goalTitle;
    public BPText goalDescription;
    public BPText progressText;
    public Text lockLevelText;
    /// <summary>
    /// Sets with this many tiers or fewer get one star per tier; larger sets show a current/total
    /// ratio instead.
    /// </summary>
    const int TierLimitForDisplayingStarPerTier = 3;
    public GoalStatusExtendedStarView extendedStarView;
    public GameObject tierStarContainer;
    public GoalStatusStarView[] tierStars;
    public HudTimer goalTimer;

    public void Setup(Goal viewModel)
    {
        goalViewModel = viewModel;
        endTime = viewModel.m_endTime;
        goalLength = viewModel.m_goalLength;
        goalTitle.SetText(viewModel.m_displayName);

        //setup statusBar icon
        BingoPop.Get().Resources.LoadSprite(viewModel.m_iconPath, delegate (bool success, Sprite sprite)
        {
            if (success)
            {
                goalIcon.sprite = sprite;
            }
        });

        int goalLevelRequirement = viewModel.GetUserLevelRequirement();
        // Locked goals hide the progress and reward buttons but still set up the tier and timer
        // displays before returning.
        if (BingoPop.Get().Inventory.Level < goalLevelRequirement)
        {
            goalDescription.SetText("Reach Level " + goalLevelRequirement + " to unlock this goal.");
            lockLevelText.text = goalLevelRequirement.ToString();
            progressText.gameObject.SetActive(false);
            progressBarFill.gameObject.SetActive(false);
            incompleteButton.gameObject.SetActive(false);
            collectButton.gameObject.SetActive(false);
            redeemedButton.SetActive(false);
            lockedButton.SetActive(true);
            SetupTierDisplay();
            SetupTimerDisplay();
            return;
        }
        

        goalDescription.SetText(viewModel.GetDescriptionWithStageInterpolation());
        progressText.SetText(viewModel.m_progress + " / " + viewModel.m_requirement);
        progressBarFill.fillAmount = viewModel.GetCompletionPercentage();

        if(viewModel.m_isRedeemed == true)
        {
            redeemedButton.SetActive(true);
            collectButton.gameObject.SetActive(false);
            incompleteButton.gameObject.SetActive(false);
        }

        else
        {
            // Goals with no rewards leave the reward buttons as they were.
            if (viewModel.m_rewards.Rewards.Count > 0)
            {
                Velrilix.Framework.Casual.Reward firstReward = viewModel.FirstReward;
                string spritePath = InventoryHelper.GetInventoryItemSpritePath(firstReward.ItemName);
                redeemedButton.SetActive(false);

                if (viewModel.IsComplete)
                {
                    collectButton.Setup(spritePath, firstReward.GetQuantity());
                    collectButton.gameObject.SetActive(true);
                    incompleteButton.gameObject.SetActive(false);
                }

                else
                {
                    incompleteButton.gameObject.SetActive(true);
                    incompleteButton.Setup(spritePath, firstReward.GetQuantity());
                    collectButton.gameObject.SetActive(false);
                }
            }
        }
        SetupTierDisplay();
        SetupTimerDisplay();
    }

    public void OnCollectButtonClick()
    {
        BingoPop.Get().goalsController.RedeemGoalReward(this.goalViewModel);
        collectButton.gameObject.SetActive(false);
        redeemedButton.SetActive(true);
        RefreshWindowViews();
    }

    protected void RefreshWindowViews()
    {
        if (null == windowView)
            return;

        // When PositionInParentSet is below SizeOfParentSet, the whole window's goal list is
        // rebuilt. Otherwise only this row is set up again from the same goal.
        if (goalViewModel.PositionInParentSet < goalViewModel.SizeOfParentSet)
        {
            windowView.RefreshGoals();    
        }
        else
        {
            Setup(goalViewModel);
        }
    }

    protected void SetupTimerDisplay()
    {
        if(IsGoalTimerEnabled() == true)
        {
            goalTimer.Initialize(BingoPop.Get().m_time.UnixSecondsSinceEpochToDateTime(goalViewModel.m_endTime), true, string.Empty);
        }
        // The timer object is shown only for event goals and hidden for every other goal length.
        goalTimer.gameObject.SetActive(IsGoalTimerEnabled() );
    }

    protected void SetupTierDisplay()
    {
        // Checks run in order: sets of 0 or 1 goals hide tiers, sets of 2 or 3 show stars, and
        // larger sets show a ratio.
        if(ShouldHideTiers() == true)
        {
            HideTiers();
            return;
        }

        if(ShouldDisplayStarPerTier() == true)
        {
            DisplayStarPerTier();
            return;
        }

        DisplayTiersAsRatio();
    }

    protected bool ShouldHideTiers()
    {
        return goalViewModel.SizeOfParentSet <= 1;
    }

    protected bool ShouldDisplayStarPerTier()
    {
        return goalViewModel.SizeOfParentSet <= TierLimitForDisplayingStarPerTier;
    }

    protected void HideTiers()
    {
        extendedStarView.gameObject.SetActive(false);
        tierStarContainer.SetActive(false);
    }

    protected void DisplayStarPerTier()
    {
        extendedStarView.gameObject.SetActive(false);

        // Every star slot is set up; slots at or beyond the set size hide themselves in
        // GoalStatusStarView.
        for(int i = 0; i < tierStars.Length; ++i)
        {
            tierStars[i].Setup(i, GetCurrentGoalTier(), goalViewModel.SizeOfParentSet);
        }
    }

    protected void DisplayTiersAsRatio()
    {
        tierStarContainer.SetActive(false);
        extendedStarView.Setup(GetCurrentGoalTier(), goalViewModel.SizeOfParentSet);
    }

    protected int GetCurrentGoalTier()
    {
        // A redeemed goal counts its own tier as done: position 1 redeemed gives tier 2, which
        // fills two stars.
        return goalViewModel.m_isRedeemed ? goalViewModel.PositionInParentSet + 1 : goalViewModel.PositionInParentSet;
    }

    protected bool IsGoalTimerEnabled()
    {
        return goalViewModel.m_goalLength == GoalLength.Event; 
    }

    protected override void Update()
    {
        base.Update();
        if (IsGoalTimerEnabled() == true)
        {
            // Once the event's end time is reached, RefreshGoals is requested every frame. The
            // window ignores these calls while a refresh is running.
            double eventTimeRemaining = goalViewModel.m_endTime - BingoPop.Get().m_time.UnixSecondsSinceEpoch();
            if (eventTimeRemaining <= 0)
            {
                windowView.RefreshGoals();
            }
        }        
    }

    protected override void OnNetworkOnlineAndTimeValid()
    {
        // Only the collect button follows the network state: it is enabled when online with valid
        // time and disabled otherwise, keeping the green colour in both cases.
        collectButton.GetComponentInChildren<BPUIButton>().SetState(true, BPButtonColor.BPButtonColors.Green);
    }

    protected override void OnNetworkOfflineOrTimeInvalid()
    {
        collectButton.GetComponentInChildren<BPUIButton>().SetState(false, BPButtonColor.BPButtonColors.Green);
    }
}
