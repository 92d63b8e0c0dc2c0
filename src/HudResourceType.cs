/// <summary>
/// Kind of resource a HUD icon stands for; Invalid and None are separate.
/// </summary>
public enum HudResourceType
{
	Invalid,
	None,
	CollectionEvent,
	DynamicLimitedOfferGroup,
	Stage,
	Alert,
	FarmCollectionEvent,
	DynamicSaleItem,
}
