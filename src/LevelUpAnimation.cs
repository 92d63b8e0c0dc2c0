/*
 * Drives the level-up screen. Setup records the level before the level-up and a close callback.
 * Show plays the sound, shows the new level, handles stage achievements, and grants the reward
 * group for every level gained while totalling tokens and cash. Once the animator reaches Idle, a
 * click starts a chain of popups in PopupOrder. Each popup either shows a window whose close calls
 * OnPopupClosed, or calls it directly when it does not apply. When the index reaches Count,
 * FinishPopups runs the close callback, triggers the Leave animation and destroys the object one
 * second later.
 */
using System;
using System.Collections.Generic;
using Bingo.ReferenceData;
using Velrilix.Library.Audio;
using Bingo.Rewards;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events;
using UnityEngine;

public class LevelUpAnimation : MonoBehaviour
{
    private static string LevelUpSound = "Audio/Game/LevelUp/levelUpAnimation";
    public static string LevelUpAnimationPrefab = "Prefabs/LobbyView/LevelUpAnimation";

    public enum Events
    {
        Leave
    }

    /// <summary>
    /// The enum values are the indices of the popup sequence. Both the switch in ShowNextPopup and
    /// the Count check in OnPopupClosed depend on this order, and Count must stay last. Rewards is
    /// 0, so the chain always starts with the rewards popup.
    /// </summary>
    public enum PopupOrder
    {
        Rewards,
        PurchaseScaleUnlock,
        BetScaleUnlock,
        LobbyUnlock,
        DeluxeUnlock,
        Count
    }

    public BPText levelText;
    public Animator levelUpAnimator;

    private int totalTokens;
    private int totalCoins;
    private string betScaleImagePath = "Sprites/MultiBingo/betScaleUnlock";
    private Action m_onWindowClosed;

    private int m_beforeLevel;
    /// <summary>
    /// Index of the popup currently showing. Only OnPopupClosed advances it.
    /// </summary>
    private int popupIndex;
    /// <summary>
    /// Set by the first accepted click so that later clicks cannot restart the popup chain.
    /// </summary>
    private bool levelUpConfirmed;
    private Dictionary<RDStage.LobbyKey, string> lobbyUnlockText = new Dictionary<RDStage.LobbyKey, string>();

    void OnEnable()
    {
        // Only the High Roller lobby has text here, and ShowLobbyUnlockPopup skips any lobby key
        // that has no entry.
        lobbyUnlockText[RDStage.LobbyKey.HighRollerLobby] = "You’ve unlocked the High Rollers Bingo path!";
    }

    /// <summary>
    /// Must be called before Show. Show loops from beforeLevel + 1, and the deluxe check compares
    /// against the same value.
    /// </summary>
    public void Setup(int beforeLevel, Action onWindowClosed)
    {
        m_beforeLevel = beforeLevel;
        m_onWindowClosed = onWindowClosed;
    }

    public void Show()
    {
        BingoPop.Get().audioManager.PlaySound(LevelUpSound);

        // The inventory level is read as already raised. The loop covers every level above
        // beforeLevel up to it: for example, going from 4 to 6 grants the rewards for levels 5 and
        // 6. If the level did not rise, no rewards are granted.
        var afterLevel = BingoPop.Get().Inventory.Level;

        levelText.SetText(afterLevel.ToString());

        CheckForAchievementUnlock();

        totalTokens = 0;
        totalCoins = 0;

        // Give the bonuses for the Levels profited. Usually just +1
        for (int i = m_beforeLevel + 1; i <= afterLevel; i++)
        {
            // The reward set id is read from game settings on each pass and defaults to 1.
            int currentRewardSetId = BingoPop.Get().gameSettings.GetInt("level_up_rewards_set_id", 1);
            RDLevelBonus currentBonus = BingoPop.Get().levelBonuses.BonusesForLevel(i, currentRewardSetId);
            Velrilix.Framework.Casual.RewardGroup rewardGroup = BingoPop.Get().m_rewardGroups.GetRewardGroup(currentBonus.RewardGroupName);

            // Just making special mention of the tokens and cash being given
            foreach (var reward in rewardGroup.Rewards)
            {
                // Only tokens and cash are summed for the rewards popup. Other items are still
                // granted below but are not totalled.
                switch (reward.ItemName)
                {
                    case "tokens":
                        totalTokens += reward.GetQuantity();
                        break;
                    case "cash":
                        totalCoins += reward.GetQuantity();
                        break;
                    default:
                        break;
                }
            }

            //give the cash, tokens, and tickets as well as anything else we decide to
            BingoPop.Get().userController.GiveUserRewardGroup(currentBonus.RewardGroupName, "level_up_rewards", "level_up_rewards", false);
        }
    }

