/*
 * Runs the powerup card screen shown before a round: the player pays coins to spin reels defined
 * by the stage's slot machine cost levels, can page back and forth through earlier rolls, and
 * presses Play to copy the cards currently shown on the reels into the current game config. Setup
 * reads the cost levels and fills the rarity lists and price labels. HandleSpin rolls a set of
 * cards, stores it in powerupRolls, animates it and charges for it. The scroll methods replay
 * stored rolls onto the same reels. If the stage has a free hidden cost level, ShouldSkip rolls
 * once and bypasses the screen. On hide, the game flow moves on if Play was pressed and otherwise
 * goes back to card selection.
 */
using UnityEngine;
using System.Collections.Generic;
using Bingo.ReferenceData;
using UnityEngine.UI;

public class PowerCardsView : WindowController {

	public static string PowerCardsViewPrefab = "Prefabs/PowerupCards/powerCardView";
	private const string backoutPrefabName = "Prefabs/PowerupCards/powerupBackoutAlert";

	private PowerupCardSlotCostData standardCostLevel;
	private PowerupCardSlotCostData premiumCostLevel;

	public Dictionary<string, BingoPopGame.BPPowerupData> powerupDict = new Dictionary<string, BingoPopGame.BPPowerupData>();

	public GameObject hintText;
	public GameObject powerupSimpleListItemPrefab;
	public RectTransform powerupListCommon;
	public RectTransform powerupListRare;
	public RectTransform powerupListEpic;

	public PowerupCardReel[] powerupCardReels;
	private GameObject tutorialArrow;

	// Gameplay variables
	public List<BingoPopGame.BPPowerupData[]> powerupRolls = new List<BingoPopGame.BPPowerupData[]>();
	/// <summary>
	/// Index of the roll shown on the reels. The scroll methods clamp it to the range 0 to
	/// powerupRolls.Count - 1.
	/// </summary>
	public int currentPowerupRollIndex = 0;
	private string spinType = "standard";

	// Powerup game variables
	private int powerupCost = 0;
	/// <summary>
	/// Counted in HandleSpin once a matching cost level is found, and sent with the play log. The
	/// config's own spin counters are bumped separately in ChargeForSpin.
	/// </summary>
	public int standardSpins;
	public int premiumSpins;

	protected BingoPopGame.BPGameLogicConfig m_gameConfig;

	// UI
	public BPText tutorialText;

	// Spin cost labels
	public BPText spinCost;
	public BPText EpicSpinCost;
	public BPText singleSpinCost;

	// Buttons
	public BPButton PlayButton;
	public BPButton SpinButton;
	public BPButton EpicSpinButton;
	public BPButton SingleDrawButton;

	public BPButton arrowLeftButton;
	public BPButton arrowRightButton;

	// Audio
	public AudioClip playNoPowerups;
	public AudioClip playWithPowerups;

	// Animation
	public PowerCardsAnimationEventHandler CardAnimationEventHandler;
	public Animator CardAnimator;
	public PowerCardsDrawCount cardDrawDisplay;

	// Background Coin & cherry icons
	public GameObject coinsIcon;
	public GameObject cherryIcon;
    
    /// <summary>
    /// When the stage's slot machine has a free hidden level, this rolls once, loads the reels and
    /// writes the cards into the config, then skips the screen. Without a slot machine or a free
    /// level, the base class decides whether to skip.
    /// </summary>
    public override bool ShouldSkip() {
        m_gameConfig = BingoPop.Get().m_CurrentGameConfig;
        
        RDPowerupCardSlotMachine slotMachine = BingoPop.Get().powerupSlots.GetSlotMachineDataByRef (m_gameConfig.StageData.powerupCardSlotMachineRef);
        if (slotMachine != null) {
            // Look for free spins
			PowerupCardSlotCostData freeShow = slotMachine.GetCostLevel("free_hidden_powerup_slot_spin");
            if (freeShow != null) {
                // The reels are filled even though the screen is never shown, because
                // AddPowerupToGameConfig reads the cards from the reels rather than from the roll
                // array.
                BingoPopGame.BPPowerupData[] powerupsData = SelectPowerups( freeShow );
                InitializeReelsWithPowerupData(powerupsData);
                AddPowerupToGameConfig();
                m_gameConfig.m_skippedPowerupsScreen = true;
                return true;
            }
        }
        
        return base.ShouldSkip();
    }

