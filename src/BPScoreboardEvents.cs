/// <summary>
/// Defines the scoreboard event types and maps each one to the readable stat label used for it.
/// Each member's integer value is its position in the declaration, counting from zero. Per the
/// summary, the same values are shifted to set bits in an earned-stars stat. TypeToStatString is a
/// plain switch from member to label.
/// </summary>
public static class BPScoreboardEvents {

    /// <summary>
    /// These values are also used to set bits in the earned stars stat. They bit shift this value when doing so. 
    /// </summary>
    public enum EventType : int {
        /// <summary>
        /// Members have no explicit values, so inserting or reordering one changes every later
        /// value. That changes both the ints the event bus dispatches and the bit each member sets.
        /// For example, AllTimeGoals is 0 and CollectPetsFromGacha, the 26th member, is 25.
        /// </summary>
        AllTimeGoals,
        BingoMedals,
        CherryWinnings,
        CoinWinnings,
        CollectionEventItems,
        DailyGoals,
        DaubNumbers,
        DoubleBingos,
        HighRollerRounds,
        JackpotRounds,
        MegaBingos,
        PlayBingoRounds,
        PlayHighestStage,
        PlayScratchers,
        SendGifts,
        SingleBingos,
        TripleBingos,
        UsePowerups,
        WeeklyGoals,
        SendPetOnAdventure,
        UsePetSnacks,
        EarnXp,
        CompletePuzzle,
        TopTenForHighRollerLeaderboard,
        WinJackpots,
		CollectPetsFromGacha,
	}

    /// <summary>
    /// Labels are returned exactly as written, including their spelling, so editing one changes the
    /// string every caller receives.
    /// </summary>
    public static string TypeToStatString ( EventType type ) {
        switch ( type ) {
            case EventType.AllTimeGoals:
                return "Number of all time goals completed";
            case EventType.BingoMedals:
                return "Number of bingo medals won";
            case EventType.CherryWinnings:
                return "Number of cherries won";
            case EventType.CoinWinnings:
                return "Number of coins won";
            case EventType.CollectionEventItems:
                return "Number of collection items used";
            case EventType.DailyGoals:
                return "Number of daily goals completed";
            case EventType.DaubNumbers:
                return "Number of daubs made";
            case EventType.DoubleBingos:
                return "Number of double bingos won";
            case EventType.HighRollerRounds:
                return "Number of high roller rounds played";
            case EventType.JackpotRounds:
                return "Number of jackpot rounds played";
            case EventType.MegaBingos:
                return "Number of mega bingos won";
            case EventType.PlayBingoRounds:
                return "Number of rounds played";
            case EventType.PlayHighestStage:
                return "Number of rounds played on highest stage";
            case EventType.PlayScratchers:
                return "Number of scratcher rounds played";
            case EventType.SendGifts:
                return "Number of gifts sents";
            case EventType.SingleBingos:
                return "Number of single bingos won";
            case EventType.TripleBingos:
                return "Number of triple bingos won";
            case EventType.UsePowerups:
                return "Number of power ups used";
            case EventType.WeeklyGoals:
                return "Number of weekly goals completed";
            case EventType.SendPetOnAdventure:
                return "Number of pets sent out";
            case EventType.UsePetSnacks:
                return "Number of pets snacks used";
            case EventType.EarnXp:
                return "Number of xp earned";
            case EventType.CompletePuzzle:
                return "Number of comepleted puzzles";
            case EventType.TopTenForHighRollerLeaderboard:
                return "Number of top ten high roller leaderboard finishes";
            case EventType.WinJackpots:
                return "Number of jackpots won";
			case EventType.CollectPetsFromGacha:
				return "Number of pets earned from ticket machines";
			// An int cast to EventType that matches no member, such as (EventType)26, lands here
			// and yields string.Empty rather than throwing.
			default:
                return string.Empty;
        }
    }

}
