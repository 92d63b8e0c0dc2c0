/*
 * Popup advertising the purchase bonus for the player's level. Start reads the current and next
 * purchase scales for the inventory level, repositions the badge and text fields, loads a fixed
 * background sprite and writes the percentage texts. The BP_coin_iap_increase_V2 feature value
 * switches between separate cherry and coin wording and a single combined line. The button opens
 * the cherry store and hides this window from the store's callback.
 */
using Bingo.ReferenceData;
using UnityEngine;
using UnityEngine.UI;

public class PurchaseScaleWindowView : WindowController
{
	public static string prefab = "Prefabs/LobbyView/PurchaseScaleWindowView";
	
	public Image contentImage;

	public BPText badgeText;

	public BPText bonusText;
	public BPText nextTierText;

	public RectTransform centerBadgeAnchor;
	public RectTransform offCenterBadgeAnchor;
	public RectTransform rightBadgeAnchor;

	public override void Setup()
	{
		PlayerPrefs.SetInt("should_be_in_BP_purchase_scaling_redirect", 1);
	}

	public override void Start()
	{
		base.Start();

		RDPurchaseScale currentScale = BingoPop.Get().purchaseScales.GetCurrentPurchaseScale(BingoPop.Get().Inventory.Level);
		RDPurchaseScale futureScale = BingoPop.Get().purchaseScales.GetNextPurchaseScale(BingoPop.Get().Inventory.Level);

		string background = string.Empty;

		background = "Assets/Bundles/Auto/Sprites/PurchaseScale/storescale9.png";

		badgeText.transform.SetParent(offCenterBadgeAnchor, false);
		bonusText.SetAlignment(TextAnchor.MiddleLeft);
		bonusText.GetRectTransform().sizeDelta = new Vector2(565, 100);
		bonusText.GetRectTransform().localPosition = new Vector3(-100, bonusText.GetRectTransform().localPosition.y);
			
		// The next-tier text is only laid out, and later filled, when a higher scale exists.
		if (futureScale != null)
		{
			nextTierText.SetAlignment(TextAnchor.MiddleLeft);
			nextTierText.GetRectTransform().sizeDelta = new Vector2(565, 60);
			nextTierText.GetRectTransform().localPosition = new Vector3(-100, nextTierText.GetRectTransform().localPosition.y);
		}

		BingoPop.Get().Resources.LoadSprite(background, OnContentLoaded, false);

		var coinIAPIncrease = BingoPop.Get().features.GetValue("BP_coin_iap_increase_V2");
		// Multipliers become whole percentages: 1.25 gives (1.25 - 1) * 100 = 25, shown as "+25%",
		// and a multiplier of 1 gives +0%.
		var cherryPercentIncrease = Mathf.RoundToInt((currentScale.cherryMultiplier - 1) * 100);
		var coinPercentIncrease = Mathf.RoundToInt((currentScale.coinMultiplier - 1) * 100);

		badgeText.transform.localPosition = Vector3.zero;
		// The badge always shows the cherry bonus, even when coins get their own percentage in the
		// bonus text.
		badgeText.SetText(string.Format("+{0}%", cherryPercentIncrease));
		if (coinIAPIncrease)
		{
			bonusText.SetText(string.Format("Enjoy +{0}% Cherries and +{1}% Coins!", cherryPercentIncrease, coinPercentIncrease));
		}
		else
		{
			bonusText.SetText(string.Format("Enjoy +{0}% Coins & Cherries with <color=white>any</color> purchase!", cherryPercentIncrease));
		}

		if (futureScale != null)
		{
			// Only the cherry multiplier of the next tier is shown, alongside that tier's minimum
			// level.
			var futurePercentIncrease = Mathf.RoundToInt((futureScale.cherryMultiplier - 1) * 100);

			if (coinIAPIncrease)
			{
				nextTierText.SetText(string.Format("Unlock +{0}% Cherries at Level {1}!", futurePercentIncrease, futureScale.minLevel));
			}
			else
			{
				nextTierText.SetText(string.Format("Unlock +{0}% at Level {1}", futurePercentIncrease, futureScale.minLevel));
			}
		}
	}

	public override void Hide( float delay = 0 )
	{
		base.Hide( delay );
	}

	public void OnClick()
	{
		// The window is hidden from the store's callback, not immediately on click.
		BingoPop.Get().lobbyController.ShowCherryStore( () => {
			Hide();
		});
	}

	private void OnContentLoaded( bool success, Sprite sprite )
	{
		if ( success )
		{
			contentImage.sprite = sprite;
		}
	}
}
