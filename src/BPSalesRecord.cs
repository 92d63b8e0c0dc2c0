using System;
using UnityEngine;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Sales;
/// <summary>
/// One indexed sale entry; every trait name is prefixed with the entry's index, as in "0" plus the
/// suffix.
/// </summary>
public class BPSalesRecord : BaseSalesRecord
{
	/// <summary>
	/// Constructor.
	/// 
	/// Data must be structured so that: 
	///  - Indices start at 0
	///  - Data is stored in alternating pairs (e.g., '0_iapsale_count' and '0_iap_price')
	/// 
	/// </summary>
	/// <param name="index">Index of sale entry.</param>
	public BPSalesRecord(int index, MetadataItem salesRecordsMetadataItem) : base(index)
	{
		// A null metadata item makes the trait getters return 0 or null rather than throw.
		m_salesRecordsMetadataItem = salesRecordsMetadataItem;

	}

	/// <summary>
	/// Reference of the DynamicSaleItem definition last purchased.
	/// </summary>
	/// <value>The sale reference.</value>
	public override string DynamicSaleReference
	{
		get
		{ 
			return GetStringTrait(m_index.ToString() + DYNAMIC_SALE_ITEM_REFERENCE_TRAIT_SUFFIX);
		}
	}
	
	/// <summary>
	/// reference of the SaleItem last purchased.
	/// </summary>
	/// <value>The sale reference.</value>
	public override string SaleReference
	{
		get
		{
			return GetStringTrait(m_index.ToString() + SALE_ITEM_REFERENCE_TRAIT_SUFFIX);
		}
	}
	
	/// <summary>
	/// Iteration of last IAP.
	/// </summary>
	/// <value>The index.</value>
	public override int Iteration
	{
		get
		{
			return GetIntTrait(m_index.ToString() + ITERATION_TRAIT_SUFFIX);
		}
	}
	
	/// <summary>
	/// Purchase count.
	/// </summary>
	/// <value>The count.</value>
	public override int PurchaseCount
	{
		get
		{
			return GetIntTrait(m_index.ToString() + PURCHASE_COUNT_TRAIT_SUFFIX);
		}
	}


	/// <summary>
	/// The view count.
	/// </summary>
	public override int ViewCount
	{
		get
		{
			// View count and last viewed time come from PlayerPrefs on this device, not from the
			// synced inventory item.
			return PlayerPrefs.GetInt(m_index.ToString() + VIEW_COUNT_PLAYER_PREFS_SUFFIX, 0);
		}
	}

	/// <summary>
	/// The last viewed time.
	/// </summary>
	public override DateTime LastViewedTime
	{
		get
		{
			// The stored value is a tick count; missing or unreadable values give
			// DateTime.MinValue.
			string value = PlayerPrefs.GetString(m_index.ToString() + LAST_VIEWED_TIME_PLAYER_PREFS_SUFFIX, null);
			if (string.IsNullOrEmpty(value))
			{
				return DateTime.MinValue;
			}
			
			try
			{
				return new DateTime(Convert.ToInt64(value));
			}
			catch (Exception e)
			{
				return DateTime.MinValue;
			}
		}
	}


	/// <summary>
	/// The timer end time.
	/// </summary>
	public override DateTime? TimerEndTime
	{
		get
		{
			if(m_salesRecordsMetadataItem == null)
			{
				return null;
			}
			
			string value = m_salesRecordsMetadataItem.CustomTrait(m_index.ToString() + TIMER_END_TIME) as string;
			
			// An unset timer reads as null, but a stored value that cannot be parsed reads as
			// DateTime.MinValue, so callers see two different results.
			if (string.IsNullOrEmpty(value))
			{
				return null;
			}
			
			try
			{
				return new DateTime(Convert.ToInt64(value));
			}
			catch (Exception e)
			{
				return DateTime.MinValue;
			}
		}
	}

	/// <summary>
	/// Gets int value for trait.
	/// </summary>
	/// <param name="traitName">Name of trait.</param>
	/// <returns>Int value of given trait.</returns>
	private int GetIntTrait(string traitName)
	{
		if (m_salesRecordsMetadataItem == null)
		{
			return 0;
		}
		string numPurchases = m_salesRecordsMetadataItem.CustomTrait(traitName) as string;
		
		int val = 0;
		if(int.TryParse(numPurchases, out val))
		{
			return val;
		}
		return 0;
	}

	private string GetStringTrait(string traitName)
	{
		if (m_salesRecordsMetadataItem == null)
		{
			return null;
		}

		return m_salesRecordsMetadataItem.CustomTrait(traitName) as string;
	}

	private MetadataItem m_salesRecordsMetadataItem;	
}
