/*
 * Drives lobby actions: crash recovery, opening stores, starting the card-select game flow for the
 * current stage, and snapshotting HUD currency values. The regular store entry points share
 * IsStoreAvailable, which checks network, tutorial lock and per-store feature flags and shows a
 * popup for whichever check fails. The impulse variants skip it and check only the network. Friend
 * progress polling is throttled by comparing Time.time against the last update time plus an
 * interval.
 */
using System;
using System.Collections.Generic;
using Bingo;
using Bingo.ReferenceData;
using Bingo.Store;
using UnityEngine;

public struct FriendProgress {
	public string facebookID;
	public int xp;
	public FriendProgress(string ifacebookID, int ixp) {
		this.facebookID = ifacebookID;
		this.xp = ixp;
	}
}

public class LobbyController : Velrilix.Core.VelrilixController {
	public enum Event {
		liked = 0,
		ShowCardSelect = 1,
		HideCardSelect = 2,
		ShouldHideCardSelect = 3,
		SnapToStage = 4,
	}

	public LobbySceneController lobbySceneController;
	public Stage currentStage;
	public Dictionary<int, List<FriendProgress>> friendsProgressMap;
	public bool lobbyIsTransitioning;
	public bool useLobbyBackground;
	public string LobbyBackground;
	/// <summary>
	/// These hold -1 both before RecordUserHudValues runs and after ResetRecordedValues.
	/// </summary>
	public int recordedCherries = -1;
	public int recordedCoins = -1;
	public int recordedXP = -1;
	public RDStage.LobbyKey previousSceneLobbyKey = RDStage.LobbyKey.CommonLobby;
	public float friendsProgressUpdateInterval = 600f;
	/// <summary>
	/// Starts at minus the interval, so ShouldRequestFriendsProgress is true as soon as Time.time
	/// is above zero.
	/// </summary>
	public float friendsProgressUpdateTime = -600f;

	public override void Initialize() {
		Debug.Log("LobbyController::Start");
		base.Initialize();
	}

	public void CheckCrashInfo() {
		BingoPop.Get().hasCheckedCrashInfo = true;
		// A missing did_finish_round defaults to 1 (finished), so recovery runs only when a round
		// was recorded as unfinished and no pause was recorded.
		if (PlayerPrefs.GetInt("did_finish_round", 1) == 0 && PlayerPrefs.GetInt("did_trigger_pause", 0) == 0) {
			string crashData = PlayerPrefs.GetString("last_crash_data");
			// The stored trace is emptied before it is sent, so the same trace is not picked up by
			// a later check.
			PlayerPrefs.SetString("last_crash_data", string.Empty);
			if (!string.IsNullOrEmpty(crashData)) {
				Debug.Log("Recovered from a previously crashed build:");
				Debug.Log(crashData);
				var parameters = new Dictionary<string, object>();
				parameters.Add("stacktrace", crashData);
				BingoPop.Get().analytics.SendLegacyLog("crash", "signal_crash", parameters);
			}
			int spentTokens = PlayerPrefs.GetInt("last_spent_tokens");
			int spentCoins = PlayerPrefs.GetInt("last_spent_coins");
			// Refunds need RefundOnCrash on and resume_game off. When either spent amount is
			// positive, both transactions are issued, so 50 tokens and 0 coins give a 50-token and
			// a 0-coin transaction, followed by the crash popup.
			if (BingoPop.Get().features.GetValue("RefundOnCrash") && !BingoPop.Get().features.GetValue("resume_game")) {
				if (spentTokens > 0 || spentCoins > 0) {
					if (spentTokens > 0) {
						Debug.Log("Restoring " + spentTokens + " tokens to user from previous session due to crash detection");
					}
					if (spentCoins > 0) {
						Debug.Log("Restoring " + spentCoins + " coins to user from previous session due to crash detection");
					}
					BingoPop.Get().Inventory.Transaction("tokens", spentTokens, "crash_recovery", "crash_recovery");
					BingoPop.Get().Inventory.Transaction("cash", spentCoins, "crash_recovery", "crash_recovery");
					ShowCrashMessage();
				}
			}
		}
		// This runs on every path, so the crash markers are reset whether or not a crash was
		// found.
		BingoPop.Get().ResetCrashPlayerPrefs();
	}