	public override void Setup() {

		base.Setup();
		// Cleared on each setup so that a reused view returns to card selection on hide unless
		// Play is pressed again.
		playButtonClicked = false;

        // load game config
        m_gameConfig = BingoPop.Get().m_CurrentGameConfig;

		// Returning here leaves the cost levels, buttons and arrows untouched, so later calls that
		// price a spin will find no cost level.
		if (m_gameConfig == null) {
			Debug.Log("PowerCardsView: game config was null.");
			return;
		}

		// load powerup cost data
		RDPowerupCardSlotMachine slotMachine = BingoPop.Get().powerupSlots.GetSlotMachineDataByRef(m_gameConfig.StageData.powerupCardSlotMachineRef);
		if (slotMachine != null) {
			standardCostLevel = slotMachine.GetCostLevel("standard");
			premiumCostLevel = slotMachine.GetCostLevel("premium");
			// A premium level brings the spin and epic spin buttons; without one, only the single
			// draw button is shown. Both stay as they were when there is no slot machine.
			this.SpinButton.gameObject.SetActive (premiumCostLevel != null);
			this.EpicSpinButton.gameObject.SetActive (premiumCostLevel != null);
			this.SingleDrawButton.gameObject.SetActive (premiumCostLevel == null);
		}

		this.SetBackButtonAsCloseButton ();

		// With no slot machine there is no free level either.
		PowerupCardSlotCostData freeShow = slotMachine != null ? slotMachine.GetCostLevel("free_hidden_powerup_slot_spin") : null;

		// With a free level present, or no slot machine, Initialize builds no lists or cost labels,
		// matching the skip path in ShouldSkip.
		this.Initialize (freeShow != null || slotMachine == null);
        // When the screen opens over the lobby, it forces the overlay on and hides the coin and
        // cherry background icons.
        StackableViewController sceneController = BingoPop.Get().viewStackController.m_ActiveSceneController as StackableViewController;
        if (sceneController.gameSceneID == UserController.GameSceneState.LobbyView) {
			this.showOverlay = DialogController.ConditionalBool.True;
			this.coinsIcon.SetActive(false);
			this.cherryIcon.SetActive(false);
		}
		// The animator stays off until OnShowComplete turns it on.
		this.CardAnimator.gameObject.SetActive(false);
		this.HandleArrowButtonStates();
		this.tutorialText.gameObject.SetActive(false);
        PlayerPrefs.SetInt("did_finish_round", 0);
		SetViewAsLastSibling();
	}

	/// <summary>
	/// Removes the tutorial arrows only if this view created one and the app instance still exists.
	/// </summary>
	public void OnDestroy() {
		if (BingoPop.Get () != null && tutorialArrow != null) {
			BingoPop.Get ().tutorialController.RemoveArrows (TutorialController.TutorialStep.ClickedPowerupCardArrow);
			this.tutorialArrow = null;
		}
	}
	
	/// <summary>
	/// Once any roll has been paid for, leaving goes through the back-out confirmation, which is
	/// handed this view. Otherwise the view hides at once, and OnHideComplete then returns to card
	/// selection.
	/// </summary>
	public void OnBackButtonClicked() {
		if (this.powerupRolls.Count > 0) {
			PowerCardsBackoutView view = (PowerCardsBackoutView)WindowController.InstantiateWindowController(
                backoutPrefabName, -1, WindowView.WindowTheme.Unset);
			view.Setup(this);
			view.Show();
			warningViewShowing = true;
		} else {
			this.Hide(0f);
		}
	}

