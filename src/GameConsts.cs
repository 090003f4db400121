/*
 * Collects the game's shared identifiers and tuning numbers in one class: control and level enums,
 * a scene name, upgrade and currency keys, the equipped-weapon slot key, leaderboard and
 * achievement id strings, achievement goal counts, and key strings for saved level data. Nothing
 * here holds state or runs logic, and other code reads these fields so that every caller spells
 * each key the same way. The fields are static readonly rather than const, so their values are
 * read at run time and cannot appear in switch case labels or attribute arguments.
 */
using UnityEngine;

public class GameConsts {

    /// <summary>
    /// Values run from 0 to 4 in declaration order. CTRL_TYPE_UNKNOWN is 0, so default(ControlType)
    /// and an unset field read as unknown. CTRL_TYPE_COUNT is 4, the number of entries before it,
    /// so it can bound a loop over them.
    /// </summary>
    public enum ControlType
    {
        CTRL_TYPE_UNKNOWN,
        CTRL_TYPE_JOYSTICK,
        CTRL_TYPE_REMOTE,
        CTRL_TYPE_GUN,
        CTRL_TYPE_COUNT
    }

    /// <summary>
    /// Holds the scene name exactly as written; the string names a loading scene even though the
    /// constant refers to the main menu.
    /// </summary>
    public static readonly string SCENE_MAIN_MENU = "MainMenuSceneLoading";

    /// <summary>
    /// Upgrade keys are short camel-case strings that need not match the constant name, e.g.
    /// UPGRADE_NAME_RELOAD_TIME holds "reload", so code should use the constant rather than retype
    /// the name.
    /// </summary>
    public static readonly string UPGRADE_NAME_DROP_CHANCE = "dropChance";
    public static readonly string UPGRADE_NAME_DAMAGE = "damage";
    public static readonly string UPGRADE_NAME_CLIP_CAPACITY = "clipCapacity";
    public static readonly string UPGRADE_NAME_DURATION = "duration";
    public static readonly string UPGRADE_NAME_HEALTH = "health";
    public static readonly string UPGRADE_NAME_RELOAD_TIME = "reload";
    public static readonly string UPGRADE_NAME_RESIST_HIT_COUNT = "resistHitCount";

    #region currency names
    /// <summary>
    /// The soft currency uses the key "coins" and the hard currency uses "eagles"; editing either
    /// string changes the key at every place that uses the constant.
    /// </summary>
    public static readonly string SOFT_CURRENCY_NAME = "coins";
    public static readonly string HARD_CURRENCY_NAME = "eagles";
    #endregion

    /// <summary>
    /// Slot key of the equipped weapon, as PersistentDataAccessors stores it.
    /// </summary>
    public static readonly string SLOT_WEAPON = "weapon";

    #region Leaderboards

    /// <summary>
    /// The overall board and the per-location boards have separate id strings.
    /// </summary>
    public static readonly string TOP_SCORES_LEADERBOARD = "LEADERBOARD_ID_TOP_SCORES";
    /// <summary>
    /// Three entries, indexed 0 to 2. readonly only fixes the array reference, so any code can
    /// still overwrite an element. An index of 3 or more throws IndexOutOfRangeException.
    /// </summary>
    public static readonly string[] TOP_SCORES_PER_LOCATION = new string[]
    {
        "LEADERBOARD_ID_TOP_SCORES_LOCATION_1",
        "LEADERBOARD_ID_TOP_SCORES_LOCATION_2",
        "LEADERBOARD_ID_TOP_SCORES_LOCATION_3"
        
    };
    #endregion

    #region Achievments
    //KillEnemies
    public static readonly string ACHIEVEMENT_KILL_ENEMIES_1 = "ACHIEVEMENT_ID_KILL_ENEMIES_1";
    /// <summary>
    /// Tiered achievements use the suffixes _1 to _3 in both the constant name and its id string.
    /// The goal counts under the same names and suffixes are in the goal-values region below.
    /// </summary>
    public static readonly string ACHIEVEMENT_KILL_ENEMIES_2 = "ACHIEVEMENT_ID_KILL_ENEMIES_2";
    public static readonly string ACHIEVEMENT_KILL_ENEMIES_3 = "ACHIEVEMENT_ID_KILL_ENEMIES_3";

