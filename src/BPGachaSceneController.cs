/*
 * Runs the gacha screen: the scene controller grants a one-time ticket stock, the view controller
 * loads and sorts the active boxes and hands them to the view, and the view pages them into box
 * containers. Selecting a container opens a prize window listing that box's contents. Pulling buys
 * the box through the shared gacha controller, logs each roll, then shows either a popup animation
 * or the reward screens directly. The view tracks the selected box by its index in the full list,
 * so the current page is needed to find its container. The view controller's per-frame Update
 * drives the countdown timers and the Escape key.
 */
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.GachaBox;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class BPGachaSceneController : CasualSceneController
{
	public static string sceneName = "GachaScene";
	/// <summary>
	/// Marker item whose presence in the inventory records that the starting tickets were already
	/// granted.
	/// </summary>
	private const string GachaWelcomeKey = "gacha_welcome_bonus";
  public override void Initialize() {
		// The grant runs only while the marker is absent, and the same transaction adds the
		// marker, so later visits skip it.
		if (BingoPop.Get().Inventory.QuantityOfItem(GachaWelcomeKey) <= 0) {
			AwardDefaultGachaInventory();
		}
	    base.Initialize ();
	}

	public override void HandleBackButtonPress()
	{
		base.HandleBackButtonPress();
    // Leaving the gacha scene always goes to the lobby after the base handling runs.
    BingoPop.Get().viewStackController.TransitionTo(LobbySceneController.sceneName, true);
	}

	private void AwardDefaultGachaInventory()
	{
    // One transaction grants the marker and 90 tickets together, tagged with the "gacha" /
    // "initial_tickets" labels.
    BingoPop.Get().Inventory.Transaction(new Dictionary<string, int> {
      { GachaWelcomeKey, 1 },
      { "gacha_tickets", 90 }
    }, "gacha", "initial_tickets");
	}
}

public class BPGachaView : Velrilix.Framework.Casual.View.CasualView 
{
	public Transform m_gachaListContainer;
	public GachaBoxContainer m_gachaBoxTemplate;
	public Button m_nextPageButton;
	public Button m_previousPageButton;
	public int maxBoxesPerPage;

	private List<GachaBox> m_gachaBoxes;
	private List<GachaBoxContainer> m_gachaButtons;
	/// <summary>
	/// Index into m_gachaBoxes (the full list, not the page); -1 means nothing is selected.
	/// </summary>
	private int m_selectedIndex = -1;
	private BPGachaViewController m_viewCntrl;
	/// <summary>
	/// One-based page number; the index mapping helpers depend on it.
	/// </summary>
	private int m_curPage;

	protected BPGachaBoxes m_gachaController;

	public void Setup(BPGachaViewController viewCntrl, BPGachaBoxes gachaController, List<GachaBox> allBoxes)
	{
		Initialize(viewCntrl);
		m_curPage = 1;
		m_viewCntrl = viewCntrl;
		m_gachaController = gachaController;
		m_gachaBoxes = allBoxes;
		CreatePage(m_curPage);
		// With a single page of boxes or fewer, both paging buttons stay hidden.
		if(allBoxes.Count <= maxBoxesPerPage)
		{
			m_nextPageButton.gameObject.SetActive(false);
			m_previousPageButton.gameObject.SetActive(false);
		}
		m_gachaBoxTemplate.gameObject.SetActive(false);
	}

	public void NextPage()
	{
		CreatePage(m_curPage + 1);
	}

	public void PreviousPage()
	{
		CreatePage(m_curPage - 1);
	}
	
