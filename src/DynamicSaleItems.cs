/*
 * Adapts the framework's dynamic sale controller to this game. It reads sale data from the
 * M25_DynamicSaleItems depot, overrides the sale display limits from game settings on each data
 * update, and builds BPDynamicSaleItem instances. Those instances carry the products, profilers,
 * payment provider and online callback. Initialize stores the settings and collaborators that
 * OnDataUpdated and ConstructDynamicSaleItem read, so it is expected to run before them.
 */
using System;
using System.Collections;

public class DynamicSaleItems : Velrilix.Framework.Casual.Sales.DynamicSaleItemController
{
	private Velrilix.Framework.Casual.UserProfilers.BaseUserProfiler m_userProfiler;
	private Velrilix.Framework.Casual.Sales.ProductController m_products;

	private Velrilix.Library.IAP.VelrilixPaymentProvider m_paymentProvider;

	private Bingo.ReferenceData.GameSettings m_gameSettings;

	public DynamicSaleItems(BPDataStoreController controller) : base(controller){}

	protected override Velrilix.Library.ReferenceData.DepotEntity<Velrilix.Framework.Casual.Sales.RDDynamicSaleItem> m_DynamicSaleItems => m_dataStoreController.Data.M25_DynamicSaleItems;

	public override void OnDataUpdated()
	{
		// The base update runs first, so the settings values below are applied on top of whatever
		// it sets.
		base.OnDataUpdated();

		// Each limit's current value is passed as the default, so a missing setting keeps the
		// existing limit.
		m_maxSaleHudIcons = m_gameSettings.GetInt("max_sale_hud_icons", m_maxSaleHudIcons);
		m_maxSalePopupsPerSurfacePoint = m_gameSettings.GetInt("max_sale_popups_per_surface_point", m_maxSalePopupsPerSurfacePoint);
		m_maxGlobalSalePopupsPerTimeInterval = m_gameSettings.GetInt("max_global_sale_popups_per_time_interval", m_maxGlobalSalePopupsPerTimeInterval);
		m_globalSalePopupIntervalInMinutes = m_gameSettings.GetInt("global_sale_popup_interval_in_minutes", m_globalSalePopupIntervalInMinutes);
	}

	public void Initialize(Velrilix.Framework.Casual.Sales.PurchaseProfiler purchaseProfiler, Velrilix.Framework.Casual.UserProfilers.BaseUserProfiler userProfiler, Velrilix.Framework.Casual.EventSchedules scheduleController, Velrilix.Framework.Casual.Sales.LTOSets ltoSetController, Velrilix.Library.VelrilixTime.VelrilixTimeController timeController, Products products, SaleItems saleItems, Velrilix.Framework.Casual.Features features, Velrilix.Library.IAP.VelrilixPaymentProvider paymentProvider, Bingo.ReferenceData.GameSettings gameSettings, Func<bool> isOnlineCallback)
	{
		// The base takes the shared collaborators; the user profiler, products, payment provider
		// and settings are kept here for sale construction and limit overrides.
		base.Initialize(purchaseProfiler, scheduleController, ltoSetController, timeController, saleItems, features, isOnlineCallback);

		m_gameSettings = gameSettings;

		m_userProfiler = userProfiler;

		m_paymentProvider = paymentProvider;
		m_products = products;
	}

	protected override Velrilix.Framework.Casual.Sales.DynamicSaleItem ConstructDynamicSaleItem(Velrilix.Framework.Casual.Sales.RDDynamicSaleItem dynamicSaleItemData, Velrilix.Framework.Casual.EventSchedule schedule)
	{
		// Each sale gets the base's sale items controller, purchase profiler, time controller and
		// online callback along with the fields set in Initialize.
		return new BPDynamicSaleItem(dynamicSaleItemData, schedule, m_products, this.m_saleItemsController, m_userProfiler, m_purchaseProfiler, this.m_timeController, m_paymentProvider, m_isOnlineCallback);
	}

	public IEnumerator ShowSalesAtSurfacePoint(BPDynamicSaleItemSurfacePoint surfacepoint)
	{
		// The game's surface point enum is passed to the base as its integer value.
		return base.ShowSalesAtSurfacePoint((int)surfacepoint);
	}
	
	public BPDynamicSaleItem GetSaleFromHud(string dynamicSaleRef)
	{
		// The as-cast yields null when no active sale matches or the sale is not a
		// BPDynamicSaleItem.
		return GetActiveDynamicSale(dynamicSaleRef) as BPDynamicSaleItem;
	}
}
