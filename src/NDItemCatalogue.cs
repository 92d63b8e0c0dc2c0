/*
 * Turns a JSON list of catalogue entries into an ItemCatalogueStore that indexes every Item three
 * ways: by type, by category and by ref. ValidateResponse accepts only a non-empty list whose
 * elements are all dictionaries holding the "type", "ref" and "category" keys. ProcessJSON casts
 * and indexes without null checks, so it needs input of the shape ValidateResponse accepts. Each
 * entry goes through storeCatalogueItem, which builds the Item and files it into all three maps.
 * GenerateEmptyData gives a store with no items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using fastJSON;
using Velrilix.Library;

public class NDItemCatalogue : BPNetworkData
{
	public NDItemCatalogue ()
	{
	}
	
	public override string GetDataName() { return "nd_item_catalogue"; }

    protected override bool ValidateResponse(ref object parsedJson)
    {
        if (parsedJson == null)
        {
            return false;
        }

        List<object> catalogueListJson = parsedJson as List<object>;
        if (catalogueListJson == null)
        {
            Debug.LogWarning("Warning: ItemCatalogue json was invalid. " + parsedJson);
            return false;
        }

        // An empty list is treated as invalid, the same as a response that is not a list at all.
        if (catalogueListJson.Count <= 0)
        {
            return false;
        }

        foreach (object item in catalogueListJson)
        {
            // An element that is not a dictionary becomes null here and fails the check below, so
            // one bad entry rejects the whole response.
            Dictionary<string, object> itemViewModel = item as Dictionary<string, object>;
            if (!isValidItemViewModel(itemViewModel))
            {
                return false;
            }
        }

        return true;
    }

    private bool isValidItemViewModel(Dictionary<string, object> itemDict)
    {
        if (itemDict == null)
        {
            return false;
        }

        // Only the presence of each key is checked here, not whether its value is null.
        if (!itemDict.ContainsKey("type")) { return false; }
        if (!itemDict.ContainsKey("ref")) { return false; }
        if (!itemDict.ContainsKey("category")) { return false; }

        return true;
    }
    
    protected override bool ProcessJSON(ref object parsedJson, out NetworkData.NetworkDataStore networkDataStore)
    {
        ItemCatalogueStore itemCatalogueStore = new ItemCatalogueStore();

        List<object> catalogueListJson = parsedJson as List<object>;
        foreach (object item in catalogueListJson)
        {
            Dictionary<string, object> itemViewModel = item as Dictionary<string, object>;
            storeCatalogueItem(itemViewModel, ref itemCatalogueStore);
        }

        networkDataStore = itemCatalogueStore;

        return true;
    }

    private void storeCatalogueItem(Dictionary<string, object> itemViewModel, ref ItemCatalogueStore itemCatalogueStore)
    {
        string typeString = itemViewModel["type"].ToString();
        string categoryString = itemViewModel["category"].ToString();
        // The catalogue type comes from the type and category strings together, and Item.Create
        // uses it to build the Item from the whole entry.
        CatalogueItem.CatalogueType catType = CatalogueItem.StringToCatalogType(typeString, categoryString);

        Item item = Item.Create(catType, itemViewModel);

        // The per-type and per-category inner maps are created the first time a key is seen.
        if (!itemCatalogueStore.catalogueByType.ContainsKey(item.Type))
        {
            itemCatalogueStore.catalogueByType[item.Type] = new Dictionary<string, Item>();
        }

        if (!itemCatalogueStore.catalogueByCategory.ContainsKey(item.Category))
        {
            itemCatalogueStore.catalogueByCategory[item.Category] = new Dictionary<string, Item>();
        }

        // The keys come from the built Item rather than the raw strings, and a later entry with
        // the same ref overwrites the earlier one in all three maps.
        itemCatalogueStore.catalogueByType[item.Type][item.Ref] = item;
        itemCatalogueStore.catalogueByCategory[item.Category][item.Ref] = item;
        itemCatalogueStore.catalogueByRef[item.Ref] = item;
    }

    protected override NetworkData.NetworkDataStore GenerateEmptyData()
    {
        ItemCatalogueStore cats = new ItemCatalogueStore();
        return cats;
    }
}
