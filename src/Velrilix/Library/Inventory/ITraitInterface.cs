/*
 * Declares how to set a keyed trait on an inventory item, with one overload per value type
 * (string, 32- and 64-bit integers, boolean, double), each returning a bool; an untyped integer
 * literal binds to the Int32 overload.
 */
using System;
using Newtonsoft.Json;

using Velrilix.Library.Inventory.InventoryInternal;

namespace Velrilix.Library.Inventory
{
    public interface ITraitInterface
    {
        bool SetItemTrait(BaseInventoryItem item, string key, string value);
        bool SetItemTrait(BaseInventoryItem item, string key, Int32 value);
        bool SetItemTrait(BaseInventoryItem item, string key, Int64 value);
        bool SetItemTrait(BaseInventoryItem item, string key, Boolean value);
        bool SetItemTrait(BaseInventoryItem item, string key, Double value);
    }
}
