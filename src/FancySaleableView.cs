/*
 * Single-product sale window. Initialize adds the header, particle sprites chosen by item name,
 * the timer row and the product cell, and Update re-checks the offer once per REFRESH_INTERVAL,
 * hiding the window when the offer is no longer active. A successful purchase animates the offer
 * to the reward wallet and then shows further sales for the after-purchase surface point.
 */
using Velrilix.Core;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Sales;
using Velrilix.Library.Animation;
using Velrilix.Library.IAP;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class FancySaleableView : BaseSaleableView {

	[Header("Fancy Saleable Components")]
    public BPText m_headerText;
    public BPText m_timeDescriptionText;
    public BPText m_timeRemainingText;
    public GameObject m_timeRemainingContainer;
	public FancyProductView m_productView;
	public BPDynamicImage m_particleSpawnPointImage;
	public BPParticleSystem m_itemImageParticleSystem;

	public Sprite m_cherryBowl;
	public Sprite m_coinChest;
	public Sprite m_cherryParticle;
	public Sprite m_coinParticle;

	public const string WINDOW_PREFAB = "Prefabs/Sales/FancySaleablePrefab";

	public override void Initialize()
	{
		base.Initialize();

        this.m_headerText.SetText(m_saleable.GetDisplayText(SaleableDisplayTextType.Header));
		this.SetParticleSystemImages(this.m_saleable);

        this.UpdateTimeRemainingText();

        // Offers with zero or several products get no product cell, which matches IsValid
        // rejecting them.
        if (m_saleable.GetProducts().Count == 1)
        {
            this.m_productView.Initialize(m_saleable.GetProducts()[0], this.m_imageCacher);
        }
    }

	public override bool IsValid()
	{
		if (m_saleable == null)
		{
			return false;
		}

		if (this.m_saleable.GetProducts().Count != 1)
		{
			return false;
		}

		return true;
	}

	private void SetParticleSystemImages(SaleableItem saleable)
	{
		if (saleable.GetProducts().Count != 1)
		{
			return;	
		}

		BaseProduct product = saleable.GetProducts()[0];

		// Item names other than tokens and cash leave the spawn image and particle sprite
		// unchanged.
		switch (product.ItemName)
		{
			case "tokens":
				this.m_particleSpawnPointImage.SetSprite(m_cherryBowl);
				this.m_itemImageParticleSystem.particleSprite = m_cherryParticle;
				break;
			case "cash":
				this.m_particleSpawnPointImage.SetSprite(m_coinChest);
				this.m_itemImageParticleSystem.particleSprite = m_coinParticle;
				break;
		}
	}

    protected override void Update()
    {
        // With REFRESH_INTERVAL at 1.0 and about 60 frames per second, the check runs roughly
        // every 60 frames; leftover time is dropped rather than carried over.
        this.m_timeToNextRefresh -= Time.deltaTime;

        if (this.m_timeToNextRefresh <= 0)
        {
            this.m_timeToNextRefresh = REFRESH_INTERVAL;

            if (!this.m_saleable.IsActive())
            {
                Hide(0);
                return;
            }
            this.UpdateTimeRemainingText();
        }
    }

    public void UpdateTimeRemainingText()
    {
        // The timer row shows only while the offer is both timed and active.
        if (this.m_saleable.IsTimed() && this.m_saleable.IsActive())
        {
            this.m_timeDescriptionText.SetText(this.m_saleable.GetDisplayText(SaleableDisplayTextType.TimerDescription));
            this.m_timeRemainingText.SetText(this.m_saleable.GetDisplayText(SaleableDisplayTextType.TimeRemaining));
            this.m_timeRemainingContainer.SetActive(true);
        }
        else
        {
            this.m_timeRemainingContainer.SetActive(false);
        }
    }

	protected override void TriggerAnimations()
	{
		// Without a reward wallet controller, neither the animation nor the follow-up sales run.
		if (BingoPop.Get().rewardWalletController != null)
		{
			BingoPop.Get().rewardWalletController.AnimateToRewardWallet(m_saleable, true, TriggerAdditionalSales);
		}
	}

	private void TriggerAdditionalSales()
	{
		VelrilixSubroutineController.StartCoroutine(BingoPop.Get().dynamicSaleItems.ShowSalesAtSurfacePoint(BPDynamicSaleItemSurfacePoint.AfterSalePurchase));
	}
}
