/*
 * Runs one scratch-off bingo card. Setup wires the view, scene and game controllers and deals 35
 * tiles. Update watches scratching and reveal state each frame, and on completion the reward
 * totals go to the view controller and to analytics. Tiles stay locked until the player owns
 * scratchers, and the first scratch stroke over the play area spends one "bingo_scratcher"
 * inventory item, which bCardScratched records until the card completes. Purchases go through a
 * two-tap buy button or a confirmation popup and spend virtual currency for five scratchers, while
 * ball calls are routed to the matching tile.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Bingo;
using Bingo.ReferenceData;
using BPUtil;
using UnityEngine.EventSystems;
using Velrilix.Library.IAP;
using System;
using Newtonsoft.Json;

public class ScratchCard : MonoBehaviour
{
    /// <summary>
    /// Store reference for the five-pack; GetProductData builds a local item under this reference
    /// when the store has no entry for it.
    /// </summary>
    private const string mc_sProductReference = "scratcher_5_pack";
    private const float mc_fFinishDelay = 0.5f;
	/// <summary>
	/// Tiles per card: 33 random call numbers plus mc_nPowerUpCount power-up entries fill exactly
	/// these 35 slots, which SetCallNumbers indexes directly.
	/// </summary>
	private const int mc_nNumberCount = 35;
	private const int mc_nPowerUpCount = 2;

	public bool onlineOnly = true;

	public GameObject PendingPurchaseScreen;
    public AudioSource scratcherSound;
    public GameObject buyButtonOnEmpty;
	public GameObject PlayArea;
    public Dictionary<ScratcherController.PowerupType, int> powerupTypesForLogs;

    public GameObject buyMoreText;
    public GameObject buyMorePrice;
    public Image costIcon;
    public GameObject cherryStore;
    public GameObject coinStore;

    /// <summary>
    /// Currency that bingos pay out in; Start may replace it from game settings, and each reward
    /// getter returns 0 unless this matches its currency.
    /// </summary>
    private string rewardCurrency = "tokens";
    private string cherryIconPath = "Resources/Sprites/Currency/Cherry";
    private string coinIconPath = "Resources/Sprites/Currency/iconCoin";

    public BPUIButton BuyMoreButton;
    /// <summary>
    /// Set when completion is shown and cleared only by ResetCard; while set, Update ignores escape
    /// and scratching and won't finish the card again.
    /// </summary>
    private bool prizeScreenActive = false;
    private bool helpScreenActive = false;
    /// <summary>
    /// Armed state of the two-tap buy button; BuyMore purchases only while this is true.
    /// </summary>
    private bool BuyState;
    private string buyText;
    /// <summary>
    /// Delay accumulator for finishing after every tile is revealed; -1 marks the finish as already
    /// fired until ResetCard sets it back to 0.
    /// </summary>
    private float finishTimer = 0;
	private bool isHiding = false;
    private bool isInit = false;
	private ScratcherViewController m_gameViewController;
	private ScratcherController m_gameController;
	private ScratcherSceneController m_gameSceneController;
	public GameObject ScratchablePrefab;
	private List<Scratchable> scratchableNumbers = new List<Scratchable>();
    public BPText ScratcherCountText;
	private List<int> daubedNumbers = new List<int>();
	/// <summary>
	/// Highest bingo count reported so far; OnBingo only raises it, and both reward tables are
	/// indexed by it.
	/// </summary>
	private int acceptedBingos = 0;
	private bool bIsCardPurchased = false;
	/// <summary>
	/// True from the first counted scratch until completion, meaning this card's scratcher is
	/// spent; it keeps the card scratchable at zero inventory and makes Hide ask for confirmation.
	/// </summary>
	private bool bCardScratched = false;
	private bool bExitWindowActive = false;
	/// <summary>
	/// Time accumulated while no tile is being scratched; the looping sound stops once it passes
	/// 0.2 s.
	/// </summary>
	private float timeSinceScratch = 0;
	private float timeSinceUIUpdate = 0.0f;

    public string currency
    {
        get { return rewardCurrency;  }
    }

	/// <summary>
	/// Must run before the card works: Update does nothing while m_gameController is null, and Hide
	/// ignores calls until isInit is set after the tiles are dealt.
	/// </summary>
	public void Setup(ScratcherViewController view, ScratcherSceneController scene, ScratcherController cntrl )
	{
		m_gameViewController = view;
		m_gameController = cntrl;
		m_gameSceneController = scene;
		InitScratchCard();
		isInit = true;
	}

	/// <summary>
	/// With BingoPop present, the setting replaces the local "cash" default; an empty or missing
	/// setting leaves the field's own "tokens", while without BingoPop the card uses "cash".
	/// </summary>
	public void Start()
	{
		string rewardType = "cash";
        if(null != BingoPop.Get()) {
            rewardType = BingoPop.Get().gameSettings.GetString("scratcher_reward_type");
        }

        if (!string.IsNullOrEmpty(rewardType))
        {
          rewardCurrency = rewardType;
        }

        // Captures the button's original label so SetBuyState(false) can restore it after the
        // "Confirm Purchase" prompt.
        buyText = this.buyMoreText.GetComponent<BPText>().GetTextComponent().text;
        SetProductCost();
        UpdateUI();
    }

	public void OnDestroy()
	{
		// Force a GC collection on scratchCard destruction.
		GC.Collect();
	}

	/// <summary>
	/// Only the first tile carrying the called number is told, along with whether the game
	/// controller counts the daub as good; numbers not on the card are ignored.
	/// </summary>
	public void OnBallCalled( int number )
	{
		foreach(Scratchable tile in scratchableNumbers) {
			if( number == tile.BingoNumber ) {
				tile.OnNumberCalled(m_gameController.IsGoodDaub(number));
				break;
			}
		}
	}

	/// <summary>
	/// Comparing with the displayed text means the label and the buy-on-empty button are touched
	/// only when the count really changes, although UpdateUI calls this every half second.
	/// </summary>
	private void OnScratcherCountChange( int quantity )
	{
		string origText = this.ScratcherCountText.GetTextComponent().text;
		string newText = quantity.ToString();
        if (newText != origText)
        {
          this.ScratcherCountText.SetText(quantity.ToString(), false, true);
          this.ToggleBuyOnEmptyButton();
        }
	}

    /// <summary>
    /// The buy-on-empty button shows whenever the card can't be scratched: no scratchers owned and
    /// none already spent on this card.
    /// </summary>
    public void ToggleBuyOnEmptyButton()
    {
      this.buyButtonOnEmpty.SetActive(!IsCardScratchable());
    }

    /// <summary>
    /// Picks the help image by reward currency; helpScreenActive is cleared when the web window
    /// hides.
    /// </summary>
    public void ShowHelpView()
    {
      string helpurl = "https://assets.example/public/2efedc63c9244b07a8b894daf7da620c.jpg";
      if (rewardCurrency == "cash") {
        helpurl = "https://assets.example/public/274cec466e644aa698a02d8c64ffa005.jpg";
      }
      URLWindowController webview = WindowController.InstantiateWindowController(URLWindowController.prefab) as URLWindowController;
      webview.Setup(helpurl);
      webview.SetOnHidden(delegate() {
        helpScreenActive = false;
      });
      webview.Show();
    }
  

	/// <summary>
	/// Only the topmost UI hit counts, so scratching is accepted only when the pointer's first
	/// raycast result carries a ScratchableImage and nothing is layered above the card.
	/// </summary>
	public bool IsTouchOverPlayArea()
	{
		PointerEventData pointerData = new PointerEventData(EventSystem.current);
		pointerData.position = Input.mousePosition;
		List<RaycastResult> results = new List<RaycastResult> ();
		EventSystem.current.RaycastAll (pointerData, results);
		if (results.Count > 0) {
			ScratchableImage sc = results[0].gameObject.GetComponent<ScratchableImage> ();
			if (sc != null) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Deals a fresh card, then unloads unused assets and collects garbage once the old tiles are
	/// destroyed, and refreshes the price display.
	/// </summary>
	private void InitScratchCard()
	{
		InitCallNumbers();
		Resources.UnloadUnusedAssets();
		GC.Collect();
		SetProductCost();
	}

	/// <summary>
	/// Destroys the previous card's tiles, then draws 33 distinct numbers from 1 to 75 by redrawing
	/// duplicates.
	/// </summary>
	private void InitCallNumbers()
	{
		if (scratchableNumbers != null && scratchableNumbers.Count > 0) {
			foreach (Scratchable chip in scratchableNumbers) {
				GameObject.Destroy (chip.gameObject);
			}
			scratchableNumbers.Clear ();
		}
        // Tiles are locked while the player owns no scratchers; OnPurchaseSuccess unlocks them.
        bIsCardPurchased = ScratcherController.HasScratchCards();
		acceptedBingos = 0;
		var callNumbs = new List<int> ();

		while (callNumbs.Count < 33) {
			var newNumber = UnityEngine.Random.Range (1, 76);
			if (!callNumbs.Contains (newNumber) && newNumber > 0) {
				callNumbs.Add (newNumber);
			}
		}
				SetCallNumbers (callNumbs);
	}

	/// <summary>
	/// Builds the pool of the 42 numbers (75 minus the 33 drawn) not on the card; each power-up
	/// tile receives one of them.
	/// </summary>
	private void SetCallNumbers(List<int> callNumbers )
	{
		var remainingNumbers = new List<int> ();
		for(int i = 1; i < 76; i++)
		{
			if (!callNumbers.Contains(i))
				remainingNumbers.Add(i);
		}

		powerupTypesForLogs = new Dictionary<ScratcherController.PowerupType, int>();
		powerupTypesForLogs.Add(ScratcherController.PowerupType.SingleDaub, 0);
		powerupTypesForLogs.Add(ScratcherController.PowerupType.DoubleDaub, 0);
		for (int i = 0; i < mc_nPowerUpCount; i++) {
			// Power-ups are stored as negative entries and later negated and cast to PowerupType,
			// so the sign keeps them apart from call numbers.
			int power = UnityEngine.Random.Range(-1, -3);
			callNumbers.Add(power);
		}

		//Now lets shuffle the contents
		remainingNumbers.Shuffle();
		// Shuffling the 35 entries scatters the power-ups among the numbers; shuffling the pool
		// decides which spare numbers they get.
		callNumbers.Shuffle();

		scratchableNumbers = new List<Scratchable>();
		for(int i = 0; i < mc_nNumberCount; i++)
		{
			// The list was just recreated, so this instantiates a new tile under PlayArea for
			// every slot.
			if (scratchableNumbers.Count <= i) {
				GameObject holder = GameObject.Instantiate(ScratchablePrefab);
				holder.transform.SetParent(PlayArea.transform, false);
				holder.SetActive(true);
				Scratchable scratchable = holder.GetComponent<Scratchable>();
				scratchableNumbers.Add(scratchable);
			}
			scratchableNumbers[i].Reset(m_gameController);
            scratchableNumbers[i].SetLocked(!bIsCardPurchased);
			// Non-negative entries are plain numbers; a negative entry becomes a power-up tile,
			// counted in powerupTypesForLogs, that takes and removes the pool's last number so no
			// two tiles share one.
			if (callNumbers[i]>=0) {
				scratchableNumbers[i].SetNumber(callNumbers[i]);
			} else {
				if (remainingNumbers != null && remainingNumbers.Count > 0) {
					ScratcherController.PowerupType type = (ScratcherController.PowerupType) (-callNumbers[i]);
					this.powerupTypesForLogs [type] += 1;
					scratchableNumbers [i].SetPowerup ((ScratcherController.PowerupType) (-callNumbers [i]), remainingNumbers [remainingNumbers.Count - 1]);
					remainingNumbers.RemoveAt (remainingNumbers.Count - 1);
				}
			}
		}
	}

	/// <summary>
	/// All store panels and the icon are hidden first, and only the one matching the product
	/// currency is shown again; an unknown currency logs an error and returns with everything
	/// hidden and the price text unchanged.
	/// </summary>
	private void SetProductCost()
	{
        this.coinStore.SetActive(false);
        this.cherryStore.SetActive(false);
        this.costIcon.gameObject.SetActive(false);

        Bingo.ReferenceData.StoreItem storeItem = this.GetProductData();
        string iconPath = null;
        string stringCost = "999999";
        if (storeItem.currency == "tokens")
        {
          stringCost = storeItem.cost.ToString();
          iconPath = this.cherryIconPath;
          this.cherryStore.SetActive(true);
        } else if (storeItem.currency == "cash") {
          stringCost = storeItem.cost.ToString();
          iconPath = this.coinIconPath;
          this.coinStore.SetActive(true);
        } else {
          BPLog.LogError("Error, invalid product config for Scratchers");
          return;
        }

        buyMorePrice.GetComponent<BPText>().SetText(stringCost);
        if (iconPath != null) {
          // The sprite loads asynchronously, so the callback rechecks costIcon in case the object
          // is gone when it arrives.
          BingoPop.Get().Resources.LoadSprite(iconPath, delegate (bool success, Sprite sprite) {
            if (success && sprite != null && this.costIcon != null) {
              this.costIcon.gameObject.SetActive (true);              
              this.costIcon.sprite = sprite;
            }
          }, false);
        } else if (this.costIcon != null) {
            this.costIcon.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Bingo counts only rise here; reaching 4 completes the card at once instead of waiting for
	/// every tile to be revealed, unless the prize screen is already up.
	/// </summary>
	public void OnBingo(int totalBingos)
	{
		if (totalBingos > acceptedBingos) {
			acceptedBingos = totalBingos;
			if (acceptedBingos >= 4 && !prizeScreenActive) { //4 == max # of bingos on a scratcher board
				bCardScratched = false;
        ShowCardCompleted ();
      }
		}
	}

	/// <summary>
	/// Flattens the round into one "game_round_summary" record. It holds stage and cost fields,
	/// totalCoins and totalCherries copied from rewardCounts (0 when absent), item_total_ per
	/// reward key, and, for each reward type, a count plus totalValue summed by logging key.
	/// Dictionary.Add throws on a repeated key, so these generated names must stay distinct.
	/// </summary>
	public void SendAnalyticsLog(Dictionary<string, int> rewardCounts, Dictionary<EBPRewardType, List<BingoPopGame.BPGameSummaryData.GameRewardSummaryData>> flatData)
	{
		Dictionary<string, object> data = new Dictionary<string, object> ();
		Stage stage = m_gameController.m_gameConfig.StageData;
    StoreItem itemInfo = this.GetProductData();
    Dictionary<string, int> explodedRewards = new Dictionary<string, int>();

		data.Add ("stage_ref", stage.stageRef);
		data.Add ("stage_type", stage.ruleSet.ToString());
		data.Add ("number_of_cards", 1);
		data.Add ("card_cost", (int)itemInfo.cost);
    data.Add("currency", itemInfo.currency);
		data.Add ("game_mode", m_gameController.m_gameConfig.m_eGameMode.ToString());
    
    #region Exploded rewards OutGoing analytics
    explodedRewards["totalCoins"] = 0;
    if (rewardCounts.ContainsKey("cash"))
      explodedRewards["totalCoins"] = rewardCounts["cash"];

    explodedRewards["totalCherries"] = 0;
    if (rewardCounts.ContainsKey("tokens"))
      explodedRewards["totalCherries"] = rewardCounts["tokens"];

    foreach (string key in explodedRewards.Keys)
    {
      data.Add(key, explodedRewards[key].ToString());
    }
    #endregion

    #region OutGoing analytics ::: (reward exploded ) item_total_tokens,item_total_cash

    foreach (string key in rewardCounts.Keys)
		{
            data.Add("item_total_" + key, rewardCounts[key]);
		}
    #endregion

    #region OutGoing analytics ::: Game Rewards
    foreach (EBPRewardType rewardType in flatData.Keys)
    {
      data.Add("type_" + rewardType + "_total", flatData[rewardType].Count); //total number of rewards of rewardType

      //total reward tally per rewardType group
      Dictionary<string, int> rewardGroup = new Dictionary<string, int>();
      foreach(BingoPopGame.BPGameSummaryData.GameRewardSummaryData typeGroup in flatData[rewardType])
      {
        if (!rewardGroup.ContainsKey(typeGroup.m_loggingKey))
          rewardGroup.Add(typeGroup.m_loggingKey, 0);

        // Example: two entries of one type sharing logging key "x" with values 3 and 4 produce
        // type_<type>_x = "7".
        rewardGroup[typeGroup.m_loggingKey] += typeGroup.totalValue;
      }

      foreach(string key in rewardGroup.Keys)
      {
        data.Add("type_" + rewardType + "_" + key, rewardGroup[key].ToString());
      }
    }
    
    #endregion

    BingoPop.Get().analytics.SendLegacyLog(GameLogType.Game, "game_round_summary", data);
	}

	/// <summary>
	/// Totals the card's rewards: bingo cherries or coins from the tables, tokens from stage tiles,
	/// and pieces of the stage's unmerged puzzle. It then marks the prize screen active, logs
	/// analytics when stage data exists and hands the totals to the view controller.
	/// </summary>
	public void ShowCardCompleted() {
		if( null != BuyMoreButton ) {
			BuyMoreButton.gameObject.SetActive(false);
		}

		int cherriesFromRewardTiles = 0;
		int cherriesFromBingos = GetBingoRewardForCherries();
		int puzzlesEarned = 0;

    Dictionary<EBPRewardType, List<BingoPopGame.BPGameSummaryData.GameRewardSummaryData>> flatData = m_gameController.m_gameSummaryData.GetFlattenGameRewards();

    //# exploded cherry and coin from bingo
    Dictionary<string, int> rewardCounts = new Dictionary<string, int>();
    // Added while tile cherries are still 0, then overwritten once the stage-tile tokens are
    // summed.
    rewardCounts.Add("tokens", cherriesFromBingos + cherriesFromRewardTiles);
    rewardCounts.Add("cash", GetBingoRewardForCoins());

    if (flatData != null && flatData.ContainsKey(EBPRewardType.StageTile))
    {
      List<BingoPopGame.BPGameSummaryData.GameRewardSummaryData> tempData = flatData[EBPRewardType.StageTile];
      if (tempData != null)
      {
        foreach (BingoPopGame.BPGameSummaryData.GameRewardSummaryData rewardData in tempData)
        {
          if (rewardData.itemName == "tokens")
            cherriesFromRewardTiles += rewardData.totalCount;
        }
      }
    }
    rewardCounts["tokens"] = cherriesFromBingos + cherriesFromRewardTiles;

    if (flatData != null && flatData.ContainsKey(EBPRewardType.PuzzleTile))
		{
			List<BingoPopGame.BPGameSummaryData.GameRewardSummaryData> tempData = flatData [EBPRewardType.PuzzleTile];

			if (tempData != null)
			{
				foreach (BingoPopGame.BPGameSummaryData.GameRewardSummaryData rewardData in tempData)
				{
					// Only puzzle tiles naming this stage's unmerged puzzle count toward pieces.
					if (rewardData.itemName == m_gameController.m_gameConfig.StageData.UnmergedPuzzleName())
						puzzlesEarned += rewardData.totalCount;
				}
			}
		}
		prizeScreenActive = true;
    if (m_gameController.m_gameConfig.StageData != null)
    {
      SendAnalyticsLog(rewardCounts, flatData);
    }

    m_gameViewController.ShowCardCompleted (acceptedBingos, cherriesFromRewardTiles, GetBingoRewardForCoins(), GetBingoRewardForCherries(), puzzlesEarned);
	}

	/// <summary>
	/// Resets the refresh timer and pushes the current scratcher inventory count to the label.
	/// </summary>
	public void UpdateUI()
	{
		timeSinceUIUpdate = 0.0f;

		int scratchCount = BingoPop.Get().Inventory.QuantityOfItem( "bingo_scratcher" );
		OnScratcherCountChange( scratchCount  );
	}

	/// <summary>
	/// Scratchable when scratchers are owned or one was already spent on this card, so the card
	/// bought with the last scratcher stays playable at a count of 0.
	/// </summary>
	private bool IsCardScratchable()
	{
		return ScratcherController.HasScratchCards() || bCardScratched; 
    }

	// Update is called once per frame
	protected void Update ()
	{
		if (m_gameController == null)
			return;
    // Escape closes the card only off the prize screen and only when no overlay covers this
    // object.
    if (InputHelper.isEscapedPressed() && !prizeScreenActive && BingoPop.Get().overlayManager.IsObjectInFrontOfAllOverlays(this.gameObject)) {
			Hide ();
			return;
		}

		//Update UI every once in a while
		timeSinceUIUpdate += Time.deltaTime;
		// UpdateUI zeroes the timer, so the count refreshes roughly every half second.
		if (timeSinceUIUpdate > 0.5f) {
			UpdateUI ();
		}


		bool allRevealed = true;
		bool isAnyScratching = false;
		foreach (Scratchable number in scratchableNumbers)
    {
			if (!number.IsRevealed())
				allRevealed = false;
			if (number.IsBeingScratched())
				isAnyScratching = true;
		}

		// Scratching counts only over the play area, while the card is scratchable and no prize or
		// help screen is up; the first such frame on a card spends one scratcher, guarded by
		// bCardScratched.
		if (isAnyScratching) {
			if (IsTouchOverPlayArea () && IsCardScratchable() && !prizeScreenActive & !helpScreenActive) {
				if (bCardScratched == false) {
					bCardScratched = true;
          BingoPop.Get().Inventory.Transaction( "bingo_scratcher", -1, "scratch_card", "card_scratched" );
        }
				if (!scratcherSound.enabled) {
					scratcherSound.enabled = true;
					scratcherSound.loop = true;
				}
                // The looping sound starts only when the SFX category isn't muted.
                if(!scratcherSound.isPlaying && !BingoPop.Get().audioManager.CategoryMuted(SoundCategory.SFX)) {
                    scratcherSound.Play();
                }
			}
      
		} else {
			// With no tile being scratched, the sound stops once timeSinceScratch passes 0.2 s;
			// until then frame time accumulates.
			if (scratcherSound.enabled && timeSinceScratch > 0.2f)
				scratcherSound.Stop ();
			else
				timeSinceScratch += Time.deltaTime;
		}

		// Finishing waits mc_fFinishDelay after the last reveal: at 60 fps finishTimer passes 0.5
		// after about 31 frames, then -1 stops further accumulation until ResetCard.
		if (allRevealed && !prizeScreenActive) {
			if (finishTimer > mc_fFinishDelay) {
				finishTimer = -1;
				bCardScratched = false;
				ShowCardCompleted ();
			} else if (finishTimer >= 0)
				finishTimer += Time.deltaTime;
		}
	}

	/// <summary>
	/// Does nothing before Setup or while the exit menu is open. A card that has spent a scratcher
	/// asks for confirmation through ScratcherExitMenu; otherwise the card quits, once, guarded by
	/// isHiding.
	/// </summary>
	public void Hide()
	{	
		if (isInit && !bExitWindowActive ) {
			if (bCardScratched == true) {
				bExitWindowActive = true;
				ScratcherExitMenu exitWindow = WindowController.InstantiateWindowController (ScratcherExitMenu.PrefabPath) as ScratcherExitMenu;
				exitWindow.Setup (this);
				exitWindow.Show ();
			} else if (isHiding == false) {
				OnHide ();
			}
		}
	}

	/// <summary>
	/// ScratcherExitMenu calls this on every hide so Hide can open the menu again.
	/// </summary>
	public void OnExitWindowHidden()
	{
		bExitWindowActive = false;
	}

	/// <summary>
	/// Logs the close and asks the game controller to quit; isHiding keeps Hide from reaching this
	/// twice.
	/// </summary>
	public void OnHide()
	{
		isHiding = true;
		BingoPop.Get ().analytics.SendLegacyLog ("scratcher", "scratcher_close");
		m_gameController.QuitGame ();
	}

	/// <summary>
	/// Clears the completion state so Update can finish the next card, then deals a new one.
	/// </summary>
	public void ResetCard()
	{
		prizeScreenActive = false;
		finishTimer = 0;
		InitScratchCard();
	}

    /// <summary>
    /// Popup path into BuyMore: confirming arms the buy state and purchases at once, skipping the
    /// button's second tap.
    /// </summary>
    public void ShowPurchaseConfirmationPopup()
    {
      Bingo.ReferenceData.StoreItem storeItem = this.GetProductData();
      string framePath = "Sprites/Dialogs/Modals/success";
      string itemName = InventoryHelper.GetInventoryItemName(storeItem.currency, (int)storeItem.cost);
      string message = string.Format("Would you like to purchase 5 Scratchers for {0} {1}?", (int)storeItem.cost, itemName);
      GenericWindowView modalView = WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab) as GenericWindowView;

      modalView.Setup(message, framePath, false, "Buy", null, "No Thanks", null, false);
      modalView.SetConfirmButtonCallback(BuyCardsFromPopup);
      modalView.SetAutoCloseOnConfirm(true);
      modalView.SetAutoCloseOnReject(true);
      modalView.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
      modalView.Show();
    }

    private void BuyCardsFromPopup() {
      this.SetBuyState(true);
      this.BuyMore();
    }

	/// <summary>
	/// Two-tap purchase: a call while unarmed only switches the button to "Confirm Purchase". The
	/// next call, when online, spends the item's cost in tokens or cash for five scratchers,
	/// reports the result through OnPurchaseComplete and disarms. Offline, a message is shown and
	/// the button stays armed.
	/// </summary>
	public void BuyMore()
	{
		Bingo.ReferenceData.StoreItem storeItem = GetProductData();
		if (BuyState)
		{
            if (BingoPop.Get().m_networkStatus.IsNetworkAvailable() == true)
			{
                    PendingPurchaseScreen.SetActive(true);

                    if ( storeItem.currency == "tokens" || storeItem.currency == "cash" ) {

                      bool success = BingoPop.Get().userController.PurchaseItemWithVirtualCurrency(
                        "bingo_scratcher",
                        5,
                        storeItem.currency,
                        (int)storeItem.cost,
                        "scratcher_purchase",
                        storeItem.name);

                      if (success) {
                        this.OnPurchaseComplete(VelrilixPurchaseResult.Success, null);
                      } else {
                        this.OnPurchaseComplete(VelrilixPurchaseResult.Failed, null);
                      }
                    } else
                    {
                      this.OnPurchaseComplete( VelrilixPurchaseResult.Failed, null );
                    }
                    SetBuyState(false);                
                }
                else
                {
                  OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!",true);
                }
            }
            else
            {
                SetBuyState(true);
            }
        }

    /// <summary>
    /// Falls back to a locally built item of 5 scratchers for 1000 cash when the store lacks the
    /// reference, so callers always receive an item.
    /// </summary>
    private StoreItem GetProductData()
    {
      StoreItem data = BingoPop.Get().storeItems.GetStoreItem(mc_sProductReference);
      if (data == null) {
          data = new StoreItem(new RDStoreItem(mc_sProductReference) {
          productType = RDStoreItem.ProductType.Scratcher,
          quantity = 5,
          currency = "cash",
          cost = 1000,
          rewardGroupName = mc_sProductReference
          });
      }
      return data;
    }

    /// <summary>
    /// false restores the green button and its original label; true turns it blue with "Confirm
    /// Purchase" and arms BuyState, and since notNewYear is fixed at true, every true argument
    /// takes that branch.
    /// </summary>
    void SetBuyState(bool _state)
    {
        bool notNewYear = true;
        if (_state == false)
        {
            BuyState = false;
            this.BuyMoreButton.SetBackgroundColor(BPButtonColor.BPButtonColors.Green);
            this.buyMoreText.GetComponent<BPText>().GetTextComponent().text = this.buyText;
        }
        else if (_state == notNewYear)
        {
            this.BuyMoreButton.SetBackgroundColor(BPButtonColor.BPButtonColors.Blue);
            this.buyMoreText.GetComponent<BPText>().GetTextComponent().text = "Confirm Purchase";
            BuyState = true;
        }
    }

    /// <summary>
    /// Routes a purchase result to its handler; a value outside these three cases does nothing.
    /// </summary>
    private void OnPurchaseComplete(VelrilixPurchaseResult result, VelrilixPaymentProduct product)
    {
        switch (result)
        {
            case VelrilixPurchaseResult.Cancelled: this.OnPurchaseCancelled(product); break;
            case VelrilixPurchaseResult.Success: this.OnPurchaseSuccess(product); break;
            case VelrilixPurchaseResult.Failed: this.OnPurchaseFailed(product); break;
        }
    }

    /// <summary>
    /// Hides the pending screen and unlocks all 35 tiles of the current card.
    /// </summary>
    private void OnPurchaseSuccess(VelrilixPaymentProduct product)
    {
      this.PendingPurchaseScreen.SetActive(false);
      for (int i=0; i < mc_nNumberCount; i++)
      {
        this.scratchableNumbers[i].SetLocked(false);
      }
    }

	/// <summary>
	/// For tokens or cash, the impulse store for that currency opens with the item's cost; any
	/// other currency shows a generic failure.
	/// </summary>
	private void OnPurchaseFailed( VelrilixPaymentProduct product )
	{
    StoreItem storeItem = this.GetProductData();

    if (storeItem.currency == "tokens") {
      BingoPop.Get().lobbyController.ShowImpulseCherryStore((int)storeItem.cost);
    } else if (storeItem.currency == "cash") {
      BingoPop.Get().lobbyController.ShowImpulseCashStore((int)storeItem.cost);
    } else {
      GenericWindowView.ShowTransactionResult( VelrilixPurchaseResult.Failed );
    }

		this.PendingPurchaseScreen.SetActive( false );
	}

    private void OnPurchaseCancelled(VelrilixPaymentProduct product)
    {
        GenericWindowView.ShowTransactionResult(VelrilixPurchaseResult.Cancelled);
        this.PendingPurchaseScreen.SetActive( false );
    }

		/// <summary>
		/// Cherry table by accepted bingos: 1→5, 2→15, 3→25, 4→50; any other count, or a reward
		/// currency other than "tokens", pays 0.
		/// </summary>
		private int GetBingoRewardForCherries()
		{
      if (this.rewardCurrency != "tokens") {
        return 0;
      }

      int rewardValue = 0;

			switch (acceptedBingos)
			{
                case 1:
                    rewardValue = 5;
                    break;
                case 2:
                    rewardValue = 15;
                    break;
                case 3:
                    rewardValue = 25;
                    break;
                case 4:
                    rewardValue = 50;
                    break;
			    default:
					break;
			}

			return rewardValue;
		}

    /// <summary>
    /// Coins are 100 scaled by the stage multiplier for the bingo count and rounded, so a
    /// multiplier of 1.5 with two bingos gives 150; counts outside 1–4 or a currency other than
    /// "cash" pay 0.
    /// </summary>
    private int GetBingoRewardForCoins()
    {
      if (this.rewardCurrency != "cash") {
        return 0;
      }

      int rewardValue = 100; 
      Stage stage = this.m_gameController.m_gameConfig.StageData;

      switch (acceptedBingos)
      {
        case 1:
          return Mathf.RoundToInt(stage.m_singleBingoMultiplier * rewardValue);
        case 2:
          return Mathf.RoundToInt(stage.m_doubleBingoMultiplier * rewardValue);
        case 3:
          return Mathf.RoundToInt(stage.m_tripleBingoMultiplier * rewardValue);
        case 4:
          return Mathf.RoundToInt(stage.m_quadrupleBingoMultiplier * rewardValue);
        default:
          break;
      }

      return 0;
    }
}
