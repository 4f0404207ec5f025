/*
 * Defines the strings used for analytics: Events holds event names, Params holds parameter keys
 * and ParamValues holds fixed parameter values. By type they fit the eventName, paramName or
 * Param.name, and paramVal or Param.value arguments of the Dispatcher send methods. An event is
 * built by pairing one Events name with Params keys and, where the value is a fixed choice, a
 * ParamValues string. There is no state, logic or call order here. Only the string values leave
 * the program, so renaming a constant changes nothing recorded, while editing a value changes what
 * is recorded.
 */
using UnityEngine;

namespace Core.Analytics
{
    // Events sent to analytics services
    public class Events
    {
        /// <summary>
        /// Its value swaps "shown" for "popup", so a search by value must use forced_upgrade_popup
        /// rather than the constant name.
        /// </summary>
        public const string FORCE_UPGRADE_SHOWN = "forced_upgrade_popup";
        public const string PUSH_NOTIFICATIONS_ACCEPTED_IOS = "push_notifications_accepted_ios";  // Then language
        public const string NEW_GAME_INSTALLATION = "new_game_installation";                    // record region, language
        public const string SESSION_LENGTH = "session_length";                                  // how long a session lasted


        // Main UI and general events
        ////////////////////////////////////////////////////////////////////////////////////////
        public const string UI_SCREEN = "uiscreen"; // Which UI button or screen the player moves to
        /// <summary>
        /// Its value is uiselect, not ui_button, and UI_SCREEN above is uiscreen, so both drop the
        /// underscore that most other values use.
        /// </summary>
        public const string UI_BUTTON = "uiselect"; // Which UI button or screen the player moves to
        /// <summary>
        /// This value is camelCase, unlike the snake_case values around it, and C# string equality
        /// is case-sensitive, so the exact capitalisation matters.
        /// </summary>
        public const string IMAGE_OVER_SIZE_LIMIT = "imageOverSizeLimit"; // a user has a large image on the profile page - requests to HQ to resize

        // Advertising ID's
        ////////////////////////////////////////////////////////////////////////////////////////
        public const string AD_INTERSTITIAL_DISPLAYED = "ad_interstitial_displayed";
        /// <summary>
        /// This is a separate string from AD_INTERSTITIAL_NOT_LOADED below, so the two outcomes are
        /// recorded as different events rather than as one failure event.
        /// </summary>
        public const string AD_INTERSTITIAL_SHOW_FAILED = "ad_interstitial_show_failed";
        public const string AD_INTERSTITIAL_NOT_LOADED = "ad_interstitial_not_loaded";

        /// <summary>
        /// The interstitial closed and clicked entries sit among the reward entries but keep the
        /// ad_interstitial_ prefix, so group these events by value prefix, not by their position
        /// here.
        /// </summary>
        public const string AD_REWARD_DISPLAYED = "ad_reward_displayed";
        public const string AD_INTERSTITIAL_CLOSED = "ad_interstitial_closed";
        public const string AD_INTERSTITIAL_CLICKED = "ad_interstitial_clicked";
        public const string AD_REWARD_CLOSED = "ad_reward_closed";
        public const string AD_REWARD_REWARDED = "ad_reward_rewarded";
        public const string AD_REWARD_SKIPPED = "ad_reward_skipped";
        public const string AD_REWARD_FAILED = "ad_reward_failed";
        /// <summary>
        /// Constants marked gone still compile and can still be sent, and deleting one breaks
        /// compilation of any code that still names it.
        /// </summary>
        public const string AD_BANNER_CLICKED = "ad_banner_clicked"; // gone
        public const string AD_VIDEO_CONTINUE = "ad_video_continue"; // gone
        public const string NO_ADS_PRESSED = "no_ads_pressed"; //gone

