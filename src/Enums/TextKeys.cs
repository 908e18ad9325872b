/*
 * Localization keys with fixed integer values, grouped in blocks by screen: shop, items, levels,
 * skins, popups, store, daily bonus, pre-ad, congrats, connectivity, tutorial and post-run stats.
 * Because every value is explicit, new members can go anywhere without shifting the others. C#
 * accepts duplicate values silently and makes the two names aliases, so each new key needs a
 * number that is not already used.
 */
namespace Enums
{
  /// <summary>
  /// Name   : TextKeys
  /// Defines the unique IDs of strings and labels in the game 
  /// so strings can be worked on by localization tools, without
  /// referring to specfic keys, only their type.
  /// </summary>
  public enum TextKeys
  {
    /// <summary>
    /// NONE sits at -10, below every block, so it cannot collide with a real key. It is not the
    /// default, though: an unassigned TextKeys field holds 0, which is SHOP_SKINS.
    /// </summary>
    NONE                    = -10,    // invalid

    // Shop shit
    SHOP_SKINS              = 0,      // the "skins" string
    SHOP_POWERUPS           = 1,      // the "power ups" string
    SHOP_LEVELS             = 2,      // the "levels" string
    SHOP_TOTAL              = 3,      // the "total" string
    SHOP_BUY                = 4,      // the "buy" string
    SHOP_SUCCESS            = 5,      // to the buy item
    SHOP_NOT_ENOUGH         = 6,      // not enough gems

    // Item stuff - show and desc in one area,inventory keeps track of string key
    ITEM_BEAR               = 100,
    ITEM_VACUUM             = 101,
    ITEM_FLOATY             = 102,
    ITEM_BEAR_DESC          = 150,
    ITEM_VACUUM_DESC        = 151,
    ITEM_FLOATY_DESC        = 152,
    ITEM_PUNCHY             = 153,
    ITEM_PUNCHY_DESC        = 154,
    ITEM_MAXY               = 155,
    ITEM_MAXY_DESC          = 156,

    // Levels - show and desc in one area, inventory keeps track of string key
    LEVEL_CLASSIC           = 200,
    LEVEL_FROZEN            = 201,
    LEVEL_WILDLIFE          = 202,
    LEVEL_FROZEN_DESC       = 203,
    LEVEL_WILDLIFE_DESC     = 204,
    LEVEL_EXPLOSIONBAY      = 205,
    LEVEL_EXPLOSIONBAY_DESC = 206,
    LEVEL_CHRISTMAS         = 207,
    LEVEL_CHRISTMAS_DESC    = 208,

    // skins - show/desc/inventory... meh ok
    SKIN_GELSA_DESC         = 250,
    SKIN_JACKJ_DESC         = 251,
    SKIN_JACKG_DESC         = 252,
    SKIN_GAPPY_DESC         = 253,
    SKIN_GARIO_DESC         = 254,
    SKIN_GONY_DESC          = 255,
    SKIN_GOATMAN_DESC       = 256,
    SKIN_MOO_DESC           = 257, 
    SKIN_ULTRACOW_DESC      = 258,
    SKIN_NAME_MOOIE         = 259,
    SKIN_NAME_ULTRACOW      = 260,
    SKIN_NAME_GELSA         = 261,
    SKIN_NAME_JJ            = 262,
    SKIN_NAME_JG            = 263,
    SKIN_NAME_GAPPY         = 264,
    SKIN_NAME_GARIO         = 265,
    SKIN_NAME_GONY          = 266,
    SKIN_NAME_GOATMAN       = 267,
    SKIN_NAME_GLASH         = 268,
    SKIN_GLASH_DESC         = 269,      
    SKIN_NAME_WIL           = 270,
    SKIN_WIL_DESC           = 271,
    SKIN_NAME_GOON          = 272,
    SKIN_GOON_DESC          = 273,
    SKIN_NAME_RICHY         = 274,
    SKIN_RICHY_DESC         = 275,

    // popups
    TAP_TO_START            = 300,
    TRY_AGAIN               = 301,
    AGAIN                   = 302,
    FATALITY                = 303,
    SETTINGS                = 304,
    LOADING                 = 305,
    HIGH_SCORE              = 306,
    RATE_APP                = 307,
    LOGGED_IN               = 308,

