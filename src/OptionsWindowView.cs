/*
 * Options window that decides on Start which sections appear for the current build and feature
 * set, and keeps the Google Play connected or disconnected elements in step with authentication.
 * Update polls the Google Play controller every half second on non-Amazon builds, and
 * GooglePlayOptionsPanel also calls SetGoogleConnection directly after connect or disconnect.
 * Feedback, rate-us and restore-purchase buttons first check for a network connection and show an
 * offline message instead when there is none. When localization is enabled, language buttons are
 * built from the selectable cultures and the panel's minimum height is sized to fit their grid.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OptionsWindowView : WindowController
{
	public static string PrefabPath = "Prefabs/LobbyView/OptionsWindowView";
	private const string LanguageButtonPrefabPath = "Prefabs/LobbyView/Options/LanguageBPButton";
	public GameObject debugGridView;
	public GameObject debugPanel;
	public SoundOptions soundPanel;
	public GameObject RateUsButton;
	public GameObject NotificationsButton;
	public GameObject languagesGridView;
	public GameObject languagesPanel;

	public GameObject googlePlayRow;
	
	public GameObject googlePlayConnectedElements;
	public GameObject googlePlayDisconnectedElements;

	public GameObject appleGameCenterRow;
	
	public GameObject appleGameCenterConnectedElements;
	public GameObject appleGameCenterDisconnectedElements;
	
	public GameObject restorePurchasesButton;
	public GameObject accountsSection;
	public GameObject facebookSection;
	public GameObject feedbackButton;

	public GameObject helpshift_FAQ;
	public GameObject helpshiftContact;
	public LayoutElement communicationsPanel;
	public GridLayoutGroup communicationsGridLayout;
	private const string privacyPolicyURL = "https://www.gamestudio.example/privacy";
	private const string termsOfServiceURL = "https://www.gamestudio.example/tos";

	/// <summary>
	/// Seconds since the last auth poll; reset to 0 each time it reaches the interval.
	/// </summary>
	private float googlePlayAuthCheckTimer = 0;
	private const float GooglePlayAuthCheckInterval = .5f;

	public class LanguageData
	{
		public string languageCode;
		public string displayName;
	}

	public override void Setup()
	{
		base.Setup();

		// The debug panel starts hidden every time the window is set up.
		debugPanel.SetActive(false);
	}
	
	// Use this for initialization
	public override void Start () 
	{
		base.Start();
		
		feedbackButton.SetActive(true);

		helpshift_FAQ.SetActive (false);
		helpshiftContact.SetActive (false);
		
		if (soundPanel != null)
		{
			soundPanel.Initialize();
		}
		
		// On non-Amazon builds the Google row is shown and filled at once below, so the right
		// elements appear before the first Update poll.
		if (!VelrilixSettings.BuildPlatformAmazon)
		{
			googlePlayRow.SetActive(true);
			appleGameCenterRow.SetActive(false);
		}

		if (VelrilixSettings.BuildPlatformAmazon)
		{
			googlePlayRow.SetActive(false);
			appleGameCenterRow.SetActive(false);
		}
		else
		{
			this.SetGooglePlaySectionState();
		}
		
		// Restore purchases is always hidden here, so the check below always hides the accounts
		// section too.
		restorePurchasesButton.SetActive(false);
		
		if(!restorePurchasesButton.activeSelf)
		{
			accountsSection.SetActive(false);
		}
		
		if (BingoPop.Get().features.GetValue("use_localization"))
		{
			SetLanguageButtons();
		}
		else
		{
			languagesPanel.SetActive(false);
		}

		if(facebookSection != null)
		{
			// The Facebook section appears only while the account is not connected to Facebook.
			facebookSection.SetActive(!BingoPop.Get().authenticator.IsFacebookConnected());
		}
	}

	protected override void Update()
	{
		base.Update();

		// Amazon builds hide the Google row in Start and skip polling entirely.
		if(VelrilixSettings.BuildPlatformAmazon)
		{
			return;
		}
		
		googlePlayAuthCheckTimer += Time.deltaTime;
		
		// e.g. at 60 frames a second the timer passes 0.5 after about 30 frames; the state is then
		// refreshed and counting restarts from zero, dropping any overshoot.
		if(googlePlayAuthCheckTimer >= GooglePlayAuthCheckInterval)
		{
			googlePlayAuthCheckTimer = 0;
			SetGooglePlaySectionState();
		}
	}
	
	protected void SetGooglePlaySectionState()
	{
		if(BingoPop.Get().googlePlayController.IsAuthenticatedWithGoogleGameService())
		{
			this.SetGoogleConnection(true);
		}
		else
		{
			this.SetGoogleConnection(false);
		}
	}

	public void OnFeedbackButtonClicked()
	{
		if(!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
		{
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!", true);
			return;
		}
		
		var windowView = (FeedbackWindowView)WindowController.InstantiateWindowController(FeedbackWindowView.WindowPrefab, -1);
		windowView.Setup();
		windowView.Show();
		// The options window closes once the feedback window is shown.
		Hide(0);
	}

	public void OnRateUsButtonClicked()
	{
		if(!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
		{
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!", true);
			return;
		}
		
		BingoPop.Get().analytics.SendLegacyLog("rate_us", "user_clicked_in_settings");
		DisplayRateUsPrompt();
	}

	protected void DisplayRateUsPrompt()
	{
		UniRate.Instance.RateIfNetworkAvailable();
	}

	public void OnRestorePurchasesButtonClicked()
	{
		if(!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
		{
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!", true);
			return;
		}
		
		// No callback is passed, so nothing in this window reacts when restoring finishes.
		BingoPop.Get().m_paymentProvider.RestorePurchases(null);
	}

	/// <summary>
	/// Shows Apple's connected or disconnected elements and hides all Google elements; when
	/// disconnected it also hides the whole Apple row.
	/// </summary>
	public void SetAppleGameCenterConnection(bool connected)
	{
		if (connected)
		{
			appleGameCenterConnectedElements.SetActive(true);
			appleGameCenterDisconnectedElements.SetActive(false);
			googlePlayConnectedElements.SetActive(false);
			googlePlayDisconnectedElements.SetActive(false);
		}
		else
		{
			appleGameCenterConnectedElements.SetActive(false);
			appleGameCenterDisconnectedElements.SetActive(true);
			googlePlayConnectedElements.SetActive(false);
			googlePlayDisconnectedElements.SetActive(false);
			appleGameCenterRow.SetActive(false);
		}
	}

	/// <summary>
	/// Exactly one of the two Google groups ends up active, and all Apple elements are hidden in
	/// both cases.
	/// </summary>
	public void SetGoogleConnection(bool connected)
	{
		if (connected)
		{
			appleGameCenterConnectedElements.SetActive(false);
			appleGameCenterDisconnectedElements.SetActive(false);
			googlePlayConnectedElements.SetActive(true);
			googlePlayDisconnectedElements.SetActive(false);
		}
		else
		{
			appleGameCenterConnectedElements.SetActive(false);
			appleGameCenterDisconnectedElements.SetActive(false);
			googlePlayConnectedElements.SetActive(false);
			googlePlayDisconnectedElements.SetActive(true);
		}
	}

	public void SetLanguageButtons()
	{
		var languagesList = new List<LanguageData>();
		var cultures = BingoPop.Get().cultureFunnels.SelectableCultures();
		
		foreach(var culture in cultures)
		{
            // The culture coded "ar" gets no button and is not counted toward the rows used for
            // the height below.
            if(culture.culture == "ar")
            {
                continue;
            }

			languagesList.Add(new LanguageData
			{
				languageCode = culture.culture,
				displayName = culture.displayName
			});
			
			// Each button is parented to the grid with scale reset to 1, so the grid layout
			// positions it.
			var buttonObject = (GameObject)Instantiate(Resources.Load(LanguageButtonPrefabPath));
			var bpButton = buttonObject.GetComponent<BPUIButton>();
			var languageButton = buttonObject.GetComponent<BDLanguageSelect>();
			languageButton.languageCode = culture.culture;
			
			bpButton.SetText(culture.displayName);
			bpButton.gameObject.transform.SetParent(languagesGridView.transform);
			bpButton.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		}

		GridLayoutGroup gridlayout = languagesGridView.GetComponent<GridLayoutGroup>();
		int firstY = (int)languagesGridView.GetRectTransform().anchoredPosition.y;
		int itemHeight = (int)(gridlayout.cellSize.y);
		int ySpacing = (int)gridlayout.spacing.y;
		int constraintCount = gridlayout.constraintCount;
		// Rows round up; e.g. 7 languages in 3 columns take 3 rows.
		int numRows = Mathf.CeilToInt((float)languagesList.Count / constraintCount);

		// e.g. a grid anchored at y -20 with 80-unit cells and 10 spacing over 3 rows gives 20 +
		// 90 * 3 + 10 = 300; cell height and spacing are truncated to whole units first.
		languagesPanel.GetComponent<LayoutElement>().minHeight = Mathf.Abs(firstY)  +
		                                                           (float)(((itemHeight + ySpacing) * numRows) +
		                                                           ySpacing);
	}

	public void OnPrivacyPolicyButtonClick()
	{
		Application.OpenURL(privacyPolicyURL);
	}

	public void OnTermsOfServiceButtonClick()
	{
		Application.OpenURL(termsOfServiceURL);
	}
}