    //Save hostages
    public static readonly string ACHIEVEMENT_SAVE_HOSTAGES_1 = "ACHIEVEMENT_ID_SAVE_HOSTAGES_1";
    public static readonly string ACHIEVEMENT_SAVE_HOSTAGES_2 = "ACHIEVEMENT_ID_SAVE_HOSTAGES_2";
    public static readonly string ACHIEVEMENT_SAVE_HOSTAGES_3 = "ACHIEVEMENT_ID_SAVE_HOSTAGES_3";

    //Kill hostages
    public static readonly string ACHIEVEMENT_KILL_HOSTAGE = "ACHIEVEMENT_ID_KILL_HOSTAGE";

    //Combos
    public static readonly string ACHIEVEMENT_GET_COMBO_1 = "ACHIEVEMENT_ID_GET_COMBO_1";
    public static readonly string ACHIEVEMENT_GET_COMBO_2 = "ACHIEVEMENT_ID_GET_COMBO_2";
    public static readonly string ACHIEVEMENT_GET_COMBO_3 = "ACHIEVEMENT_ID_GET_COMBO_3";

    //Head shoots
    public static readonly string ACHIEVEMENT_HEAD_SHOOT_1 = "ACHIEVEMENT_ID_HEAD_SHOOT_1";
    public static readonly string ACHIEVEMENT_HEAD_SHOOT_2 = "ACHIEVEMENT_ID_HEAD_SHOOT_2";
    public static readonly string ACHIEVEMENT_HEAD_SHOOT_3 = "ACHIEVEMENT_ID_HEAD_SHOOT_3";

    //Die
    public static readonly string ACHIEVEMENT_DIE_1 = "ACHIEVEMENT_ID_DIE_1";
    public static readonly string ACHIEVEMENT_DIE_2 = "ACHIEVEMENT_ID_DIE_2";
    public static readonly string ACHIEVEMENT_DIE_3 = "ACHIEVEMENT_ID_DIE_3";

    //FIrst blood
    public static readonly string ACHIEVEMENT_FIRST_BLOOD = "ACHIEVEMENT_ID_KILL_ENEMIES_2";

    //Helmet shoot
    public static readonly string ACHIEVEMENT_HEALMET_SHOOT = "ACHIEVEMENT_ID_HELMET_SHOOT";

    //Kill all boses
    public static readonly string ACHIEVEMENT_KILL_ALL_BOSSES = "ACHIEVEMENT_ID_KILL_ALL_BOSSES";

    //Finish Any Whole Run
    public static readonly string ACHIEVEMENT_FINISH_ANY_WHOLE_RUN = "ACHIEVEMENT_ID_FINISH_ANY_WHOLE_RUN";

    //Finish Location
    public static readonly string ACHIEVEMENT_FINISH_LOCATION_1 = "ACHIEVEMENT_ID_FINISH_LOCATION_1";
    public static readonly string ACHIEVEMENT_FINISH_LOCATION_2 = "ACHIEVEMENT_ID_FINISH_LOCATION_2";
    public static readonly string ACHIEVEMENT_FINISH_LOCATION_3 = "ACHIEVEMENT_ID_FINISH_LOCATION_3";


    //Survive In Survival Mode
    public static readonly string ACHIEVEMENT_SURVIVE_IN_SURVIVAL_MODE_1 = "ACHIEVEMENT_ID_SURVIVE_IN_SURVIVAL_MODE_1";
    public static readonly string ACHIEVEMENT_SURVIVE_IN_SURVIVAL_MODE_2 = "ACHIEVEMENT_ID_SURVIVE_IN_SURVIVAL_MODE_2";
    public static readonly string ACHIEVEMENT_SURVIVE_IN_SURVIVAL_MODE_3 = "ACHIEVEMENT_ID_SURVIVE_IN_SURVIVAL_MODE_3";


    //Survive In Insta Kill Mode
    public static readonly string ACHIEVEMENT_SURVIVE_IN_INSTA_KILL_MODE_1 = "ACHIEVEMENT_ID_SURVIVE_IN_INSTA_KILL_MODE_1";
    public static readonly string ACHIEVEMENT_SURVIVE_IN_INSTA_KILL_MODE_2 = "ACHIEVEMENT_ID_SURVIVE_IN_INSTA_KILL_MODE_2";
    public static readonly string ACHIEVEMENT_SURVIVE_IN_INSTA_KILL_MODE_3 = "ACHIEVEMENT_ID_SURVIVE_IN_INSTA_KILL_MODE_3";

