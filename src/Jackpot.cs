/*
 * Wraps one jackpot reference record and simulates a growing jackpot with generated winners. The
 * pot grows from basePayout at payoutGrowthRate per second since lastBotWinTime and is capped at
 * maxPayout. CalculatePayoutValues must therefore run before values are read. Simulated wins
 * follow a schedule that depends only on the current time, a fixed list of fractions and the
 * record's interval bounds. The winner name comes from a generator seeded with the win time.
 * SetLocalWinner restarts growth from base by setting lastBotWinTime to now.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Velrilix.Library.ReferenceData;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;
using System.Linq;
using Velrilix.Library.VelrilixTime;

public class Jackpot
{
    /// <summary>
    /// Fractions of the interval range used for successive simulated wins; each interval is
    /// minBotWinInterval plus range times the fraction.
    /// </summary>
    public readonly static float[] randomNumbers = { 0.9f, 0.28f, 0.72f, 0.63f, 0.8f, 0.08f, 0.17f, 0.52f, 0.98f, 0.41f, 0.01f };
    /// <summary>
    /// Must stay equal to the sum of randomNumbers (0.9 + 0.28 + … + 0.01 = 5.5), because it sizes
    /// the full win cycle.
    /// </summary>
    public const float randomNumbersSum = 5.5f;
    /// <summary>
    /// Filled lazily from the names resource on first use and then shared by all instances.
    /// </summary>
    public static string[] posibbleFirstNames = null;
    public const float oddsOfGuest = 0.15f;
    public const string possibleLastNameInitials = "ABCDEFGHJKLMNOPRSTVW";
    public const string pathToFirstNamesFile = "JackpotResources/jackpot_names";

    private RDJackpot m_jackpot;

    public Jackpot(RDJackpot jackpot)
    {
        m_jackpot = jackpot;
    }

    public int JackpotCardsUnlocked
    {
        get { return m_jackpot.jackpotCardsUnlocked; }
    }

    public int CardsRequired
    {
        get { return m_jackpot.cardsRequired; }
    }

    public int MegaBingosRequired
    {
        get { return m_jackpot.megaBingosRequired; }
    }

    public string Reference
    {
        get { return m_jackpot.reference; }
    }

    public string StageID
    {
        get { return m_jackpot.stageId; }
    }

    public string Name
    {
        get { return m_jackpot.name; }
    }

    public bool IsUnlockedByNumberOfCards(int numberOfCards)
    {
        return numberOfCards >= m_jackpot.cardsRequired;
    }

    /// <summary>
    /// A jackpot applies only at max bet with at least cardsRequired cards.
    /// </summary>
    public bool IsAvailable(bool maxBet, int numCards)
    {
        return maxBet && IsUnlockedByNumberOfCards(numCards);
    }

    public int basePayout;
    public int maxPayout;
    public float payoutGrowthRate;

    public string lastWinName;
    public string nextBotWinName;

    public float updateInterval = 0.5f;

    public DateTime lastBotWinTime = VelrilixTimeController.Epoch;
    public DateTime nextBotWinTime = VelrilixTimeController.Epoch;

    public void CalculatePayoutValues(int maxBet, float quadrupleBingoMultiplier)
    {
        // Example: maxBet 100, multiplier 4 and basePayoutMultiplier 2 give base 800. A
        // payoutMultiplier of 50 makes max 5800. With maxTimeUntilJackpot 1000, growth is 5000 /
        // 1000 = 5 per second. Gaps no larger than that time grow at 1 per second instead.
        basePayout = (int)(maxBet * quadrupleBingoMultiplier * m_jackpot.basePayoutMultiplier);
        maxPayout = (int)(basePayout + m_jackpot.payoutMultiplier * maxBet);
        if(maxPayout - basePayout > m_jackpot.maxTimeUntilJackpot)
        {
            payoutGrowthRate = (maxPayout - basePayout) / m_jackpot.maxTimeUntilJackpot;
        }
        else
        {
            payoutGrowthRate = 1;
        }
        // Seconds per one unit of growth, never below 0.1. Example: growth 5 gives 0.2.
        updateInterval = Math.Max(1f / payoutGrowthRate, 0.1f);
    }

    public int GetCurrentJackpotValue()
    {
        UpdateJackpotBotWinner();
        // Refreshes the bot schedule first, so lastBotWinTime may jump forward and reset growth.
        long milliseconds = (long)(BingoPop.Get().m_time.UtcNow() - lastBotWinTime).TotalMilliseconds;
        if (milliseconds < 0)
        {
            // A last win time in the future yields 0 rather than a negative pot.
            return 0;
        }
        int ret = basePayout + (int)(milliseconds * 0.001 * payoutGrowthRate);
        // If the product overflows the int cast and drops below base, this logs and falls back to
        // base.
        if (ret < basePayout)
        {
            BPLog.LogError(String.Format("Invalid jackpot prize: {0} -- Changing it to base amount: {1}", ret, basePayout));
            ret = basePayout;
        }
        return Math.Min(ret, maxPayout);
    }

    public string GetFormattedJackpotValue()
    {
        return TextHelper.AddThousandsSeperators(GetCurrentJackpotValue());
    }

    public Reward GetWinReward()
    {
        // Reads the pot and logs analytics but does not reset it; SetLocalWinner does that.
        int amountWon = GetCurrentJackpotValue();
        var reward = new Reward("tokens");
        reward.SetQuantity(amountWon);
        reward.SetNumRewards(1);

        var logParams = new Dictionary<string, object>();
        logParams.Add("stage", StageID);
        logParams.Add("current_pot", amountWon);
        logParams.Add("pot_type", "tokens");

        BingoPop.Get().analytics.SendLegacyLog("jackpot", "won_jackpot", logParams);

        return reward;
    }

    public void SetLocalWinner()
    {
        DateTime currentTime = BingoPop.Get().m_time.UtcNow();
        lastBotWinTime = currentTime;
        // Default name uses the user ID. When Facebook is connected, a non-empty first name
        // replaces it and a non-empty last name adds its upper-cased initial.
        string winnerName = "Guest " + BingoPop.Get().userController.UserID;
        if (BingoPop.Get().authenticator.IsFacebookConnected())
        {
            FacebookUserData data = BingoPop.Get().userController.facebookUserData;
            if (!String.IsNullOrEmpty(data.firstName))
            {
                winnerName = data.firstName;
            }
            if (!String.IsNullOrEmpty(data.lastName))
            {
                winnerName += " " + Char.ToUpper(data.lastName[0]) + ".";
            }

        }
        lastWinName = winnerName;
    }

    private void UpdateJackpotBotWinner()
    {
        DateTime currentTime = BingoPop.Get().m_time.UtcNow();
        // Recomputes only once the scheduled win time has passed and time is valid online.
        // Otherwise the previous schedule stands.
        if (currentTime >= nextBotWinTime && BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid())
        {
            // Update the bot winners to the new timeframe.
            float intervalRange = m_jackpot.maxBotWinInterval - m_jackpot.minBotWinInterval;
            // Cycle length is the sum of all eleven intervals. Example: min 60 and max 160 give 11
            // * 60 + 100 * 5.5 = 1210 seconds.
            float minTimeBetween = m_jackpot.minBotWinInterval * randomNumbers.Length + intervalRange * randomNumbersSum;
            long seconds = Convert.ToInt64((currentTime - VelrilixTimeController.Epoch).TotalSeconds);
            // Aligns the cycle start to the last multiple of the cycle length since Epoch.
            int mod = (int)(seconds % (long)minTimeBetween);
            DateTime currentCycle = VelrilixTimeController.Epoch.AddSeconds(seconds - mod);
            lastBotWinTime = currentCycle;
            for (int i = 0; i < randomNumbers.Length; i++)
            {
                // Walks intervals from the cycle start. Example: 200 seconds into the cycle, the
                // first win at 150 becomes lastBotWinTime, and the second at 150 + 88 = 238
                // becomes nextBotWinTime.
                double value = m_jackpot.minBotWinInterval + intervalRange * randomNumbers[i];
                currentCycle = currentCycle.AddSeconds(value);
                if (currentCycle > currentTime)
                {
                    nextBotWinTime = currentCycle;
                    break;
                }
                lastBotWinTime = currentCycle;
            }
            UpdateLastWinnerNameBasedOnWinTime();
        }
    }
    
    private void UpdateLastWinnerNameBasedOnWinTime()
    {
        // Seeding with the win time makes the same win time always produce the same name. This
        // resets UnityEngine.Random's shared state.
        UnityEngine.Random.InitState((int)(lastBotWinTime - VelrilixTimeController.Epoch).TotalSeconds);
        // In about 15% of cases the winner is a guest numbered in [50000, 12000000).
        if (UnityEngine.Random.Range(0f, 1f) < oddsOfGuest)
        {
            lastWinName = "Guest " + UnityEngine.Random.Range(50000, 12000000);
        }
        else
        {
            // The drawn letter is appended after a first name as a last-name initial.
            char firstNameLetter = possibleLastNameInitials[UnityEngine.Random.Range(0, possibleLastNameInitials.Length)];
            if (posibbleFirstNames == null)
            {
                UnityEngine.TextAsset source = UnityEngine.Resources.Load(pathToFirstNamesFile) as UnityEngine.TextAsset;
                // Entries are split on '\n' only, so any other line-ending characters stay in the
                // names.
                posibbleFirstNames = source.text.Split('\n');
            }
            lastWinName = posibbleFirstNames[UnityEngine.Random.Range(0, posibbleFirstNames.Length)] + " " + firstNameLetter + ".";
        }
    }
}
