using System;
using UnityEngine;
using Velrilix.Framework.Casual.Sales;
using Velrilix.Framework.Casual;
using Velrilix.Library.PopInventory;
/// <summary>
/// Extends the base IAP record with separate token and coin totals, all stored as string traits on
/// the iap_record inventory item.
/// </summary>
public class BPIAPRecord : BaseIAPRecord
{
	public const string IAP_RECORD_ITEM_NAME = "iap_record";

	public const string TOKEN_IAP_MAX_TRAIT = "token_iap_max";
	public const string TOKEN_IAP_TOTAL_TRAIT = "token_iap_total";
	public const string TOKEN_IAP_COUNT_TRAIT = "token_iap_count";
	public const string COIN_IAP_MAX_TRAIT = "coin_iap_max";
	public const string COIN_IAP_TOTAL_TRAIT = "coin_iap_total";
	public const string COIN_IAP_COUNT_TRAIT = "coin_iap_count";

	/// <summary>
	/// IAP record metadata item.
	/// </summary>
	private MetadataItem m_recordItem;


	public BPIAPRecord(System.Func<DateTime> currentTimeCallback) : base(currentTimeCallback)
	{
	
	}

	/// <summary>
	/// Gets the IAP record metadata item.
	/// </summary>
	/// <returns></returns>
	private MetadataItem IAPRecordMetadataItem()
	{
		// The metadata item is cached after the first lookup, so later inventory changes are not
		// seen by this instance.
		if (m_recordItem != null)
		{
			return m_recordItem;
		}
		// This throws if BingoPop is null; only a null inventory is
		// handled.
		InventoryController inventory = BingoPop.Get().Inventory;
		if (inventory == null)
		{
			return null;
		}
		m_recordItem = inventory.FindOrCreateItem(IAP_RECORD_ITEM_NAME) as MetadataItem;
        return m_recordItem; // if this is null then the player has been corrupted in some harsh ways, this should not happen
	}
	
	/// <summary>
	/// Current session login timestamp value.
	/// </summary>
	/// <value>The timestamp value.</value>
	public override DateTime CurrentLoginTimestamp
	{
		get { return GetDateTimeTrait(CURRENT_LOGIN_TIMESTAMP_TRAIT); }
		// Timestamps are stored as tick counts and read back by GetDateTimeTrait.
		protected set { SetValue(CURRENT_LOGIN_TIMESTAMP_TRAIT, value.Ticks.ToString()); }
	}
	
	/// <summary>
	/// Last session login timestamp value.
	/// </summary>
	/// <value>The timestamp value.</value>
	public override DateTime LastLoginTimestamp
	{
		get { return GetDateTimeTrait(LAST_LOGIN_TIMESTAMP_TRAIT); }
		protected set { SetValue(LAST_LOGIN_TIMESTAMP_TRAIT, value.Ticks.ToString()); }
	}
	
	/// <summary>
	/// Time of last IAP.
	/// </summary>
	/// <value>The timestamp value.</value>
	public override DateTime LastIAPTimestamp
	{
		get { return GetDateTimeTrait(LAST_IAP_TIMESTAMP_TRAIT); }
		protected set { SetValue(LAST_IAP_TIMESTAMP_TRAIT, value.Ticks.ToString()); }
	}
	
	/// <summary>
	/// Maximum IAP value.
	/// </summary>
	/// <value>The maximum value.</value>
	public override float IAPMax
	{
		get { return GetFloatTrait(IAP_MAX_TRAIT); }
		protected set { SetValue(IAP_MAX_TRAIT, value.ToString()); }
	}
	
	/// <summary>
	/// Total value of all IAPs.
	/// </summary>
	/// <value>The total value.</value>
	public override float IAPTotal
	{
		get { return GetFloatTrait(IAP_TOTAL_TRAIT); }
		protected set { SetValue(IAP_TOTAL_TRAIT, value.ToString()); }
	}
	