    // IAP store popup
    EXIT_GAME_TITLE         = 350,
    EXIT_GAME_DESC          = 351,
    TWITTER_POST            = 352,
    EVERYPLAY_WATCH         = 353,
    MORE_GAMES              = 354,
    BBG_NAME                = 355,
    BBG_PLAY                = 356,

    IAP_01                  = 450,
    IAP_02                  = 451,

    // Daily Bonus Popup
    DAILY_BONUS_TITLE       = 500,
    DAILY_BONUS_DAY         = 501,
    DAILY_BONUS_TOMORROW    = 502,

    // pre-ad popup
    PRE_AD_POPUP_TITLE      = 550,
    PRE_AD_POPUP_DESC       = 551,
    PRE_AD_POPUP_BUTTON     = 552,

    // congrats popup on lvl up
    CONGRATS_TITLE          = 600,
    CONGRATS_DESC           = 601,
    CONGRATS_NOTE           = 602,

    NO_INTERNET_TITLE       = 650,
    NO_INTERNET_DESC        = 651,

    // HOW TO PLAY
    TUTORIAL_01             = 700,
    TUTORIAL_02A            = 701,
    TUTORIAL_02B            = 702,
    TUTORIAL_03             = 703,
    TUTORIAL_04             = 704,
    TUTORIAL_05             = 705,
    TUTORIAL_06             = 706,
    TUTORIAL_07             = 707,
    TUTORIAL_08             = 708,
    TUTORIAL_09             = 709,
    TUTORIAL_10             = 710,
    TUTORIAL_11             = 711,

    // stats popup after run
    STATS_SCORE             = 800,
    STATS_GOATS             = 801,
    STATS_GEMS              = 802,
    STATS_SPIKES            = 803,
    STATS_ZOMBIES           = 804,
    STATS_WALL              = 805,
    STATS_FALL              = 806,
    STATS_TITLE             = 807,

    NOSPACE_TITLE           = 808,
    NOSPACE_DESC            = 809,
    CLOSE                   = 810,

    FLAG_POPUP_TITLE        = 811,
    FLAG_POPUP_DESCRIPTION  = 812,
    FLAG_POPUP_WATCH_VIDEO  = 813,
    FLAG_POPUP_ERROR_SCORE  = 814,
    FLAG_POPUP_ERROR_GEMS  = 815,
    FLAG_POPUP_POSTING  = 816,
    FLAG_POPUP_FREE  = 817,
    FLAG_CONGRATS_TITLE  = 818,
    FLAG_CONGRATS_MIDDLE_TEXT  = 819,
    FLAG_CONGRATS_LOWER_TEXT  = 820,
    FLAG_BUTTON = 821,

    POSTING_RULES_TITLE   = 822,
    POSTING_RULES_TEXT = 823,

    LEADERBOARD_SEARCH_TITLE = 824,
    LEADERBOARD_SEARCH_TEXT  = 825,
    LEADERBOARD_RULES_TITLE  = 826,
    LEADERBOARD_RULES_TEXT   = 827,
    LEADERBOARD_PICK_TITLE   = 828,
    LEADERBOARD_PICK_TEXT    = 829,
    LEADERBOARD_SELECT_TEXT  = 830,
    LEADERBOARD_CHASE_TEXT   = 831,
    LEADERBOARD_DESELECT_TEXT = 832,

    CHALLENGE_END_LOSE_TITLE = 833,
    CHALLENGE_END_LOSE_MESSAGE = 834,

    CHALLENGE_END_WIN_TITLE = 835,
    CHALLENGE_END_WIN_TOP_MESSAGE = 836,
    CHALLENGE_END_WIN_MESSAGE = 837,

    CONTINUE_TITLE = 838,
    CONTINUE_READY = 839,
    CONTINUE_GO = 840,

    FBLOGIN_POPUP_TITLE = 841,
    FBLOGIN_POPUP_MESSAGE = 842,

    TOP100_CONGRATS_MESSAGE = 843,
    TOP100_CONGRATS_MESSAGE_LOWER = 844,
    NO_RESULTS  = 845,

    LEADERBOARD_TAB_TITLE = 846,
    SETTINGS_TAB_TITLE = 847,

    SEARCH_BOX = 848,

    FBLOGIN_MESSAGE = 849,
    FBLOGGEDIN_MESSAGE = 850,
  }
}
