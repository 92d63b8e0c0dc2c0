using System;
using Velrilix.Library.Inventory;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// An inventory item that holds settings and records of the player as string traits: claim and
	/// activation times (Unix seconds), dates as ticks, counters.
	/// </summary>
	public class MetadataItem : Velrilix.Library.Inventory.Item
	{
		public new const string InventoryItemType = "MetadataItem";
		private const string LastClaimedAtTraitKey = "last_claimed_at";
		private const string ActivatedAtTraitKey = "activated_at";

		public MetadataItem()
		{
		}

		public object CustomTrait(string traitKey)
		{
			return GetViewModelValue(traitKey);
		}

		public bool SetTraitValue(string traitKey, string traitValue)
		{
			return SetItemTrait(traitKey, traitValue);
		}

		/// <summary>
		/// A trait stored as ticks; DateTime.MinValue when absent.
		/// </summary>
		public DateTime GetTraitDateTime(string traitKey)
		{
			long ticks;
			return long.TryParse(GetTraitString(traitKey), out ticks) ? new DateTime(ticks) : DateTime.MinValue;
		}

		public double? LastClaimTime()
		{
			return GetTraitDouble(LastClaimedAtTraitKey);
		}

		public void SetLastClaimedAt(double unixSeconds)
		{
			SetItemTrait(LastClaimedAtTraitKey, unixSeconds);
		}

		public double? ActivatedAt()
		{
			return GetTraitDouble(ActivatedAtTraitKey);
		}

		public void SetActivatedAt(double unixSeconds)
		{
			SetItemTrait(ActivatedAtTraitKey, unixSeconds);
		}
	}
}