	/// <summary>
	/// Count of all IAPs.
	/// </summary>
	/// <value>The count.</value>
	public override int IAPCount
	{
		get { return GetIntTrait(IAP_COUNT_TRAIT); }
		protected set { SetValue(IAP_COUNT_TRAIT, value.ToString()); }
	}

	/// <summary>
	/// Maximum amount spent on one token IAP.
	/// </summary>
	/// <value>The maximum value.</value>
	public float TokenIAPMax
	{
		get { return GetFloatTrait( TOKEN_IAP_MAX_TRAIT ); }
		private set { SetValue( TOKEN_IAP_MAX_TRAIT, value.ToString() ); }
	}
	
	/// <summary>
	/// Total spent on all token IAPs.
	/// </summary>
	/// <value>The total value.</value>
	public float TokenIAPTotal
	{
		get { return GetFloatTrait( TOKEN_IAP_TOTAL_TRAIT ); }
		private set { SetValue( TOKEN_IAP_TOTAL_TRAIT, value.ToString() ); }
	}
	
	/// <summary>
	/// Count of all token IAPs.
	/// </summary>
	/// <value>The count.</value>
	public int TokenIAPCount
	{
		get { return GetIntTrait( TOKEN_IAP_COUNT_TRAIT ); }
		private set { SetValue( TOKEN_IAP_COUNT_TRAIT, value.ToString() ); }
	}

	/// <summary>
	/// Maximum amount spent on one coin IAP.
	/// </summary>
	/// <value>The maximum value.</value>
	public float CoinIAPMax
	{
		get { return GetFloatTrait( COIN_IAP_MAX_TRAIT ); }
		private set { SetValue( COIN_IAP_MAX_TRAIT, value.ToString() ); }
	}
	
	/// <summary>
	/// Total spent on all coin IAPs.
	/// </summary>
	/// <value>The total value.</value>
	public float CoinIAPTotal
	{
		get { return GetFloatTrait( COIN_IAP_TOTAL_TRAIT ); }
		private set { SetValue( COIN_IAP_TOTAL_TRAIT, value.ToString() ); }
	}
	
	/// <summary>
	/// Count of all coin IAPs.
	/// </summary>
	/// <value>The count.</value>
	public int CoinIAPCount
	{
		get { return GetIntTrait( COIN_IAP_COUNT_TRAIT ); }
		private set { SetValue( COIN_IAP_COUNT_TRAIT, value.ToString() ); }
	}

	/// <summary>
	/// Value of last IAP.
	/// </summary>
	/// <value>The value.</value>
	public override float LastIAPValue
	{
		get { return GetFloatTrait(LAST_IAP_VALUE_TRAIT); }
		protected set { SetValue(LAST_IAP_VALUE_TRAIT, value.ToString()); }
	}
	
	/// <summary>
	/// Name of last IAP sale.
	/// </summary>
	/// <value>The value.</value>
	public override string LastIAPName
	{
		get { return GetStringTrait(LAST_IAP_NAME_TRAIT); }
		protected set { SetValue(LAST_IAP_NAME_TRAIT, value); }
	}
	
	/// <summary>
	/// Average value of all IAPs.
	/// </summary>
	/// <value>The average value.</value>
	public override float IAPAverage
	{
		get
		{
			float total = IAPTotal;
			int count = IAPCount;
			// A zero count or a non-positive total gives 0 instead of dividing. Example: total
			// 29.97 over 3 purchases gives 9.99.
			if ((count <= 0) || (total <= 0))
			{
				return 0;
			}
			return total/count;
		}
	}

	/// <summary>
	/// Average value of token IAPs.
	/// </summary>
	/// <value>The average value.</value>
	public float TokenIAPAverage
	{
		get
		{
			float total = TokenIAPTotal;
			int count = TokenIAPCount;
			if ( count <= 0 || total <= 0 )
			{
				return 0;
			}
			return total / count;
		}
	}
	
