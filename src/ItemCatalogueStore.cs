using System.Collections.Generic;
using System.Linq;

using Velrilix.Core.Extensions;
using Velrilix.Library.NetworkData;

/// <summary>
/// Stores catalogue results in mutliple dictionaries for easy lookup.
/// </summary>
public class ItemCatalogueStore : NetworkDataStore
{
	public Dictionary<string, Item> catalogueByRef = new Dictionary<string, Item>();
	public Dictionary<CatalogueItem.CatalogueType,
		Dictionary<string, Item>> catalogueByType = new Dictionary<CatalogueItem.CatalogueType, Dictionary<string, Item>>();
	public Dictionary<string,
		Dictionary<string, Item>> catalogueByCategory = new Dictionary<string, Dictionary<string, Item>>();

	/// <summary>
	/// public item access
	/// </summary>
	/// <param name="name">Name of item</param>
	/// <returns>Item with ref. name</returns>
	public Item GetItem(string name)
	{
		if (!catalogueByRef.ContainsKeyAndValueNotNull(name))
			return null;
		else
			return catalogueByRef[name];
	}

	/// <summary>
	/// Returns a list of items of a given type
	/// </summary>
	/// <param name="type">Item type</param>
	/// <returns>Items with type</returns>
	public List<Item> GetItemsOfType(CatalogueItem.CatalogueType type)
	{
		// Unknown types and categories give a new empty list, never null, and each call returns a
		// fresh copy of the values.
		if (!catalogueByType.ContainsKeyAndValueNotNull(type))
			return new List<Item>();
		else
			return catalogueByType[type].Values.ToList();
	}

	/// <summary>
	/// Returns a list of items of a category
	/// </summary>
	/// <param name="category">Category type</param>
	/// <returns>Items with category</returns>
	public List<Item> GetItemsOfCategory(string category)
	{
		if (!catalogueByCategory.ContainsKeyAndValueNotNull(category))
			return new List<Item>();
		else
			return catalogueByCategory[category].Values.ToList();
	}

	/// <summary>
	/// Returns a bool saying if it exists
	/// </summary>
	/// <param name="name">Name of item</param>
	/// <returns>True if exists</returns>
	public bool ItemExists(string name)
	{
		return catalogueByRef.ContainsKeyAndValueNotNull(name);
	}	

	/// <summary>
	/// Gets all of the powerups regardless of quantity owned. 
	/// </summary>
	public List<Powerup> PowerUpsIncludingZeroQuantity()
	{
		var powerUps = new List<Powerup>();

		var catalogueEntries = GetItemsOfType(CatalogueItem.CatalogueType.Powerup);
		foreach (var pickup in catalogueEntries)
		{
			// The "as" cast adds null for any Powerup-typed entry that is not a Powerup object, so
			// callers may meet null items.
			powerUps.Add(pickup as Powerup);
		}
		
		return powerUps;
	}

	public CatalogueItem.CatalogueType? GetTypeForItem(string name)
	{
		// Unknown names report InventoryItem rather than null, even though the return type is
		// nullable.
		if (!catalogueByRef.ContainsKeyAndValueNotNull(name))
			return CatalogueItem.CatalogueType.InventoryItem;
		else
			return catalogueByRef[name].Type;
	}
}
