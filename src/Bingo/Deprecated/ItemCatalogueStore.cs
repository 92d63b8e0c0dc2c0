/*
 * Holds catalogue items in three lookup dictionaries, by reference string, by catalogue type and
 * by category string, and answers queries against them. The methods here only read the
 * dictionaries and never add or remove entries. Type and category queries copy the matching inner
 * dictionary's values into a new list, so callers can change the list without touching the store.
 * When nothing matches, they return an empty list rather than null.
 */
using Velrilix.Library.NetworkData;
using Velrilix.Core.Extensions;
using System;
using System.Linq;
using System.Collections.Generic;
using Bingo.Deprecated;

namespace Bingo.Deprecated
{
    public class ItemCatalogueStore : NetworkDataStore
    {
        public Dictionary<string, Item> catalogueByRef    = new Dictionary<string, Item>();
        /// <summary>
        /// Each catalogue type maps to its own inner dictionary of items keyed by string, so one
        /// type's lookup is a single outer key check.
        /// </summary>
        public Dictionary<CatalogueItem.CatalogueType, Dictionary< string, Item > > catalogueByType   = new Dictionary<CatalogueItem.CatalogueType, Dictionary<string, Item>>();
        public Dictionary<string, Dictionary< string, Item > > catalogueByCategory   = new Dictionary<string, Dictionary<string, Item>>();

        public Item GetItem(string name)
        {
            if (catalogueByRef.ContainsKeyAndValueNotNull(name) == false)
                return null;

            return catalogueByRef[name];
        }

        public List< Item > GetItemsOfType( CatalogueItem.CatalogueType type )
        {
            if (catalogueByType.ContainsKeyAndValueNotNull(type))
                return catalogueByType[type].Values.ToList();

            return new List< Item >();
        }

        public List< Item > GetItemsOfCategory( string category )
        {
            if (catalogueByCategory.ContainsKeyAndValueNotNull(category))
                return catalogueByCategory[category].Values.ToList();

            return new List< Item >();
        }

        public bool ItemExists(string name)
        {
            return catalogueByRef.ContainsKeyAndValueNotNull(name);
        }

        /// <summary>
        /// An unknown or null-valued name falls back to InventoryItem rather than returning null.
        /// </summary>
        public CatalogueItem.CatalogueType? GetTypeForItem( string name )
        {
            var val = CatalogueItem.CatalogueType.InventoryItem;

            if(! catalogueByRef.ContainsKeyAndValueNotNull(name))
                return val;

            return catalogueByRef[name].Type;
        }

        /// <summary>
        /// Returns all powerups, including ones with zero quantity
        /// </summary>
        /// <returns>The ups including zero quantity.</returns>
        public List< Powerup > PowerUpsIncludingZeroQuantity()
        {
            var powUps = new List< Powerup >();

            // The returned list is a fresh copy, so building a second list from it leaves the
            // store unchanged.
            var items = this.GetItemsOfType( CatalogueItem.CatalogueType.Powerup );

            foreach (var item in items)
            {
                powUps.Add(item as Powerup);
            }

            return powUps;
        }

    }
}
