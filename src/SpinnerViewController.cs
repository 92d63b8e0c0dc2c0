/*
 * Builds and runs the spinner screen. Setup creates a SpinnerController, fills the tile strip with
 * one tile per reward, shows the coin and cherry counts and sets the spin button cost; a short
 * timer later sizes the knob strip from the laid-out tiles and hands it to the pin. A spin click
 * charges the cost in the respin currency, or opens the impulse store when the player is short,
 * then disables buttons and starts the controller. This component ticks the controller each frame,
 * and the controller calls back into MoveSpinner and GetRandomTileForPrize. When the spin ends the
 * prize window is shown, and closing it refreshes the HUD, re-enables the buttons and updates the
 * cost.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual;
using Velrilix.Library.Inventory;
using Velrilix.Library.Audio;

public class SpinnerViewController : MonoBehaviour
{
	public GameObject tilePrefab;
	public GameObject knobPrefab;
	public SpinnerPin pin;
	public SpinnerScrollPrefab knobScroller;
	public SpinnerScrollPrefab tileScroller;
	public Text spinButtonCostText;
	public Image spinButtonCostIcon;
	public Button[] buttonsToDisableOnSpin;
	public ManualHudItemView coinsHudItemView;
	public ManualHudItemView cherriesHudItemView;

	public Color cherryPrizeColour = Color.red;
	public Color coinPrizeColour = Color.yellow;
	public Color specialPrizeColour = Color.blue;

	private string backgroundImagePath = "Resources/Sprites/Spinners/SPINNER-background.png";

	private float timeToTextUpdate = 1f;
	private InventoryController inventoryController;
	private SpinnerController spinnerController;
	private List<SpinnerTile> tiles;
	private BPTimer layoutUpdateTimer;

	public void Setup(string spinnerRef)
	{
		spinnerController = new SpinnerController();
		// The controller must be set up before Populate, which reads its reward list; the strip's
		// position becomes its centre and ShowPrizeCollectionView its end callback.
		spinnerController.Setup(spinnerRef, this, tileScroller.transform.position, ShowPrizeCollectionView);

		inventoryController = BingoPop.Get().Inventory;
		tiles = new List<SpinnerTile>();

		var coinCount = inventoryController.QuantityOfItem("cash");
		coinsHudItemView.SetValue(coinCount, animate: false);
		var cherryCount = inventoryController.QuantityOfItem("tokens");
		cherriesHudItemView.SetValue(cherryCount, animate: false);

		Populate();

		UpdateSpinButton();

		var currencyPath = InventoryHelper.GetInventoryItemSpritePath(spinnerController.Data.respinCurrency);
		if (!string.IsNullOrEmpty(currencyPath))
		{
			BingoPop.Get().Resources.LoadSprite(currencyPath, (success, sprite) =>
			{
				if (success && sprite != null && spinButtonCostIcon != null)
				{
					spinButtonCostIcon.sprite = sprite;
				}
			});
		}
	}

	void OnDestroy()
	{
		if (layoutUpdateTimer != null)
		{
			layoutUpdateTimer.Cancel();
			layoutUpdateTimer = null;
		}
	}

	private bool PurchaseSpin()
	{
		// The cost depends on how many spins have already been bought since the last daily reset.
		var spinCost = spinnerController.Data.GetSpinCost(spinnerController.PurchasedSpinCount);
		var currencyCount = BingoPop.Get().Inventory.QuantityOfItem(spinnerController.Data.respinCurrency);

		// Not enough currency - call allowed to proceed to impulse store if false
		if (currencyCount < spinCost)
		{
			// Returning false makes OnSpinClick open the impulse store instead of spinning.
			return false;
		}

		// Only check against values > 0 so free "purchases" don't show a currency pop/ count change
		if (spinCost > 0)
		{
			inventoryController.Transaction(spinnerController.Data.respinCurrency, -spinCost, "spinner_purchase", "spinner_purchase");

			// Animate coins
			var quantity = inventoryController.QuantityOfItem(spinnerController.Data.respinCurrency);
			// Only the tokens and cash HUD items are animated; any other respin currency is
			// charged without a HUD update.
			switch (spinnerController.Data.respinCurrency)
			{
				case "tokens":
					cherriesHudItemView.SetValue(quantity, animate: true);
					break;
				case "cash":
					coinsHudItemView.SetValue(quantity, animate: true);
					break;
			}
		}
		// The count goes up for free spins too, so the next cost is looked up with the new count.
		spinnerController.PurchasedSpinCount++;
		return true;
	}

	public void OnSpinClick()
	{
		var didPurchaseSpin = PurchaseSpin();
		if (didPurchaseSpin)
		{
			StartSpin();
		}
		else
		{
			// PurchaseSpin did not change the count on failure, so this is the same cost it
			// rejected.
			var currencyNeeded = spinnerController.Data.GetSpinCost(spinnerController.PurchasedSpinCount);
			BingoPop.Get().lobbyController.ShowImpulseCherryStore(currencyNeeded);
		}
	}

	private void StartSpin()
	{
		// Buttons stay disabled until the prize window is closed.
		SetButtonsEnabled(false);
		spinnerController.StartSpinning();
	}

	public void ShowHelpView()
	{
		WindowController rawController = WindowController.InstantiateWindowController(URLWindowController.prefab);
		URLWindowController newController = rawController as URLWindowController;
		newController.Setup(spinnerController.Data.helpAlertURL);
		newController.Show();
	}

	public void ShowPrizeCollectionView()
	{
		// The reward was already granted in StartSpinning, so this only shows it and refreshes the
		// HUD.
		var selectedPrize = spinnerController.SelectedReward;
		string itemSpritePath = InventoryHelper.GetInventoryItemSpritePath(selectedPrize.ItemName);
		var items = new List<RewardScreenView.RewardItem>();
		items.Add(new RewardScreenView.RewardItem(itemSpritePath, selectedPrize.GetQuantity(), InventoryHelper.GetInventoryItemName(selectedPrize.ItemName, selectedPrize.GetQuantity()), selectedPrize.ItemName));

		var controller = RewardScreenView.InstantiateWindowView(items, RewardScreenView.ScreenType.Spinner);
		controller.Setup(() =>
		{
			switch (selectedPrize.ItemName)
			{
				case "tokens":
					var cherryCount = inventoryController.QuantityOfItem(selectedPrize.ItemName);
					cherriesHudItemView.SetValue(cherryCount, animate: true);
					break;
				case "cash":
					var coinCount = inventoryController.QuantityOfItem(selectedPrize.ItemName);
					coinsHudItemView.SetValue(coinCount, animate: true);
					break;
			}
			BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnSpinnerPrizeCollect);
			OnHidePrizeCollectionView();
		});
		controller.Show();
	}

	private void OnHidePrizeCollectionView()
	{
		SetButtonsEnabled(true);
		UpdateSpinButton();
	}

	public SpinnerTile GetRandomTileForPrize(Reward reward)
	{
		// shuffledList is the same list object, so the stored tiles list is reordered in place;
		// the shuffle picks a random tile among duplicates, and null is returned when none
		// matches.
		var shuffledList = tiles;
		ListHelper.Shuffle(shuffledList);

		foreach (var tile in shuffledList)
		{
			if (tile != null && tile.PrizeRef == reward.ItemName && tile.Amount == reward.GetQuantity())
			{
				return tile;
			}
		}

		return null;
	}

	void Update()
	{
		if (spinnerController != null)
		{
			// The controller is not a MonoBehaviour, so it only advances when ticked from here.
			spinnerController.Update(Time.deltaTime);
		}
	}

	public void MoveSpinner(Vector3 deltaPosition)
	{
		var spinnerContent = tileScroller.scrollRect.content;
		// ScrollRect reports the changed content position through onValueChanged, which is where
		// WrappingScrollRect moves off-screen tiles to the other end.
		spinnerContent.position += deltaPosition;

		if (pin != null)
		{
			// The pin gets the absolute x distance moved this frame.
			pin.UpdateRotation(Mathf.Abs(deltaPosition.x));
		}
	}

	private void Populate()
	{
		var rewards = spinnerController.GetRewardList();

		// Instantiate tiles
		tileScroller.scrollRect.Setup();
		GameObject tile = null;
		foreach (var reward in rewards)
		{
			tile = Instantiate(tilePrefab);
			tile.transform.SetParent(tileScroller.scrollRect.content);
			tile.transform.localScale = Vector3.one;

			var tileController = tile.GetComponent<SpinnerTile>();
			var itemSpritePath = InventoryHelper.GetInventoryItemSpritePath(reward.ItemName);
			tileController.Setup(reward.ItemName, reward.GetQuantity(), itemSpritePath, GetColourForPrize(reward));

			// Tiles are named by item and quantity, such as "cash-500".
			tile.name = reward.ItemName + "-" + reward.GetQuantity();

			tiles.Add(tileController);
		}

		// Without a knob prefab or scroller no knobs are made and the pin is never set up, so it
		// stays still.
		if (knobPrefab == null || knobScroller == null)
		{
			return;
		}

		// The tile layout is rebuilt immediately, and a 0.1 second timer then reads the first
		// tile's size.
		LayoutRebuilder.ForceRebuildLayoutImmediate(tileScroller.layout.GetRectTransform());
		layoutUpdateTimer = BPTimerController.ScheduleTimer(0.1f, OnLayoutUpdate);
	}

	private void CreateKnobs(float knobSpacing)
	{
		var rewards = spinnerController.GetRewardList();

		// Instantiante knobs and add empty spacing
		GameObject prefab = null;
		// One more knob than there are rewards is created, e.g. 8 rewards give 9 knobs.
		for (int i = 0; i < rewards.Count + 1; i++)
		{
			prefab = Instantiate(knobPrefab);
			prefab.transform.SetParent(knobScroller.scrollRect.content);
			prefab.transform.localScale = Vector3.one;
		}

		var prefabWidth = prefab.GetRectTransform().rect.width;
		if (knobScroller.layout != null)
		{
			// Knob spacing is the tile pitch minus the knob width, so knobs repeat at the same
			// pitch as tiles: a 100 tile, 10 spacing and 20 knob give spacing 90 and a pitch of
			// 110.
			knobSpacing -= prefabWidth;
			knobScroller.layout.spacing = knobSpacing;

			// Left padding is minus half of the knob width plus tile spacing, rounded up, e.g. 20
			// and 10 give -15.
			var scrollYPadding = Mathf.CeilToInt((prefabWidth + tileScroller.layout.spacing) / 2f);
			knobScroller.layout.padding = new RectOffset(-scrollYPadding, 0, 0, 0);
		}
	}

	private void UpdateSpinButton()
	{
		var spinCost = spinnerController.Data.GetSpinCost(spinnerController.PurchasedSpinCount);
		spinButtonCostText.text = spinCost.ToString();
	}

	void SetButtonsEnabled(bool interactable)
	{
		foreach (var button in buttonsToDisableOnSpin)
		{
			button.interactable = interactable;
		}
	}

	void OnLayoutUpdate()
	{
		// The timer fires once; it is cancelled and cleared here so OnDestroy does not cancel it
		// again.
		layoutUpdateTimer.Cancel();
		layoutUpdateTimer = null;

		// The knob pitch is the first tile's width plus the tile layout spacing.
		var firstItem = tileScroller.scrollRect.content.GetChild(0).transform as RectTransform;

		var knobWidth = firstItem.rect.width;
		knobWidth += tileScroller.layout.spacing;

		CreateKnobs(knobWidth);

		if (pin != null)
		{
			pin.Setup(knobScroller.scrollRect.content);
		}
	}

	private Color GetColourForPrize(Reward prize)
	{
		var prizeColour = Color.white;
		// Tokens use the cherry colour, cash the coin colour and every other item the special
		// colour.
		switch (prize.ItemName)
		{
			case "tokens":
				prizeColour = cherryPrizeColour;
				break;
			case "cash":
				prizeColour = coinPrizeColour;
				break;
			default:
				prizeColour = specialPrizeColour;
				break;
		}

		return prizeColour;
	}
}
