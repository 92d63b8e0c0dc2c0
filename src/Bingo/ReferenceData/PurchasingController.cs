using System.Collections.Generic;
using Velrilix.Framework.Casual.UserProfilers;

namespace Bingo.ReferenceData
{
	[Velrilix.Library.ReferenceData.Group("Purchasing")]
	public class RDStore : Velrilix.Library.ReferenceData.BaseEntityDocument
	{
		public enum StoreType
		{
			Generic,
			Cherries,
			Coins,
			StandardDaubers,
			CherryDrip,
			LockedDaubers,
			Club
		}

		[Velrilix.Library.ReferenceData.Description("When dynamic stores are disabled, this store is chosen")]
		public bool defaultStore;
		public int storePriority;
		public StoreType storeType;

		[Velrilix.Library.ReferenceData.EntityReference("UserSegments", true)]
		public List<string> userSegmentReferences;

		[Velrilix.Library.ReferenceData.EntityReference("StoreItems", true)]
		public List<string> storeItemReferences;

		public RDStore(string _refName)
		{
			reference = _refName;
		}
		
		/// <summary>
		/// Determines whether a store can show given the configured user segments and the user's properties.
		/// </summary>
		public bool CanShowUser(Velrilix.Framework.Casual.UserProfilers.UserSegments userSegments, BaseUserProfiler user)
		{
			if (userSegmentReferences == null)
			{
				return true;
			}

			//get each segment and make sure our userProfiler evaluates it to true.
			foreach (var segmentRef in userSegmentReferences)
			{
				// A segment reference that does not resolve is skipped rather than excluding the
				// user. Only a resolved segment that evaluates to false hides the store.
				Velrilix.Framework.Casual.UserProfilers.RDUserSegment segment = userSegments.GetUserSegment(segmentRef);
				if (segment != null && !segment.Evaluates(user))
				{
					return false;
				}
			}

			return true;
		}
	}

	[Velrilix.Library.ReferenceData.Group("Purchasing")]
	public class RDStoreItem : Velrilix.Library.ReferenceData.BaseEntityDocument
	{
		public enum ProductType
		{
			Generic,
			Cherry,
			Coin,
			Dauber,
			Scratcher,
			SpecialOffer,
			ExtraCalls,
			CherryDrip
		}

		public ProductType productType;
		/// <summary>
		/// Products defined before Cherry Drip are identified by productType rather than by this
		/// field.
		/// </summary>
		public string currency;			// The currency type required to buy this product; replaces product type starting with Cherry Drip
		public string inventoryName;
		public string imageName;
		public string bannerText;
		public string bannerTextLocalized;
		public int quantity;
		public int bonus;
		[Velrilix.Library.ReferenceData.EntityReference("RewardGroups", true)]
		public string rewardGroupName;

		public string name;

		//The key for this item's localized name, we do not refer to items by this...
		public string nameLocalized;
		
		//IAP Pricing
		public float cost;		// Localized for IAP
		public string payoutTextColor;

		public string vendorProductId;		// This is the ID that the platform (Apple/Google) calls this bundle

		/// <summary>
		/// ONLY USE THIS TO DEFINE DATA, NOT FOR REFERENCES TO OTHER REF OBJECTS
		/// </summary>
		public RDStoreItem(string _reference)
		{
			reference = _reference;
		}
	}
}