        public const string AD_PLAYABLE_REWARDED = "ad_playable_rewarded"; //gone
        public const string AD_PLAYABLE_FAILED = "ad_playable_failed";  //gone
        public const string AD_PLAYABLE_CLOSED = "ad_playable_closed"; //gone
        public const string AD_PLAYABLE_DISPLAYED = "ad_playable_displayed"; //gone
        /// <summary>
        /// adAttribution is a prefix of adAttributionAnonPlayer, so a prefix match on the first
        /// value also returns the second event.
        /// </summary>
        public const string AD_ATTRIBUTION = "adAttribution";
        public const string AD_ATTRIBUTION_ANON_PLAYER = "adAttributionAnonPlayer";

        // Generic
        ////////////////////////////////////////////////////////////////////////////////////////
        public const string TUTORIAL_PLAYED = "tutorial_played";

        // Appsflyer purchase ID's required for reporting
        ////////////////////////////////////////////////////////////////////////////////////////
        public const string APPSFLYER_PRODUCT_PURCHASED = "appsflyer_product_purchased";

        // Product purchased
        ////////////////////////////////////////////////////////////////////////////////////////
        public const string PURCHASED_PRODUCT = "purchased_product";
        /// <summary>
        /// This is one of three purchase event strings, with purchased_product and
        /// appsflyer_product_purchased, that share no prefix, so a single prefix match cannot
        /// gather them.
        /// </summary>
        public const string EVRARIO_PURCHASE_SPEND = "evrario_purchase_spend";

        // Every play replay completed
        ////////////////////////////////////////////////////////////////////////////////////////
        public const string EVERYPLAY_REPLAY_MOMENT_CLICKED = "replay_moment_clicked";
        /// <summary>
        /// replay_moment_shared differs from MOMENT_SHARED's moment_shared in the Growth group, so
        /// these are two distinct events, and the EVERYPLAY_ part of the constant names appears in
        /// neither value.
        /// </summary>
        public const string EVERYPLAY_MOMENT_SHARED = "replay_moment_shared";

        // Game
        ////////////////////////////////////////////////////////////////////////////////////////
        public const string GAME_OVER = "game_over";
        /// <summary>
        /// Retry, home, next and pressed share the adventure_ prefix, while LEVEL_SKIPPED and
        /// GAME_OVER in this group do not.
        /// </summary>
        public const string ADVENTURE_RETRY = "adventure_retry";
        public const string ADVENTURE_HOME = "adventure_home";
        public const string ADVENTURE_NEXT   = "adventure_next";
        public const string LEVEL_SKIPPED    = "level_skipped";
        public const string ADVENTURE_PRESSED = "adventure_pressed";


        // Login
        ////////////////////////////////////////////////////////////////////////////////////////
        public const string FACEBOOK_LOGIN_SUCCESS = "facebook_login_success";
        /// <summary>
        /// Success and failure are two event names rather than one event with a result parameter,
        /// so each needs its own entry.
        /// </summary>
        public const string FACEBOOK_LOGIN_FAIL = "facebook_login_fail";

        // Growth
        ////////////////////////////////////////////////////////////////////////////////////////
        public const string MOMENT_SHARED = "moment_shared";
        public const string AMBIENT_VIDEO_CLICK     = "ambient_video_clicked";  // gone
        /// <summary>
        /// Sent as "ellavio_banner_clicked", so by string it groups with the ELLAVIO entries
        /// below, not with the constant name.
        /// </summary>
        public const string BANNER_ADD_CLICK        = "ellavio_banner_clicked";  // gone
        /// <summary>
        /// These values spell intersitial exactly as written, so any lookup by string must use that
        /// spelling character for character.
        /// </summary>
        public const string ELLAVIO_INTERSITIAL_DISPLAYED = "ellavio_intersitial_displayed";
        public const string ELLAVIO_INTERSITIAL_CLICKED   = "ellavio_intersitial_clicked";
        public const string ELLAVIO_INTERSITIAL_CLOSED    = "ellavio_intersitial_closed";
        public const string NATIVE_RATEAPP_SHOW      = "native_rateapp_show"; // On diaglaogue showing
        public const string RATE_US_PRESSED          = "rate_us_pressed"; // when pressed       