	private bool warningViewShowing = false;

	/// <summary>
	/// Clears the flag so that Escape, checked in Update, can open the back flow again.
	/// </summary>
	public void OnWarningViewHide() {
		warningViewShowing = false;
	}

	public void OnHelpButtonClicked() {
		PowerCardsHelpView view = (PowerCardsHelpView)WindowController.InstantiateWindowController(PowerCardsHelpView.PowerCardsHelpPrefab, -1, WindowView.WindowTheme.Unset);
		view.Setup();
		view.Show();
		view.SetViewAsLastSibling();
	}

	/// <summary>
	/// One name list is shared across both cost levels, so a powerup that appears on standard and
	/// premium reels is listed once. For example, if standard has extra_daub and premium has
	/// extra_daub and instant_bingo, you get one rare entry and one epic entry.
	/// </summary>
	private void Initialize(bool shouldSkip) {
		if (shouldSkip) {
			return;
		}
			
		List<string> usedPowerupNames = new List<string>();

		this.InitializePowerupsForCostLevel(this.standardCostLevel, usedPowerupNames);
		this.InitializePowerupsForCostLevel(this.premiumCostLevel, usedPowerupNames);

		// The standard level is assumed to exist here. The spin and single draw labels both show
		// the standard price, formatted by N0 with group separators, such as 12500 shown as 12,500
		// in an English culture.
		this.spinCost.SetText(this.standardCostLevel.PowerupCost(m_gameConfig.m_totalCards, m_gameConfig.m_currentBetPerCard).ToString("N0"));
		this.singleSpinCost.SetText(this.standardCostLevel.PowerupCost(m_gameConfig.m_totalCards, m_gameConfig.m_currentBetPerCard).ToString("N0"));
		if (this.premiumCostLevel != null) {
			this.EpicSpinCost.SetText(this.premiumCostLevel.PowerupCost(m_gameConfig.m_totalCards, m_gameConfig.m_currentBetPerCard).ToString("N0"));
			// The hint appears only when a premium level exists.
			this.hintText.SetActive(true);
		} else {
			this.hintText.SetActive(false);
		}
	}

	/// <summary>
	/// Walks every card key on every reel of the level. A key already seen is skipped. A key
	/// missing from the catalog is still marked as used, so it is not looked up again on the other
	/// level.
	/// </summary>
	private void InitializePowerupsForCostLevel(PowerupCardSlotCostData costData, List<string> usedPowerupNames) {
		if (costData == null) {
			return;
		}

		for (int i = 0; i < costData.reels.Count; i++) {
			foreach (string key in costData.reels[i].cards.Keys) {
				if (usedPowerupNames.Contains(key)) {
					continue;
				}
				usedPowerupNames.Add(key);

				RDPowerupItem powerupItem = null;
				if (BingoPop.Get() != null) {
					powerupItem = BingoPop.Get().Catalogs.GetPowerupItem(key);
				}
				if (powerupItem == null) {
					continue;
				}
				PowerupSimpleListItem listItem = Object.Instantiate(this.powerupSimpleListItemPrefab).GetComponent<PowerupSimpleListItem>();

				// These rarity groups match the switch in PowerupCardReel.SetupCard that picks
				// backgrounds and badges. Change both together.
				switch (key) {
				case "instant_bingo":
				case "double_daub":
				case "triple_daub":
				case "quadruple_daub":
					listItem.GetRectTransform().SetParent(this.powerupListEpic, false);
					break;
				case "extra_daub":
					listItem.GetRectTransform().SetParent(this.powerupListRare, false);
					break;
				default:
					listItem.GetRectTransform().SetParent(this.powerupListCommon, false);
					break;
				}
				// Each new item is moved to the top of its list, so the lists show items in the
				// reverse of the order they were found.
				listItem.GetRectTransform().SetAsFirstSibling();
				listItem.Initialize(powerupItem);
			}
		}
	}

