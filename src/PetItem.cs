/*
 * Inventory pet whose adventure state lives in inventory item traits. The slot index is -1 when
 * the trait is missing, which means the pet is free. The return time is stored as a string.
 */
using System;
using Newtonsoft.Json;

public class PetItem : UserInventoryItem
{
	public const string InventoryItemType = "PetItem";

	private string slotIndexKey = "slotIndex";
	private string returnTimeKey = "returnTime";

	public PetItem()
	{
	}

	public TimeSpan GetAdventureTimeRemaining( DateTime currentTime )
	{
		// With no stored return time this subtracts from DateTime.MinValue, which gives a large
		// negative span.
		return GetReturnTime() - currentTime;
	}

	public bool IsAvailable()
	{
		return ( GetSlotIndex() == -1 );
	}

	public int GetSlotIndex()
	{
		object value = GetViewModelValue( slotIndexKey );

		if ( value == null )
			return -1;
		
		return int.Parse( value.ToString() );
	}

	public void SetSlotIndex( int index )
	{
		BingoPop.Get().Inventory.SetItemTrait( m_reference, slotIndexKey, index.ToString() );
	}

	public DateTime GetReturnTime()
	{
		object value = GetViewModelValue( returnTimeKey );

		if ( value == null )
			return DateTime.MinValue;

		return DateTime.Parse( value.ToString() );
	}

	public void SetReturnTime( DateTime time )
	{
		// Written in the current culture's format, which GetReturnTime reads back with
		// DateTime.Parse.
		BingoPop.Get().Inventory.SetItemTrait( m_reference, returnTimeKey, time.ToString() );
	}
}
