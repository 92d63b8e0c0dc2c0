/*
 * Store window for buying currency. Setup is the entry point: it links the list view back to this
 * window, forces hasScaledPurchases on, loads the purchase scale for the player's level (which
 * each row reads), shows the ad-offer row only when video ads are allowed, and then applies the
 * product type. Impulse mode skips the ad offers, the cherry converter and the banner, so
 * bannerGameObject stays null and banner updates are skipped. Hide updates the user location and
 * logs the close under storeName.
 */
using UnityEngine;
using UnityEngine.UI;
using Bingo.ReferenceData;
using System;

public class CurrencyStoreView : WindowController
{
    public static string currencyStorePrefab = "Prefabs/LobbyView/Store/CurrencyStoreView";
    public static string impulseStorePrefab = "Prefabs/LobbyView/Store/CurrencyStoreViewImpulse";
    public static string bannerPrefab = "Prefabs/LobbyView/Store/CurrencyStoreBannerView";

    public GameObject spinner;
    public GameObject adOffers;
    public GameObject cherryConverter;
    public GameObject bannerGameObject;
    public CurrencyStoreListView currencyStoreListView;
    public BDWatchVideoAd watchVideoButton;
    public BPText adOfferText;
    public BPDynamicImage offerIcon;
    public string storeName;
    public bool calledFromGame;
    public int showInLineVideoAd;
    public bool hasScaledPurchases;
    public RDPurchaseScale scaleData;
    public int actionCost;

    public void Setup(RDStoreItem.ProductType productType, bool setCalledFromGame, bool impulsePurchase)
    {
        base.Setup();

        // In impulse mode only the list link is set here; the list link is set again further down
        // for both modes.
        if (impulsePurchase)
        {
            this.currencyStoreListView.currencyStore = this;
        }
        else
        {
            this.watchVideoButton.UpdateButtonState();
            // Each panel is moved to the foreground and then hidden; later checks decide whether
            // it reappears.
            AddToForeground(this.adOffers);
            adOffers.SetActive(false);
            AddToForeground(this.cherryConverter);
            cherryConverter.SetActive(false);
            // The banner exists only outside impulse mode, and SetProductType updates it only when
            // it is non-null.
            bannerGameObject = (GameObject)Instantiate(Resources.Load(bannerPrefab));
            AddToForeground(bannerGameObject);
        }
                        
        // Convert.ToInt32 turns a null setting into 0 and throws on text that is not a number.
        int inLineVideoAdSetting = Convert.ToInt32(BingoPop.Get().gameSettings.GetString("ShowInLineVideoAd"));

        // Set unconditionally, so rows skip the percent-free text and the banner always receives
        // true.
        hasScaledPurchases = true;

        scaleData = BingoPop.Get().purchaseScales.GetCurrentPurchaseScale(BingoPop.Get().Inventory.Level);

        OfflineWarningHelper.RegisterOnlineOnlyWindow(this);
        this.calledFromGame = setCalledFromGame;
        this.currencyStoreListView.gameObject.SetActive(true);
        this.currencyStoreListView.currencyStore = this;

        // The spinner is hidden by a 0.1 s timer, not by any load finishing.
        Velrilix.Core.VelrilixTimer.SetTimeout(0.1f, () =>
        {
            this.spinner.SetActive(false);
        });
        this.adOffers.SetActive(BingoPop.Get().adController.CanDisplayAds(AdsController.WatchType.Video));

        // Runs after the ad-offer visibility is set, so the Coin branch can still hide the ad
        // offers; the check below runs last and wins.
        SetProductType(productType);

        // Any one of these hides the ad offers: the in-line video ad setting equal to 1, a window
        // opened from a game, or impulse mode.
        if (inLineVideoAdSetting == 1 || calledFromGame || impulsePurchase)
        {
            this.adOffers.SetActive(false);
        }
    }

    public override void Hide(float delay = 0)
    {
        // The location update waits for the profiler to be initialized; the close log and base
        // Hide run in either case.
        if (BingoPop.Get().m_userProfiler.IsInitialized())
        {
            ((BPUserProfiler)BingoPop.Get().m_userProfiler).UpdateUserLocation(UserLocationState.StoreClose);
        }

        StoreLogger.LogStoreClose(storeName);
        base.Hide(delay);
    }

    private void SetProductType(RDStoreItem.ProductType productType)
    {
        this.currencyStoreListView.productType = productType;
        this.watchVideoButton.SetProductType(productType);
        if (productType == RDStoreItem.ProductType.Coin)
        {
            this.adOfferText.SetText(string.Format(LM.TextRoman("BP#Watch video to earn {0}"), LM.TextRoman("BP#coins")), false, false);
            this.offerIcon.image.sprite = Resources.Load<Sprite>("Sprites/Icons/SlotMachine/iconSlots200Coins");
            
            // The null check covers windows where the converter reference is empty.
            if (this.cherryConverter != null)
            {
                // Shown only when both the cherry_converter feature flag and the converter data's
                // active flag are true.
                cherryConverter.SetActive(BingoPop.Get().features.GetValue("cherry_converter") && BingoPop.Get().cherryConverter.GetCherryConverterData().active);
            }
            // The Coin branch always hides the ad offers, so only Cherry can keep the offers Setup
            // enabled.
            this.adOffers.SetActive(false);
        }
        else if (productType == RDStoreItem.ProductType.Cherry)
        {
            this.adOfferText.SetText(string.Format(LM.TextRoman("BP#Watch video to earn {0}"), LM.TextRoman("BP#cherries")), false, false);
            this.offerIcon.image.sprite = Resources.Load<Sprite>("Sprites/Icons/iconTokens");            
        }

        if (bannerGameObject != null)
            bannerGameObject.GetComponent<CurrencyStoreBannerView>().SetProductType(productType, hasScaledPurchases);
    }
}
