/*
 * Shows a drip crate offer: one purchase that pays a scaled currency reward each collect period
 * over a set number of days. Setup follows the store item's reward to the drip item data, the
 * player's inventory drip item and the drip's own reward, then fixes the scale multiplier. Refresh
 * switches between the unpurchased offer and the purchased state, which shows either a collect
 * button or a countdown. While a countdown runs, Update redraws it and calls Refresh once
 * collection is due. A null store item hides the whole view.
 */
using Bingo.ReferenceData;
using Velrilix.Library.IAP;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual;

public class CurrencyCrateView : MonoBehaviour
{
    [Header("Unpurchased")]
    public GameObject NotPurchasedObject;
    public Image CurrencyIcon;
    public Text TotalCurrencyValue;
    public Text DailyCurrencyValue;
    public BPUIButton m_PurchaseButton;

    [Header("Purchased")]
    public Image CrateImage;
    public GameObject PurchasedObject;
    public Text TimeRemainingText;
    public BPUIButton CollectButton;
    public BPParticleSystem Particles;

	[Header("SpriteRefs")]
	public Sprite CrateIcon;
	public Sprite EmptyCrateIcon;


    private StoreItem m_dripStoreItem;
    private DripItem m_dripInventoryItem;
    private RDDripItem m_dripItemData;
    private Reward m_dripReward;

    private float m_purchaseMultiplier;

    private System.Action m_refreshStoreListItems;
    private BingoPop m_game;

    public void Setup(BingoPop game, StoreItem storeItem, System.Action refreshStore)
    {
        m_game = game;
        m_dripStoreItem = storeItem;
        m_refreshStoreListItems = refreshStore;

        if(m_dripStoreItem != null)
        {
            // The store item's first reward names the drip item. The drip data's reference then
            // finds the inventory item, and the drip data's own reward group gives the payout
            // currency.
            Reward tReward = m_game.m_rewardGroups.GetRewardGroup(m_dripStoreItem.rewardGroupName).GetRewards(m_game.Inventory)[0];
            m_dripItemData = m_game.dripItems.GetDripItem(tReward.ItemName);
            m_dripInventoryItem = m_game.Inventory.GetItem<DripItem>(m_dripItemData.reference);

            m_dripReward = m_game.m_rewardGroups.GetRewardGroup(m_dripItemData.rewardGroupName).GetRewards(m_game.Inventory)[0];
        
            // The multiplier is computed once here, and every later quantity shown or emitted uses
            // this same value.
            m_purchaseMultiplier = GetPurchaseScaleMultiplier(m_dripReward.ItemName);
        }

        Refresh();
    }

    private bool CratePurchasedAndActive()
    {
        double timeNow = m_game.m_time.UnixSecondsSinceEpoch();
        // The crate counts as bought only while the player holds at least one and it has not
        // expired at the current time.
        return m_dripInventoryItem.Quantity > 0 && !m_dripInventoryItem.IsExpired(timeNow);
    }

    private bool CrateReadyToCollect()
    {
        double timeNow = m_game.m_time.UnixSecondsSinceEpoch();
        double nextCollectTime = m_dripInventoryItem.GetNextCollectTime();

        return timeNow >= nextCollectTime;
    }

    private void Refresh()
    {
        this.gameObject.SetActive(m_dripStoreItem != null);
        
        if(m_dripStoreItem == null)
        {
            return;
        }

        // For example, a drip reward of 100 with a multiplier of 1.5 gives 150 per day, and with
        // numDays 7 a total of 1050.
        int scaledReward = Mathf.RoundToInt(m_dripReward.GetQuantity() * m_purchaseMultiplier);
        string rewardName = GetRewardName();

        bool alreadyPurchased = CratePurchasedAndActive();


        NotPurchasedObject.SetActive(!alreadyPurchased);
        PurchasedObject.SetActive(alreadyPurchased);

        if (alreadyPurchased)
        {
            // Collect text
            if(CrateReadyToCollect())
            {
                TimeRemainingText.text = rewardName + " Available!";
                CollectButton.SetState(true, BPButtonColor.BPButtonColors.Green);
                CrateImage.sprite = CrateIcon;
                // The particle emission rate is set to the per-collect amount, so larger rewards
                // emit more particles.
                Particles.emissionRate = scaledReward;
            }
            else
            {
                UpdateCollectTimerText();
                CrateImage.sprite = EmptyCrateIcon;

                // This flag makes Update redraw the countdown each frame until collection is due.
                m_updateCollectTimerText = true;

                // Manually setting grey and disabling
                CollectButton.SetState(false, BPButtonColor.BPButtonColors.Grey);
            }
        }
        else
        {
            // Purchase text
            DailyCurrencyValue.text = string.Format("{0} {1}/Day", scaledReward, rewardName);

            int totalReward = scaledReward * m_dripItemData.numDays;
            TotalCurrencyValue.text = totalReward.ToString();
           

            string price = m_game.m_paymentProvider.GetFormattedPrice(m_dripStoreItem.vendorProductId);

            // If the provider has no price or returns "N/A", the view shows the cost with two
            // decimals followed by the currency code, such as "4.99 USD".
            if (string.IsNullOrEmpty(price) || price == "N/A")
            {
                price = string.Format("{0:F2} {1}", m_dripStoreItem.cost, m_dripStoreItem.currency);
            }

            m_PurchaseButton.SetText(price);
        }
    }

    public void CollectButtonPressed()
    {
        // Both conditions are checked again here, so a press on a stale button collects nothing.
        if (CratePurchasedAndActive() && CrateReadyToCollect())
        {
            m_dripInventoryItem.CollectRewards(m_game);
            Particles.StartEmitting();

            Refresh();
        }
    }

