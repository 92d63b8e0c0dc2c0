/*
 * Holds level-banded purchase multipliers and picks the band that contains the player's current
 * inventory level. ProcessJSON stores the bands under sequential integer keys 0, 1, 2 in response
 * order. GetNextPurchaseScale relies on those keys to step from the current band to the next one.
 * GetPurchaseScaleForItem turns the current band into a multiplier for a named currency, using 1.0
 * as the neutral result.
 */
using System;
using System.Collections.Generic;
using Velrilix.Core.Extensions;
using Velrilix.Library.NetworkData;

namespace Bingo.Deprecated
{
	[Obsolete]
	public class NDPurchaseScalesStore : NetworkDataStore
	{
		public Dictionary<int, PurchaseScaleData> scaleInfo = new Dictionary<int, PurchaseScaleData>();
	}
	
	[Obsolete]
	public class NDPurchaseScales : BPNetworkData
	{
		public NDPurchaseScales() : base()
		{
		}
		
		public override string GetDataName()
		{
			return "nd_purchase_scales";
		}
		
		public float GetPurchaseScaleForItem(string itemName)
		{
			// "tokens" reads the cherry multiplier and "cash" reads the coin multiplier. Any other
			// name, or a level that falls outside every band, returns 1.0 and leaves the amount
			// unscaled.
			PurchaseScaleData scale = GetCurrentPurchaseScale();
			if(scale != null)
			{
				if(itemName == "tokens")
				{
					return scale.cherryMultiplier;
				}
				else if(itemName == "cash")
				{
					return scale.coinMultiplier;
				}
			}
			return 1.0f;
		}
		
		public PurchaseScaleData GetCurrentPurchaseScale()
		{
			foreach(PurchaseScaleData scale in ((GetActiveData() as NDPurchaseScalesStore).scaleInfo.Values))
			{
				// Both bounds are inclusive, so with a band of 11 to 20, levels 11 and 20 both
				// match. If bands overlap, the first one enumerated wins.
				if( BingoPop.Get().Inventory.Level >= scale.minLevel &&
			   		BingoPop.Get().Inventory.Level <= scale.maxLevel )
				{
					return scale;
				}
			}
			return null;
		}
		
		public PurchaseScaleData GetNextPurchaseScale()
		{
			NDPurchaseScalesStore store = GetActiveData() as NDPurchaseScalesStore;
			
			int index = -1;
			PurchaseScaleData currentScale = GetCurrentPurchaseScale();
			if(currentScale == null)
				return null;
			
			for(int i=0; i<store.scaleInfo.Count; i++)
			{
				// The comparison is by reference, to find the index of the exact object
				// GetCurrentPurchaseScale returned. Example: bands 0 (levels 1 to 10) and 1
				// (levels 11 to 20), with the player at level 12. The index is 1, which equals
				// Count - 1, so there is no next band and null is returned.
				if((object)store.scaleInfo[i] == (object)currentScale)
				{
					index = i;
					break;
				}
			}
			
			if(index == -1 || index == store.scaleInfo.Count - 1)
			{
				return null;
			}
			
			return store.scaleInfo[index + 1];
		}
	
		protected override NetworkDataStore GenerateEmptyData()
		{
			return new NDPurchaseScalesStore();
		}
		
		protected override bool ValidateResponse(ref object response)
		{
			var dict = response as Dictionary<string, object>;
			if(dict == null)
			{
				return false;
			}
			
			if (!dict.ContainsKey("data"))
			{
				return false;
			}

			return true;
		}

		protected override bool ProcessJSON(ref object response, out NetworkDataStore newDataStore)
		{
			NDPurchaseScalesStore store = new NDPurchaseScalesStore();
			newDataStore = store;
			int scaleKey = 0;
			
			foreach (Dictionary<string, object> scaleJson in (List<object>)((Dictionary<string, object>)response)["data"])
			{
				PurchaseScaleData scaleData = ParseScaleData(scaleJson);
				// Every entry is stored, even one with missing fields, so the keys stay contiguous
				// for GetNextPurchaseScale.
				store.scaleInfo.Add(scaleKey, scaleData);
				scaleKey++;
			}
			
			return true;
		}
		
		private PurchaseScaleData ParseScaleData(Dictionary<string, object> node)
		{
			PurchaseScaleData data = new PurchaseScaleData();
			
			// Fields that are missing or null in the node keep the PurchaseScaleData defaults.
			if(node.ContainsKeyAndValueNotNull("min_level"))
			{
				data.minLevel = Convert.ToInt32(node["min_level"]);
			}
			
			if(node.ContainsKeyAndValueNotNull("max_level"))
			{
				data.maxLevel = Convert.ToInt32(node["max_level"]);
			}
			
			if(node.ContainsKeyAndValueNotNull("coin_multiplier"))
			{
				data.coinMultiplier = Convert.ToSingle(node["coin_multiplier"]);
			}
			
			if(node.ContainsKeyAndValueNotNull("cherry_multiplier"))
			{
				data.cherryMultiplier = Convert.ToSingle(node["cherry_multiplier"]);
			}
			
			if(node.ContainsKeyAndValueNotNull("image_path"))
			{
				data.imagePath = node["image_path"].ToString();
			}
			
			if(node.ContainsKeyAndValueNotNull("badge_alignment"))
			{
				data.badgeAlignment = node["badge_alignment"].ToString();
			}
			
			return data;
		}
	}
}
