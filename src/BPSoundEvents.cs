/*
 * Groups sound event keys under one static class in a nested enum. Its members cover lobby entry,
 * bingo cells and cards, pirate map sequences, farm plots, window views, the spinner and quick
 * daub ratings.
 */
using UnityEngine;
using GARTARA;

public static class BPSoundEvents
{
    public enum EventKey
    {
        /// <summary>
        /// Only this member gets an explicit value. Each later member is the previous one plus one,
        /// so OnButtonClick is 18. Inserting a member mid-list shifts every value after it.
        /// </summary>
        OnHighrollerLobbyEnter = 0,
        OnStandardLobbyEnter,
        OnHighrollerSpotlight,
        OnHiddenObjectLand,
        OnHiddenObjectFound,
        OnHiddenObjectMiss,
        OnCellStateChangeBingo,
        OnCellDaubbed,
        OnCellRewardsCollected,
        OnCardSingleBingo,
        OnCardDoubleBingo,
        OnCardTripleBingo,
        OnCardMegaBingo,
        OnGameCountdown,
        OnGameStart,
        OnBetIncremented,
        OnBetDecremented,
        OnGameInfoPanelSwap,
        OnButtonClick,
        PiratePiecesToMap,
        PirateMapLinesChestBounce,
        PirateChestFlight,
        PirateChestLanding,
        PirateChestOpen,
        OnPowerUpFill,
        OnStarEarned,
        OnBingoMedalEarned,
        OnWindowViewHide,
        OnWindowViewShow,
        OnEmptyFarmPlotClicked,
        OnCompleteFarmPlotClicked,
        OnShowFarmPlotBuyoutButtonClicked,
        OnHideFarmPlotBuyoutButtonClicked,
        OnSuccessfulFarmPlotBuyoutButtonClicked,
        OnFarmPlotComplete,
        OnDetailedGameSummaryReveal,
        SpinnerKnobKnock,
        OnSpinnerPrizeCollect,
        ExcellentQuickDaub,
        GreatQuickDaub,
        GoodQuickDaub,
    }
}
