/*
 * Lists the active collection and farm collection events, and resets inventory items whose stored
 * collection iteration differs from the current one. Both event sources are cached only in
 * OnDataUpdated, so before that GetAllActiveCollectionNamesWithIteration returns an empty list.
 */
using System.Collections.Generic;
using Bingo.ReferenceData;
using Velrilix.Core.Extensions;
using UnityEngine;

public class CollectionsController : Velrilix.Core.VelrilixController {

    Bingo.ReferenceData.CollectionEvents m_collectionEvents;
    Bingo.ReferenceData.FarmCollectionEvents m_farmCollections;

    public CollectionsController() {

    }

    public override void OnDataUpdated() {
        m_collectionEvents = BingoPop.Get().collectionEvents;
        m_farmCollections = BingoPop.Get().farmCollectionEvents;
    }

    /// <summary>
    /// Regular collection names come first, then farm collection names.
    /// </summary>
    public List<string> GetAllActiveCollectionNamesWithIteration() {
        List<string> activeCollectionNames = new List<string>();

        if (m_collectionEvents != null) {
            List<CollectionEvent> collections = m_collectionEvents.GetAllActiveCollections();
            foreach (var collection in collections) {
                activeCollectionNames.Add(collection.GetEventNameWithIteration());
            }
        }

        if (m_farmCollections != null) {
            List<FarmCollectionEvent> collections = m_farmCollections.GetActiveCollectionEvents();
            foreach (var collection in collections) {
                activeCollectionNames.Add(collection.GetEventNameWithIteration());
            }
        }
        
        return activeCollectionNames;
    }

    public void DeleteOldIterationItems(int iteration, List<string> itemsToDelete) {
        foreach (var itemName in itemsToDelete) {
            DeleteItemIfOutOfDate(itemName, iteration.ToString());
        }
    }

    /// <summary>
    /// A missing item is created so it can be stamped. An item that is a CollectionItem with a
    /// catalog entry keeps its iteration through SetIteration; any other item keeps it as a
    /// "collection_iteration" trait. Either way a missing or different stored value is overwritten
    /// and the item is cleared: stored "3" with iteration 4 gives "4" and a clear, and a second
    /// call with 4 does nothing.
    /// </summary>
    private void DeleteItemIfOutOfDate(string itemName, string iteration) {
        // Logged as an error and skipped while the inventory isn't available.
        if (BingoPop.Get().Inventory == null) {
            Debug.LogError("NDCollections tried to access Inventory out of order!");
            return;
        }

        Item item = BingoPop.Get().Inventory.GetItem(itemName);
        if (item == null) {
            item = BingoPop.Get().Inventory.CreateItem(itemName);
        }

        if (item == null) {
            Debug.LogWarning("Error missing item definition for: " + itemName);
            return;
        }

        bool wasCollectionCollectionDefinition = false;
        string itemIteration = string.Empty;
        CollectionItem collectionItem = item as CollectionItem;
        RDCollectionItem collectionItemRD = BingoPop.Get().Catalogs.GetCollectionItem(item.Ref);
        if (collectionItemRD != null && collectionItem != null) {
            itemIteration = collectionItem.collection_iteration;
            // The comparison is between strings, so a stored "04" does not match iteration 4.
            if (string.IsNullOrEmpty(itemIteration) || itemIteration != iteration.ToString()) {
                wasCollectionCollectionDefinition = true;
                collectionItem.SetIteration(iteration.ToString());
            }
        } else {
            BaseInventoryItem baseItem = item;
            itemIteration = baseItem.ViewModel().AsString("collection_iteration", itemIteration);
            if (string.IsNullOrEmpty(itemIteration) || itemIteration != iteration.ToString()) {
                wasCollectionCollectionDefinition = true;
                BingoPop.Get().Inventory.SetItemTrait(baseItem, "collection_iteration", iteration.ToString());
            }
        }

        if (wasCollectionCollectionDefinition) {
            BingoPop.Get().Inventory.ClearItem(item.Ref, "collection_event_rollover", "delete_old_iteration_items");
        }
    }
}