	private void CreatePage(int page)
	{
		// Out-of-range pages are ignored and leave the current page as it is. With 9 boxes and 4
		// per page, page 3 starts at index 8 and is built; page 4 would start at 12, past the end,
		// so nothing happens.
		if(page < 1 || maxBoxesPerPage * (page-1) >= m_gachaBoxes.Count)
		{
			return;
		}

		m_gachaButtons = new List<GachaBoxContainer>();

		foreach(Transform child in m_gachaListContainer.transform) 
		{
			GameObject.Destroy(child.gameObject);
		}

		// Builds only the slice for this page: page 2 with 4 per page covers indices 4 to 7, cut
		// short at the list end.
		for(int i = (page-1) * maxBoxesPerPage; i < m_gachaBoxes.Count && i < page*maxBoxesPerPage; i++)
		{
			GachaBoxContainer new_container = Instantiate(m_gachaBoxTemplate, m_gachaListContainer, false) as GachaBoxContainer;

			// The container gets the box's index in the full list, and it passes that index back
			// through both callbacks.
			new_container.Setup(m_gachaBoxes[i], i, OnSelectGacha, OnPullButtonClick);

			m_gachaButtons.Add(new_container);
			new_container.gameObject.SetActive(true);
		}

		// Next shows only if boxes remain past this page: 9 boxes, page 2, 8 < 9 shows it; page 3,
		// 12 < 9 hides it.
		m_nextPageButton.gameObject.SetActive(maxBoxesPerPage * (page) < m_gachaBoxes.Count);
		m_previousPageButton.gameObject.SetActive(page > 1);

		m_curPage = page;

	}
	private void OnSelectGacha(int index)
	{
		// The old highlight is cleared only if its box maps onto a container on the current page.
		int button_index = BoxToButton(m_selectedIndex);

		if(button_index >=0 && m_gachaButtons.Count > button_index)
			m_gachaButtons[button_index].OnUnSelect();

		m_selectedIndex = index;
		button_index = BoxToButton(m_selectedIndex);
		m_gachaButtons[button_index].OnSelect();
		ShowSelectedGachaContent();
	}

	private void ShowSelectedGachaContent()
	{
		if(m_selectedIndex >= 0 && m_gachaBoxes.Count > m_selectedIndex)
		{
			// The prize list comes from the gacha controller; hiding the window clears every
			// highlight.
			List<GachaMember> available_items = m_gachaController.GetGachaContent(m_gachaBoxes[m_selectedIndex]);

			GachaPrizesWindow window = WindowController.InstantiateWindowController(GachaPrizesWindow.WindowPrefab) as GachaPrizesWindow;
			window.Setup(m_gachaBoxes[m_selectedIndex].name, available_items);
			window.SetOnHidden( UnselectAllBoxes );
			window.Show();
		}
	}

