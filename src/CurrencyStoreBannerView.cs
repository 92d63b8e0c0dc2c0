/*
 * Fills in the store banner for coins or cherries. With purchase scaling, it turns the player's
 * current and next purchase-scale multipliers into percent bonuses for the badge and tier texts.
 * Without scaling, it hides the badge and shows a default savings line.
 */
using UnityEngine;
using Bingo.ReferenceData;

public class CurrencyStoreBannerView : MonoBehaviour
{
	public BPText badgeText;
	public BPText currentTierText;
	public BPText currentTierFullText;
	public BPText nextTierText;
	public BPText defaultText;

	public void SetProductType(RDStoreItem.ProductType currencyType, bool purchaseScaling)
	{
		string currencyLabel;
		
		if (currencyType == RDStoreItem.ProductType.Cherry)
		{
			currencyLabel = "Cherries";
		}
		else
		{
			currencyLabel = "Coins";
		}
		
		if (purchaseScaling)
		{
			RDPurchaseScale currentStore = BingoPop.Get().purchaseScales.GetCurrentPurchaseScale(BingoPop.Get().Inventory.Level);
			RDPurchaseScale nextStore = BingoPop.Get().purchaseScales.GetNextPurchaseScale(BingoPop.Get().Inventory.Level);
			
			float currentScale;
			float nextScale = 0f;
			int tireNumber;
			
			if (currencyType == RDStoreItem.ProductType.Cherry)
			{
				currentScale = currentStore.cherryMultiplier;
				if (nextStore != null)
				{
					nextScale = nextStore.cherryMultiplier;
				}
			}
			else
			{
				currentScale = currentStore.coinMultiplier;
				if (nextStore != null)
				{
					nextScale = nextStore.coinMultiplier;
				}
			}
			
			// Converts a multiplier to a bonus percent: 1.25 becomes 25, and 1.0 becomes 0, which
			// the checks below treat as no current bonus because only values above 1 count.
			tireNumber = Mathf.RoundToInt((currentScale - 1) * 100);
			
			// With no next scale, only currentTierFullText is filled; otherwise both the next-tier
			// and current-tier lines are set.
			if (nextStore != null)
			{

				if (tireNumber > 1)
				{
					nextTierText.SetText(string.Format("Unlock +{0}% at Level {1}", Mathf.RoundToInt((nextScale - 1) * 100), nextStore.minLevel));
				}
				else
				{
					// Without a current bonus, the badge advertises the next tier instead, so a
					// next multiplier of 1.1 shows +10%.
					nextTierText.SetText(string.Format("Get +{0}% {1} at Level {2}!", Mathf.RoundToInt((nextScale - 1) * 100), currencyLabel, nextStore.minLevel));
					badgeText.SetText(string.Format("+{0}%", Mathf.RoundToInt((nextScale - 1) * 100)), false);
				}
				
				if (tireNumber > 1)
				{
					currentTierText.SetText(string.Format("Enjoy +{0}% {1} with any purchase!", tireNumber, currencyLabel));
					badgeText.SetText(string.Format("+{0}%", tireNumber), false);
				}
				else
				{
					currentTierText.SetText("You're close to unlocking a deal!");
				}
			}
			else 
			{

				if (tireNumber > 1)
				{
					currentTierFullText.SetText(string.Format("Enjoy +{0}% {1} with any purchase!", tireNumber, currencyLabel));
					badgeText.SetText(string.Format("+{0}%", tireNumber), false);
				}
				else
				{
					currentTierFullText.SetText("You're close to unlocking a deal!");
				}
			}
			
		}
		else
		{
            // Hides the badge's parent object, not just its text.
            badgeText.transform.parent.gameObject.SetActive(false);
			defaultText.SetText("Save money when you buy more " + currencyLabel + "!");
		}
	}
}