	/// <summary>
	/// Turns on the card animator that Setup disabled. The help view opens automatically only the
	/// first time, tracked with a PlayerPrefs flag.
	/// </summary>
	protected override void OnShowComplete() {
		this.CardAnimator.gameObject.SetActive(true);
		if(PlayerPrefs.GetInt("seen_powerup_cards_help", 0) == 0) {
			PowerCardsHelpView view = (PowerCardsHelpView)WindowController.InstantiateWindowController(PowerCardsHelpView.PowerCardsHelpPrefab, -1, WindowView.WindowTheme.Unset);
			view.Setup();
			view.Show();
			PlayerPrefs.SetInt("seen_powerup_cards_help", 1);
		}
		base.OnShowComplete();
	}

	private void DisableArrowButtons() {
		this.arrowLeftButton.button.interactable = false;
		this.arrowRightButton.button.interactable = false;
	}

	public void EnableSpinButtons() {
		this.SpinButton.button.interactable = true;
		this.EpicSpinButton.button.interactable = true;
		this.SingleDrawButton.button.interactable = true;
	}

	public void DisableSpinButtons() {
		this.SpinButton.button.interactable = false;
		this.EpicSpinButton.button.interactable = false;
		this.SingleDrawButton.button.interactable = false;
	}

	/// <summary>
	/// Recomputes both arrow states from the index and the roll count. For example, with 3 rolls at
	/// index 1 both arrows are enabled and the display shows 2 of 3; at index 2 only the left arrow
	/// is enabled.
	/// </summary>
	public void HandleArrowButtonStates() {
		//Disable the left and right arrows if we're on the appropriate cards.
		if(currentPowerupRollIndex <= 0) {
			this.arrowLeftButton.button.interactable = false;
		} else {
			this.arrowLeftButton.button.interactable = true;
		}
		
		if(this.currentPowerupRollIndex >= this.powerupRolls.Count - 1) {
			this.arrowRightButton.button.interactable = false;
		} else {
			this.arrowRightButton.button.interactable = true;
		}
		
		this.cardDrawDisplay.SetDrawCount(currentPowerupRollIndex + 1, powerupRolls.Count);
	}
	
	/// <summary>
	/// The Play paths set playButtonClicked before hiding, which sends the flow to the next step.
	/// Any other hide, such as backing out, returns to card selection.
	/// </summary>
	protected override void OnHideComplete() {
		if (playButtonClicked) {
			BingoPop.Get ().gameFlowController.GoToNextStep ();
		} else {
			BingoPop.Get ().gameFlowController.GoToStep (eGameFlowID.CardSelectScreen);
		}
		base.OnHideComplete ();
	}

	// This function returns false if no powerupCard is chosen.
	private bool AddPowerupToGameConfig() {
		// Clearing first means that calling this again, after ShouldSkip or a second Play press,
		// replaces the config's powerups instead of adding to them. Reels with no data are
		// skipped.
		m_gameConfig.ClearPowerups();
		bool hasPowerup = false;
		for (int i = 0; i < this.powerupCardReels.Length; i++) {
			if (this.powerupCardReels[i].powerupData != null) {
				m_gameConfig.AddPowerup(this.powerupCardReels[i].powerupData);
				hasPowerup = true;
			}
		}
		return hasPowerup;
	}

	private bool playButtonClicked = false;

