namespace Bingo.ReferenceData
{
	/// <summary>
	/// Where the player is in the game (BPUserProfiler.UpdateUserLocation); Unset until the first
	/// update.
	/// </summary>
	public enum UserLocationState
	{
		Unset,
		Lobby,
		LobbyFirstLogin,
		StageOpen,
		StageClose,
		StageAfterGame,
		Game,
		CoinShopOpen,
		CherryShopOpen,
		CoinStoreTabChange,
		CherryStoreTabChange,
		StoreClose,
	}
}