        // Competitions
        ////////////////////////////////////////////////////////////////////////////////////////
        public const string COMPETITION_ACKNOWLEDGED    = "competition_acknowledged";       // when a competiiton alert is shown from WM
        /// <summary>
        /// Params.COMPETITION_ID and Params.TEAM_ID give keys whose names match this group's
        /// events.
        /// </summary>
        public const string COMPETITION_PICKED_TEAM     = "competition_picked_team";        // choosing a team
        public const string COMPETITION_STATS_PRESSED   = "competition_stats_pressed";      // when 'view stats' is pressed before the ending screen.
        public const string COMPETITION_PRIZE_CLAIMED   = "competition_prize_claimed";      // when prize is claimed - also customer instigated
        public const string COMPETITION_PERSONAL_GOAL_ACHIEVED = "competition_personal_goal_achieved";

        // Double XP
        ////////////////////////////////////////////////////////////////////////////////////////
        public const string DOUBLE_XP_DISPLAYED = "double_xp_displayed";
        /// <summary>
        /// Displayed and accepted share the double_xp_ prefix. Params.DOUBLED and
        /// Params.DOUBLED_INT are separate keys with similar names.
        /// </summary>
        public const string DOUBLE_XP_ACCEPTED  = "double_xp_accepted";

        // Prize pop-up and such
        ////////////////////////////////////////////////////////////////////////////////////////
        public const string PRIZE_AWARDED = "prize_awarded";
        /// <summary>
        /// prize_reroll and the later gatcha_respin are different strings, so events sent under one
        /// never appear under the other.
        /// </summary>
        public const string PRIZE_REROLL = "prize_reroll";

        // Shop
        ////////////////////////////////////////////////////////////////////////////////////////
        public const string COSMETICS_PRESSED       = "cosmetics_pressed";
        /// <summary>
        /// The value is costmetics_changed, so it does not share the cosmetics_ prefix of
        /// COSMETICS_PRESSED and is missed by a prefix match on cosmetics_.
        /// </summary>
        public const string COSMETICS_CHANGED       = "costmetics_changed";
        /// <summary>
        /// Offered and accepted are two separate event names with the same video_to_level_up_ stem.
        /// </summary>
        public const string VIDEO_TO_LEVEL_UP_OFFERED  = "video_to_level_up_offered";
        public const string VIDEO_TO_LEVEL_UP_ACCEPTED = "video_to_level_up_accepted";
        public const string SPECIAL_OFFER_POPUP        = "special_offer_popup";
        public const string FREE_PRIZE_COLLECTED       = "free_prize_collected";
        public const string ITEM_EQUIPPED              = "item_equipped";

        // Settings Screen
        ////////////////////////////////////////////////////////////////////////////////////////
        public const string EMAIL_FEEDBACK_CLICKED = "email_feedback_clicked";
        public const string FACEBOOK_CLICKED = "facebook_clicked";
        public const string TWITTER_CLICKED = "twitter_clicked";
        /// <summary>
        /// There is one toggle event per setting, and ParamValues.ON and ParamValues.OFF hold the
        /// strings on and off.
        /// </summary>
        public const string SOUND_TOGGLED = "sound_toggled";
        public const string HAPTIC_TOGGLED = "haptic_toggled";
        public const string MUSIC_TOGGLED = "music_toggled";
        public const string SFX_TOGGLED = "sfx_toggled";

        // GDPR
        ////////////////////////////////////////////////////////////////////////////////////////
        public const string GDPR_POPUP_SHOWN      = "gdpr_popup_shown";
        public const string GDPR_LINK_PRESSED     = "gdpr_link_pressed";
        public const string GDPR_NO_THANKS_PRESSED = "gdpr_no_thanks_pressed";
        public const string GDPR_I_AGREE_OK_PRESSED = "gdpr_I_agree_ok_pressed";
        /// <summary>
        /// Unlike the const fields, these are static fields, so each use reads the field at run
        /// time, and they cannot appear in case labels, attribute arguments or const initialisers.
        /// </summary>
        public static string GDPR_COMPLETE      = "gdpr_complete";
        public static string GDPR_LEARN_MORE    = "gdpr_learn_more";
        public static string GDPR_AWESOME       = "gdpr_awesome";

