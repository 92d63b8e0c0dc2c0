using Velrilix.Library.Inventory;

/// <summary>
/// The points of a collection event. The event iteration it was earned in and the amount of it
/// already turned into rewards are kept as traits.
/// </summary>
public class CollectionItem : Velrilix.Library.Inventory.Item
{
	public new const string InventoryItemType = "CollectionItem";
	private const string IterationTraitKey = "collection_iteration";
	private const string LastConfirmedRewardAmountTraitKey = "last_confirmed_reward_amount";

	public CollectionItem()
	{
	}

	public string collection_iteration { get { return GetTraitString(IterationTraitKey); } }

	public void SetIteration(string iteration)
	{
		SetItemTrait(IterationTraitKey, iteration);
	}

	public int GetLastConfirmedRewardAmount()
	{
		return GetTraitInt(LastConfirmedRewardAmountTraitKey, 0);
	}

	/// <summary>
	/// Only a larger amount is recorded, unless overwrite is set (a reset to 0).
	/// </summary>
	public void SetLastConfirmedRewardAmount(int amount, bool overwrite)
	{
		if (overwrite || amount > GetLastConfirmedRewardAmount())
		{
			SetItemTrait(LastConfirmedRewardAmountTraitKey, amount);
		}
	}
}
