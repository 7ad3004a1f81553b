/// <summary>
/// Holds public string constants that name the game's leaderboards and achievements, so callers can
/// refer to an identifier through a field instead of repeating a literal. The field prefix,
/// leaderboard_ or achievement_, tells which kind of entry each one names. Each value is the
/// upper-cased field name ending in ID. The class is static and holds only constants, so it carries
/// no state and needs no setup before use.
/// </summary>
public static class GPGSIds {
    public const string leaderboard_audifood = "LEADERBOARD_AUDIFOOD_ID";
    public const string achievement_10th_games = "ACHIEVEMENT_10TH_GAMES_ID";
    public const string achievement_you_definately_know_how_to_play = "ACHIEVEMENT_YOU_DEFINATELY_KNOW_HOW_TO_PLAY_ID";
    public const string achievement_60th_game = "ACHIEVEMENT_60TH_GAME_ID";
    public const string achievement_welcome_to_park_in_paradise = "ACHIEVEMENT_WELCOME_TO_PARK_IN_PARADISE_ID";
    public const string achievement_master_of_balance = "ACHIEVEMENT_MASTER_OF_BALANCE_ID";
    public const string leaderboard_way_of_the_ninja = "LEADERBOARD_WAY_OF_THE_NINJA_ID";
    public const string leaderboard_daruma_otoshi = "LEADERBOARD_DARUMA_OTOSHI_ID";
    public const string achievement_first_game = "ACHIEVEMENT_FIRST_GAME_ID";
    public const string leaderboard_kendama = "LEADERBOARD_KENDAMA_ID";
    public const string achievement_200th_game = "ACHIEVEMENT_200TH_GAME_ID";
    public const string achievement_help_im_so_full = "ACHIEVEMENT_HELP_IM_SO_FULL_ID";
    public const string achievement_kendama_ninja = "ACHIEVEMENT_KENDAMA_NINJA_ID";
    public const string achievement_manga_lover = "ACHIEVEMENT_MANGA_LOVER_ID";
    public const string achievement_thank_you = "ACHIEVEMENT_THANK_YOU_ID";
    public const string achievement_what_a_game_ = "ACHIEVEMENT_WHAT_A_GAME_ID";
    public const string achievement_i_hate_this_game = "ACHIEVEMENT_I_HATE_THIS_GAME_ID";
    public const string leaderboard_koma_challenge = "LEADERBOARD_KOMA_CHALLENGE_ID";
    public const string achievement_thank_you_for_sharing = "ACHIEVEMENT_THANK_YOU_FOR_SHARING_ID";
    public const string achievement_ninja_slayer = "ACHIEVEMENT_NINJA_SLAYER_ID";
    public const string achievement_5_new_players = "ACHIEVEMENT_5_NEW_PLAYERS_ID";
    public const string leaderboard_sumo_fight = "LEADERBOARD_SUMO_FIGHT_ID";
    public const string leaderboard_baseball = "LEADERBOARD_BASEBALL_ID";
    public const string achievement_5th_games = "ACHIEVEMENT_5TH_GAMES_ID";
    public const string achievement_all_man_must_die = "ACHIEVEMENT_ALL_MAN_MUST_DIE_ID";
    public const string achievement_manga_is_love_manga_is_life = "ACHIEVEMENT_MANGA_IS_LOVE_MANGA_IS_LIFE_ID";
    public const string achievement_30th_games = "ACHIEVEMENT_30TH_GAMES_ID";
    public const string achievement_unstopable = "ACHIEVEMENT_UNSTOPABLE_ID";
}
