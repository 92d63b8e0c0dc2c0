/*
 * Tracks a jackpot that grows linearly from a base payout since the last win and is capped at a
 * maximum, with a bot winner whose scheduled win time drives both the reset and the next server
 * query. Reading the value first promotes a due bot win to the last win, then computes the payout
 * and flags out-of-bounds states. IsValid rejects data that is stale, out of bounds, or past the
 * allowed time since the bot win time.
 */
namespace Bingo.Deprecated
{
    using System;
    using UnityEngine;

    [Obsolete]
    public class JackpotEventData
    {
        public string reference;
        public string stageId;
        public float maxTimeUntilJackpot;
        public float payoutMultiplier;
        public DateTime lastWinTime;
        public string lastWinName;
        public int megaBingosRequired;
        public string name;
        public string winType = "tokens";
        public float updateInterval = 0.5f;
        public bool isStale = true;
        public float basePayoutMultiplier;
        public int cardsRequired;
        public int jackpotCardsUnlocked;
        public bool jackpotSizeOutOfBounds;
        public DateTime nextBotWinTime;
        public string nextBotWinName;

        public DateTime eventStartTime;
        public DateTime eventEndTime;
        public float minBotWinInterval;
        public float maxBotWinInterval;
        public int basePayout;
        public int maxPayout;
        public float payoutGrowthRate;
        public DateTime nextQueryTime;
        public TimeSpan maxAllowedTimeSinceLastSuccessfulQuery;

        /// <summary>
        /// Assigning through this property also reschedules nextQueryTime; writing the field
        /// directly skips that.
        /// </summary>
        public DateTime NextBotWinTime
        {
            get
            {
                return nextBotWinTime;
            }
            set
            {
                nextBotWinTime = value;
                SetNextQueryTime();
            }
        }

        public bool IsUnlockedByNumberOfCards(int numberOfCards)
        {
            return numberOfCards >= cardsRequired;
        }

        public bool IsValid()
        {
            if (isStale)
            {
                return false;
            }

            if (jackpotSizeOutOfBounds)
            {
                return false;
            }

            if (IsDataOutOfDate())
            {
                return false;
            }

            return true;
        }

        public int GetCurrentJackpotValueAndUpdateJackpotBotWinner()
        {
            UpdateJackpotBotWinner();

            // UpdateJackpotBotWinner runs first, so a due bot win can move lastWinTime forward and
            // reset growth before the delta is taken.
            long deltaTimeSinceLastWinMs = (long)(BingoPop.Get().m_time.UtcNow() - lastWinTime).TotalMilliseconds;

            // A last win time in the future makes the delta negative; the value reports 0 and is
            // flagged out of bounds.
            if (deltaTimeSinceLastWinMs < 0)
            {
                jackpotSizeOutOfBounds = true;
                return 0;
            }

            // For example, basePayout 1000, payoutGrowthRate 2 and 300 seconds since the last win
            // give 1000 + 300 × 2 = 1600.
            int currentPayout = basePayout + (int)(deltaTimeSinceLastWinMs * 0.001 * payoutGrowthRate);
            // Reaching the cap flags out of bounds, which makes IsValid false until the next bot
            // win clears it.
            jackpotSizeOutOfBounds = currentPayout >= maxPayout;

            return Math.Min(currentPayout, maxPayout);
        }

        public string GetFormattedJackpotValue()
        {
            return TextHelper.AddThousandsSeperators(GetCurrentJackpotValueAndUpdateJackpotBotWinner());
        }

        public void SetNextQueryTime()
        {
            // set the jitter to be between 0% and 10% of the interval between queries
            int intervalJitter = (int)(maxTimeUntilJackpot * 0.1f);
            // Unity's integer Random.Range excludes its maximum, so maxTimeUntilJackpot 600 gives
            // a jitter of 60 and adds 0–59 seconds. Values below 10 truncate to 0 and add nothing.
            nextQueryTime = NextBotWinTime.AddSeconds(UnityEngine.Random.Range(0, intervalJitter));
        }

        private bool IsDataOutOfDate()
        {
            // The data is out of date once now passes the bot win time plus the allowed window.
            return BingoPop.Get().m_time.UtcNow() > NextBotWinTime + maxAllowedTimeSinceLastSuccessfulQuery;
        }

        private void UpdateJackpotBotWinner()
        {
            // The promotion needs both the win time reached and a network connection. It does not
            // advance nextBotWinTime, so the same winner is copied again on later calls until new
            // data arrives.
            if (BingoPop.Get().m_time.UtcNow() >= NextBotWinTime && BingoPop.Get().m_networkStatus.IsNetworkAvailable())
            {
                lastWinName = nextBotWinName;
                lastWinTime = NextBotWinTime;
                jackpotSizeOutOfBounds = false;
            }
        }
    }
}
