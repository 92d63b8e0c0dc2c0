/// <summary>
/// The steps of a game flow (GameFlowController), in the order the standard flow runs them.
/// </summary>
public enum eGameFlowID
{
	UserDataStaleCheck,
	GameIntroScene,
	IntroView,
	CardSelectScreen,
	SpendMoreView,
	BaitScreen,
	PowerupCardsView,
	GameScene,
	GameSummaryScene,
	ScratchersScene,
}
