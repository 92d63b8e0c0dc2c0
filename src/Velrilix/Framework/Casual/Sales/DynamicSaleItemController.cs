using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.ReferenceData;
using Velrilix.Library.VelrilixTime;

namespace Velrilix.Framework.Casual.Sales
{
	/// <summary>
	/// The dynamic sales of the reference data, rebuilt on each data update with the schedule their
	/// document names (RDDynamicSaleItem.eventSchedule, also set as the document's schedule) and the
	/// LTO set that lists them. Pops sales up at surface points within the popup limits, and gives
	/// the sales the HUD shows.
	/// </summary>
	public abstract class DynamicSaleItemController : DepotController<BPDataStoreController>
	{
		protected int m_maxSaleHudIcons = 3;
		protected int m_maxSalePopupsPerSurfacePoint = 1;
		protected int m_maxGlobalSalePopupsPerTimeInterval = 3;
		protected int m_globalSalePopupIntervalInMinutes = 60;

		protected PurchaseProfiler m_purchaseProfiler;
		protected VelrilixTimeController m_timeController;
		protected SaleItemController m_saleItemsController;
		protected Func<bool> m_isOnlineCallback;
		private EventSchedules m_scheduleController;
		private LTOSets m_ltoSetController;

		private readonly Dictionary<string, DynamicSaleItem> m_sales = new Dictionary<string, DynamicSaleItem>();
		private readonly List<DateTime> m_popupTimes = new List<DateTime>();

		public DynamicSaleItemController(BPDataStoreController controller) : base(controller)
		{
		}

		protected abstract DepotEntity<RDDynamicSaleItem> m_DynamicSaleItems { get; }

		protected abstract DynamicSaleItem ConstructDynamicSaleItem(RDDynamicSaleItem dynamicSaleItemData, EventSchedule schedule);

		public void Initialize(PurchaseProfiler purchaseProfiler, EventSchedules scheduleController, LTOSets ltoSetController, VelrilixTimeController timeController, SaleItemController saleItemsController, Features features, Func<bool> isOnlineCallback)
		{
			m_purchaseProfiler = purchaseProfiler;
			m_scheduleController = scheduleController;
			m_ltoSetController = ltoSetController;
			m_timeController = timeController;
			m_saleItemsController = saleItemsController;
			m_isOnlineCallback = isOnlineCallback;
		}

		/// <summary>
		/// Builds a sale for each valid document whose schedule exists.
		/// </summary>
		public override void OnDataUpdated()
		{
			base.OnDataUpdated();
			m_sales.Clear();
			foreach (RDDynamicSaleItem data in m_DynamicSaleItems.GetDocuments())
			{
				EventSchedule schedule = m_scheduleController.Get(data.eventSchedule);
				data.schedule = schedule;
				if (schedule == null || !data.IsValid())
				{
					Debug.LogWarning("DynamicSaleItemController: dynamic sale " + data.reference + " is not valid or has no schedule");
					continue;
				}
				DynamicSaleItem sale = ConstructDynamicSaleItem(data, schedule);
				sale.m_parentLTOset = m_ltoSetController.GetLTOSetForDynamicSale(data.reference);
				m_sales[data.reference] = sale;
			}
		}

		public DynamicSaleItem Get(string reference)
		{
			DynamicSaleItem sale;
			return reference != null && m_sales.TryGetValue(reference, out sale) ? sale : null;
		}

		private List<DynamicSaleItem> ByPriority()
		{
			List<DynamicSaleItem> sales = new List<DynamicSaleItem>(m_sales.Values);
			sales.Sort((a, b) => b.DisplayPriority.CompareTo(a.DisplayPriority));
			return sales;
		}

		/// <summary>
		/// The sales visible now, highest display priority first, at most m_maxSaleHudIcons.
		/// </summary>
		public List<DynamicSaleItem> GetActiveDynamicSales()
		{
			DateTime now = m_timeController.UtcNow();
			List<DynamicSaleItem> active = new List<DynamicSaleItem>();
			foreach (DynamicSaleItem sale in ByPriority())
			{
				if (active.Count < m_maxSaleHudIcons && sale.IsVisible(now))
				{
					active.Add(sale);
				}
			}
			return active;
		}

		public DynamicSaleItem GetActiveDynamicSale(string reference)
		{
			return GetActiveDynamicSales().Find(sale => sale.Reference == reference);
		}

		/// <summary>
		/// Shows the available sales of the surface point, highest priority first, within the view
		/// limits of each sale, at most m_maxSalePopupsPerSurfacePoint, and at most
		/// m_maxGlobalSalePopupsPerTimeInterval in any m_globalSalePopupIntervalInMinutes.
		/// </summary>
		public IEnumerator ShowSalesAtSurfacePoint(int surfacePoint)
		{
			int shown = 0;
			foreach (DynamicSaleItem sale in ByPriority())
			{
				DateTime now = m_timeController.UtcNow();
				m_popupTimes.RemoveAll(time => now - time >= TimeSpan.FromMinutes(m_globalSalePopupIntervalInMinutes));
				if (shown >= m_maxSalePopupsPerSurfacePoint || m_popupTimes.Count >= m_maxGlobalSalePopupsPerTimeInterval)
				{
					yield break;
				}
				if (!sale.HasSurfacePointInteger(surfacePoint) || !sale.IsAvailable())
				{
					continue;
				}
				if (sale.Show(true, 0f) != null)
				{
					shown++;
					m_popupTimes.Add(now);
					yield return null;
				}
			}
		}
	}
}