    /// <summary>
    /// Handles the achievement of every unlocked common-lobby stage that has an achievement id, not
    /// only the stages unlocked by this level.
    /// </summary>
    private void CheckForAchievementUnlock()
    {
        List<Stage> stages = BingoPop.Get().stages.AllStages(RDStage.LobbyKey.CommonLobby);
        foreach (Stage stage in stages)
        {
            if (stage.IsStageUnlocked())
            {
                if (!string.IsNullOrEmpty(stage.achievementID))
                {
                    BingoPop.Get().stages.HandleStageAchievement(stage);
                }
            }
        }
    }

    public void ClickOn()
    {
        if (!levelUpConfirmed)
        {
            // Clicks are ignored until layer 0 of the animator is in the Idle state, so the
            // animation plays out before the popups start.
            if (levelUpAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                levelUpConfirmed = true;
                popupIndex = 0;
                ShowNextPopup(popupIndex);
            }
        }
    }

    /// <summary>
    /// Maps an index to its popup. An index outside the enum falls to default and shows nothing.
    /// </summary>
    private void ShowNextPopup(int index)
    {
        switch ((PopupOrder)index)
        {
            case PopupOrder.Rewards:
                ShowRewardPopup(BingoPop.Get().m_networkStatus.IsNetworkAvailable(), totalTokens, totalCoins);
                break;
            case PopupOrder.BetScaleUnlock:
                ShowBetScalePopup();
                break;
            case PopupOrder.PurchaseScaleUnlock:
                ShowPurchaseScalePopup();
                break;
            case PopupOrder.LobbyUnlock:
                ShowLobbyUnlockPopup();
                break;
            case PopupOrder.DeluxeUnlock:
                ShowDeluxeUnlockPopup();
                break;
            default:
                break;
        }
    }

    private void OnPopupClosed()
    {
        popupIndex++;

        // For example, when DeluxeUnlock (4) closes, the index becomes 5, which equals Count, so
        // the chain finishes.
        if (popupIndex == (int)PopupOrder.Count)
        {
            FinishPopups();
        }
        else
        {
            ShowNextPopup(popupIndex);
        }
    }

    /// <summary>
    /// Tokens and cash are always listed, even when they are zero. A ticket won by
    /// RunRandomTicketPrize is added as a third item. Closing the reward screen continues the
    /// chain.
    /// </summary>
    private RewardScreenView ShowRewardPopup(bool isOnline, int tokenCount, int cashCount)
    {
        List<RewardScreenView.RewardItem> rewards = new List<RewardScreenView.RewardItem>()
        {
            new RewardScreenView.RewardItem(InventoryHelper.GetInventoryItemSpritePath("tokens"), tokenCount, InventoryHelper.GetInventoryItemName("tokens", tokenCount), "tokens"),
            new RewardScreenView.RewardItem(InventoryHelper.GetInventoryItemSpritePath("cash"), cashCount, InventoryHelper.GetInventoryItemName("cash", cashCount), "cash")
        };

        EventTicket randomTicket = RunRandomTicketPrize();
        if (randomTicket != null)
        {
            rewards.Add(new RewardScreenView.RewardItem(randomTicket.IconPath, 1, randomTicket.DisplayName, string.Empty));
        }

        RewardScreenView rewardView = RewardScreenView.InstantiateWindowView(rewards, RewardScreenView.ScreenType.LevelUp);
        rewardView.Setup(OnPopupClosed);
        rewardView.Show();

        return rewardView;
    }

    public void ShowPurchaseScalePopup()
    {
        int currentLevel = BingoPop.Get().Inventory.Level;
        var purchaseScale = BingoPop.Get().purchaseScales.GetCurrentPurchaseScale(currentLevel);
        // Shows only at the exact level where the current purchase scale starts. For example, a
        // scale with minLevel 20 shows at level 20 but not at level 21.
        if (purchaseScale != null && currentLevel == purchaseScale.minLevel)
        {
            PurchaseScaleWindowView window = WindowController.InstantiateWindowController(PurchaseScaleWindowView.prefab) as PurchaseScaleWindowView;
            window.Setup();
            window.SetOnHidden(OnPopupClosed);
            window.Show();
        }
        else
        {
            OnPopupClosed();
        }
    }

    private void ShowBetScalePopup()
    {
        // With the setting missing, the default int.MaxValue can't equal a level, so no popup
        // shows. Only an exact level match shows the image.
        int scaleUnlockLevel = BingoPop.Get().gameSettings.GetInt("betscaling_unlock_level", int.MaxValue);
        if (BingoPop.Get().Inventory.Level == scaleUnlockLevel)
        {
            ImageWindowView betScaleImageView = WindowController.InstantiateWindowController(ImageWindowView.imageWindowViewPrefab) as ImageWindowView;
            betScaleImageView.Setup(betScaleImagePath);
            betScaleImageView.SetOnHidden(OnPopupClosed);
            betScaleImageView.Show();
        }
        else
        {
            OnPopupClosed();
        }
    }

