using BingoPopGame;

/// <summary>
/// Game logic for scratchers: 37 numbers, a fast call interval, and several calls per frame.
/// </summary>
public class GameLogicScratchers : BPGameLogic
{
	private const int mc_nNumCherryRewardTiles = 1;
	private const int mc_nTotalScratchNumbers = 37;
	private const int mc_nMaxBallsCalledPerFrame = 8;		// It is a bit faster than before so I may have to call multiple balls per frame

	public GameLogicScratchers() : base()
	{
	}

	public override bool PlayerFinishedGame()
	{
		// Check the base class conditions first
		if (base.PlayerFinishedGame() == true)
		{
			return true;
		}

		// End the round when all scratch numbers have been called
		if (m_gameData.m_calledNumbers.Count >= mc_nTotalScratchNumbers)
		{
			return true;
		}
		return false;
	}

	public override void Configure(BPGameLogicConfig logicData, BPGameSummaryData gameSummaryData)
	{
		m_gameData = new GameDataScratchers(logicData, gameSummaryData);

		// Scratchers has 37 tiles, not 75
		m_gameData.m_totalRoundCallLimit = mc_nTotalScratchNumbers;

		base.Configure(logicData, gameSummaryData);

		// Overrides the interval after base.Configure, which would otherwise set its own value.
		m_gameConfig.m_callInterval = 0.1f;
	}

	public override bool Update(float deltaTime)
	{
		if (base.Update(deltaTime) == false)
		{
			return false;
		}

		// Process several ball calls per frame since scratchers do not have a long animation
		for (int i = 0; i < mc_nMaxBallsCalledPerFrame; ++i)
		{
			if (ProcessGameLogic() == false)
			{
				break;
			}
		}

		return true;
	}

	protected override bool ProcessGameLogic()
	{
		if (base.ProcessGameLogic() == false)
		{
			return false;
		}

		if (CallNewBall() == false)
		{
			return false;
		}

		return true;
	}

}