	/// <summary>
	/// The config is written before logging and before any prompt. With no cards, an optional
	/// feature flag shows a prompt whose confirmation continues through OnPowerupCardsConfirmed.
	/// With cards, the highlights are hidden and the EndWithCards animation is started. This path
	/// does not call Hide itself.
	/// </summary>
	public void PlayButtonClicked() {
        bool hasPowerup = AddPowerupToGameConfig();
		LogPlayButtonClicked();
		if (!hasPowerup) {
			if (BingoPop.Get().features != null && BingoPop.Get().features.GetValue("BP_Powerups_Catch_Screen")) {
				var prefab = "Prefabs/LobbyView/HighStakes/HighStakesPowerupPromptView";
				var dialog = WindowController.InstantiateWindowController(prefab, -1, WindowView.WindowTheme.Unset) as HighStakesPowerupPromptView;
				dialog.Setup(OnPowerupCardsConfirmed);
				dialog.Show();
			} else {
				OnPowerupCardsConfirmed();
			}
		} else {
			playButtonClicked = true;
			BingoPop.Get().audioManager.PlaySound(playWithPowerups);
			foreach (var card in powerupCardReels) {
                card.HideBurst();
            }
			this.CardAnimator.SetBool("EndWithCards", true);
		}
	}

	/// <summary>
	/// Shared by the direct path and the prompt callback. Setting the flag before Hide is what
	/// makes OnHideComplete advance the flow.
	/// </summary>
	private void OnPowerupCardsConfirmed()
	{
		playButtonClicked = true;
		BingoPop.Get().audioManager.PlaySound(playNoPowerups);
		Hide(0f);
		this.CardAnimator.SetBool("EndNoCards", true);
	}
        
	/// <summary>
	/// When any roll exists, the keys power_up1 to power_upN name the cards on the shown reels.
	/// This assumes every reel holds data. The cost value is the running powerupCost for this
	/// screen.
	/// </summary>
	private void LogPlayButtonClicked() {
		var data = new Dictionary<string, object>();
		if (this.powerupRolls.Count > 0) {
            for (int i = 0; i < this.powerupCardReels.Length; i++) {
                string card = this.powerupCardReels[i].powerupData.m_powerupItemName;
                data.Add("power_up" + (i+1), card);
            }
		}
        data.Add(GameLogConstants.RoundID, m_gameConfig.GetRoundID().ToString());
        data.Add("cost", powerupCost);
        data.Add("spins", powerupRolls.Count);
		data.Add("standard_spins", standardSpins);
        data.Add("premium_spins", premiumSpins);
        BingoPop.Get().analytics.SendLegacyLog(GameLogType.PowerupCards, "play", data);
    }
        
    /// <summary>
    /// Order of steps: price the chosen level, open the cash store and stop if coins are short,
    /// roll and store the new set, show it with an animation, then charge, lock the arrows and log.
    /// The new roll always becomes the current index, even if the player was paging back.
    /// </summary>
    public void HandleSpin (bool isEpic) {
        int spinCost = 0;
        // get the spin cost
        if (isEpic) {
            if (this.premiumCostLevel == null) {
                Debug.Log ("ERROR: no premium cost level, cannot complete spin!");
                return;
            }
            spinCost = this.premiumCostLevel.PowerupCost(m_gameConfig.m_totalCards, m_gameConfig.m_currentBetPerCard);
            premiumSpins++;
        } else {
            if (this.standardCostLevel == null) {
                Debug.Log ("ERROR: no standard cost level, cannot complete spin!");
                return;
            }
            spinCost = this.standardCostLevel.PowerupCost(m_gameConfig.m_totalCards, m_gameConfig.m_currentBetPerCard);
            standardSpins++;
        }
        
        powerupCost += spinCost;
        if (BingoPop.Get().Inventory.Coins < spinCost) {
            BingoPop.Get().lobbyController.ShowImpulseCashStore(spinCost);
            return;
        }
        
        DisableSpinButtons();
        
        PowerupCardSlotCostData costData;
        if (isEpic) {
            costData = this.premiumCostLevel;
        } else {
            costData = this.standardCostLevel;
        }
        BingoPopGame.BPPowerupData[] powerupData = SelectPowerups(costData);
        this.powerupRolls.Add(powerupData);
        this.currentPowerupRollIndex = this.powerupRolls.Count - 1;
        this.InitializeReelsWithPowerupData(powerupData);
        
        // The first roll reveals the cards, and later rolls play the replace animation.
        if (this.powerupRolls.Count == 1) {
            this.CardAnimator.SetBool("ShowCards", true);
        } else {
            this.CardAnimator.SetTrigger("GetNewCards");
        }
        
        // dock the player the coins after they've seen the spin
        this.ChargeForSpin(isEpic);

		// Only HandleArrowButtonStates turns the arrows back on.
		this.DisableArrowButtons();
		this.LogSpin(powerupData, powerupCost, isEpic);
	}

