using System;
using Bingo.ReferenceData;
using Velrilix.Library.Inventory;

/// <summary>
/// Only one owned dauber holds the active trait at a time.
/// </summary>
public class DauberItem : Item
{
	public const string InventoryItemType = "DauberItem";

	private static readonly string ActiveDauberKey = "active_dauber";

	public DauberItem ()
	{
	}

	public bool IsActiveDauber()
	{
		object viewModelValue = GetViewModelValue( ActiveDauberKey );
		if ( viewModelValue == null ) { return false; }

		return Convert.ToBoolean( viewModelValue.ToString() );
	}

	/// <summary>
	/// Clears every owned dauber first, including this one, then marks this dauber active.
	/// </summary>
	public void ActivateDauber()
	{
		var allDaubers = BingoPop.Get().Inventory;
		var allDauberRefData = BingoPop.Get().Catalogs.GetAllDauberItems();
		foreach(RDDauberItem dauberRefData in allDauberRefData)
		{
			// SKIP DAUBERS THAT AREN'T OWNED
			if(allDaubers.QuantityOfItem(dauberRefData.reference) <= 0) {
				continue;
			}
			DauberItem existing = allDaubers.GetItem<DauberItem>(dauberRefData.reference);
			existing.DeactivateDauber();
		}

		this.SetItemTrait( ActiveDauberKey, Convert.ToString( true ) );
	}

	public void DeactivateDauber()
	{
		if(IsActiveDauber()) {
			this.SetItemTrait( ActiveDauberKey, Convert.ToString( false ) );
		}
	}
}
