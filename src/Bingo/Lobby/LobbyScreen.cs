namespace Bingo.Lobby
{
	/// <summary>
	/// Lobby screens, as the user location values (BPUserProfiler.GetUserLocation) they push: the
	/// cherry shop (Big Daubers) and the coin shop (Chippy Daubers).
	/// </summary>
	public enum LobbyScreen
	{
		BigDaubers = (int)Bingo.ReferenceData.UserLocationState.CherryShopOpen,
		ChippyDaubers = (int)Bingo.ReferenceData.UserLocationState.CoinShopOpen,
	}
}
