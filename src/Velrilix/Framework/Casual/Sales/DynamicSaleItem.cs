using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Framework.Casual.UserProfilers;
using Velrilix.Library.IAP;
using Velrilix.Library.VelrilixTime;

namespace Velrilix.Framework.Casual.Sales
{
	/// <summary>
	/// A sale slot that runs on a schedule. On first show it reserves, in the purchase profiler, a
	/// sales record of the schedule's current iteration pointing at the first of its sale items the
	/// player qualifies for; after that it shows and sells that sale item until the record runs out
	/// (purchase end of the schedule, or its own timer end), its purchase limit is reached or the
	/// schedule moves on.
	/// </summary>
	public abstract class DynamicSaleItem
	{
		public const string EVENT_TYPE_LOGGING_KEY = "dynamic_sale_item";

		protected internal RDLTOSet m_parentLTOset;
		protected RDBaseDynamicSaleItem m_dynamicSaleItemData;
		protected EventSchedule m_schedule;
		protected SaleItemController m_saleItemController;
		protected BaseUserProfiler m_userProfiler;
		protected PurchaseProfiler m_purchaseProfiler;
		protected VelrilixTimeController m_timeController;
		protected VelrilixPaymentProvider m_paymentProvider;
		protected Func<bool> m_isOnlineCallback;

		public DynamicSaleItem(RDLTOSet parentLTOSet, ProductController productController, RDBaseDynamicSaleItem dynamicSaleItemData, EventSchedule schedule, SaleItemController saleItemController, BaseUserProfiler userProfiler, PurchaseProfiler purchaseProfiler, VelrilixTimeController timeController, VelrilixPaymentProvider paymentProvider, Func<bool> isOnlineCallback)
		{
			m_parentLTOset = parentLTOSet;
			m_dynamicSaleItemData = dynamicSaleItemData;
			m_schedule = schedule;
			m_saleItemController = saleItemController;
			m_userProfiler = userProfiler;
			m_purchaseProfiler = purchaseProfiler;
			m_timeController = timeController;
			m_paymentProvider = paymentProvider;
			m_isOnlineCallback = isOnlineCallback;
		}

		/// <summary>
		/// Shows the sale's window; null when nothing is shown.
		/// </summary>
		public abstract ISaleView Show(bool enforceViewLimits = false, float showDelay = 0f, bool allowLTOSetOverride = true);

		public string Reference
		{
			get { return m_dynamicSaleItemData.reference; }
		}

		public int DisplayPriority
		{
			get { return m_dynamicSaleItemData.displayPriority; }
		}

		public string GetReference()
		{
			return m_dynamicSaleItemData.reference;
		}

		public virtual bool IsVirtualPurchase()
		{
			return false;
		}

		public virtual int GetPurchaseType()
		{
			return 0;
		}

		protected virtual void LogPurchaseState(VelrilixPurchaseResult result, string customPayload)
		{
		}

		#region Schedule

		private DateTime Now()
		{
			return m_timeController.UtcNow();
		}

		public bool IsScheduled()
		{
			return m_schedule.IsScheduled(Now());
		}

		public int GetCurrentDuration()
		{
			return m_schedule.GetCurrentDuration(Now());
		}

		public int GetCurrentIteration()
		{
			return m_schedule.GetCurrentIteration(Now());
		}

		public DateTime GetStartTime()
		{
			return m_schedule.StartTime();
		}

		public DateTime GetPurchaseEndTime()
		{
			return m_schedule.GetPurchaseEndTime(Now());
		}

		public DateTime GetNewEndTimeForTimedSale()
		{
			return m_schedule.GetNewEndTimeForTimedSales(Now());
		}

		public TimeSpan GetViewInterval()
		{
			return new TimeSpan(0, m_dynamicSaleItemData.viewIntervalInMinutes, 0);
		}

		/// <summary>
		/// The earlier of the record's timer end and the schedule's purchase end; DateTime.MinValue
		/// without a record.
		/// </summary>
		public DateTime GetEndTime()
		{
			if (!IsScheduled() || !m_purchaseProfiler.IsInitialized())
			{
				return DateTime.MinValue;
			}
			BaseSalesRecord salesRecord = m_purchaseProfiler.GetSalesRecord(this);
			if (salesRecord == null)
			{
				return DateTime.MinValue;
			}
			DateTime purchaseEndTime = GetPurchaseEndTime();
			if (salesRecord.TimerEndTime != null && salesRecord.TimerEndTime.Value < purchaseEndTime)
			{
				return salesRecord.TimerEndTime.Value;
			}
			return purchaseEndTime;
		}

