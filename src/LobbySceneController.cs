using UnityEngine;
using System;
using Velrilix.Core;
using Velrilix.Framework.Casual;

/*
 	This LobbySceneController will contain the main view controllers for the LobbyView.
 	This MonoBehaviour now behaves as the NavController on the Lobby.
*/
using System.Collections.Generic;
using Bingo.ReferenceData;
using Velrilix.Library.IAP;

/// <summary>
/// Main lobby controller.
/// </summary>
public class LobbySceneController : BaseSceneController {
	///<summary>Used to Uniquely identify LobbyViewController. Needs to be public</summary>
	public static string sceneName = "LobbyView";

	private const string mc_sShowEventName = "lto_show";

	public LobbyStagesController lobbyStageController;

	public GameObject LobbyUI;
	public TransitionView powerupConverterTransitionView;

	// BEHAVES LIKE A NAV CONTROLLER ON THE LOBBY


	// VIEW CONTROLLERS

	public GameObject iconTokensHud;
	public GameObject iconTokens;

	public GameObject iconCoinsHud;
	public GameObject iconCoins;

	public WebGLLobbyController webGLUI;
	public GameObject eventParticleOut;

	public GameObject shopHud;

	// PROFILE
	public GameObject profileView;
	public GameObject profilePicture;
	public LobbyXPProgressBar xpProgressBar;

	// HUD
	public HudItemView tokensHudItem;
	public HudItemView coinsHudItem;
	public HudItemView shopHudItem;
	public HudItemView settingsHudItem;

	// NEWER HUD & BUTTON CONTROLLERS
	public HudController hudController;
	public LobbyToggleHudIcon lobbyToggleHudIcon;

	// FLAGS
	private bool alertsShown = false;

	// BACKGROUND STUFF
	public GameObject stageViewObject;
	public Transform onOverlayTransform;
	public bool observingTheme = false;

	// online timer
	private bool lastOnlineStatus;
	private float timeSinceLastNetworkCheck;

	protected string theme = string.Empty;

	// Unity event to be used for animation in the lobby.
	public UnityEngine.Events.UnityEvent OnLobbyTransitionOut = new UnityEngine.Events.UnityEvent();
	public UnityEngine.Events.UnityEvent OnLobbyTransitionIn = new UnityEngine.Events.UnityEvent();

	private ResumeGameWindowView resumeGameWindowView;

	private Action OnTransitionInComplete;
	private bool TransitionIn_animated;

	public override void Initialize() {
		Game.userController.SetScene(UserController.GameSceneState.LobbyView);
		GetCanvas().worldCamera = Camera.main;
		CurrentBackgroundSprite = DefaultBackgroundSprite;
		gameSceneID = UserController.GameSceneState.LobbyView;
		showSuggestedUpdatePopupOnLoad = true;
		showForcedUpdatePopupOnLoad = true;

		webGLUI.SetUp(lobbyStageController);

		lobbyToggleHudIcon.Initialize ();

		BingoPop.Get ().gifting.QueryRecentlySentGifts( null );

		hudController.Initialize(Game.gameSettings);

		lobbyStageController.Setup (this);

		timeSinceLastNetworkCheck = 1.0f;
		Game.lobbyController.lobbySceneController = this;

		// Allows us to specify which stage I would like initialized on the lobby.
		if (Game.lobbyController.currentStage != null) {
			LastBackgroundSprite = Game.lobbyController.currentStage.BackgroundSpritePath;
			Game.lobbyController.currentStage = null;
		}

		base.Initialize ();
	}

	protected override void Update() {
		base.Update();
		timeSinceLastNetworkCheck += Time.deltaTime;
		if (timeSinceLastNetworkCheck > 0.5f) {
			RefreshOnlineStatus();
			timeSinceLastNetworkCheck = 0;
		}

		if (Game != null && Game.m_paymentProvider != null) {
			Game.m_paymentProvider.ProcessNewReceipts(UpdatePurchaseHudIcons);
		}
	}

