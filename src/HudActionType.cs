/// <summary>
/// Global HUD action kinds; same order as Bingo.ReferenceData.HudActionType, plus
/// ShowFarmCollection.
/// </summary>
public enum HudActionType 
{
	Invalid,
	ShowCollection,
	ShowDynamicLimitedOffer,
	ShowDynamicSaleItem,
	ShowAlert,
	ShowStageUnlock,
	ShowFarmCollection,
}