	public static GenericWindowView ShowCrashMessage() {
		var window = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab, -1, WindowView.WindowTheme.Unset);
		window.Setup("Oops! We detected a crash in your last game. Not to worry, your cherries and coins have been restored. Happy Bingos!", "Sprites/Icons/iconGiantCherry", false, "BP#Ok", null, null, null, false);
		window.SetAutoCloseOnConfirm(true);
		window.Show();
		return window;
	}

	/// <summary>
	/// An empty key leaves currentStage unchanged; otherwise currentStage is replaced with whatever
	/// the stage lookup returns.
	/// </summary>
	public void SnapToStage(string stageKey = "") {
		if (string.IsNullOrEmpty(stageKey)) {
			return;
		}
		currentStage = BingoPop.Get().stages.GetStage(stageKey);
	}

	public void RecordUserHudValues() {
		recordedCherries = BingoPop.Get().Inventory.Tokens;
		recordedCoins = BingoPop.Get().Inventory.Coins;
		recordedXP = BingoPop.Get().Inventory.Xp;
	}

	public void ResetRecordedValues() {
		recordedCherries = -1;
		recordedCoins = -1;
		recordedXP = -1;
	}

	/// <summary>
	/// Returns the sibling index of the coin HUD icon's parent, or -1 when no lobby scene
	/// controller is set.
	/// </summary>
	public int GetSiblingIndexBelowHud() {
		if (lobbySceneController != null) {
			return lobbySceneController.iconCoinsHud.transform.parent.GetSiblingIndex();
		}
		return -1;
	}

	/// <summary>
	/// currentStage must be set before this call. Its rule set picks the flow: MultiBingo starts
	/// HighStakes, SpecialObject starts GoneFishing and all others start Standard, each at the
	/// UserDataStaleCheck step.
	/// </summary>
	public void ShowCardSelect(bool fromlastGame = false) {
		useLobbyBackground = fromlastGame;
		switch (currentStage.ruleSet) {
		case RDMode.GameMode.MultiBingo:
			BingoPop.Get().gameFlowController.StartFlow(GameFlowController.GameFlowType.HighStakes, eGameFlowID.UserDataStaleCheck);
			break;
		case RDMode.GameMode.SpecialObject:
			BingoPop.Get().gameFlowController.StartFlow(GameFlowController.GameFlowType.GoneFishing, eGameFlowID.UserDataStaleCheck);
			break;
		default:
			BingoPop.Get().gameFlowController.StartFlow(GameFlowController.GameFlowType.Standard, eGameFlowID.UserDataStaleCheck);
			break;
		}
	}

	public void ShowCashStore(Action onHidden = null) {
		// Availability is checked before the transition flag, so its popups can appear even while
		// the lobby is transitioning. Once the store opens, the dynamic sale coroutine for the
		// CoinShopOpen surface point is started.
		if (!IsStoreAvailable(StoreType.Cash)) {
			return;
		}
		if (lobbyIsTransitioning) {
			return;
		}
		StoreView.ShowStore(BingoPop.Get(), "Coins", onHidden);
		Velrilix.Core.VelrilixSubroutineController.StartCoroutine(BingoPop.Get().dynamicSaleItems.ShowSalesAtSurfacePoint(BPDynamicSaleItemSurfacePoint.CoinShopOpen));
	}

	public void ShowImpulseCashStore(int actionCost) {
		if (lobbyIsTransitioning) {
			return;
		}
		// When offline, a buy-more prompt appears instead, with a BDShowStore set to
		// StoreType.Cash on its confirm button.
		if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable()) {
			ShowNotEnoughCurrencyWarning("BP#You do not have enough coins.\nWould you like to buy more?", true, StoreType.Cash);
			return;
		}
		StoreView.ShowStore(BingoPop.Get(), "Coins", null);
	}

	public void ShowCherryStore(Action onHide = null, bool calledFromGame = false) {
		if (!IsStoreAvailable(StoreType.Tokens)) {
			return;
		}
		if (lobbyIsTransitioning) {
			// onHide still runs when the lobby is transitioning, but not when IsStoreAvailable
			// fails.
			if (onHide != null) {
				onHide();
			}
			return;
		}
		StoreView.ShowStore(BingoPop.Get(), "Cherries", onHide);
		Velrilix.Core.VelrilixSubroutineController.StartCoroutine(BingoPop.Get().dynamicSaleItems.ShowSalesAtSurfacePoint(BPDynamicSaleItemSurfacePoint.CherryShopOpen));
	}

	public void ShowImpulseCherryStore(int actionCost, Action onHide = null) {
		if (lobbyIsTransitioning) {
			return;
		}
		if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable()) {
			ShowNotEnoughCurrencyWarning("BP#You do not have enough cherries.\nWould you like to buy more?", true, StoreType.Tokens);
			return;
		}
		StoreView.ShowStore(BingoPop.Get(), "Cherries", onHide);
	}

	/// <summary>
	/// Builds a yes/later dialog with no close button. The store type goes to the BDShowStore
	/// component on the confirm button, and both buttons close the window.
	/// </summary>
	private void ShowNotEnoughCurrencyWarning(string warning, bool localized, StoreType storeType) {
		var window = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab, -1, WindowView.WindowTheme.Unset);
		window.Setup(warning, "Sprites/Icons/iconNoMoney", false, "BP#Yes!", null, "BP#Later", null, false);
		window.localizedMessage = localized;
		window.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
		window.showCloseButton = DialogController.ConditionalBool.False;
		BDShowStore showStore = window.AddConfirmButtonComponent<BDShowStore>();
		showStore.storeType = storeType;
		window.SetAutoCloseOnConfirm(true);
		window.SetAutoCloseOnReject(true);
		window.Show();
	}

	public void ShowGeneralStore(Action onHidden = null) {
		if (!IsStoreAvailable(StoreType.General)) {
			return;
		}
		if (lobbyIsTransitioning) {
			return;
		}
		// The available StandardDaubers store is looked up only to log its reference before the
		// dauber store view opens.
		RDStore store = BingoPop.Get().stores.GetAvailableStoreByType(RDStore.StoreType.StandardDaubers);
		StoreLogger.LogStoreOpen("Shop", store.reference);
		DauberStoreView.ShowStore(RDStore.StoreType.StandardDaubers, onHidden);
	}

	/// <summary>
	/// The checks run in the order network, tutorial lock, then feature flag, and the first failure
	/// shows its own message and returns false. Store types other than Cash, Tokens and General
	/// skip the flag check.
	/// </summary>
	public bool IsStoreAvailable(StoreType type) {
		if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable()) {
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!", true);
			return false;
		}
		if (BingoPop.Get().tutorialController.ShouldLockActionsOnLobbyScreen()) {
			BingoPop.Get().tutorialController.ShowFinishTutorialPopup();
			return false;
		}
		bool storeClosed = false;
		if ((type == StoreType.Cash && !BingoPop.Get().features.GetValue("android_store_cash"))
			|| (type == StoreType.Tokens && !BingoPop.Get().features.GetValue("android_store_tokens"))
			|| (type == StoreType.General && !BingoPop.Get().features.GetValue("android_store_general"))) {
			storeClosed = true;
		}
		if (storeClosed) {
			var window = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab, -1, WindowView.WindowTheme.Unset);
			window.Setup("The store is temporarily closed for maintenance.  Sorry for the inconvenience.", "Sprites/Dialogs/Modals/somethingWentWrong", false, "BP#Ok", null, null, null, false);
			window.SetAutoCloseOnConfirm(true);
			window.Show();
			return false;
		}
		return true;
	}

	public void UpdateFriendsProgressUpdateTime() {
		friendsProgressUpdateTime = Time.time;
	}

	public void ResetFriendsProgressUpdateTime() {
		// Moves the last update back by one interval, so the next check is true once Time.time is
		// above zero.
		friendsProgressUpdateTime = -friendsProgressUpdateInterval;
	}

	public bool ShouldRequestFriendsProgress() {
		// Example: after an update at Time.time 100 with the default interval of 600, this stays
		// false until Time.time passes 700.
		return Time.time > friendsProgressUpdateTime + friendsProgressUpdateInterval;
	}
}
