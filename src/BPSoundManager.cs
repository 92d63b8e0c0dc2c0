/*
 * Declares the game's sound events as three enums and adds them to the sound bank info.
 * GetSoundBankInfo starts from the base class result and passes each enum type to
 * AddSoundBankInfo. BPSoundData installs this bank data when its sound bank data is initialized.
 */
using Velrilix.Library.Audio;
using System.Collections.Generic;

public class BPSoundBankData : VelrilixSoundBankData {

  enum MenuGeneral {
    OnHighrollerLobbyEnter,
    OnStandardLobbyEnter,
    OnHighrollerSpotlight
  };

  enum GameGeneral
  {
    OnHiddenObjectLand,
    OnHiddenObjectFound,
    OnHiddenObjectMiss,
    OnGameCountdown,
    OnGameStart,
    OnCellStateChangeBingo,
    OnCellDaubbed,
    OnCellRewardsCollected,
    OnCardSingleBingo,
    OnCardDoubleBingo,
    OnCardTripleBingo,
    OnCardMegaBingo
  };

  enum GameEvents
  {
    OnEmptyFarmPlotClicked = 0,
    OnCompleteFarmPlotClicked,
    OnShowFarmPlotBuyoutButtonClicked,
    OnHideFarmPlotBuyoutButtonClicked,
    OnSuccessfulFarmPlotBuyoutButtonClicked,
    OnFarmPlotComplete
  }

  /// <summary>
  /// The base entries are collected first, then the menu, game and farm-plot event enums are added
  /// in that order to the same dictionary.
  /// </summary>
  override public Dictionary<string, List<string>> GetSoundBankInfo() {
    Dictionary<string, List<string>> retInfo = base.GetSoundBankInfo();

    AddSoundBankInfo(retInfo, typeof(MenuGeneral));
    AddSoundBankInfo(retInfo, typeof(GameGeneral));
    AddSoundBankInfo(retInfo, typeof(GameEvents));

    return retInfo;
  }
}

public class BPSoundData : VelrilixSoundData {

  override public void InitializeSoundBankData() {
    // Sets the inherited bankInfo so that later sound bank queries go through the overridden
    // GetSoundBankInfo above.
    bankInfo = new BPSoundBankData();
  }
};
