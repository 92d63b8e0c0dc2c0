/*
 * Converts between catalogue type strings and the CatalogueType enum. The reverse conversion
 * returns the member name, so its output matches back through the name comparison in
 * StringToCatalogType.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatalogueItem : Item
{
    public enum CatalogueType
    {
        InventoryItem,
        CollectionItem,
        CollectibleInfo,
        DailyBonusItem,
        Powerup,
        MetadataItem,
        DauberItem,
        SpecialObjectItem,
        FragmentRewardBuilder
    };

    public CatalogueItem(Dictionary<string, object> vm) : base(vm) { }

    public static CatalogueType StringToCatalogType(string typeString, string catString)
    {
        // The category check runs first, so a dauber category overrides any type string.
        if (catString == "dauber")
        {
            return CatalogueType.DauberItem;
        }
        
        foreach (CatalogueType catalogueType in System.Enum.GetValues(typeof(CatalogueType)))
        {
            if (typeString == catalogueType.ToString())
            {
                return catalogueType;
            }
        }
        
        // Unmatched or null type strings fall through to InventoryItem, because matching is exact
        // and case-sensitive.
        return CatalogueType.InventoryItem;
    }

    public static string CatalogueTypeToString(CatalogueType type)
    {
        return type.ToString();
    }
}
