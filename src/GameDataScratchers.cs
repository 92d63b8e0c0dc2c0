using System.Collections.Generic;
using BingoPopGame;
using Velrilix.Framework.Casual.Bingo;

/// <summary>
/// Game data whose ball order comes from the numbers the player scratches rather than a pre-drawn
/// sequence.
/// </summary>
public class GameDataScratchers : BPGameData
{
	private List<int> m_scratchedNumbers;

	public GameDataScratchers(BPGameLogicConfig logicData, BPGameSummaryData gameSummaryData)
		: base (logicData, gameSummaryData)
	{
		m_scratchedNumbers = new List<int>();
		m_cardGenerator = new ScratcherCardGenerator();
	}

	public void AddScratchedNumber(int nNumber)
	{
		m_scratchedNumbers.Add(nNumber);
	}

	public override void ConfigureCards()
	{
		m_cardGenerator.ConfigureCards(m_logicData, OnCardStateChanged, null, OnCellStateChanged, out m_bingoBalls, out m_bingoCards);
	}

	public override bool CallBall()
	{
		// Stops one short of the ball list and the call limit because the next ball is read ahead
		// below.
		if (m_currentBallIndex >= m_bingoBalls.Count - 1 ||
			m_currentBallIndex >= m_totalRoundCallLimit - 1)
		{
			return false;
		}

		// Get the current ball
		BallData ballData = null;
		if (m_currentBallIndex >= 0)
		{
			// There shouldnt be powerups in the scratcher game
			if ((m_scratchedNumbers.Count - 1) <= m_currentBallIndex)
			{
				return false;
			}

			int nValue = m_scratchedNumbers[m_currentBallIndex];
			// Scratched numbers are 1-based; number n maps to m_bingoBalls[n - 1].
			ballData = m_bingoBalls[nValue - 1];
		}
		else
		{
			// Set the first ball?
			if (m_scratchedNumbers.Count <= 0)
			{
				return false;
			}
		}

		// Make the new active list
		List<BallData> validBalls = new List<BallData>();
		// On the very first call ballData is still null, so the valid list holds a null entry.
		validBalls.Add(ballData);

		// Move to the next ball
		m_currentBallIndex++;

		// Make the next balls list
		List<BallData> nextBalls = new List<BallData>();
		int nextValue = m_scratchedNumbers[m_currentBallIndex];
		nextBalls.Add(m_bingoBalls[nextValue - 1]);

		// Call the event
		List<BallData> invalidBalls = new List<BallData>();
		OnBallCalled(validBalls, nextBalls, invalidBalls);

		return true;
	}
}
