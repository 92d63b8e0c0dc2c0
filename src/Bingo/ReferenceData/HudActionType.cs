/*
 * HUD action kinds in Bingo.ReferenceData; Invalid, value 0, is the default.
 */
namespace Bingo.ReferenceData
{

    public enum HudActionType
    {
        Invalid,
        ShowCollection,
        ShowDynamicLimitedOffer,
        ShowDynamicSaleItem,
		ShowAlert,
		ShowStageUnlock,
    }


}
