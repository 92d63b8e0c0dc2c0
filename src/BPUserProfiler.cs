/*
 * Gives the base user profiler this game's answers for XP, stage unlocks and minimum bets, daily
 * bonus figures, tutorial progress and currency levels compared with session start. Initialize
 * must run after construction and before the query methods, since it takes the user, tutorial,
 * stage and goal controllers from the BingoPop singleton. UpdateUserLocation keeps the inherited
 * location stack in step with lobby, stage and store navigation. The first lobby entry of a
 * session saves the cherry ("tokens") and coin ("cash") counts to PlayerPrefs, and the
 * session-start getters and percentages read those values back.
 */
using Bingo.ReferenceData;
using System;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events.Collections;
using Velrilix.Framework.Casual.Goals;
using Velrilix.Framework.Casual.UserProfilers;
using Velrilix.Library.UserAnalytics;
using UnityEngine;

public class BPUserProfiler : BaseUserProfiler
{
    /// <summary>
    /// These are PlayerPrefs keys. The two session-start keys are written on a session's first
    /// lobby entry and read back by the session-start getters below.
    /// </summary>
    public const string LAST_COMPLETED_STAGE_KEY = "LastCompletedStage";
    public const string SESSION_START_CHERRIES_KEY = "SessionStartCherries";
    public const string SESSION_START_COINS_KEY = "SessionStartCoins";

    private UserController m_user;
    private TutorialController m_tutorials;
    private Velrilix.Framework.Casual.Events.Collections.CollectionEvents m_collections;
    private FarmCollectionEvents m_farmCollections;
    private GoalsController m_goalsController;
    private Stages m_stages;
    /// <summary>
    /// Names the stage the user is in. Stage location updates set it, entering the lobby clears it,
    /// and StageMinimumBet reads it.
    /// </summary>
    private string m_currentStageRef = null;

    public BPUserProfiler(BPInventoryController inventory, 
                          Features features, 
                          UserAnalyticsController userAnalyticsController, 
                          GetAdjustAttribute getAdjustAttribute, 
                          Func<DateTime> currentTimeCallback)
        : base (inventory, features, userAnalyticsController, getAdjustAttribute, currentTimeCallback) {
    }

    /// <summary>
    /// Base initialization runs first. The cached controllers come from the BingoPop singleton, so
    /// that game object must already be set up.
    /// </summary>
    public override void Initialize() {
        base.Initialize();
        m_user = BingoPop.Get().userController;
        m_tutorials = BingoPop.Get().tutorialController;
        m_collections = BingoPop.Get().m_collectionEvents;
        m_farmCollections = BingoPop.Get().farmCollectionEvents;
        m_stages = BingoPop.Get().stages;
        m_goalsController = BingoPop.Get().goalsController;
    }

    /// <summary>
    /// Applies one navigation event to the location stack. Unset, LobbyFirstLogin and any unhandled
    /// state leave the stack unchanged, and stageRef is only stored for stage states.
    /// </summary>
    public void UpdateUserLocation(UserLocationState newState, string stageRef = null)
    {
        switch (newState)
        {
            case UserLocationState.Unset:
                break;
            case UserLocationState.LobbyFirstLogin:
                break;
            case UserLocationState.Lobby:
                if (m_locationStack.Count > 0)
                {
                    // An Unset entry on top marks the start of a session. The stack is reset to
                    // LobbyFirstLogin, the login time is recorded, and the current cherry and coin
                    // counts are saved as the session baseline. Any other top entry resets the
                    // stack to a single Lobby entry.
                    if (m_locationStack.Peek() == (int)UserLocationState.Unset)
                    {
                        m_locationStack.Clear();
                        m_locationStack.Push((int)UserLocationState.LobbyFirstLogin);
                        RecordLoginTimestamp();
                        PlayerPrefs.SetInt(SESSION_START_CHERRIES_KEY, m_inventory.QuantityOfItem("tokens"));
                        PlayerPrefs.SetInt(SESSION_START_COINS_KEY, m_inventory.QuantityOfItem("cash"));
                    }
                    else
                    {
                        m_locationStack.Clear();
                        m_locationStack.Push((int)UserLocationState.Lobby);
                    }
                }
                else
                {
                    // An empty stack gets Lobby rather than LobbyFirstLogin, so the session
                    // baseline is saved only when Unset was on top.
                    m_locationStack.Push((int)UserLocationState.Lobby);
                }

                m_currentStageRef = null;
                break;
            case UserLocationState.StageOpen:
            case UserLocationState.StageAfterGame:
                if (m_locationStack.Count > 0)
                {
                    // A stage event straight after another stage entry replaces that entry instead
                    // of stacking. For example, [Lobby, StageOpen] followed by StageAfterGame
                    // becomes [Lobby, StageAfterGame].
                    if (m_locationStack.Peek() == (int)UserLocationState.StageOpen || m_locationStack.Peek() == (int)UserLocationState.StageAfterGame)
                    {
                        m_locationStack.Pop();
                        m_locationStack.Push((int)UserLocationState.StageAfterGame);
                    }
                    else
                    {
                        m_locationStack.Push((int)newState);
                    }
                }
                else
                {
                    m_locationStack.Push((int)newState);
                }

                m_currentStageRef = stageRef;
                break;
            case UserLocationState.CherryShopOpen:
            case UserLocationState.CoinShopOpen:
                m_locationStack.Push((int)newState);
                break;
            case UserLocationState.CherryStoreTabChange:
                if (m_locationStack.Count > 0)
                {
                    // Consecutive tab changes replace one another, so switching from Cherries to
                    // Coins and back leaves one CherryStoreTabChange on top.
                    if (m_locationStack.Peek() == (int)UserLocationState.CherryStoreTabChange || m_locationStack.Peek() == (int)UserLocationState.CoinStoreTabChange)
                    {
                        m_locationStack.Pop();
                    }
                }
                m_locationStack.Push((int)UserLocationState.CherryStoreTabChange);
                break;
            case UserLocationState.CoinStoreTabChange:
                if (m_locationStack.Count > 0)
                {
                    if (m_locationStack.Peek() == (int)UserLocationState.CherryStoreTabChange || m_locationStack.Peek() == (int)UserLocationState.CoinStoreTabChange)
                    {
                        m_locationStack.Pop();
                    }
                }
                m_locationStack.Push((int)UserLocationState.CoinStoreTabChange);
                break;
            // Store and stage closes each pop only the top entry, and they do nothing on an empty
            // stack.
            case UserLocationState.StoreClose:
                if (m_locationStack.Count > 0)
                {
                    m_locationStack.Pop();
                }
                break;
            case UserLocationState.StageClose:
                if (m_locationStack.Count > 0)
                {
                    m_locationStack.Pop();
                }
                break;
            default:
                break;
        }
    }