    //Use Revive x
    public static readonly string ACHIEVEMENT_USE_REVIVE_1 = "ACHIEVEMENT_ID_USE_REVIVE_1";
    public static readonly string ACHIEVEMENT_USE_REVIVE_2 = "ACHIEVEMENT_ID_USE_REVIVE_2";
    public static readonly string ACHIEVEMENT_USE_REVIVE_3 = "ACHIEVEMENT_ID_USE_REVIVE_3";

    //Use Powerup x
    public static readonly string ACHIEVEMENT_USE_POWERUP_1 = "ACHIEVEMENT_ID_USE_POWERUP_1";
    public static readonly string ACHIEVEMENT_USE_POWERUP_2 = "ACHIEVEMENT_ID_USE_POWERUP_2";
    public static readonly string ACHIEVEMENT_USE_POWERUP_3 = "ACHIEVEMENT_ID_USE_POWERUP_3";

    //Buy weapon
    public static readonly string ACHIEVEMENT_BUY_GUN = "ACHIEVEMENT_ID_BUY_GUN";
    public static readonly string ACHIEVEMENT_BUY_M249 = "ACHIEVEMENT_ID_BUY_M249";

    //Upgrade weapon
    public static readonly string ACHIEVEMENT_UPGRADE_WEAPON = "ACHIEVEMENT_ID_UPGRADE_WEAPON";
    public static readonly string ACHIEVEMENT_UPGRADE_WEAPON_TO_MAX = "ACHIEVEMENT_ID_UPGRADE_WEAPON_TO_MAX";

    //use money booster
    public static readonly string ACHIEVEMENT_USE_MEGA_CLIP = "ACHIEVEMENT_ID_USE_MEGA_CLIP";
    public static readonly string ACHIEVEMENT_USE_DIE_HARD = "ACHIEVEMENT_ID_USE_DIE_HARD";
    public static readonly string ACHIEVEMENT_USE_AWESOME_AMMO = "ACHIEVEMENT_ID_USE_AWESOME_AMMO";
    public static readonly string ACHIEVEMENT_USE_MEDIKIT = "ACHIEVEMENT_ID_USE_MEDIKIT";
    public static readonly string ACHIEVEMENT_USE_SLOW_MOTION = "ACHIEVEMENT_ID_USE_SLOW_MOTION";

    //Get coins with clip
    public static readonly string ACHIEVEMENT_GET_COINS_1 = "ACHIEVEMENT_ID_GET_COINS_1";
    #endregion

    #region Achievments Goal Values

    /// <summary>
    /// Goal counts pair with achievement ids by name and tier, e.g. ACHIVEMENT_VALUE_KILL_ENEMIES_2
    /// = 200 goes with ACHIEVEMENT_KILL_ENEMIES_2. Within each group the tiers rise, here 100, 200,
    /// 1000.
    /// </summary>
    public static readonly int ACHIVEMENT_VALUE_KILL_ENEMIES_1 = 100;
    public static readonly int ACHIVEMENT_VALUE_KILL_ENEMIES_2 = 200;
    public static readonly int ACHIVEMENT_VALUE_KILL_ENEMIES_3 = 1000;

    public static readonly int ACHIVEMENT_VALUE_SAVE_HOSTAGES_1 = 10;
    public static readonly int ACHIVEMENT_VALUE_SAVE_HOSTAGES_2 = 100;
    public static readonly int ACHIVEMENT_VALUE_SAVE_HOSTAGES_3 = 500;

    public static readonly int ACHIVEMENT_VALUE_GET_COMBO_1 = 5;
    public static readonly int ACHIVEMENT_VALUE_GET_COMBO_2 = 10;
    public static readonly int ACHIVEMENT_VALUE_GET_COMBO_3 = 15;

    public static readonly int ACHIVEMENT_VALUE_HEAD_SHOOT_1 = 10;
    public static readonly int ACHIVEMENT_VALUE_HEAD_SHOOT_2 = 250;
    public static readonly int ACHIVEMENT_VALUE_HEAD_SHOOT_3 = 500;

