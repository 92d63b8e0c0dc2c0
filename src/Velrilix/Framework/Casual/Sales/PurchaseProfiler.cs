using System;
using UnityEngine;
using Velrilix.Core;
using Velrilix.Library.Inventory;

namespace Velrilix.Framework.Casual.Sales
{
	/// <summary>
	/// Which sale each dynamic sale shows the player and how it went, in a fixed number of sales
	/// record slots kept as traits of the sales_records inventory item ("<slot>_iteration", ...,
	/// read back by BPSalesRecord); the views are counted on this device (PlayerPrefs). A slot is
	/// reused once the dynamic sale it holds is gone or has moved to another iteration.
	/// </summary>
	public class PurchaseProfiler : VelrilixController
	{
		public const string SALES_RECORDS_ITEM_NAME = "sales_records";

		protected int m_maxAllowableSalesRecords = 10;

		private Func<DateTime> m_currentTimeCallback;
		private InventoryController m_inventory;
		private Func<string, DynamicSaleItem> m_getDynamicSale;

		public void Initialize(Func<DateTime> currentTimeCallback, int maxAllowableSalesRecords, InventoryController inventory, Func<string, DynamicSaleItem> getDynamicSale)
		{
			m_currentTimeCallback = currentTimeCallback;
			m_maxAllowableSalesRecords = maxAllowableSalesRecords;
			m_inventory = inventory;
			m_getDynamicSale = getDynamicSale;
		}

		public virtual bool IsInitialized()
		{
			return m_currentTimeCallback != null && m_inventory != null && m_getDynamicSale != null;
		}

		private MetadataItem RecordsItem()
		{
			if (m_inventory.QuantityOfItem(SALES_RECORDS_ITEM_NAME) <= 0)
			{
				m_inventory.Transaction(SALES_RECORDS_ITEM_NAME, 1, "sales_records", "purchase_profiler");
			}
			return m_inventory.GetItem<MetadataItem>(SALES_RECORDS_ITEM_NAME);
		}

		private BPSalesRecord Record(int index)
		{
			return new BPSalesRecord(index, RecordsItem());
		}

		private void SetTrait(int index, string suffix, string value)
		{
			m_inventory.SetItemTrait(RecordsItem(), index + suffix, value);
		}

		/// <summary>
		/// The record of the dynamic sale's current iteration; null when it has none.
		/// </summary>
		public BaseSalesRecord GetSalesRecord(DynamicSaleItem dynamicSaleItem)
		{
			int iteration = dynamicSaleItem.GetCurrentIteration();
			for (int i = 0; i < m_maxAllowableSalesRecords; i++)
			{
				BPSalesRecord record = Record(i);
				if (record.DynamicSaleReference == dynamicSaleItem.Reference && record.Iteration == iteration)
				{
					return record;
				}
			}
			return null;
		}

		/// <summary>
		/// Puts the player in the sale for the dynamic sale's current iteration; a timed sale gets
		/// its own end time. False when every slot holds a live sale.
		/// </summary>
		public bool ReserveSalesRecord(DynamicSaleItem dynamicSaleItem, SaleItem saleItem, bool isTimed)
		{
			for (int i = 0; i < m_maxAllowableSalesRecords; i++)
			{
				BPSalesRecord record = Record(i);
				DynamicSaleItem held = string.IsNullOrEmpty(record.DynamicSaleReference) ? null : m_getDynamicSale(record.DynamicSaleReference);
				if (held != null && held.GetCurrentIteration() == record.Iteration)
				{
					continue;
				}
				SetTrait(i, BaseSalesRecord.DYNAMIC_SALE_ITEM_REFERENCE_TRAIT_SUFFIX, dynamicSaleItem.Reference);
				SetTrait(i, BaseSalesRecord.SALE_ITEM_REFERENCE_TRAIT_SUFFIX, saleItem.Reference);
				SetTrait(i, BaseSalesRecord.ITERATION_TRAIT_SUFFIX, dynamicSaleItem.GetCurrentIteration().ToString());
				SetTrait(i, BaseSalesRecord.PURCHASE_COUNT_TRAIT_SUFFIX, "0");
				SetTrait(i, BaseSalesRecord.TIMER_END_TIME, isTimed ? dynamicSaleItem.GetNewEndTimeForTimedSale().Ticks.ToString() : string.Empty);
				PlayerPrefs.DeleteKey(i + BaseSalesRecord.VIEW_COUNT_PLAYER_PREFS_SUFFIX);
				PlayerPrefs.DeleteKey(i + BaseSalesRecord.LAST_VIEWED_TIME_PLAYER_PREFS_SUFFIX);
				return true;
			}
			Debug.LogWarning("PurchaseProfiler: no free sales record for " + dynamicSaleItem.Reference);
			return false;
		}

		public void RecordSaleView(DynamicSaleItem dynamicSaleItem)
		{
			BaseSalesRecord record = GetSalesRecord(dynamicSaleItem);
			if (record == null)
			{
				return;
			}
			int index = record.GetIndex();
			PlayerPrefs.SetInt(index + BaseSalesRecord.VIEW_COUNT_PLAYER_PREFS_SUFFIX, record.ViewCount + 1);
			PlayerPrefs.SetString(index + BaseSalesRecord.LAST_VIEWED_TIME_PLAYER_PREFS_SUFFIX, m_currentTimeCallback().Ticks.ToString());
		}

		/// <summary>
		/// The purchase was started in the store.
		/// </summary>
		public void OnSalePurchased(DynamicSaleItem dynamicSaleItem)
		{
			Debug.Log("PurchaseProfiler: purchase of " + dynamicSaleItem.Reference + " started");
		}

		/// <summary>
		/// A paid purchase counts towards the dynamic sale's purchase limit.
		/// </summary>
		public void OnSaleSucceeded(DynamicSaleItem dynamicSaleItem)
		{
			BaseSalesRecord record = GetSalesRecord(dynamicSaleItem);
			if (record != null)
			{
				SetTrait(record.GetIndex(), BaseSalesRecord.PURCHASE_COUNT_TRAIT_SUFFIX, (record.PurchaseCount + 1).ToString());
			}
		}

		public void OnSaleFailed(DynamicSaleItem dynamicSaleItem)
		{
			Debug.Log("PurchaseProfiler: purchase of " + dynamicSaleItem.Reference + " failed");
		}
	}
}