		#endregion

		#region Sale

		/// <summary>
		/// The sale item of the player's sales record for the current iteration; null without one.
		/// </summary>
		public SaleItem GetSaleItem()
		{
			if (!m_purchaseProfiler.IsInitialized())
			{
				return null;
			}
			BaseSalesRecord salesRecord = m_purchaseProfiler.GetSalesRecord(this);
			return salesRecord != null ? GetSaleByReference(salesRecord.SaleReference) : null;
		}

		/// <summary>
		/// A sale item of this dynamic sale; null when the sale does not list it or it is unknown.
		/// </summary>
		public SaleItem GetSaleByReference(string saleReference)
		{
			return m_dynamicSaleItemData.saleItemReferences.Contains(saleReference) ? m_saleItemController.Get(saleReference) : null;
		}

		/// <summary>
		/// The first listed sale item every segment of which accepts the player.
		/// </summary>
		public SaleItem GetSaleItemForUser()
		{
			foreach (string saleReference in m_dynamicSaleItemData.saleItemReferences)
			{
				SaleItem saleItem = m_saleItemController.Get(saleReference);
				if (saleItem != null && saleItem.CanShowUser(m_userProfiler))
				{
					return saleItem;
				}
			}
			return null;
		}

		public List<Product> GetProducts()
		{
			SaleItem saleItem = GetSaleItem();
			return saleItem != null ? saleItem.GetProducts() : new List<Product>();
		}

		public Dictionary<string, int> GetItems()
		{
			SaleItem saleItem = GetSaleItem();
			return saleItem != null ? saleItem.GetItems() : new Dictionary<string, int>();
		}

		public float Price()
		{
			SaleItem saleItem = GetSaleItem();
			return saleItem != null ? saleItem.Price : 0f;
		}

		public List<string> GetImageURLs()
		{
			SaleItem saleItem = GetSaleItem();
			return saleItem != null ? saleItem.GetImageURLs() : new List<string>();
		}

		public string GetBackgroundImageSourcePath()
		{
			SaleItem saleItem = GetSaleItem();
			return saleItem != null ? saleItem.GetBackgroundImageSourcePath() : null;
		}

		public ImageSourceType GetBackgroundImageSourceType()
		{
			SaleItem saleItem = GetSaleItem();
			return saleItem != null ? saleItem.GetBackgroundImageSourceType() : ImageSourceType.Invalid;
		}

		public bool ShowsBadge()
		{
			SaleItem saleItem = GetSaleItem();
			return saleItem != null && saleItem.ShowsBadge();
		}

		/// <summary>
		/// A timer shows when the sale has a text to go with it.
		/// </summary>
		public bool ShowsTimer()
		{
			return !string.IsNullOrEmpty(m_dynamicSaleItemData.timerDescriptionFormatString);
		}

		/// <summary>
		/// Over 48 h days and hours, over 1 h hours, minutes and seconds, else minutes and seconds;
		/// a past end shows zero.
		/// </summary>
		private string GetTimeRemainingString()
		{
			TimeSpan timeSpan = GetEndTime() - Now();
			if (timeSpan.TotalHours > 48)
			{
				return m_timeController.TimeSpanToDaysHoursString(timeSpan);
			}
			if (timeSpan.TotalHours > 1)
			{
				return m_timeController.TimeSpanToHoursMinutesSecondsString(timeSpan);
			}
			if (timeSpan.TotalHours >= 0)
			{
				return m_timeController.TimeSpanToMinutesSecondsString(timeSpan);
			}
			return m_timeController.TimeSpanToDaysHoursString(TimeSpan.Zero);
		}

		public string GetDisplayText(SaleItemDisplayText displayTextType)
		{
			switch (displayTextType)
			{
				case SaleItemDisplayText.TimeRemaining:
					return GetTimeRemainingString();
				case SaleItemDisplayText.TimerDescription:
					return string.Format(m_dynamicSaleItemData.timerDescriptionFormatString ?? string.Empty, GetTimeRemainingString());
				default:
					SaleItem saleItem = GetSaleItem();
					return saleItem != null ? saleItem.GetDisplayText(displayTextType) : string.Empty;
			}
		}

