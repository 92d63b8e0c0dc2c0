/*
 * Fills a sale window with its description, an optional badge, a countdown and up to three product
 * entries separated by plus images. Every REFRESH_INTERVAL seconds, Update checks the sale against
 * the current UTC time. It hides the window once the sale is no longer visible and otherwise
 * refreshes the countdown text. After a successful purchase, TriggerAnimations sends the sale to
 * the reward wallet and, when that finishes, starts the sales tied to the after-purchase surface
 * point.
 */
using Velrilix.Core;
using Velrilix.Core.Extensions;
using Velrilix.Framework.Casual.Sales;
using Velrilix.Library.VelrilixTime;
using UnityEngine;

public class SimpleSaleableView : DynamicSaleItemView
{
    #region Fields
    [Header("Saleable Components")]
    public Transform m_productsPanel;
    public GameObject m_saleBadgeGameObject;
    public BPText m_saleBadgeTopText;
    public BPText m_saleBadgeBottomText;
    public BPText m_saleDescription;
    public BPText m_timeDescriptionText;
    public BPText m_timeRemainingText;
    public GameObject m_timeRemainingContainer;

	public const string WINDOW_PREFAB = "Prefabs/Sales/SimpleSaleablePrefab";
	public const string PLUS_IMAGE_PREFAB = "Prefabs/Sales/ProductBundlePlusImage";
	public const string PRODUCT_PREFAB = "Prefabs/Sales/SimpleProductPrefab";

    public const int MAX_ALLOWABLE_PRODUCTS = 3;
    #endregion

    #region Saleable Setup
    public override void Initialize()
    {
        base.Initialize();

        m_saleDescription.SetText(m_saleable.GetDisplayText(SaleItemDisplayText.DescriptionLong));

        if (m_saleable.ShowsBadge())
        {
            m_saleBadgeGameObject.SetActive(true);
            m_saleBadgeTopText.SetText(m_saleable.GetDisplayText(SaleItemDisplayText.BadgeTop));
            m_saleBadgeBottomText.SetText(m_saleable.GetDisplayText(SaleItemDisplayText.BadgeBottom));
        }
        else
        {
            m_saleBadgeGameObject.SetActive(false);
        }

        UpdateTimeRemainingText();

        // Products beyond MAX_ALLOWABLE_PRODUCTS are skipped. IsValid rejects such sales, so this
        // cap applies only when Initialize runs without IsValid passing first.
        for (int i = 0; i < m_saleable.GetProducts().Count; i++)
        {
            if (i < MAX_ALLOWABLE_PRODUCTS)
            {
                AddItem(m_saleable.GetProducts()[i], i);
            }
        }
    }

    public override bool IsValid()
    {
        if (!base.IsValid())
        {
            return false;
        }

        // We don't have any products or too many.
        if (m_saleable.GetProducts().Count < 1 || m_saleable.GetProducts().Count > MAX_ALLOWABLE_PRODUCTS)
        {
            return false;
        }
        return true;
    }

    private void AddItem(Product product, int index)
    {
        // A plus image goes before every product except the first, so three products lay out as
        // product, plus, product, plus, product.
        if (index != 0)
        {
            GameObject imageObject = Instantiate(Resources.Load(PLUS_IMAGE_PREFAB)) as GameObject;
            imageObject.GetRectTransform().SetParent(m_productsPanel, false);
            imageObject.GetRectTransform().SetAsLastSibling();
        }

        GameObject productObject = Instantiate(Resources.Load(PRODUCT_PREFAB)) as GameObject;
        productObject.GetRectTransform().SetParent(m_productsPanel, false);
        productObject.GetRectTransform().SetAsLastSibling();

		productObject.GetComponent<SimpleProductView>().Initialize(product, m_imageCacher);
    }

    #endregion

    #region Monobehaviour Functions

    protected override void Update()
    {
        // m_timeToNextRefresh starts at 0, so the first frame refreshes right away; after that the
        // check runs about once a second.
        m_timeToNextRefresh -= Time.deltaTime;

        // update the time displayed
        if (m_timeToNextRefresh <= 0f)
        {
            m_timeToNextRefresh = REFRESH_INTERVAL;

            // if our sale is over then hide the window
            if (!m_saleable.IsVisible(time.UtcNow()))
            {
                Hide();
                // Returning here skips base.Update for that frame.
                return;
            }

            UpdateTimeRemainingText();
        } 
        base.Update();
    }

    public void UpdateTimeRemainingText()
    {
        // don't attempt to update a hidden window
        if (m_saleable.ShowsTimer() && m_saleable.IsVisible(time.UtcNow()))
        {
            m_timeRemainingText.SetText(m_saleable.GetDisplayText(SaleItemDisplayText.TimeRemaining));
            m_timeDescriptionText.SetText(m_saleable.GetDisplayText(SaleItemDisplayText.TimerDescription));
            m_timeRemainingContainer.SetActive(true);
        }
        else
        {
            // Reached when the sale shows no timer or is no longer visible at the current time.
            m_timeRemainingContainer.SetActive(false);
        }
    }
    #endregion

    protected override void TriggerAnimations()
    {
        // With no wallet controller, nothing animates and TriggerAdditionalSales is never called.
        if (BingoPop.Get().rewardWalletController != null)
        {
            BingoPop.Get().rewardWalletController.AnimateToRewardWallet(m_saleable, true, TriggerAdditionalSales);
        }
    }
    private void TriggerAdditionalSales()
    {
        // Started on VelrilixSubroutineController rather than on this window, which the purchase
        // callback has already asked to hide.
        VelrilixSubroutineController.StartCoroutine(BingoPop.Get().dynamicSaleItems.ShowSalesAtSurfacePoint(BPDynamicSaleItemSurfacePoint.AfterSalePurchase));
    }
}