	private void RefreshOnlineStatus() {
		bool isOnline = BingoPop.Get() != null && BingoPop.Get().m_networkStatus.IsNetworkAvailable();
		if (isOnline != lastOnlineStatus) {
			lastOnlineStatus = isOnline;
			NetworkStatusChanged(isOnline);
		}
	}

	public override Vector3 BackgroundOffset {
		get { return Vector3.zero; }
		set { return; }
	}

	public void SetBackgroundSpritePath() {
		CurrentBackgroundSprite = lobbyStageController.GetCurrentBackgroundPath();
		Game.lobbyController.LobbyBackground = CurrentBackgroundSprite;
	}

	public override string GetBackgroundSpritePath() { return CurrentBackgroundSprite; }

	void OnDestroy() {
		if (Game != null) {
			Game.lobbyController.lobbySceneController = null;
		}
	}

	public void NetworkStatusChanged(bool status) {
		if (Game.m_networkStatus.IsNetworkAvailable() && CheckForBadData()) {
			BingoPop.Get ().updatesController.ShowForcedLogout("LobbySceneController", null);
		}
	}

	private bool CheckForBadData() {
		return Game.m_casualNetworkLoader.LoadSequenceFailures > 0 || !BingoPop.Get().m_time.IsTimeAccurate();
	}

	public override void TransitionIn(Action completion, bool animated) {
		if (Game.m_networkStatus.IsNetworkAvailable() && CheckForBadData()) {
			BingoPop.Get ().updatesController.ShowForcedLogout("LobbySceneController", null);
		}
		Game.lobbyController.lobbyIsTransitioning = true;
		OnLobbyTransitionIn.Invoke();

		OnTransitionInComplete = completion;
		TransitionIn_animated = animated;
		gameObject.SetActive(true);
		((BPUserProfiler)Game.m_userProfiler).UpdateUserLocation (UserLocationState.Lobby, null);
		base.TransitionIn(OnTransitionInComplete, TransitionIn_animated);

		CheckForUpdates ();
		Game.Inventory.Save ();

		if (lobbyStageController != null) {
			StagesController currentStageController = lobbyStageController.GetCurrentStageController ();
			if (currentStageController != null) {
				currentStageController.UpdateStageProgress ();
			}
		}

		CheckPromptForStoreRating();
		CheckForFacebookConnectPopup ();
		CheckForDailyGamePlayed();
		CheckForUnpurchasedDripItemPopup ();
	}

	public void CheckForFacebookConnectPopup() {
		bool fbButtonEnabled = BingoPop.Get().features.GetValue("facebook_connect_popup");
		bool isNewUser = Game.m_userProfiler.GetUserLocation() == (int)UserLocationState.Lobby;
		if (fbButtonEnabled && isNewUser && BingoPop.Get().m_networkStatus.IsNetworkAvailable() && !BingoPop.Get().authenticator.IsFacebookConnected()) {
			FacebookConnectPopup popup = (FacebookConnectPopup)WindowController.InstantiateWindowController(FacebookConnectPopup.prefabPath, -1);
			popup.Setup();
			popup.Show ();
		}
	}

	public void CheckPromptForStoreRating() {
		//UniRating check
		if (UniRate.Instance != null) {
			float daysUntill = (float)BingoPop.Get().gameSettings.GetFloat ("ratingPromptDaysUntilPrompt", 3);
			UniRate.Instance.daysUntilPrompt = daysUntill;
			int usesUntill = BingoPop.Get().gameSettings.GetInt ("ratingPromptUsesUntilPrompt", 10);
			UniRate.Instance.usesUntilPrompt = usesUntill;
			if (BingoPop.Get().features.GetValue("new_rating_prompt")) {
				UniRate.Instance.useCustomizedPromptView = true;
				UniRate.Instance.OnPromptedForRating -= TriggerRateUsView;
				UniRate.Instance.OnPromptedForRating += TriggerRateUsView;
			} else {
				UniRate.Instance.useCustomizedPromptView = false;
			}
			UniRate.Instance.TryPromptForRating();
		}
	}