		#endregion

		#region State

		/// <summary>
		/// The data is valid, its schedule is, and the player has a sale item.
		/// </summary>
		public bool IsValid()
		{
			return m_dynamicSaleItemData.IsValid() && m_schedule != null && m_schedule.IsValid() && GetSaleItem() != null;
		}

		/// <summary>
		/// The sale can be offered now: scheduled, the purchase profiler ready and the game online.
		/// </summary>
		public bool IsAvailable()
		{
			return IsScheduled() && m_purchaseProfiler.IsInitialized() && m_isOnlineCallback();
		}

		/// <summary>
		/// Available at the time, with a record of this iteration that has not run out or reached
		/// the purchase limit, pointing at a sale item that still exists.
		/// </summary>
		public bool IsVisible(DateTime currentTime)
		{
			if (!m_schedule.IsScheduled(currentTime) || !m_purchaseProfiler.IsInitialized() || !m_isOnlineCallback())
			{
				return false;
			}
			BaseSalesRecord salesRecord = m_purchaseProfiler.GetSalesRecord(this);
			return salesRecord != null && IsRecordLive(salesRecord, currentTime);
		}

		private bool IsRecordLive(BaseSalesRecord salesRecord, DateTime currentTime)
		{
			if (salesRecord.TimerEndTime != null ? currentTime >= salesRecord.TimerEndTime.Value : currentTime > GetPurchaseEndTime())
			{
				return false;
			}
			if (!m_dynamicSaleItemData.isUnlimited && salesRecord.PurchaseCount >= m_dynamicSaleItemData.purchaseLimit)
			{
				return false;
			}
			return GetSaleByReference(salesRecord.SaleReference) != null;
		}

		public bool HasSurfacePointInteger(int surfacePointInteger)
		{
			return m_dynamicSaleItemData.SurfacePoints().Contains(surfacePointInteger);
		}

		/// <summary>
		/// Keeps the player's live record of this iteration (within the view limits when enforced),
		/// or reserves a new one for the first sale item the player qualifies for.
		/// </summary>
		public bool ReserveSalesRecord(bool enforceViewLimits)
		{
			if (!IsScheduled() || !m_purchaseProfiler.IsInitialized())
			{
				return false;
			}
			DateTime now = Now();
			BaseSalesRecord existingSalesRecord = m_purchaseProfiler.GetSalesRecord(this);
			if (existingSalesRecord != null)
			{
				if (enforceViewLimits && (existingSalesRecord.ViewCount >= m_dynamicSaleItemData.viewLimit || now - existingSalesRecord.LastViewedTime < GetViewInterval()))
				{
					return false;
				}
				return IsRecordLive(existingSalesRecord, now);
			}
			SaleItem saleItem = GetSaleItemForUser();
			if (saleItem == null)
			{
				return false;
			}
			return m_purchaseProfiler.ReserveSalesRecord(this, saleItem, false);
		}

		public void RecordView()
		{
			if (m_purchaseProfiler.IsInitialized())
			{
				m_purchaseProfiler.RecordSaleView(this);
			}
		}

		#endregion

		/// <summary>
		/// Buys the player's sale item with this sale's payload; a success counts towards the
		/// purchase limit. A sale that is not visible sells nothing.
		/// </summary>
		public void Purchase(Action<VelrilixPurchaseResult> onComplete)
		{
			SaleItem saleItem = GetSaleItem();
			if (saleItem == null || !IsVisible(Now()))
			{
				Debug.LogWarning("DynamicSaleItem: " + Reference + " is not on sale");
				onComplete(VelrilixPurchaseResult.Failed);
				return;
			}
			VelrilixPurchasePayload payload = new VelrilixPurchasePayload(saleItem.GetItems(), Reference, GetPurchaseType());
			string payloadJSON = payload.ToJSON();
			LogPurchaseState(VelrilixPurchaseResult.Starting, payloadJSON);
			m_purchaseProfiler.OnSalePurchased(this);
			saleItem.Pay(payload, IsVirtualPurchase(), result =>
			{
				if (result == VelrilixPurchaseResult.Success)
				{
					m_purchaseProfiler.OnSaleSucceeded(this);
				}
				else
				{
					m_purchaseProfiler.OnSaleFailed(this);
				}
				LogPurchaseState(result, payloadJSON);
				if (onComplete != null)
				{
					onComplete(result);
				}
			});
		}
	}
}