        public static string GDPR_CONSENT_GENERIC           = "gdpr_consent_generic"; //When telling
        public static string GDPR_CONSENT_GENERIC_CHANGED   = "gdpr_consent_generic_changed";    // When we tell a non EEA player that they are fine and they change it
        /// <summary>
        /// The settings pair is separate from the generic consent pair above, so the two are
        /// recorded as different events.
        /// </summary>
        public static string GDPR_CONSENT_SETTINGS          = "gdpr_consent_settings";
        public static string GDPR_CONSENT_SETTINGS_CHANGED  = "gdpr_consent_settings_changed";
        public static string GDPR_INTERRUPTING_POPUP = "gdpr_interrupting_popup"; // When the popup interrupts gameplay


        // Vip
        ////////////////////////////////////////////////////////////////////////////////////////
        public const string VIP_PRESSED                    = "vip_pressed";
        /// <summary>
        /// Both the vip_ and vip_boot_ groups have separate shown and pressed events, and the boot
        /// variants carry the extra boot_ part.
        /// </summary>
        public const string VIP_SHOWN                      = "vip_shown";
        public const string VIP_BOOT_BUTTON_PRESSED        = "vip_boot_button_pressed";
        public const string VIP_BOOT_SHOWN                 = "vip_boot_shown";

        // Missions
        ////////////////////////////////////////////////////////////////////////////////////////
        public const string MISSION_SWAP            = "mission_swap";
        public const string MISSION_COMPLETE        = "mission_complete";
        /// <summary>
        /// This sits under Missions but has no mission_ prefix; the single-prize string is
        /// PRIZE_AWARDED, prize_awarded.
        /// </summary>
        public const string MULTI_PRIZE_AWARDED     = "multi_prize_awarded";

        // Traveling
        ////////////////////////////////////////////////////////////////////////////////////////
        public const string TRAVEL_TO_WORLD        = "travel_to_world";
        /// <summary>
        /// The AR entries sit under the Traveling heading, as do USERNAME_CHANGED, SETTINGS_PRESSED
        /// and VIDEO_FOR_COINS, so the headings here group code, not values.
        /// </summary>
        public const string AR_GAME_OVER_STATS     = "ar_game_over_stats";
        public const string AR_GAME_STARTED        = "ar_game_started";
        public const string AR_PRESSED             = "ar_pressed";
        public const string AR_NEXT_OPTION         = "ar_next_option";
        public const string AR_LOST_CONNECTION     = "ar_lost_connection";
        public const string USERNAME_CHANGED       = "username_changed";
        public const string SETTINGS_PRESSED       = "settings_pressed";
        public const string VIDEO_FOR_COINS        = "video_for_coins";

        // Caracle Races
        public const string GATCHA_SPIN                     = "gatcha_spin";
        /// <summary>
        /// Spin and respin are separate strings, and both keep the gatcha spelling, which any match
        /// on the value must use as written.
        /// </summary>
        public const string GATCHA_RESPIN                   = "gatcha_respin";
        public const string WANTED_GAME_OVER_STATS          = "wanted_game_over_stats";
        public const string VEHICLE_EQUIP                   = "vehicle_equip";
        public const string REWARD_VID_TOWARDS_VEHICLE      = "reward_vid_towards_vehicle";
        /// <summary>
        /// This differs from REWARD_VID_TOWARDS_VEHICLE only in its first word. Params.VEHICLE_ID
        /// and Params.VEHICLE_COST are keys with matching names.
        /// </summary>
        public const string COINS_TOWARDS_VEHICLE           = "coins_towards_vehicle";
        public const string ONE_LAST_CHANCE                 ="one_last_chance";

        // Fuzz SPied
        public const string FUZZ_LEVEL_GAME_OVER_STATS      = "fuzz_level_game_over_stats";
        public const string AUTO_SHOP_POPUP_SHOWN           = "auto_shop_popup_shown";
        public const string BE_A_TANK                       = "be_a_tank";
    }

    /// <summary>
    /// Nothing here ties a key to a particular event, so any key can be passed with any event name,
    /// including one-word keys such as id, name, type and status.
    /// </summary>
    public class Params
    {
        // Cause and other info
        //////////////////////////////////////////////////////////////////////////////////////////
        public const string COMPETITION_ID = "competition_id";
        public const string TEAM_ID = "team_id";
        public const string SESSIONS = "sessions";