	public void CheckForUnpurchasedDripItemPopup() {
		BingoPop bp = BingoPop.Get();
		if (bp.tutorialController.ShouldLockActionsOnLobbyScreen() || !bp.m_networkStatus.IsOnlineAndTimeValid() || Game.m_userProfiler.GetUserLocation() != (int)UserLocationState.Lobby) {
			return;
		}
		if (bp.storeItems.GetActiveDripItem (Bingo.ReferenceData.RDStoreItem.ProductType.CherryDrip) != null) {
			return;
		}

		RDStore store = bp.stores.GetAvailableStoreByType (RDStore.StoreType.CherryDrip);
		if (store != null) {
			List<StoreItem> storeItems = BingoPop.Get().storeItems.GetStoreItemsFromStore (store);
			StoreItem storeItem = storeItems != null && storeItems.Count > 0 ? storeItems [0] : null;
			if (storeItem != null) {
				string dripItemName = bp.m_rewardGroups.GetRewardGroup (storeItem.rewardGroupName).GetRewards (bp.Inventory) [0].ItemName;
				DripItem dripItem = bp.Inventory.GetItem<DripItem> (dripItemName);
				double now = bp.m_time.UnixSecondsSinceEpoch ();
				if (now >= dripItem.GetPopupResetTime ()) {
					dripItem.SetPopupResetTime (now + 7 * 24 * 60 * 60);
					dripItem.SetNumPopupsShown (0);
				}

				if (dripItem.Quantity == 0) {
					RDDripItem rdItem = bp.dripItems.GetDripItem (dripItemName);
					int numPopupsShown = dripItem.GetNumPopupsShown ();
					if (numPopupsShown < rdItem.popupsPerWeek) {
						dripItem.SetNumPopupsShown (++numPopupsShown);
						CherryCrateInfoPopup popup = (CherryCrateInfoPopup)WindowController.InstantiateWindowController(CherryCrateInfoPopup.prefabPath, -1);
						popup.Setup (bp, storeItem);
						popup.Show ();
					}
				}
			}
		}
	}

	public void TriggerRateUsView() {
		RateUsView ruv = (RateUsView)WindowController.InstantiateWindowController(RateUsView.prefabPath, -1);
		ruv.Setup();
		ruv.Show();
	}

	private void CheckForStageEvents() {
		foreach (var item in Game.stageEvents.GetActiveEvents(Game.GetCurrentTime())) {
			if (!Game.stageEvents.HasViewedPopup(item)) {
				hudController.ShowStageEventWindow(item);
			}
		}
	}

	private void CheckForBoosters() {
		foreach (var item in Game.tileBoosterEvents.GetActiveBoosterEvents()) {
			if (!Game.tileBoosterEvents.HasViewedPopup(item)) {
				hudController.ShowBoosterWindow(item.reference);
			}
		}
	}

	public void CheckForLimitedOffers(bool isResumeGameWindowShowing = false) {
		// Don't want sales to appear on first launch, before we've created the db.
		if (!Game.tutorialController.IsTutorialStepComplete(TutorialController.TutorialStep.JakesShakesTutorial)) {
			return;
		}

		if (Game.Inventory.Xp < 100) {
			return;
		}

		if (isResumeGameWindowShowing) {
			return;
		}

		if (Game.m_userProfiler.GetUserLocation() == (int)UserLocationState.Lobby) {
			Velrilix.Core.VelrilixSubroutineController.StartCoroutine(Game.dynamicSaleItems.ShowSalesAtSurfacePoint(BPDynamicSaleItemSurfacePoint.LobbyFirstLogin));
		} else if (Game.m_userProfiler.GetUserLocation() == (int)UserLocationState.Game) {
			Velrilix.Core.VelrilixSubroutineController.StartCoroutine(Game.dynamicSaleItems.ShowSalesAtSurfacePoint(BPDynamicSaleItemSurfacePoint.Lobby));
		}
	}

	public void CheckForDailyGamePlayed() {
		if (BingoPop.Get().dailyGamePlayedController.DailyGamePlayedPopupAvailable(BingoPop.Get())) {
			DailyGamePlayedPopup popup = (DailyGamePlayedPopup)WindowController.InstantiateWindowController(DailyGamePlayedPopup.prefabPath, -1);
			popup.Setup();
			popup.Show();
		}
	}

