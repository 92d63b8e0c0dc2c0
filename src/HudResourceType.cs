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
	// The event kinds HudIconView maps the HUD resources to.
	BoosterEvent,
	MiniEvent,
	StageEvent,
	GoalEvent,
	FeatureEvent,
}