    public static readonly int ACHIVEMENT_VALUE_DIE_1 = 10;
    public static readonly int ACHIVEMENT_VALUE_DIE_2 = 50;
    public static readonly int ACHIVEMENT_VALUE_DIE_3 = 250;

    public static readonly int ACHIVEMENT_VALUE_HELMET_SHOOT = 100;



    //Survive In Survival Mode
    public static readonly int ACHIVEMENT_VALUE_SURVIVE_IN_SURVIVAL_MODE_1 =  30;
    /// <summary>
    /// The survival and insta-kill groups have the same tiers, 30, 60 and 180, but they are
    /// separate fields, so changing one group leaves the other as it is.
    /// </summary>
    public static readonly int ACHIVEMENT_VALUE_SURVIVE_IN_SURVIVAL_MODE_2 = 60;
    public static readonly int ACHIVEMENT_VALUE_SURVIVE_IN_SURVIVAL_MODE_3 = 180;


    //Survive In Insta Kill Mode
    public static readonly int ACHIVEMENT_VALUE_IN_INSTA_KILL_MODE_1 = 30;
    public static readonly int ACHIVEMENT_VALUE_IN_INSTA_KILL_MODE_2 = 60;
    public static readonly int ACHIVEMENT_VALUE_IN_INSTA_KILL_MODE_3 = 180;

    //Use Revive x
    public static readonly int ACHIVEMENT_VALUE_USE_REVIVE_1 = 1;
    public static readonly int ACHIVEMENT_VALUE_USE_REVIVE_2 = 10;
    public static readonly int ACHIVEMENT_VALUE_USE_REVIVE_3 = 50;

    //Use Powerup x
    public static readonly int ACHIVEMENT_VALUE_USE_POWERUP_1 = 1;
    public static readonly int ACHIVEMENT_VALUE_USE_POWERUP_2 = 10;
    public static readonly int ACHIVEMENT_VALUE_USE_POWERUP_3 = 50;

    //use money booster
    public static readonly int ACHIVEMENT_VALUE_USE_MEGA_CLIP = 10;
    public static readonly int ACHIVEMENT_VALUE_USE_DIE_HARD = 10;
    public static readonly int ACHIVEMENT_VALUE_USE_AWESOME_AMMO = 10;
    public static readonly int ACHIVEMENT_VALUE_USE_MEDIKIT = 10;
    public static readonly int ACHIVEMENT_VALUE_USE_SLOW_MOTION = 10;

    //Get coins with clip
    public static readonly int ACHIVEMENT_VALUE_GET_COINS_1 = 1000;
    /// <summary>
    /// Coin goals rise tenfold and then a hundredfold: 1000, 10000, 1000000. All of them fit in an
    /// int, whose maximum is 2147483647.
    /// </summary>
    public static readonly int ACHIVEMENT_VALUE_GET_COINS_2 = 10000;
    public static readonly int ACHIVEMENT_VALUE_GET_COINS_3 = 1000000;
    #endregion

    #region Levels

    /// <summary>
    /// ELS_UNKNOWN is 0, so a default LevelState reads as unknown. ELS_COUNT is 4, the count of the
    /// entries before it, so the valid states are 0 through 3.
    /// </summary>
    public enum LevelState
    {
        ELS_UNKNOWN,
        ELS_LOCK,
        ELS_UNLOCK,
        ELS_PASS,

        ELS_COUNT,

    }

    #endregion

    /// <summary>
    /// CURRENT_LEVEL and HAS_LOAD_LEVELDATA are whole keys. LEVEL_STATE_, BUY_PRODUCE_COUNT and
    /// LEVEL_TASK end with an underscore, so a concatenated suffix follows it directly, e.g.
    /// LEVEL_STATE_ + 3 gives "level_state_3".
    /// </summary>
    public static readonly string CURRENT_LEVEL = "current_level";
    public static readonly string HAS_LOAD_LEVELDATA = "has_load_level_data";
    public static readonly string LEVEL_STATE_ = "level_state_";
    public static readonly string BUY_PRODUCE_COUNT = "buy_produce_count_";
    /// <summary>
    /// This is the only int among the level fields. 999999 is an ordinary int value, so code should
    /// compare against this field rather than against the literal.
    /// </summary>
    public static readonly int INVALID_LEVELID = 999999;
    public static readonly string LEVEL_TASK = "level_task_";
}