        /// <summary>
        /// The value type for these counters is not fixed here, because Param.value and paramVal
        /// are object, so the caller decides what is sent.
        /// </summary>
        public const string TENS_MADE = "tens_made";
        public const string UNDOS_USED = "undos_used";
        public const string SHUFFLES_USED = "shuffles_used";
        public const string BOMB_USED = "bomb_used";
        public const string COMBOS_DONE = "combos_done";
        public const string MULTILINE_DONE = "multiline_done";
        public const string CLEARS_DONE = "clears_done";

        public const string SCORE = "score";
        public const string LEVEL_ID = "level_id";
        public const string LEVEL_NUMBER = "level_number";
        public const string TIME_STARTED = "time_started";
        public const string REASON = "reason";

        // Info fields
        //////////////////////////////////////////////////////////////////////////////////////////
        public const string LOCATION = "location";
        public const string MESSAGE = "message";

        // Dice Params
        //////////////////////////////////////////////////////////////////////////////////////////
        public const string DICE = "dice";
        /// <summary>
        /// dice and dice_id are two different keys.
        /// </summary>
        public const string DICE_ID = "dice_id";
        public const string MULTIPLIER = "multiplier";

        /// <summary>
        /// amount, count and total are generic keys, and COIN_AMOUNT below is coin_amount, a
        /// different key from amount.
        /// </summary>
        public const string AMOUNT = "amount";
        public const string COUNT = "count";
        public const string TOTAL = "total";

        /// <summary>
        /// product_id differs from PRODUCT_CODE's product_code and PURCHASE_ID's purchase_id
        /// further down, so the three keys are never merged.
        /// </summary>
        public const string PRODUCT_ID = "product_id";
        public const string COST = "cost";
        public const string CHOICE = "choice";
        public const string METHOD = "method";
        public const string BALANCE = "balance";
        /// <summary>
        /// balance_string and balance_before are keys separate from balance.
        /// </summary>
        public const string BALANCE_STRING = "balance_string";
        public const string BALANCE_BEFORE = "balance_before";
        public const string COIN_AMOUNT = "coin_amount";
        public const string COIN_BONUS = "coin_bonus";
        public const string ROTATES_USED = "rotates_used";


        // Currency and balances
        public const string COIN_BALANCE = "coin_balance";
        public const string COINS_EARNED = "coins_earned";

        // Vip stuff
        public const string DAYS_REMAINING = "days_remaining";
        
        public const string ID = "id";
        public const string CAUSE = "cause";
        public const string ENABLED = "enabled";
        public const string NAME = "name";
        public const string STARS   = "stars";
        public const string HIGH_STARS = "high_stars";
        public const string HIGH_SCORE = "high_score";
        public const string LEVEL = "level";
        public const string PRICE = "price";

        /// <summary>
        /// doubled_int and accepted_int are separate keys from DOUBLED's doubled further down.
        /// </summary>
        public const string DOUBLED_INT = "doubled_int";
        public const string ACCEPTED_INT = "accepted_int";
        /// <summary>
        /// These values are just bonus and day, not the daily_spin_ text of the constant names, so
        /// a search by value must use the short forms.
        /// </summary>
        public const string DAILY_SPIN_BONUS = "bonus";
        public const string DAILY_SPIN_DAY = "day";


        // Params for sending IAP data to analytics services
        //////////////////////////////////////////////////////////////////////////////////////////

        public const string PRODUCT_CODE = "product_code";      // The actual product ID on the client side  A_PACK_PRODUCT
        public const string PURCHASE_ID = "purchase_id";        // ID returned from payment gateway

        /// <summary>
        /// cost_value and cost_value_usd are separate keys, and the plain COST key above is cost.
        /// </summary>
        public const string IS_CASH_SPEND   = "is_cash_spend";
        public const string COST_CODE       = "cost_code";
        public const string COST_TYPE       = "cost_type";
        public const string COST_VALUE      = "cost_value";
        public const string COST_VALUE_USD  = "cost_value_usd";