	public virtual void OnPullButtonClick(int index)
	{
		if(index >= 0 && m_gachaBoxes.Count > index)
		{
			// The purchase result decides everything after it; a null or empty result stops before
			// logging or any reward display.
			List<GachaRollResult> open_item = m_gachaController.PurchaseGachaBox(m_gachaBoxes[index]);
			if ( open_item == null || open_item.Count == 0 )
			{
							return;
			}
			LogGachaResults(open_item, m_gachaBoxes[index]);
			// A feature flag chooses between showing reward screens at once and the popup
			// animation, which calls RunRewardScreens when it is done.
			if(BingoPop.Get().features.GetValue("disable_fancy_gacha_anim"))
				RunRewardScreens(m_gachaBoxes[index], open_item);
			else
				SpawnFancyAnimation(m_gachaBoxes[index], open_item);
		}
	}
	private void LogGachaResults(List<GachaRollResult> results, GachaBox gachaBox) 
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		for(int i = 0; i < results.Count; i++) 
		{
			// Keys follow the pattern roll_<roll>_item_<reward> and roll_<roll>_amount_<reward>,
			// e.g. "roll_0_item_1" for the second reward of the first roll.
			string roll = "roll_" + i.ToString() + "_";
			for(int j = 0; j < results[i].rewards.Count; j++) 
			{
				data.Add(roll + "item_" + j.ToString(), results[i].rewards[j].ItemName);
				data.Add(roll + "amount_" + j.ToString(), results[i].rewards[j].GetQuantity());
			}
		}
		data.Add("gacha_reference", gachaBox.reference);
		BingoPop.Get().analytics.SendLegacyLog("gacha", "pull", data);
	}


	private void SpawnFancyAnimation(GachaBox box, List<GachaRollResult> results)
	{
		GachaPopup animation_window = WindowController.InstantiateWindowController(GachaPopup.WindowPrefab) as GachaPopup;
		animation_window.Setup(box, results, RunRewardScreens);
		animation_window.Show();
	}

	private void RunRewardScreens(GachaBox box, List<GachaRollResult> results)
	{
		// Duplicate rolls each get a conversion screen showing the original reward next to the one
		// it becomes, queued on "gacha_queue" before the summary.
		foreach(GachaRollResult result in results)
		{
			if(result.isDuplicate == true)
			{
				Reward original = result.original[0];
                Reward duplicate = result.rewards[0];
                RewardScreenView.RewardItem originalItem = new RewardScreenView.RewardItem(InventoryHelper.GetInventoryItemSpritePath(original.ItemName), original.GetQuantity(), InventoryHelper.GetInventoryItemName(original.ItemName, original.GetQuantity()), original.ItemName);
                RewardScreenView.RewardItem duplicateItem = new RewardScreenView.RewardItem(InventoryHelper.GetInventoryItemSpritePath(duplicate.ItemName), duplicate.GetQuantity(), InventoryHelper.GetInventoryItemName(duplicate.ItemName, duplicate.GetQuantity()), duplicate.ItemName);
                RewardScreenView windowView = RewardScreenView.InstantiateRewardConversionView(originalItem, duplicateItem, RewardScreenView.ScreenType.Duplicate);
				windowView.SetButtonText("Convert!");
                DialogController.ShowInQueue(windowView, "gacha_queue");
			}
		}

		// Only the first reward of each roll is totalled, merged by item name: two rolls giving
		// the same item with 50 and 30 become one entry of 80.
		Dictionary<string, int> spending = new Dictionary<string, int>();
		foreach(GachaRollResult result in results)
		{
			Reward item = result.rewards[0];
			if(spending.ContainsKey(item.ItemName))
			{
				spending[item.ItemName] += item.GetQuantity();
			}
			else
			{
				spending.Add(item.ItemName, item.GetQuantity());
			}
		}

        List<RewardScreenView.RewardItem> gachaRewards = new List<RewardScreenView.RewardItem>();
        foreach (KeyValuePair<string, int> kvp in spending)
        {
            gachaRewards.Add(new RewardScreenView.RewardItem(InventoryHelper.GetInventoryItemSpritePath(kvp.Key), kvp.Value, InventoryHelper.GetInventoryItemName(kvp.Key, kvp.Value), kvp.Key));
        }
		RewardScreenView window = RewardScreenView.InstantiateWindowView(gachaRewards, RewardScreenView.ScreenType.GachaRewards);
        window.SetSubTitle(box.name + " Rewards:");
        DialogController.ShowInQueue(window, "gacha_queue");

		// The pull buttons are refreshed because the purchase has changed the ticket count.
		foreach(GachaBoxContainer container in m_gachaButtons)
		{
			container.UpdateBoxState();
		}


	}
	/// <summary>
	/// Runs when the prize window is hidden, so no box stays highlighted after the window closes.
	/// </summary>
	private void UnselectAllBoxes()
	{
		for(int i = 0; i < m_gachaButtons.Count; i++)
		{
			m_gachaButtons[i].OnUnSelect();
		}
		m_selectedIndex = -1;
	}

	/// <summary>
	/// Full-list index to container index on the current page: with 4 per page on page 2, box 5
	/// maps to container 1. The result can be negative or past the page for boxes that are not
	/// shown.
	/// </summary>
	private int BoxToButton(int index)
	{
		return index - (m_curPage - 1)* maxBoxesPerPage;
	}
	/// <summary>
	/// Reverse of BoxToButton: container 1 on page 2 with 4 per page is box 5.
	/// </summary>
	private int ButtonToBox(int index)
	{
		return (m_curPage - 1) * maxBoxesPerPage + index;
	}

	/// <summary>
	/// Called every frame. It skips boxes marked allTime, whose timer text is hidden, and gives the
	/// rest their time left until EndTime.
	/// </summary>
	public void UpdateTimer(DateTime currentTime)
	{
		if(m_gachaButtons != null && m_gachaBoxes != null)
		{
			for( int i = 0; i < m_gachaButtons.Count; i++)
			{
				int elementIndex = ButtonToBox(i);
				if(elementIndex < m_gachaBoxes.Count && !m_gachaBoxes[elementIndex].allTime)
				{
					m_gachaButtons[i].SetTimer(m_gachaBoxes[elementIndex].EndTime() - currentTime);
				}
			}
		}
	}
}

public class BPGachaViewController : Velrilix.Framework.Casual.View.CasualViewController 
{
	public BPGachaView m_gachaView;

	protected BPGachaBoxes m_gachaCntrl;

	public override void Initialize(CasualSceneController parentController)
	{
		base.Initialize(parentController);
		m_gachaCntrl = BingoPop.Get().m_gachaCntrl;
		// Sorted before Setup so that both the paging and the indices passed to containers follow
		// this order.
		List<GachaBox> box = m_gachaCntrl.GetActiveGachas();
		SortGachaBoxes(box);

		m_gachaView.Setup(this, m_gachaCntrl, box);
		m_gachaView.Show();
	}

  public void SortGachaBoxes(List<GachaBox> gachaBoxes) {
		// Newest start time comes first; boxes that start at the same time are ordered by
		// ascending ticket cost.
		gachaBoxes.Sort(delegate(GachaBox x, GachaBox y){
				if(x.StartTime() != y.StartTime())
					return y.StartTime().CompareTo(x.StartTime());
				else
					return x.ticketCost.CompareTo(y.ticketCost);
		});
	}