	public void CheckForUpdates() {
		if (Game.m_networkStatus.IsNetworkAvailable()) {
			Game.m_collectionEvents.DownloadActiveEventBundles();
			Game.farmCollectionEvents.DownloadActiveEventBundles();
		} else {
			OnEventsUpdated();
		}
	}

	public void UpdatePurchaseHudIcons(bool success) {
		// Display dots on new currency purchases
		Dictionary<string, VelrilixPaymentProduct> purchases = Game.m_paymentProvider.GetUnclaimedPurchases();
		bool coinPurchase = false;
		bool tokenPurchase = false;

		foreach (VelrilixPaymentProduct purchase in purchases.Values) {
			if (Game.userController.IsPurchaseClaimed(purchase.m_transactionID)) {
				continue;
			}
			VelrilixPurchasePayload payload = purchase.m_customPayload;
			foreach (string item in payload.items.Keys) {
				if (item == "tokens") {
					tokenPurchase = true;
				}
				if (item == "cash") {
					coinPurchase = true;
				}

			}
			if (tokenPurchase && coinPurchase) {
				break;
			}
		}
		coinsHudItem.ToggleNotificationIcon (coinPurchase);
		tokensHudItem.ToggleNotificationIcon (tokenPurchase);

		// These features are checked server side, but for ease on first load we'll
		// check them on lobby load.
		string platform = "ios";
#if UNITY_ANDROID
		platform = "android";
#endif
		coinsHudItem.SetStoreOpen (BingoPop.Get().features.GetValue(platform + "_store_cash")); 
		tokensHudItem.SetStoreOpen (BingoPop.Get().features.GetValue(platform + "_store_tokens"));
		shopHudItem.SetStoreOpen (BingoPop.Get().features.GetValue(platform + "_store_general"));
	}
		
	void OnEventsUpdated() {
		OnUpdatesComplete ();
	}

	void OnUpdatesComplete() {
		hudController.UpdateHud();
	}

	// Called when the lobby view scene loads
	public override void OnSceneLoaded() {
		base.OnSceneLoaded();
		TransitionIn(null, true);
		bool resumeGameShowing = false;
		BingoPop bp = BingoPop.Get();
		Game.lobbyController.lobbyIsTransitioning = false;

		String gameFlow = Game.gameFlowController.getCurrentFlow();
		if (Game.gameFlowController.CurrentGameFlowExists ()) {
			Game.gameFlowController.GoToNextStep ();
		} else if (Game.viewStackController.IsLastView (BingoPopGame.GameSceneController.sceneName) && !gameFlow.ToLower ().Contains ("free")) {
			Game.lobbyController.ShowCardSelect (true);
			CheckForLimitedOffers ();
		} else {
			if (BingoPop.Get ().features.GetValue ("resume_game")) {
				ResumeGameController resumeGameController = bp.resumeGameController;
				resumeGameShowing = resumeGameController.SavedDataLoadedSuccessfully () && resumeGameController.ArePendingGameAssetsDownloaded ();
				Game.lobbyController.CheckCrashInfo();
				if (resumeGameShowing) {
					resumeGameWindowView = (ResumeGameWindowView)WindowController.InstantiateWindowController(ResumeGameWindowView.PrefabPath, -1);
					resumeGameWindowView.Setup ();
					resumeGameWindowView.Show ();
				} else {
					resumeGameController.ClearSavedData ();
				}
			} else {
				Game.lobbyController.CheckCrashInfo ();
			}

			CheckForLimitedOffers (resumeGameShowing);
		}

		// IF THE PLAYER HASN'T RESCUED JAKES SHAKES AND THERE IS AN ACTIVE TUTORIAL, GO TO THE CORRECT STAGE
		if (!Game.tutorialController.IsTutorialStepComplete (TutorialController.TutorialStep.JakesShakesTutorial)) {
			Game.lobbyController.SnapToStage(Game.tutorialController.tutorialStageKey);
		} else if (Game.viewStackController.IsLastView (LoadingSceneController.sceneName)) {
			if (PlayerPrefs.HasKey ("FOCUS_STAGE")) {
				Game.lobbyController.SnapToStage (PlayerPrefs.GetString ("FOCUS_STAGE"));
			}
		}

		CheckForBoosters ();

		if (BingoPop.Get().features.GetValue("enable_stage_events")) {
			CheckForStageEvents ();
		}

		if (!alertsShown && !resumeGameShowing) {
			List<Alert> alertsToShow = BingoPop.Get().m_alerts.GetAlertsToShow();
			foreach (Alert a in alertsToShow) {
				ShowAlert(a);
			}

			alertsShown = true;
		}

		if (!resumeGameShowing) {
			// Get user pos in leaderboard and the closest competitor
			BingoPop.Get().m_leaderboards.QueryResults(BingoPop.Get().GetUserID(), null);
		}

		Game.commandQueueController.QueryCommands ();

		// Grab and display currently active collection events
		DateTime now = BingoPop.Get().GetCurrentTime();

		foreach (var collectionEvent in BingoPop.Get().m_collectionEvents.GetAllActiveCollections(now)) {
			if (collectionEvent.showDynamicPopup && collectionEvent.distributorEnd > now) {
				ShowCollectionAlert(collectionEvent);
			}
		}
			
		BingoPop.Get().goalsController.RefreshGoalData (null);

		CheckForUserAge ();
	}