    public void PurchaseButtonPressed()
    {

        // Purchases are ignored while a crate is still active.
        if (!CratePurchasedAndActive())
        {
            m_PurchaseButton.SetState(false, BPButtonColor.BPButtonColors.Green);

            var purchasePendingWindow = GenericWindowView.ShowTransactionResult(VelrilixPurchaseResult.Started);

            m_game.m_paymentProvider.BingoLegacyPurchase(m_dripStoreItem.vendorProductId, m_dripStoreItem.rewardGroupName,
                (result, product) =>
            {
                if (purchasePendingWindow != null)
                    purchasePendingWindow.Hide(0);

            OnPurchaseComplete(result, product);
            });
        }
    }

    private float GetPurchaseScaleMultiplier(string itemReference)
    {
        double timeNow = m_game.m_time.UnixSecondsSinceEpoch();
        bool alreadyPurchasedAndActive = m_dripInventoryItem.Quantity > 0 && !m_dripInventoryItem.IsExpired(timeNow);

        // While a crate is active, the scale uses the level returned by GetLevelAtPurchase.
        // Otherwise it uses the player's current level.
        int levelToReferenceScale = alreadyPurchasedAndActive ? m_dripInventoryItem.GetLevelAtPurchase(m_game.Inventory.Level) : m_game.Inventory.Level;
        return m_game.purchaseScales.GetPurchaseScaleForItem(itemReference, levelToReferenceScale);
    }

    private void OnPurchaseComplete(VelrilixPurchaseResult result, VelrilixPaymentProduct product) {
		try {
			GenericWindowView.ShowTransactionResult(result);
			if(m_PurchaseButton != null)
				m_PurchaseButton.SetState(true, BPButtonColor.BPButtonColors.Green);

			StoreLogger.LogStoreBuyComplete("purchase_product", result == VelrilixPurchaseResult.Success, m_dripStoreItem, "drip_store");

			if (result == VelrilixPurchaseResult.Success) {
				// On success the collect button is shown and particles start. The store list is
				// then refreshed, and Refresh redraws this view in its purchased state.
				CollectButton.gameObject.SetActive(true);
				Particles.StartEmitting();

				if(m_game.m_userProfiler.GetUserLocation() == (int)Bingo.Lobby.LobbyScreen.BigDaubers)
				{
					Velrilix.Core.VelrilixSubroutineController.StartCoroutine(BingoPop.Get().dynamicSaleItems.ShowSalesAtSurfacePoint(BPDynamicSaleItemSurfacePoint.AfterCherryShopPurchase));
				}
				else if(m_game.m_userProfiler.GetUserLocation() == (int)Bingo.Lobby.LobbyScreen.ChippyDaubers)
				{
					Velrilix.Core.VelrilixSubroutineController.StartCoroutine(BingoPop.Get().dynamicSaleItems.ShowSalesAtSurfacePoint(BPDynamicSaleItemSurfacePoint.AfterCoinShopPurchase));
				}

				if (m_refreshStoreListItems != null) {
					m_refreshStoreListItems();
				}

				Refresh();
			}
		}
		catch(System.Exception e)
		{
			Debug.LogError("OnPurchaseComplete Exception");
			Debug.LogException(e);
		}
    }

    private string GetRewardName()
    {
        int scaledReward = Mathf.RoundToInt(m_dripReward.GetQuantity() * m_purchaseMultiplier);
        
        // Two reward items get fixed names with singular and plural forms: "tokens" gives Cherry
        // or Cherries, and "cash" gives Coin or Coins. For example, 150 tokens reads "Cherries".
        // Other items use the game's inventory name.
        string finalItemName = m_game.GetInventoryItemName(m_dripReward.ItemName, scaledReward);

        // put the old name mappings here
        if (m_dripReward.ItemName == "tokens")
        {
            finalItemName = (scaledReward > 1)? "Cherries" : "Cherry";
        }
        else if (m_dripReward.ItemName == "cash")
        {
            finalItemName = (scaledReward > 1) ? "Coins" : "Coin";
        }

        return finalItemName;
    }

    private bool m_updateCollectTimerText;
    private void UpdateCollectTimerText()
    {
        double timeNow = m_game.m_time.UnixSecondsSinceEpoch();
        double nextCollectTime = m_dripInventoryItem.GetNextCollectTime();

        int scaledReward = Mathf.RoundToInt(m_dripReward.GetQuantity() * m_purchaseMultiplier);

        string finalItemName = GetRewardName();

        double timeLeft = nextCollectTime - timeNow;
        // The remaining time is split into h:m:s without zero padding. For example, 3725 seconds
        // shows as "1:2:5".
        int seconds = Mathf.RoundToInt((float)timeLeft) % 60;
        int minutes = Mathf.FloorToInt((float)timeLeft / 60) % 60;
        int hours = Mathf.FloorToInt((float)timeLeft / 3600);

        // Remaining days round down, so 2.9 days left shows 2.
        int daysRemaining = Mathf.FloorToInt((float)(m_dripInventoryItem.ExpiresAt() - timeNow) / 86400);

        TimeRemainingText.text = string.Format("{0} {1} in {2}:{3}:{4} (Days Remaining: {5})", scaledReward, finalItemName, hours, minutes, seconds, daysRemaining);
    }

	public void Update()
	{
		if (m_updateCollectTimerText) {
			UpdateCollectTimerText ();

			double timeNow = m_game.m_time.UnixSecondsSinceEpoch();
			double nextCollectTime = m_dripInventoryItem.GetNextCollectTime();

			// Once collection is due, polling stops and Refresh switches the view to the collect
			// state.
			if (timeNow >= nextCollectTime)
			{
				m_updateCollectTimerText = false;
               
				Refresh();
			}
		}
	}
}
