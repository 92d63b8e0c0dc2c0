/*
 * Runs one-time inventory migrations at most once per player. Each run is recorded as a trait on
 * the migration metadata item, keyed by the migration's reference. Migrations run in the order
 * they were added to the list. A migration that is invalid or returns false is logged to analytics
 * and not recorded, so it is tried again on the next run.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.Analytics;
using UnityEngine;
using Velrilix.Library.PopInventory;
using Velrilix.Framework.Casual;

public class MigrationController
{
  InventoryController m_inventoryController;
  List<Migration> m_migrations = new List<Migration>();

  public MigrationController(InventoryController inventoryController)
  {
    m_inventoryController = inventoryController;

    // The only migration currently registered. New ones are appended here and run after it.
    m_migrations.Add(new IncreaseLeveCapMigration());
  }

  public void RunMigrations()
  {
    // Without the metadata item there is nowhere to record progress, so no migration runs.
    var inventoryMigrationTemplate = m_inventoryController.FindOrCreateItem(ItemConstants.General.InventoryMigration) as MetadataItem;
    if (inventoryMigrationTemplate == null)
    {
      Debug.LogError(ItemConstants.General.InventoryMigration + " is not owned by the player, and can't be created. Something is very wrong.");
      return;
    }

    foreach(Migration migration in m_migrations)
    {
      try
      {
        // A trait under this reference means the migration has already run, and it is skipped.
        if (inventoryMigrationTemplate.CustomTrait(migration.reference()) != null)
        {
          continue;
        }

        if (!migration.IsValid())
        {
          logError(migration.errorMessage());
          continue;
        }

        if (migration.Run(m_inventoryController))
        {
          // The trait value is the UTC time of the successful run. Having any value is what marks
          // the migration as done.
          m_inventoryController.SetItemTrait(inventoryMigrationTemplate.Ref, migration.reference(), BingoPop.Get().m_time.UtcNow().ToString());
        }
        else
        {
          logError(migration.errorMessage());
        }
      }
      catch (Exception e)
      {
        // A migration that throws is still marked done, so it is not retried, and the exception
        // message is logged with its reference.
        m_inventoryController.SetItemTrait(inventoryMigrationTemplate.Ref, migration.reference(), BingoPop.Get().m_time.UtcNow().ToString());
        logError(migration.reference() + " - " + e.Message);
      }
    }
	}

  void logError(string message)
  {
    AnalyticsEventLog evt = BPAnalyticsLogger.Get().Create("inventory_migration", "error");
    evt.EventData("message", message);
    evt.Send();
  }
}

/// <summary>
/// Reduces the player's xp to the threshold when it is above it. At or below the threshold it
/// changes nothing and reports success, so the migration is still recorded.
/// </summary>
public class IncreaseLeveCapMigration: Migration
{
  int XP_FOR_LEVEL_500 = 3227722;

  public override string reference()
  {
    return "increase_level_cap_Nov_2016";
  }

	public override bool Run(InventoryController inventoryController)
	{
    int currentXP = inventoryController.QuantityOfItem("xp");

    if (currentXP > XP_FOR_LEVEL_500)
    {
      // two negatives add together to subtract 
      int extraXP = XP_FOR_LEVEL_500 - currentXP;
      return inventoryController.Transaction("xp", extraXP, ItemConstants.General.InventoryMigration, reference());
    }

    return true;
  }
}
