/*
 * Clears collection items from the inventory when their stored iteration differs from the current
 * event iteration, and lists active collection events by name with iteration. The event source is
 * cached in OnDataUpdated, so the name list stays empty until that call has run.
 */
using System;
using System.Collections.Generic;
using Bingo.ReferenceData;
using Velrilix.Core;
using UnityEngine;

[Obsolete("this was never a good idea...")]
public class LegacyCollectionsController : VelrilixController {
  private FarmCollectionEvents m_farmCollections;

  public override void OnDataUpdated() {
    m_farmCollections = BingoPop.Get().farmCollectionEvents;
  }

  public List<string> GetAllActiveCollectionNamesWithIteration(DateTime currentTime) {
    var names = new List<string>();
    if (m_farmCollections != null) {
      foreach (FarmCollectionEvent collectionEvent in m_farmCollections.GetActiveCollectionEvents(currentTime)) {
        names.Add(collectionEvent.GetEventNameWithIteration());
      }
    }
    return names;
  }

  public void DeleteOldIterationItems(int iteration, List<string> itemsToDelete) {
    foreach (string itemName in itemsToDelete) {
      DeleteItemIfOutOfDate(itemName, iteration.ToString());
    }
  }

  private void DeleteItemIfOutOfDate(string itemName, string iteration) {
    if (BingoPop.Get().Inventory == null) {
      BPLog.LogError("NDCollections tried to access Inventory out of order!");
      return;
    }
    CollectionItem item = BingoPop.Get().Inventory.GetItem<CollectionItem>(itemName);
    if (item == null) {
      Debug.Log("Error missing item definition for: " + itemName);
      return;
    }
    bool shouldDelete = false;
    Velrilix.Framework.Casual.RDCollectionItem definition = BingoPop.Get().Catalogs.GetCollectionItem(item.m_reference);
    if (definition != null) {
      string itemIteration = item.collection_iteration;
      // An empty or different iteration triggers a clear, such as stored "3" against current "4".
      // The new iteration is written to the item before ClearItem runs, and items without a
      // catalog definition are never cleared.
      if (string.IsNullOrEmpty(itemIteration) || itemIteration != iteration) {
        shouldDelete = true;
        item.SetIteration(iteration);
      }
    }
    if (shouldDelete) {
      BingoPop.Get().Inventory.ClearItem(item.m_reference, "collection_event_rollover", "delete_old_iteration_items");
    }
  }
}
