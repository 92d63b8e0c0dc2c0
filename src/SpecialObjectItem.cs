/*
 * An item that stores a star value as a string trait. Reading it gives 0 when the trait is
 * missing, otherwise the stored value converted to a float.
 */
using System;
using Velrilix.Library.Inventory;

public class SpecialObjectItem : Item
{
	public const string InventoryItemType = "SpecialObjectItem";
	public const string StarValueTraitKey = "star_value";
	
	public SpecialObjectItem () {}

	public float m_starValue
    { 
        get { 
            object starValue = GetViewModelValue( StarValueTraitKey );
            return starValue == null ? 0f : Convert.ToSingle(starValue);
        }
	}

	public void SetStarValue(float value, InventoryController inventory) {
		SetItemTrait(StarValueTraitKey, value.ToString());
	}

}
