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

	// A dauber built from collection-event fragments keeps its build progress (0 to 1) and the
	// progress the player last saw in the store as item traits.
	public static readonly string FragmentProgressTraitKey = "fragment_progress";
	private static readonly string LastSeenFragmentProgressKey = "last_seen_fragment_progress";
	public const float CompleteDauberProgress = 0.99f;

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

	public bool HasFragmentProgressTrait()
	{
		return GetViewModelValue( FragmentProgressTraitKey ) != null;
	}

	/// <summary>
	/// Without fragment progress a dauber is whole when owned.
	/// </summary>
	public float GetConstructionProgress()
	{
		double? progress = GetTraitDouble( FragmentProgressTraitKey );
		return progress.HasValue ? (float)progress.Value : ( Quantity > 0 ? 1f : 0f );
	}

	/// <summary>
	/// A missing item counts as 0; an item never seen counts as seen at its current progress.
	/// </summary>
	public static float LastSeenQuantity( DauberItem dauber )
	{
		if ( dauber == null ) { return 0f; }
		double? seen = dauber.GetTraitDouble( LastSeenFragmentProgressKey );
		return seen.HasValue ? (float)seen.Value : dauber.GetConstructionProgress();
	}

	public static void SetLastSeenQuantity( DauberItem dauber, float quantity )
	{
		if ( dauber != null ) { dauber.SetItemTrait( LastSeenFragmentProgressKey, (double)quantity ); }
	}

	public void DeactivateDauber()
	{
		if(IsActiveDauber()) {
			this.SetItemTrait( ActiveDauberKey, Convert.ToString( false ) );
		}
	}
}
