/*
 * Abstract base for typed inventory items. Create is the factory that turns a catalogue type and a
 * dictionary into the matching subclass, and Clone uses it to rebuild an item of the same type.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Item : InventoryInternal.BaseInventoryItem
{
	public Item( Dictionary< string, object > vm ) : base( vm )	{ }

	/// <summary>
	/// A catalogue type not listed in the switch leaves item null, so callers get null back.
	/// </summary>
	public static Item Create(CatalogueItem.CatalogueType itemType, Dictionary<string, object> itemDict)
	{
		Item item = null;
		switch(itemType)
		{
		case CatalogueItem.CatalogueType.InventoryItem:    item = new UserInventoryItem(itemDict); break;
		case CatalogueItem.CatalogueType.CollectionItem:   item = new CollectionItem(itemDict);    break;
		case CatalogueItem.CatalogueType.CollectibleInfo:  item = new CollectibleInfo(itemDict);   break;
		case CatalogueItem.CatalogueType.DailyBonusItem:   item = new DailyBonusItem(itemDict);    break;
		case CatalogueItem.CatalogueType.Powerup:          item = new Powerup(itemDict);           break;
		case CatalogueItem.CatalogueType.MetadataItem:     item = new MetadataItem(itemDict);      break;
		case CatalogueItem.CatalogueType.DauberItem:       item = new DauberItem(itemDict);        break;
		case CatalogueItem.CatalogueType.SpecialObjectItem:item = new SpecialObjectItem(itemDict); break;
		}
		return item;
	}

	/// <summary>
	/// Builds a new instance of the same subclass from this item's type and its view model, going
	/// through Create.
	/// </summary>
	public Item Clone()
	{
		return Create( this.type, this.ViewModel() ); 
	}

	/// <summary>
	/// By default there is no sprite, and subclasses override this to supply a path.
	/// </summary>
	public virtual string ItemSpritePath()
	{
		return string.Empty;
	}
}