	public void ShowHelpView()
	{
		URLWindowController url_window = WindowController.InstantiateWindowController(URLWindowController.prefab) as URLWindowController;
		url_window.Setup(BingoPop.Get().gameSettings.GetString("gacha_help_image"));
		url_window.Show();
	}

	public void OnBackButtonClicked()
	{
		m_sceneController.HandleBackButtonPress();
	}

	void Update ()
	{
		if (m_gachaView != null)
		{
			m_gachaView.UpdateTimer(BingoPop.Get().GetCurrentTime());
		}

		// Escape acts only when this view is in front of every overlay, so an open popup is not
		// bypassed.
		if(InputHelper.isEscapedPressed() && BingoPop.Get().overlayManager.IsObjectInFrontOfAllOverlays(gameObject))
		{
			m_sceneController.HandleBackButtonPress();
		}
	}
}

public class GachaBoxContainer : MonoBehaviour
{
	public Image m_boxBG;
	public UrlSpriteRenderer m_urlImage;
	public Color m_selectedColor;
	public GameObject m_onlineBox;
	public GameObject m_offlineBox;
	
	public BPUIButton m_pullButton;
	public BPDynamicImage m_pullIcon;
	public BPText m_pullCostText;
	public BPText m_timerText;
	public GameObject m_spinner;
	public Image m_boxImage;


	/// <summary>
	/// Fully qualified, so the framework's box type is used here as well.
	/// </summary>
	private Velrilix.Framework.Casual.GachaBox.GachaBox m_box;

	private Action<int> m_onSelectCallback; 
	private Action<int> m_onPullCallback;
	/// <summary>
	/// Position of the box in the view's full list, returned through both callbacks.
	/// </summary>
	private int m_index = -1;
	
	public void Setup(Velrilix.Framework.Casual.GachaBox.GachaBox box, int index, Action<int> onSelect, Action<int> onPull)
	{
		m_box = box;
		m_index = index;
		m_pullCostText.SetText(box.ticketCost.ToString(), true);
		m_pullIcon.SetBaseSprite(InventoryHelper.GetInventoryItemSpritePath(box.ticketItem, false));

		// The remote image is used only when the network is up and the box has a URL. The spinner
		// stays visible until the URL renderer reports completion, and the local image is cleared
		// so the two do not overlap.
		if(BingoPop.Get().m_networkStatus.IsNetworkAvailable() && !String.IsNullOrEmpty(box.imageURL))
		{
			m_onlineBox.SetActive(true);
			m_offlineBox.SetActive(false);
			m_boxImage.color = Color.clear;
			m_spinner.SetActive(true);
			m_urlImage.onComplete = ()=>m_spinner.SetActive(false);
			m_urlImage.Url = box.imageURL;
		}
		else
		{
			m_onlineBox.SetActive(false);
			m_offlineBox.SetActive(true);
			m_boxImage.color = Color.white;
			m_spinner.SetActive(false);
		}

		m_onSelectCallback = onSelect;
		m_onPullCallback = onPull;

		// The countdown is shown only for boxes that are not allTime, and only if this prefab has
		// a timer text.
		if(m_timerText != null)
			m_timerText.gameObject.SetActive(!box.allTime);
		UpdateBoxState();
	}

	public void OnBoxClick()
	{
		if(m_onSelectCallback != null)
			m_onSelectCallback(m_index);
	}
	public void OnRollClick()
	{
		if(m_onPullCallback != null)
			m_onPullCallback(m_index);
	}
	public void UpdateBoxState()
	{
		// Pull is enabled when the player holds at least ticketCost of the box's ticket item.
		m_pullButton.SetState(BingoPop.Get().Inventory.QuantityOfItem(m_box.ticketItem) >= m_box.ticketCost, BPButtonColor.BPButtonColors.Green);
	}
	public void OnSelect()
	{
		m_boxBG.color = m_selectedColor;
	}

	public void OnUnSelect()
	{
		m_boxBG.color = Color.white;
	}
	public void SetTimer(TimeSpan remainingTime)
	{
		if(m_timerText != null)
		{
			if (remainingTime.TotalSeconds > 0.0)
			{
				// Arguments are given as seconds, minutes, hours, days, and the format string
				// reorders them into days:hh:mm:ss; 1 day 2 h 3 min 4 s shows "1:02:03:04". Time
				// that has run out shows all zeros.
				m_timerText.SetText(string.Format("{3}:{2:00}:{1:00}:{0:00}", remainingTime.Seconds, remainingTime.Minutes, remainingTime.Hours, remainingTime.Days), false);
			}
			else
			{
				m_timerText.SetText( "0:00:00:00", false);
			}
		}
	}
}

