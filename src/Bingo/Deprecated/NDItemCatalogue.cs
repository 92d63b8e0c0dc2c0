/*
 * Builds an ItemCatalogueStore from a list of item dictionaries and indexes each created Item
 * three ways: by type, by category and by ref. Validation is all or nothing: ValidateResponse
 * rejects the whole response if it is null, not a list, empty, or if any element lacks "type",
 * "ref" or "category". ProcessJSON then walks the same list. Elements for which Item.Create
 * returns null are dropped one by one.
 */
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.NetworkData;

namespace Bingo.Deprecated {
	[System.Obsolete]
	public class NDItemCatalogue : BPNetworkData {
		public override string GetDataName() {
			return "nd_item_catalogue";
		}

		protected override bool ValidateResponse(ref object parsedJson) {
			if (parsedJson == null) {
				return false;
			}

			List<object> itemCatalog = parsedJson as List<object>;
			
			if (itemCatalog == null) {
				Debug.LogWarning("Warning: ItemCatalogue json was invalid. " + parsedJson);
				return false;
			}

			// An empty list counts as a failed response, not as an empty catalogue.
			if (itemCatalog.Count <= 0) {
				return false;
			}
			
			// A single bad element fails the entire response, unlike the per-node skipping used
			// elsewhere.
			foreach (object itemViewModelObject in itemCatalog) {
				Dictionary<string, object> itemVM = itemViewModelObject as Dictionary<string, object>;
				if (!isValidItemViewModel(itemVM)) {
					return false;
				}
			}
			
			return true;
		}

		private bool isValidItemViewModel(Dictionary<string, object> itemDict) {
			if (itemDict == null) {
				return false;
			}
			
			if (!itemDict.ContainsKey("type")) {
				return false;
			}

			if (!itemDict.ContainsKey("ref")) {
				return false;
			}

			if (!itemDict.ContainsKey("category")) {
				return false;
			}
			
			return true;
		}

		protected override bool ProcessJSON(ref object parsedJson, out NetworkDataStore networkDataStore) {
			ItemCatalogueStore itemCatalogueStore = new ItemCatalogueStore();
			List<object> itemData = parsedJson as List<object>;
			// There is no null check here, so this depends on the response already having the list
			// shape that ValidateResponse checks.
			foreach (object itemViewModelNode in itemData) {
				Dictionary<string, object> itemViewModel = itemViewModelNode as Dictionary<string, object>;
				storeCatalogueItem(itemViewModel, ref itemCatalogueStore);
			}
			
			networkDataStore = itemCatalogueStore;
			return true;
		}

		private void storeCatalogueItem(Dictionary<string, object> itemViewModel, ref ItemCatalogueStore itemCatalogueStore) {
			string itemType = itemViewModel["type"].ToString();
			string category = itemViewModel ["category"].ToString();
			// The catalogue type is chosen from the type and category strings together.
			CatalogueItem.CatalogueType catalogueType = CatalogueItem.StringToCatalogType(itemType,category );
			Item item = Item.Create(catalogueType, itemViewModel);
			if (item == null) {
				return;
			}
			
			if (itemCatalogueStore == null || itemCatalogueStore.catalogueByType == null) {
				Debug.LogError ("Error item catalog not loaded yet.");
				return;
			}

			if (!itemCatalogueStore.catalogueByType.ContainsKey(item.Type)) {
				itemCatalogueStore.catalogueByType [item.Type] = new Dictionary<string, Item>();
			}

			if(!itemCatalogueStore.catalogueByCategory.ContainsKey(item.Category)){
				itemCatalogueStore.catalogueByCategory [item.Category] = new Dictionary<string, Item> ();
			}
			
			// Indexer assignment replaces rather than throws, so a repeated Ref overwrites the
			// earlier item under the same keys.
			itemCatalogueStore.catalogueByType [item.Type] [item.Ref] = item;
			itemCatalogueStore.catalogueByCategory [item.Category][item.Ref] = item;
			itemCatalogueStore.catalogueByRef [item.Ref] = item;
		}

		protected override NetworkDataStore GenerateEmptyData() {
			return new ItemCatalogueStore();
		}
	}

}
