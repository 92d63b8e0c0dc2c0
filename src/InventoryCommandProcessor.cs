/*
 * Applies an inventory command: the command data holds an updates map of item to trait values and
 * a bounds map of item to quantity limits. Quantities are first clamped against the bounds, then
 * each quantity becomes an inventory transaction and every other trait is stored as a string.
 * Afterwards the inventory is force-sent, the acknowledgement is queued on the atomic route, and
 * that route is dispatched with ProcessNextCommand as its callback.
 */
using System;
using System.Collections.Generic;

using fastJSON;
using Velrilix.Core;
using Velrilix.Core.Extensions;

public class InventoryCommandProcessor : CommandProcessorBase
{
    public InventoryCommandProcessor ()
    {
    }
    
    public override void Process()
    {
        Dictionary<string, object> commandData = (Dictionary<string, object>)JSONHelper.ParseLegacy(Command.data);

        Dictionary<string, object> updates = commandData.AsDictionary("updates");
        Dictionary<string, object> bounds = commandData.AsDictionary("bounds");
        applyBoundsToUpdates(bounds, ref updates);

        //iterate through the updates, add them to the inventory.
        //dig into each level, until it's just standard Var Key pairs.
        List<string> updateKeys = new List<string>(updates.Keys);
        for(int keyIndex = 0; keyIndex < updateKeys.Count; keyIndex++)
        {
            string inventoryKey = updateKeys[keyIndex];
			Dictionary<string, object> updatedItem = (Dictionary<string, object>)((updates[inventoryKey]));
            if(updatedItem == null)
            {
                continue;
            }
			foreach(string varKey in updatedItem.Keys)
            {
				if(updatedItem[varKey] == null)
                {
					continue;
				}
				if(varKey == "quantity")
                {
                    int quantityResult = 0;
					// Only values that parse as an int are applied; entries clamped by
					// applyBoundsToUpdates hold an int and so always pass.
					if(int.TryParse(updatedItem[varKey].ToString(), out quantityResult))
                    {
						int quantity = updatedItem.AsInt(varKey, 0);
						// The quantity is a change passed to Transaction, tagged with the command
						// id as its source.
						BingoPop.Get().Inventory.Transaction(inventoryKey, quantity, "command_queue", "command_id_" + Command.id);
					}
				}
				else
                {
					string updatedValue = Convert.ToString(updatedItem[varKey]);
					BingoPop.Get().Inventory.SetItemTrait(inventoryKey, varKey, updatedValue);
				}
			}
		}

        BingoPop.Get().Inventory.ForceSendInventory(null);

        CommandQueue.AcknowledgeCommand(Command, true);
        BingoPop.Get().atomicRouteController.DispatchRequest(CommandQueue.ProcessNextCommand);
    }

    private void applyBoundsToUpdates(Dictionary<string, object> bounds, ref Dictionary<string, object> inventoryUpdates)
    {
        Dictionary<string, object> updatedItem;
        Dictionary<string, object> boundItem;

        foreach(string key in bounds.Keys)
        {
            boundItem = bounds[key] as Dictionary<string, object>;
            if(bounds[key] == null) {
                continue;
            }

            // Missing limits default to int.MinValue and int.MaxValue, so only a given limit
            // clamps.
            int lowerBound = boundItem.AsInt("lower_bound", int.MinValue);
            int upperBound = boundItem.AsInt("upper_bound", int.MaxValue);

            updatedItem = inventoryUpdates.AsDictionary(key);
            if(updatedItem == null)
            {
                continue;
            }

            int currentQuantity = BingoPop.Get().Inventory.QuantityOfItem(key);
            int intendedQuantityChange = updatedItem.AsInt("quantity", 0);

            // Example: holding 10 with a change of -15 and a lower bound of 0 gives -5 < 0, so the
            // change becomes 0 - 10 = -10.
            if(currentQuantity + intendedQuantityChange < lowerBound)
            {
                intendedQuantityChange = lowerBound - currentQuantity;
            }

            if(currentQuantity + intendedQuantityChange > upperBound)
            {
                intendedQuantityChange = upperBound - currentQuantity;
            }

            // The clamped change is written back into the updates dictionary that Process reads
            // next.
            updatedItem["quantity"] = intendedQuantityChange;
        }
    }
}