    public override string LastCompletedStage()
    {
        return PlayerPrefs.GetString(LAST_COMPLETED_STAGE_KEY);
    }

    /// <summary>
    /// The constructor passes a BPInventoryController to the base, and this cast relies on it.
    /// </summary>
    public override int XP()
    {
        return ((BPInventoryController)m_inventory).Xp;
    }

    public override bool CompletedGoalSet(string goalSetRef)
    {
        return m_goalsController.IsGoalSetCompleteAndRedeemed(goalSetRef);
    }

    /// <summary>
    /// Stage references that don't resolve count as locked.
    /// </summary>
    public override bool UnlockedStage(string stageRef)
    {
        if (m_stages.GetStage(stageRef) != null)
        {
            return m_stages.GetStage(stageRef).IsStageUnlocked();
        }

        return false;
    }

    /// <summary>
    /// The minimum bet is the per-card cost times the minimum card count, so cost 50 with 2 cards
    /// gives 100. When the lookup finds no stage, it returns 0.
    /// </summary>
    public override int StageMinimumBet()
    {
        Stage currentStage = m_stages.GetStage(m_currentStageRef);
        if (currentStage != null)
        {
            return currentStage.m_cost * currentStage.m_minNumberOfCards;
        }

        return 0;
    }

    public override int DailyBonusAmount()
    {
        return m_user.dailyBonusData.GetNumberOfCherriesAvailable();
    }

    public override int DailyBonusMaximum()
    {
        return m_user.dailyBonusData.MaximumBonus();
    }

    public override bool PlayedFirstGame()
    {
        return m_tutorials.IsTutorialStepComplete(TutorialController.TutorialStep.JakesShakesTutorial);
    }

    /// <summary>
    /// If the key was never saved, this falls back to the current token count.
    /// </summary>
    public override int SessionStartHardCurrency()
    {
        return PlayerPrefs.GetInt(SESSION_START_CHERRIES_KEY, m_inventory.QuantityOfItem("tokens"));
    }

    public override int SessionStartSoftCurrency()
    {
        return PlayerPrefs.GetInt(SESSION_START_COINS_KEY, m_inventory.QuantityOfItem("cash"));
    }

    /// <summary>
    /// Gives the current tokens as a percentage of the session baseline, so 150 now against 200 at
    /// start gives 75. A zero baseline returns float.MaxValue instead of dividing.
    /// </summary>
    public override float PercentOfSessionStartHardCurrency()
    {
        int sessionStart = PlayerPrefs.GetInt(SESSION_START_CHERRIES_KEY, m_inventory.QuantityOfItem("tokens"));
        int currentQuantity = m_inventory.QuantityOfItem("tokens");

        return (sessionStart != 0) ? (float)((100.0f * currentQuantity) / sessionStart) : float.MaxValue;
    }

    /// <summary>
    /// Uses the same calculation as above, for coins ("cash").
    /// </summary>
    public override float PercentOfSessionStartSoftCurrency()
    {
        int sessionStart = PlayerPrefs.GetInt(SESSION_START_COINS_KEY, m_inventory.QuantityOfItem("cash"));
        int currentQuantity = m_inventory.QuantityOfItem("cash");

        return (sessionStart != 0) ? (float)((100.0f * currentQuantity) / sessionStart) : float.MaxValue;
    }
}
