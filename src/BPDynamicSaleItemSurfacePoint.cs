/// <summary>
/// Where in the game a dynamic sale item may be offered to the player.
/// </summary>
public enum BPDynamicSaleItemSurfacePoint
{
	Lobby,
	LobbyFirstLogin,
	CoinShopOpen,
	CherryShopOpen,
	AfterCoinShopPurchase,
	AfterCherryShopPurchase,
	AfterSalePurchase,
	StageCardSelectOpen,
	StageCardSelectAfterGame,
	ClubHomePage,
}