	/// <summary>
	/// spin_number is the roll count after the new roll was added, so the first spin logs 1. The
	/// cost argument is the running total, not this spin's price.
	/// </summary>
	private void LogSpin(BingoPopGame.BPPowerupData[] powerUpData, int powerupCost, bool isEpic) {
		if (isEpic) {
			this.spinType = "premium";
		} else {
			this.spinType = "standard";
		}

		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add(GameLogConstants.RoundID, m_gameConfig.GetRoundID().ToString());
		for (int i = 0; i < powerUpData.Length; i++) {
            string card = powerUpData[i].m_powerupItemName;
            data.Add("power_up" + (i+1), card);
        }
		data.Add("spin_number", this.powerupRolls.Count);
		data.Add("spin_type", this.spinType);
		data.Add("cost", powerupCost);
		BingoPop.Get().analytics.SendLegacyLog(GameLogType.PowerupCards, "spin", data);
	}

	/// <summary>
	/// Reel i gets entry i of the roll. Rolls are sized by the cost level's reel count, so that
	/// count has to fit the powerupCardReels array.
	/// </summary>
	private void InitializeReelsWithPowerupData(BingoPopGame.BPPowerupData[] powerUpData) {
		for (int i = 0; i < powerUpData.Length; i++) {
			this.powerupCardReels[i].InitializeWithPowerup (powerUpData[i]);
		}
	}