    private void ShowLobbyUnlockPopup()
    {
        // No lobby unlock popup is shown until the JakesShakesTutorial step is complete.
        if (!BingoPop.Get().tutorialController.IsTutorialStepComplete(TutorialController.TutorialStep.JakesShakesTutorial))
        {
            OnPopupClosed();
            return;
        }

        List<RDStage.LobbyKey> keys = BingoPop.Get().stages.GetAllLobbyKeys(RDStage.LobbyKey.CommonLobby);

        foreach (RDStage.LobbyKey key in keys)
        {
            Stage stage = BingoPop.Get().stages.GetUnlockStageForLobbyKey(key);

            if (stage != null)
            {
                // This per-stage PlayerPrefs flag makes each lobby unlock popup show once. The
                // flag is set and saved right after the window is shown.
                string playerPrefsKey = "has_shown_lobby_unlock_for_" + stage.stageRef;
                if (stage != null && stage.IsStageUnlocked() && PlayerPrefs.GetInt(playerPrefsKey, 0) == 0 && lobbyUnlockText.ContainsKey(key))
                {
                    LobbyUnlockWindow lobbyUnlockView = WindowController.InstantiateWindowController(LobbyUnlockWindow.prefabPath) as LobbyUnlockWindow;
                    lobbyUnlockView.Setup(lobbyUnlockText[key], "Sprites/Icons/iconUnlock.png", stage.stageRef);

                    lobbyUnlockView.Show();
                    PlayerPrefs.SetInt(playerPrefsKey, 1);
                    PlayerPrefs.Save();
                    // Only the first qualifying lobby gets a popup. Returning here leaves any
                    // others for a later level-up, and hiding the window continues the chain.
                    lobbyUnlockView.SetOnHidden(OnPopupClosed);
                    return;
                }
            }
        }

        // Reached when no lobby qualifies, so the chain still moves on.
        OnPopupClosed();
    }

    private void ShowDeluxeUnlockPopup()
    {
        // check if we crossed level gate to show deluxe popup
        int level = BingoPop.Get().gameSettings.GetInt("deluxe_stages_level_gate", int.MaxValue);
        bool isUnlockedNow = BingoPop.Get().features.GetValue("enable_deluxe_stages");
        // Shows only if this level-up crossed the gate and the feature flag is on. For example,
        // with a gate of 15, going from 13 to 16 qualifies, but starting from 15 does not.
        if (m_beforeLevel < level && BingoPop.Get().Inventory.Level >= level && isUnlockedNow)
        {
            // ask for the window
            GenericWindowView window = WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab) as GenericWindowView;
            // generic title
            string title = "Deluxe Mode has been unlocked!";
            // generic image
            // generic buttons
            window.Setup(title, "Sprites/Icons/iconUnlock.png", false, "BP#Ok", null);
            window.SetOnHidden(OnPopupClosed);
            window.SetAutoCloseOnConfirm(true);
            window.Show();
        }
        else
        {
            OnPopupClosed();
        }
    }

    private void FinishPopups()
    {
        if (m_onWindowClosed != null)
        {
            // The callback runs before the destroyed-object checks, so the caller is notified even
            // if this object is already gone.
            m_onWindowClosed();
        }

        // In Unity, this == null is true for a destroyed component, so a destroyed object stops
        // here before the animator is touched.
        if (this == null || levelUpAnimator == null || gameObject == null)
        {
            return;
        }

        levelUpAnimator.SetTrigger("Leave");

        // The one-second delay gives the Leave animation time to play before the object is
        // destroyed.
        BPTimerController.ScheduleTimer(1.0f, () => { Destroy(this.gameObject); });
    }

    // Runs the random chance a ticket will be awarded for leveling up
    // ticket event will be returned
    // should run after level up has completed
    private EventTicket RunRandomTicketPrize()
    {
        // Tickets need at least the XP required for level 10 and the enable_tickets feature.
        // Otherwise no ticket is given.
        int levelUnlock = 10;
        bool hasTickets = BingoPop.Get().features.GetValue("enable_tickets");

        //check if level is high enough 
        if (!hasTickets || BingoPop.Get().userController.Xp < BingoPop.Get().levelRequirements.GetXPForLevel(levelUnlock))
        {
            return null;
        }

        //get a random percentage
        float randomRatio = UnityEngine.Random.Range(0.0f, 1.0f);

        //probability of winning a ticket
        float probability = 0.5f;
        // Unity's float Random.Range includes both ends. Values below 0.5 win, which is about half
        // the time.
        if (randomRatio < probability)
        {
            EventTicket ticket = BingoPop.Get().m_eventTickets.GetRandomTicket();
            // The ticket is awarded here, when the rewards popup is built, not when the popup
            // closes.
            BingoPop.Get().m_eventTickets.AwardTicket(ticket, "level_up");
            return ticket;
        }

        return null;
    }
}
