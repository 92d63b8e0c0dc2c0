/*
 * Simulates a jackpot that grows linearly from a base payout, derived from a stage's betting
 * settings, toward a maximum. Scheduled bot wins reset the point it grows from.
 * CalculatePayoutValues must run before the value is read, since it fills the payout fields, and
 * each read also applies a due bot win. IsValid rejects the data while stale, once the value has
 * hit its ceiling, or once the scheduled bot win is overdue by more than the allowed margin.
 */
using System;
using UnityEngine;

public class JackpotWinData
{
    public JackpotWinData()
    {

    }

    public Reward reward;
    public double winTime;
}

public class JackpotEventData
{
    // Data from server
    public string reference;
    public string stageId;
    public float maxTimeUntilJackpot;
    public float payoutMultiplier;
    public DateTime lastWinTime;
    public string lastWinName;
    public int megaBingosRequired;
    public string name;
    public string winType = "tokens";
    public float basePayoutMultiplier;
    public int cardsRequired;
    public int jackpotCardsUnlocked;
    public float updateInterval = 0.5f;
    public bool jackpotSizeOutOfBounds;
    public DateTime eventStartTime;
    public DateTime eventEndTime;
    public float minBotWinInterval;
    public float maxBotWinInterval;


	/// <summary>
	/// Starts true, so IsValid fails until the data is marked fresh.
	/// </summary>
	public bool isStale = true;

    // Data that is calculated
    public DateTime NextBotWinTime
    {

        get
        {
            return nextBotWinTime;
        }
        set
        {
            // Every assignment also reschedules nextQueryTime.
            nextBotWinTime = value;
            SetNextQueryTime();
        }
    }

    public bool IsUnlockedByNumberOfCards( int numberOfCards )
    {
        return numberOfCards >= cardsRequired;
    }

	/// <summary>
	/// Example: a bet minimum of 10 plus an increment of 5 over 4 steps gives a base of 30. A
	/// quadruple-bingo multiplier of 20 and basePayoutMultiplier 1.5 make the base payout 900. A
	/// payoutMultiplier of 100 adds 3000, for a maximum of 3900. Spread over maxTimeUntilJackpot of
	/// 600 seconds, growth is 5 per second and the update interval 0.2 seconds. Returns false,
	/// leaving the fields unchanged, when the stage is not found.
	/// </summary>
	public bool CalculatePayoutValues()
	{
		NDStages stages = BingoPop.Get().networkDataController.GetDataSource( BPNetworkDataController.kStagesDataSourceName ) as NDStages;
		StageData stage = stages.GetStageByStageRef( stageId );
        if(stage == null)
        {
            return false;
        }
		int jackpotBase = stage.betPerCardMin + (stage.betPerCardIncrementValue * stage.betPerCardIncrements);
		
		basePayout = (int)(jackpotBase * stage.m_quadrupleBingoMultiplier * basePayoutMultiplier);
		maxPayout = (int)(basePayout + (payoutMultiplier * jackpotBase));

		// When the spread is no larger than the time budget, growth is fixed at one unit per
		// second, which gives an update interval of 1.
		if( maxPayout - basePayout > maxTimeUntilJackpot )
		{
			payoutGrowthRate = (float)( maxPayout - basePayout ) / maxTimeUntilJackpot;
		}
		else
		{
			payoutGrowthRate = 1.0f;
		}

		updateInterval = Mathf.Max( 1.0f / payoutGrowthRate, 0.1f );

		// A random whole number of seconds between the two bot intervals, truncated;
		// IsDataOutOfDate uses it as its grace period.
		maxAllowedTimeSinceLastSuccessfulQuery = new TimeSpan( 0, 0, (int)UnityEngine.Random.Range( minBotWinInterval, maxBotWinInterval ) );

		jackpotSizeOutOfBounds = false;

		return true;
	}
	
	public bool IsValid()
	{
		if(isStale)
		{
			return false;
		}
		
		if(jackpotSizeOutOfBounds)
		{
			return false;
		}
		
		if(IsDataOutOfDate())
		{
			return false;
		}
		
		return true;
	}

    /// <summary>
    /// The value is the base payout plus seconds since the last win times the growth rate, capped
    /// at maxPayout. At 5 per second, 120 seconds after a win it is 900 + 600 = 1500. A last-win
    /// time in the future flags the value out of bounds and returns 0.
    /// </summary>
    public int GetCurrentJackpotValueAndUpdateJackpotBotWinner()
    {
        UpdateJackpotBotWinner();

        long elapsedTime = (long) (BingoPop.Get().time.UtcNow() - lastWinTime).TotalMilliseconds;
        if(elapsedTime < 0)
        {
            jackpotSizeOutOfBounds = true;
            return 0;
        }

        int calculatedJackpotValue = basePayout + (int)(elapsedTime * 0.001 * payoutGrowthRate);
        jackpotSizeOutOfBounds = calculatedJackpotValue >= maxPayout;

        return Math.Min(calculatedJackpotValue, maxPayout);
    }

    public string GetFormattedJackpotValue()
    {
        return TextHelper.AddThousandsSeperators(GetCurrentJackpotValueAndUpdateJackpotBotWinner());
    }

    // Internal data
    public DateTime nextQueryTime;
    public DateTime nextBotWinTime;
    public string nextBotWinName;

    /// <summary>
    /// Picks a random whole-second delay below 10% of maxTimeUntilJackpot; with 600 that is 0 to 59
    /// seconds after the bot win.
    /// </summary>
    public void SetNextQueryTime()
    {
        int range = (int)(maxTimeUntilJackpot * .1f);
        nextQueryTime = NextBotWinTime.AddSeconds(UnityEngine.Random.Range(0, range));
    }


    // transient data
    public int basePayout;
    public int maxPayout;
    public float payoutGrowthRate;
    public TimeSpan maxAllowedTimeSinceLastSuccessfulQuery;

    private bool IsDataOutOfDate()
    {
            DateTime currentTime = BingoPop.Get().time.UtcNow();
            if( currentTime > NextBotWinTime + maxAllowedTimeSinceLastSuccessfulQuery )
            {
                return true;
            }

        return false;
    }
    
    /// <summary>
    /// Once the scheduled time passes and the network is available, the scheduled bot becomes the
    /// last winner and the jackpot grows again from that time.
    /// </summary>
    private void UpdateJackpotBotWinner()
    {
        DateTime currentTime = BingoPop.Get().time.UtcNow();

        if(currentTime >= NextBotWinTime && BingoPop.Get().networkStatusCentre.IsNetworkAvailable())
        {
            lastWinName = nextBotWinName;
            lastWinTime = NextBotWinTime;
            jackpotSizeOutOfBounds = false;
        }
    }
}