	/// <summary>
	/// Shows the arrow at most once per view, only after a second roll exists and only while the
	/// tutorial step is incomplete. It is parented to the left arrow button, and its negative x
	/// scale mirrors it.
	/// </summary>
	public void ShowTutorialHelper() {
		if(this.tutorialArrow == null && this.powerupRolls.Count > 1 && !BingoPop.Get().tutorialController.IsTutorialStepComplete(TutorialController.TutorialStep.ClickedPowerupCardArrow)) 
		{
			this.tutorialArrow = BingoPop.Get().tutorialController.InstantiateArrow(TutorialController.TutorialStep.ClickedPowerupCardArrow, 0f, 0f, 305f);
			this.tutorialArrow.transform.SetParent(this.arrowLeftButton.transform, false);
			this.tutorialArrow.transform.position = this.arrowLeftButton.transform.position;
				
			this.tutorialArrow.GetRectTransform ().anchoredPosition = new Vector2(-74.0f, -82.0f);
			Vector3 arrowScale = new Vector3(-0.8f, 0.8f, 1.0f);
			this.tutorialArrow.transform.localScale = arrowScale;
				
			this.tutorialText.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Going back while the tutorial arrow is visible completes that tutorial step. Both button
	/// groups are disabled after any scroll, including one that hit a boundary and played no
	/// animation.
	/// </summary>
	public void HandleCardScroll(bool isForward) {
		if (isForward) {
			this.ScrollCardsForwards ();
		} else {
			if (this.tutorialArrow != null) {
				BingoPop.Get ().tutorialController.CompleteTutorialStep (TutorialController.TutorialStep.ClickedPowerupCardArrow);
				this.tutorialText.gameObject.SetActive (false);
			}
			this.ScrollCardsBackwards ();
		}

		this.DisableArrowButtons ();
		this.DisableSpinButtons ();
	}

	/// <summary>
	/// At the first roll, the index is only clamped and no animation plays. Otherwise the previous
	/// roll is reloaded and the cards shift right.
	/// </summary>
	private void ScrollCardsBackwards() {
		if (this.currentPowerupRollIndex <= 0) {
			this.currentPowerupRollIndex = 0;
			return;
		}
        
		this.currentPowerupRollIndex--;
		InitializeReelsWithPowerupData (this.powerupRolls [this.currentPowerupRollIndex]);
		CardAnimator.SetTrigger("ShiftCardsRight");
	}

	/// <summary>
	/// At the newest roll, the index is only clamped. Otherwise the next stored roll is reloaded
	/// and the cards shift left.
	/// </summary>
	private void ScrollCardsForwards() {
		if (this.currentPowerupRollIndex >= this.powerupRolls.Count - 1) {
			this.currentPowerupRollIndex = this.powerupRolls.Count - 1;
			return;
		}

		this.currentPowerupRollIndex++;
		this.InitializeReelsWithPowerupData (this.powerupRolls[this.currentPowerupRollIndex]);
		CardAnimator.SetTrigger("ShiftCardsLeft");
	}

	/// <summary>
	/// Recomputes the price from the same level HandleSpin used. It charges cash under
	/// powerup_cards_premium or powerup_cards_standard, tagged with the stage ref.
	/// </summary>
	private void ChargeForSpin(bool isEpic) {
		int price;
		string costTypeString = "powerup_cards";
		if (isEpic) {
			price = this.premiumCostLevel.PowerupCost(m_gameConfig.m_totalCards, m_gameConfig.m_currentBetPerCard);
			costTypeString += "_premium";
			m_gameConfig.m_premiumSpins++;
		} else {
			price = this.standardCostLevel.PowerupCost(m_gameConfig.m_totalCards, m_gameConfig.m_currentBetPerCard);
			costTypeString += "_standard";
			m_gameConfig.m_standardSpins++;
		}
		BingoPop.Get().Inventory.Transaction("cash", -1 * price, costTypeString, m_gameConfig.StageData.stageRef);

		m_gameConfig.m_powerupsChargedThisSession = true;

		// The running spend is stored in PlayerPrefs and grows with each spin. For example, a
		// stored 500 plus a price of 200 writes 700 to both the config and the preference.
		int lastSpentCoins = PlayerPrefs.GetInt("last_spent_coins", 0);
		m_gameConfig.m_totalPowerupCost = lastSpentCoins + price;
		PlayerPrefs.SetInt("last_spent_coins", m_gameConfig.m_totalPowerupCost);
	}

	/// <summary>
	/// Makes one weighted random draw per reel. Each card carries the stage's reward tile for that
	/// powerup at the current bet per card, or an empty reward group if there is none.
	/// </summary>
	private BingoPopGame.BPPowerupData[] SelectPowerups(PowerupCardSlotCostData costLevel) {
		// generate the reel
		BingoPopGame.BPPowerupData[] reels = new BingoPopGame.BPPowerupData[costLevel.reels.Count];
		for (int i = 0; i < costLevel.reels.Count; i++) {
			string powerupKey = costLevel.reels[i].SelectWeightedRandomPowerup();
            RDPowerupItem powerupItem = BingoPop.Get().Catalogs.GetPowerupItem(powerupKey);
            
            var rewardGroup = new Velrilix.Framework.Casual.RewardGroup();
            var reward = m_gameConfig.StageData.GetRewardTileForPowerup(powerupKey, m_gameConfig.m_currentBetPerCard);
            if (reward != null) {
                rewardGroup.AddReward(reward);
            }
            
            BingoPopGame.BPPowerupData nextReel = new BingoPopGame.BPPowerupData(powerupItem, rewardGroup);
			reels[i] = nextReel;
		}
		return reels;
	}

	/// <summary>
	/// Escape acts as the back button only while no back-out warning is open and this view is in
	/// front of every overlay.
	/// </summary>
	protected override void Update() {
		base.Update();
        if (InputHelper.isEscapedPressed() && !warningViewShowing && BingoPop.Get().overlayManager.IsObjectInFrontOfAllOverlays(gameObject)) {
			this.OnBackButtonClicked();
        }
	}
}
