/*
 * Works out how long each card waits before its auto daub. The delays are fractions of the ball
 * call interval and are zero when auto daub is off. With a 2 s interval and 4 cards, every card
 * waits 1.0 s, plus 0.15 s per card index, spread over a 0.6 s total. Card index 3 therefore daubs
 * after 1.45 s.
 */
using UnityEngine;
using BingoPopGame;
using Velrilix.Core;

public class GameAutoDaubDelay
{
	float		m_waitDuration;
	float		m_staggerTotalDuration;
	float		m_staggerDaubDuration;

	bool		m_usingAutoDaub;
    int         m_cardCount;
    float       m_callInterval;

    const float WAITFACTOR = 0.5f;
	const float TOTALSTAGGERFACTOR = 0.3f;

    public GameAutoDaubDelay(float callInterval, int cardCount, bool autoDaub)
    {
        m_cardCount = cardCount;
        m_usingAutoDaub = autoDaub;
        m_callInterval = callInterval;
        ConfigureDelays(m_usingAutoDaub);
    }

	public float GetDaubDelayForIndex(int cardIndex)
	{
		return cardIndex * m_staggerDaubDuration + m_waitDuration;
	}

	private void ConfigureDelays(bool autoDaub)
	{
		if(!m_usingAutoDaub)
		{
			m_waitDuration				= 0f;
			m_staggerTotalDuration		= 0f;
			m_staggerDaubDuration		= 0f;
		}
		else
		{
			m_waitDuration				= m_callInterval * WAITFACTOR;
			m_staggerTotalDuration		= m_callInterval * TOTALSTAGGERFACTOR;
			m_staggerDaubDuration		= m_staggerTotalDuration / m_cardCount;
		}
	}
}