public class GachaPrizesWindow : WindowController 
{
	public GameObject rowTemplate;
	public GameObject prizeTemplate;
	public GameObject contentParent;
	public Button nextPageButton;
	public Button previousPageButton;
	public int numberOfRows;
	public int itemsPerRow;

	public static string WindowPrefab = "Prefabs/Gacha/GachaPrizesWindow";

	private string windowName;
	private int curPage;
	private List<GameObject> rows = new List<GameObject>();
	private List<GachaMember> prizePool;

	public void Setup(string name, List<GachaMember> prizes)
	{
		Setup ();

		prizePool = prizes;
		// Rows are created once per window; paging only replaces their children.
		for(int i = 0; i < numberOfRows; i++)
		{
			GameObject new_row = GameObject.Instantiate( rowTemplate ) as GameObject;
			new_row.transform.SetParent(contentParent.transform, false);
			rows.Add(new_row);
		}

		CreatePrizesForPage(1);
		rowTemplate.SetActive(false);
		windowName = name;
		SetTitle(windowName);
		
	}

	public void NextPage()
	{
		CreatePrizesForPage(curPage + 1);
	}
	
	public void PreviousPage()
	{
		CreatePrizesForPage(curPage - 1);
	}
	
	public void ClearPage()
	{
		for(int i = 0; i < numberOfRows; i++)
		{
			foreach(Transform child in rows[i].transform) 
			{
				GameObject.Destroy(child.gameObject);
			}
		}
	}
	
	private void CreatePrizesForPage(int page)
	{
		ClearPage();

		for(int i = 0; i < numberOfRows; i++)
		{
			GameObject target_row = rows[i];
			for(int j = 0; j < itemsPerRow; j++)
			{
				GameObject prize = GameObject.Instantiate( prizeTemplate ) as GameObject;
				GachaPrizeItem prizeIcon = prize.GetComponent<GachaPrizeItem>();
				// Prizes fill the grid page by page and row by row: with 2 rows of 3, page 2, row
				// 1, column 2 is index 6 + 5 = 11.
				int item_index = (page-1) * numberOfRows * itemsPerRow + (i * itemsPerRow + j);

				if(item_index < prizePool.Count)
				{
					Reward curPrize = prizePool[item_index].reward;
					var imagePath = InventoryHelper.GetInventoryItemSpritePath(curPrize.ItemName, false);
					// The sprite loads asynchronously. The slot is parented right away and filled
					// by the callback, or hidden if loading fails.
					BingoPop.Get().Resources.LoadSprite(imagePath, (bool success, Sprite sprite) => {
						if (success) {
							int prizeQuantity = curPrize.GetQuantity();
							// The quantity label is shown only when more than one of the item is
							// given.
							prizeIcon.Setup(sprite, InventoryHelper.GetInventoryItemName(curPrize.ItemName, prizeQuantity), prizeQuantity, prizeQuantity > 1);
						} else {
							Debug.LogWarning("Failed to load prize's image at: "+imagePath);
							prizeIcon.SetInvisible();
						}
					});
				}
				else
				{
					// Slots past the end of the pool stay in place as invisible placeholders so
					// the grid keeps its shape.
					prizeIcon.SetInvisible();
				}

				prize.transform.SetParent(target_row.transform, false);
			}
		}
		nextPageButton.interactable = page * numberOfRows * itemsPerRow < prizePool.Count;
		previousPageButton.interactable = page > 1;

		curPage = page;
	}
}

public class GachaPrizeItem : MonoBehaviour 
{
	public Image m_icon;
	public Image m_background;
	public BPText m_title;
	public BPText m_quantity;

	public void Setup(Sprite icon, string title, int quantity, bool useQuantity = true)
	{
		m_icon.sprite = icon;
		m_title.SetText(title, true);

		if (useQuantity)
		{
			m_quantity.SetText(quantity.ToString(), true);
		}
		else
		{
			m_quantity.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hides the visuals while keeping the object, so it still takes up its place in the layout.
	/// </summary>
	public void SetInvisible()
	{
		m_background.color = Color.clear;
		m_icon.color = Color.clear;
		m_title.gameObject.SetActive(false);
		m_quantity.gameObject.SetActive(false);
	}
}
