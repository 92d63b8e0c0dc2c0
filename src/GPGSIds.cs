/// <summary>
/// Holds compile-time string identifiers: one leaderboard and fifteen achievements, each
/// achievement named with the achievement_played_ prefix. Because they are const, each value is
/// copied into every assembly that reads it, so changing one requires rebuilding those callers.
/// </summary>
public static class GPGSIds {
    /// <summary>
    /// This is the single leaderboard constant; every field below it is an achievement.
    /// </summary>
    public const string leaderboard_xp_leaderboard = "<LEADERBOARD_XP_LEADERBOARD_ID>";
    /// <summary>
    /// The fields use lowercase snake_case names, unlike the rest of the code, so refer to each one
    /// exactly as written.
    /// </summary>
    public const string achievement_played_celebrity_cafe = "<ACHIEVEMENT_PLAYED_CELEBRITY_CAFE_ID>";
    public const string achievement_played_lunar_landing = "<ACHIEVEMENT_PLAYED_LUNAR_LANDING_ID>";
    public const string achievement_played_lucky_7 = "<ACHIEVEMENT_PLAYED_LUCKY_7_ID>";
    public const string achievement_played_groovy_grounds = "<ACHIEVEMENT_PLAYED_GROOVY_GROUNDS_ID>";
    public const string achievement_played_seashell_paradise = "<ACHIEVEMENT_PLAYED_SEASHELL_PARADISE_ID>";
    public const string achievement_played_valeries_gallery = "<ACHIEVEMENT_PLAYED_VALERIES_GALLERY_ID>";
    public const string achievement_played_the_mild_moose = "<ACHIEVEMENT_PLAYED_THE_MILD_MOOSE_ID>";
    public const string achievement_played_trixies_diner = "<ACHIEVEMENT_PLAYED_TRIXIES_DINER_ID>";
    public const string achievement_played_treasure_temple = "<ACHIEVEMENT_PLAYED_TREASURE_TEMPLE_ID>";
    public const string achievement_played_monty_carlos = "<ACHIEVEMENT_PLAYED_MONTY_CARLOS_ID>";
    public const string achievement_played_cafe_noir = "<ACHIEVEMENT_PLAYED_CAFE_NOIR_ID>";
    public const string achievement_played_havana_cabana = "<ACHIEVEMENT_PLAYED_HAVANA_CABANA_ID>";
    public const string achievement_played_heartache_hotel = "<ACHIEVEMENT_PLAYED_HEARTACHE_HOTEL_ID>";
    public const string achievement_played_salty_spur = "<ACHIEVEMENT_PLAYED_SALTY_SPUR_ID>";
    public const string achievement_played_diamond_club = "<ACHIEVEMENT_PLAYED_DIAMOND_CLUB_ID>";
}