        /// <summary>
        /// These are keys distinct from product_id.
        /// </summary>
        public const string PRODUCT_ID_NEW = "product_id_new";
        public const string PRODUCT_ID_OLD = "product_id_old";

        public const string EQUIP = "equip";
        /// <summary>
        /// The value is later_shown with no equip_ prefix, unlike the constant name.
        /// </summary>
        public const string EQUIP_LATER_SHOWN = "later_shown";

        public const string XP_LEVEL = "xp_level";
        public const string CAR_TYPE = "car_type";
        public const string XP_AWARDED = "xp_awarded";
        public const string STATUS = "status";

        public const string NUM_LAPS = "num_laps";
        public const string LAST_LAP = "last_lap";
        /// <summary>
        /// last_chance_used is a key, distinct from the event name one_last_chance.
        /// </summary>
        public const string LAST_CHANCE_USED = "last_chance_used";
        public const string SKIP_LEVEL_USED   = "skip_level_used";
        public const string HINT_USED         = "hint_used";
        public const string NEXT_OPTION = "next_option";

        public const string SPEED = "speed";
        public const string TIME_SPENT = "time_spent";
        /// <summary>
        /// time, time_spent, time_started, current_time, time_after and seconds are six different
        /// keys.
        /// </summary>
        public const string TIME = "time";
        public const string CURRENT_TIME = "current_time";
        public const string TOTAL_BEATS = "total_beats";
        public const string LAST_BEAT = "last_beat";
        public const string BEAT_ID = "beat_id";
        public const string SEE_SOLUTION = "see_solution";
        public const string SLOW_DOWN = "slow_down";
        /// <summary>
        /// The value is reboot_helper, which does not match the constant name, so search by the
        /// value string.
        /// </summary>
        public const string BOOT_SPEED_HELPER = "reboot_helper";
        public const string HELPING_HAND = "helping_hand";
        public const string UNLOCK_OFFERED = "unlock_offered";
        public const string TYPE = "type";
        /// <summary>
        /// The constant name is spelled CONSTENT but the value reads no_consent_allowed, so the
        /// value is what must be matched.
        /// </summary>
        public const string NO_CONSTENT_ALLOWED = "no_consent_allowed";

        public const string VERSION = "version";
        public const string VEHICLE_ID = "vehicle_id";
        public const string ENEMY_ID = "enemy_id";
        public const string HIGHEST_COMBO = "highest_combo";
        public const string COINS_COLLECTED = "coins_collected";
        public const string WHO = "who";
        public const string VEHICLE_COST = "vehicle_cost";
        public const string REWARD_TYPE = "reward_type";
        public const string CURRENCY_TYPE = "currency_type";
        public const string MISSION_ID = "mission_id";
        /// <summary>
        /// These two keys pair with score, and BALANCE_BEFORE, TIME_AFTER and COIN_AMOUNT_AFTER
        /// follow the same before and after pattern.
        /// </summary>
        public const string SCORE_BEFORE = "score_before";
        public const string SCORE_AFTER = "score_after";
        public const string WORLD_ID    = "world_id";
        public const string ABILITY_USED = "ability_used";
        /// <summary>
        /// travel_from and travel_to are keys, separate from the event travel_to_world and from
        /// world_id.
        /// </summary>
        public const string TRAVEL_FROM = "travel_from";
        public const string TRAVEL_TO   = "travel_to";
        /// <summary>
        /// The current and maximum upgrade levels are sent as two keys.
        /// </summary>
        public const string LEVEL_OF_UPGRADE = "level_of_upgrade";
        public const string MAX_LEVEL_OF_UPGRADE = "max_level_of_upgrade";
        public const string TIME_AFTER           = "time_after";
        public const string COIN_AMOUNT_AFTER    = "coin_amount_after";
        public const string OPPONENT             = "opponent";
        public const string RESULT               = "result";
        public const string CHARACTER_ID         = "character_id";