	/// <summary>
	/// Average value of coin IAPs.
	/// </summary>
	/// <value>The average value.</value>
	public float CoinIAPAverage
	{
		get
		{
			float total = CoinIAPTotal;
			int count = CoinIAPCount;
			if ( count <= 0 || total <= 0 )
			{
				return 0;
			}
			return total / count;
		}
	}

	public override void RecordIAP(string saleName, string itemName, float price)
	{
		// Only "tokens" and "cash" feed the per-currency stats; every purchase still reaches the
		// base record below.
		switch ( itemName )
		{
		case "tokens":
			TokenIAPCount += 1;
			TokenIAPTotal += price;
			// The max starts from the stored value, which reads as 0 when unset, so the first
			// purchase becomes the max.
			TokenIAPMax = Mathf.Max(TokenIAPMax, price);
			break;
		case "cash":
			CoinIAPCount += 1;
			CoinIAPTotal += price;
			CoinIAPMax = Mathf.Max(CoinIAPMax, price);
			break;
		default:
			break;
		}
	
		base.RecordIAP(saleName, itemName, price);
	}

	/// <summary>
	/// Sets value for trait.
	/// </summary>
	/// <param name="traitName">Name of trait.</param>
	/// <param name="value">Trait value.</param>
	private void SetValue(string traitName, string value)
	{
		MetadataItem iapMetadataItem = IAPRecordMetadataItem();
		// Writes are silently dropped when the record item cannot be found.
		if (iapMetadataItem == null)
		{
			return;
		}
		iapMetadataItem.SetTraitValue(traitName, value);
	}
	
	/// <summary>
	/// Gets string value for trait.
	/// </summary>
	/// <param name="traitName">Name of trait.</param>
	/// <returns>String value of given trait.</returns>
	private string GetStringTrait(string traitName)
	{
		MetadataItem iapMetadataItem = IAPRecordMetadataItem();
		if (iapMetadataItem == null)
		{
			return null;
		}
		return iapMetadataItem.CustomTrait(traitName) as string;
	}
	
	/// <summary>
	/// Gets int value for trait.
	/// </summary>
	/// <param name="traitName">Name of trait.</param>
	/// <returns>Int value of given trait.</returns>
	private int GetIntTrait(string traitName)
	{
		MetadataItem iapMetadataItem = IAPRecordMetadataItem();
		if (iapMetadataItem == null)
		{
			return 0;
		}
		string value = iapMetadataItem.CustomTrait(traitName) as string;
		try
		{
			// Convert.ToInt32 returns 0 for a null string and throws on bad text, which is caught
			// and read as 0.
			return Convert.ToInt32(value);
		}
		catch (Exception e)
		{
			return 0;
		}
	}
	
	/// <summary>
	/// Gets float value for trait.
	/// </summary>
	/// <param name="traitName">Name of trait.</param>
	/// <returns>Float value of given trait.</returns>
	private float GetFloatTrait(string traitName)
	{
		MetadataItem iapMetadataItem = IAPRecordMetadataItem();
		if (iapMetadataItem == null)
		{
			return 0;
		}
		string value = iapMetadataItem.CustomTrait(traitName) as string;
		try
		{
			return Convert.ToSingle(value);
		}
		catch (Exception e)
		{
			return 0;
		}
	}

	/// <summary>
	/// Gets DateTime value for trait.
	/// </summary>
	/// <param name="traitName">Name of trait.</param>
	/// <returns>DateTime value of given trait.</returns>
	private DateTime GetDateTimeTrait(string traitName)
	{
		MetadataItem iapMetadataItem = IAPRecordMetadataItem();
		if (iapMetadataItem == null)
		{
			return DateTime.MinValue;
		}
		string value = iapMetadataItem.CustomTrait(traitName) as string;
		
		// An unset timestamp reads as DateTime.MinValue, the same as an unreadable one.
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