	public void ShowCollectionAlert(Velrilix.Framework.Casual.Events.Collections.CollectionEvent collectionEvent) {
		try {
			Velrilix.Framework.Casual.Events.Collections.CollectionEvents collectionEvents = BingoPop.Get ().m_collectionEvents;
			if (!collectionEvents.HasSeenPopup (collectionEvent) && !BingoPop.Get().tutorialController.ShouldLockActionsOnLobbyScreen()) {
				DynamicEventPopupView dynamicEventPopupView = (DynamicEventPopupView)WindowController.InstantiateWindowController(DynamicEventPopupView.DynamicEventPopupViewPrefab, -1);
				dynamicEventPopupView.Setup (collectionEvent);
				dynamicEventPopupView.Show ();
				collectionEvents.UpdatePopupViewed (collectionEvent, true);
			}
		} catch (UnityException e) {
			Debug.Log ("Error showing alert: " + e.Message);
		}
	}

	public void ShowAlert(Velrilix.Framework.Casual.Alert alert) {
		try {
			AlertWindowController alertWindowView = (AlertWindowController)WindowController.InstantiateWindowController(AlertWindowController.AlertWindowViewPrefab, -1);
			alertWindowView.Setup (alert);
			alertWindowView.Show();
			alert.UpdateViewed();
		} catch (UnityException e) {
			Debug.Log ("Error showing alert: " + e.Message);
		}
	}

	// Called when the lobby view scene unloads
	public override void TransitionOut(Action completion, bool animated) {
		Game.lobbyController.lobbyIsTransitioning = true;
		OnLobbyTransitionOut.Invoke ();
		base.TransitionOut (completion, animated);
	}

	protected override void TransitionOutComplete(Action completion) {
		Game.lobbyController.lobbyIsTransitioning = false;
		base.TransitionOutComplete (completion);
		DynamicLTOImages.clearCache ();
	}

	private void CheckForUserAge() {
		BingoPop bp = BingoPop.Get ();
		if (bp.userController.Xp > 1) {
			return;
		}

		if (!bp.features.GetValue("user_age_check")) {
			return;
		}

		int ageRequired = bp.gameSettings.GetInt(UserAgeWindowController.UserAgeRequiredSettingKey, 18);
		int usersAge = PlayerPrefs.GetInt(UserAgeWindowController.UserAgePrefKey, -1);
		if (usersAge >= ageRequired) {
			return;
		}

		try {
			UserAgeWindowController userAgeWindow = (UserAgeWindowController)WindowController.InstantiateWindowController(UserAgeWindowController.WindowViewPrefab, -1);
			userAgeWindow.Setup (bp, ageRequired);
			userAgeWindow.Show();
		} catch (UnityException e) {
			Debug.Log ("Error showing user age check: " + e.Message);
		}
	}
}
