using Velrilix.Framework.Casual;
using Velrilix.Core;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class LoadingSceneController : GenericSceneController {
	public static string sceneName = "LoadingView";
	private const float TipAnimationDuration = 0.3f;
	private const float TipInterval = 30f;
	private const String TipPrefab = "Prefabs/GameView/TipView";

	public BPText LoadingText;
	public BPText LoadingPercentage;
	public Image loadingBar;
	public GameObject TipContainer;
	public GameObject OwlObject;
	public GameObject DownloadObject;
	private TipView tipView;
	private float currentTipTime = 0f;
	private List<TipData> availableTips = new List<TipData>();
	private float totalTransitionTime = 2.0f;
	private string lastLoadingText = string.Empty;
	private int packageStartCount = -1;
	private float timeToTransition = 0;
	private bool loadingLobby = false;
	private bool Initialized = false;
	private bool bDownloadVisible;
	private bool bStartedWithValidNetwork = false;
	private float owlBobbing = 0;
	private bool forceReset = false;

	private void Awake () {
		gameSceneID = UserController.GameSceneState.LoadingScreen;
		showSuggestedUpdatePopupOnLoad = true;
		// Starting above TipInterval (30 s) makes the first Update call ShowNextTip at once
		// instead of after 30 seconds.
		currentTipTime = 100.0f;
		timeToTransition = 0f;
		lastLoadingText = string.Empty;
		// This prevents seeing a 100% bar and old string on first load
		loadingBar.fillAmount = 0f;
		ResetAvailableTips ();

		if (LoadingPercentage != null) {
			LoadingPercentage.SetText (String.Empty, false, false);
		}
		// Set to true first so the ToggleDownloadImage(false) call below is not skipped by its
		// same-state check, and the owl and download objects get their initial state.
		bDownloadVisible = true;
		ToggleDownloadImage (false);

		Initialized = false;

		// Server state must allow for entry to the loading screen
		BingoPop.Get ().userController.SetScene (UserController.GameSceneState.LoadingScreen);
		// Captured once on entry. Load failures and stale inventory only force a logout if the
		// session began online and with valid time.
		bStartedWithValidNetwork = BingoPop.Get ().IsOnlineAndTimeValid ();
	}

	public override void OnSceneLoaded () {
		base.OnSceneLoaded ();

		loadingLobby = false;
		Initialized = true;

		// Request game announcement from server
		BingoPop.Get ().userController.CacheAnnouncementImages();
	}

	public void ResetAvailableTips () {
		List<String> categories = new List<String>();
		categories.Add ("Standard");
		availableTips = TipData.TipsInCategories (categories);
	}

	private void SetLoadingText (string text) {
		// This skips re-setting identical text on every frame.
		if (lastLoadingText == text) {
			return;
		}

		LoadingText.SetText (text, false, false);
		lastLoadingText = text;
	}

	private void ToggleDownloadImage (bool visible) {
		if (bDownloadVisible == visible) {
			return;
		}
		bDownloadVisible = visible;
		OwlObject.SetActive (!visible);
		DownloadObject.SetActive (visible);
		// The bar is reset when switching between owl and download mode, because each mode fills
		// against a different scale.
		loadingBar.fillAmount = 0;
	}

	private void RunToolTips () {
		currentTipTime += Time.deltaTime;
		if (currentTipTime > TipInterval) {
			ShowNextTip ();
		}
	}

	// Checks everything to make sure we are ready to leave the scene
	// Exits early on any failures
	private bool CheckForPermissionToLeave () {
		CasualGameLoader networkLoader = BingoPop.Get ().m_casualNetworkLoader;
		if (networkLoader.LoadSequenceFailures > 0 && bStartedWithValidNetwork) {
			// forceReset makes the forced logout popup appear only once. Later frames still return
			// false, so the scene never leaves after a reset.
			if (!forceReset) {
				BingoPop.Get ().bLoadingFailure = true;
				forceReset = true;
				BingoPop.Get ().updatesController.ShowForcedLogout ("LoadSequenceFailures", UpdatesController.contentUpdateMessage);
			}
			return false;
		}

		if (!BingoPop.Get().IsGameReady()) {
			return false;
		}

		if (bStartedWithValidNetwork && CasualGame.Get().m_inventory.IsInventoryOutOfDate()) {
			if (!forceReset) {
				forceReset = true;
				BingoPop.Get ().updatesController.ShowForcedLogout ("OnGamePaused", UpdatesController.contentUpdateMessage);
			}
			return false;
		}

		if (forceReset) {
			return false;
		}

		// This block prevents us from having a nearly complete bar go full then backtrack
		// if there are no packages to download.
		if (timeToTransition > 0) {
			timeToTransition -= Time.deltaTime;
			// The 2 s countdown starts only when no package downloads remain. The scene change
			// fires once, on the frame it reaches zero.
			if (!loadingLobby && timeToTransition <= 0) {
				loadingLobby = true;
				TransitionToNextScene ();
			}
		}
		if (!loadingLobby
			&& BingoPop.Get().m_assetController.GetTotalPackageDownloads() <= 0
			&& timeToTransition <= 0) {
			timeToTransition = totalTransitionTime;
		}

		// prevent a second lobby screen launch while our transition timer is still running
		return loadingLobby;
	}

	protected override void Update () {
		base.Update ();
		RunToolTips ();
		if (!Initialized) {
			return;
		}

		// Returns true once the transition has fired, which stops all further bar and text updates
		// in this scene.
		if (CheckForPermissionToLeave()) {
			return;
		}

		if (LoadingText != null && loadingBar != null) {

			// The lerp factor grows from 0 to 1 over totalTransitionTime. For example, 1 s into
			// the 2 s countdown it moves the bar half of the remaining distance to full.
			if (timeToTransition > 0) {
				// GAME IS LOADED AND WE ARE WAIITNG FOR TRANSITION TO LOBBY
				// MAKE IT LOOK LIKE IT IS SWEEPING UP TO THE END
				loadingBar.fillAmount = Mathf.Lerp(loadingBar.fillAmount, 1.0f, (totalTransitionTime - timeToTransition) / totalTransitionTime);
				SetLoadingText("Let's get ready to BINGO!");

			} else if (BingoPop.Get().IsGameReady() && BingoPop.Get ().m_assetController.GetTotalPackageDownloads() > 0) {
				// GAME IS LOADED. PREPPING TO SHOW LOBBY. LOADING ASSETS.

				if (packageStartCount < BingoPop.Get().m_assetController.totalRequestedPackages) {
					// Prevent a divide by 0 when Unity fires final progress load
					packageStartCount = BingoPop.Get().m_assetController.totalRequestedPackages;
				}
				// Progress is measured against the largest requested package count seen so far, so
				// a shrinking request count cannot push the ratio past its real value.
				float pntProgress = BingoPop.Get().m_assetController.GetTotalDownloadProgress(packageStartCount);
				ToggleDownloadImage(true);
				if (loadingBar.fillAmount < pntProgress) {
					loadingBar.fillAmount = Mathf.Lerp(loadingBar.fillAmount, pntProgress, Time.deltaTime * 0.25f);
				}
				SetLoadingText("Getting the latest bingo data...");

			} else {
				// USING STANDARD CASUAL LOADER TO DISPLAY PROGRESS
				timeToTransition = 0;
				CasualGameLoader loader = BingoPop.Get().m_casualNetworkLoader;
				float total = loader.TotalSteps;
				float remaining = loader.StepsRemaining();
				float newLoad = 1.0f - (remaining / total);
				// The bar never moves backwards, even if the step count reports less progress.
				if (newLoad < loadingBar.fillAmount) {
					newLoad = loadingBar.fillAmount;
				}
				float lerp = Mathf.Lerp (loadingBar.fillAmount, newLoad, Time.deltaTime * 0.15f);
				// If TotalSteps is 0, the division above yields NaN, and NaN must not reach
				// fillAmount.
				if (float.IsNaN(lerp)) {
					lerp = 0;
				}
				loadingBar.fillAmount = lerp;
				SetLoadingText(BingoPop.Get().GetLoadingString());
			}


			// MOVE OWL ALONG BAR
			Vector2 pnt = OwlObject.GetRectTransform().anchoredPosition;
			// The owl's x position follows the filled width. For example, a 600-unit-wide bar at
			// 0.5 fill puts it at 300.
			pnt.x = loadingBar.rectTransform.rect.width * loadingBar.fillAmount;
			owlBobbing += Time.deltaTime * 3;
			// This adds a small cosine offset to y on every frame. The phase advances 3 rad/s,
			// which gives a cycle of about 2.1 s.
			pnt.y += (float)Math.Cos(owlBobbing) * 0.1f;
			OwlObject.GetRectTransform().anchoredPosition = pnt;

			// RUN PERCENTAGES
			if (LoadingPercentage != null) {
				// The "0" format rounds the value, so a fill of 0.456 shows as "46%".
				LoadingPercentage.SetText(((loadingBar.fillAmount * 100).ToString("0") + "%"), false, false); 
			}
		}
	}

	private void TransitionToNextScene() {
		// The lobby opens when the tutorial is unfinished, when there are no announcements, or
		// when the device is offline. In those cases the cached announcement images are not
		// needed, so the cache is released.
		if (!BingoPop.Get().tutorialController.IsTutorialStepComplete(TutorialController.TutorialStep.JakesShakesTutorial)
			|| BingoPop.Get().userController.announcements.ActiveAnnouncements().Count == 0
			|| !BingoPop.Get().m_networkStatus.IsNetworkAvailable()) {
			// Need to show the lobby so new users can do the tutorial.
			Game.m_sceneManager.LoadScene(LobbySceneController.sceneName, null, null);
			BingoPop.Get ().userController.DestroyAnnouncementCache();
		} else {
			Game.m_sceneManager.LoadScene("AnnouncementView", null, null);
		}
	}

	private void ShowNextTip () {
		if (tipView != null) {
			tipView.AnimateOut (TipAnimationDuration);
			tipView = null;
		}
		if (BingoPop.Get().IsGameReady()) {
			// Don't want a tip view showing up at the actual start of the gameplay.
			currentTipTime = 0f;
			return;
		}
		tipView = ( (GameObject) Instantiate(Resources.Load (TipPrefab)) ).GetComponent< TipView > ();
		tipView.transform.SetParent(TipContainer.transform, false);

		if (availableTips.Count == 0) {
			ResetAvailableTips();
		}

		int randomInt = UnityEngine.Random.Range (0, availableTips.Count - 1);
		tipView.Configure (availableTips [randomInt]);
		availableTips.RemoveAt (randomInt);

		tipView.AnimateIn (TipAnimationDuration);
		currentTipTime = 0f;
	}

	override protected void TransitionOutComplete(Action completion) {
		base.TransitionOutComplete (completion);
	}
}