        /// <summary>
        /// accumulative_world_merges and combined_world_merges are two separate keys.
        /// </summary>
        public const string PERCENTAGE_COMPLETE     = "percentage_complete";
        public const string ACCUMULATIVE_WORLD_MERGES = "accumulative_world_merges";
        public const string COMBINED_WORLD_MERGES   = "combined_world_merges";

        /// <summary>
        /// These add a _to suffix to LEVEL_NUMBER and NAME, giving keys separate from level_number
        /// and name.
        /// </summary>
        public const string LEVEL_NUMBER_TO       = "level_number_to";
        public const string NAME_TO               = "name_to";

        /// <summary>
        /// cash_string and cost_string are keys separate from COST and BALANCE_STRING.
        /// </summary>
        public const string CASH_STRING           = "cash_string";
        public const string COST_STRING           = "cost_string";
        public const string DOUBLED               = "doubled";
        public const string DELAY                 = "delay";

        public const string ROWS    = "rows";
        public const string COLUMNS = "columns";
        /// <summary>
        /// start_pressed and close_pressed are parameter keys here, not event names.
        /// </summary>
        public const string START_PRESSED = "start_pressed";
        public const string CLOSE_PRESSED = "close_pressed";
        public const string SECONDS = "seconds";
        /// <summary>
        /// player_level_number is a key separate from level_number and xp_level.
        /// </summary>
        public const string PLAYER_LEVEL_NUMBER = "player_level_number";
        public const string PLAYER_GAME_NUMBER = "player_game_number";
        public const string TAKEDOWNS_COMPLETED = "takedowns_completed";
        public const string TAKEDOWNS_TARGET = "takedowns_target";
        /// <summary>
        /// option differs from next_option and choice, so these are three distinct keys.
        /// </summary>
        public const string OPTION  = "option";
    }
    /// <summary>
    /// These are parameter values, not keys, so they fit the paramVal argument or Param.value
    /// rather than a name.
    /// </summary>
    public class ParamValues
    {
        /// <summary>
        /// This is the same text as Events.GAME_OVER, so the string alone does not show whether it
        /// was sent as an event name or as a value.
        /// </summary>
        public const string GAME_OVER           = "game_over";
        /// <summary>
        /// pause, pause_retry and pause_quit share a prefix, so a prefix match on pause returns all
        /// three.
        /// </summary>
        public const string PAUSE               = "pause";
        public const string PAUSE_RETRY         = "pause_retry";
        public const string PAUSE_QUIT          = "pause_quit";
        public const string CONTINUE_NO_THANKS  = "continue_no_thanks";
        public const string ENDLESS             = "endless";
        public const string COMPLETE            = "complete";
        public const string FAILED              = "failed";
        public const string RETRY               = "retry";
        public const string NEXT_LEVEL          = "next_level";
        public const string SKIP                = "skip";
        /// <summary>
        /// auto_next_level and auto_home are strings separate from next_level and home.
        /// </summary>
        public const string AUTO_NEXT_LEVEL     = "auto_next_level";
        public const string AUTO_HOME           = "auto_home";
        /// <summary>
        /// Two on and off style pairs exist, yes and no and on and off, so a field must be read
        /// with the pair it was sent with.
        /// </summary>
        public const string YES                 = "yes";
        public const string NO                  = "no";
        public const string ON                  = "on";
        public const string OFF                 = "off";
        public const string COSMETICS           = "cosmetics";
        public const string HOME                = "home";
        public const string CLOSED              = "closed";
        /// <summary>
        /// The value is roll, not rolled, unlike the constant name.
        /// </summary>
        public const string ROLLED              = "roll";
        public const string LEVEL_FINISHED      = "level_finished";
        public const string LEVEL_SELECT        = "level_select";
        public const string SETTINGS            = "settings";
        public const string MENU                = "menu";
        public const string GAME                = "game";
        public const string VIDEO               = "video";
        public const string INTERACTIVE         = "interactive";
        public const string ALL                 = "all";
        /// <summary>
        /// These are values; Params.ENEMY_ID is enemy_id, a separate key.
        /// </summary>
        public const string PLAYER              = "player";
        public const string ENEMY               = "enemy";
    }
}
