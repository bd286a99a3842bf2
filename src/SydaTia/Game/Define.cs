/*
 * Holds the game's shared constants: block counts and id bases, animation, prefab, background,
 * sound, effect and UI resource names, tuning values, config keys and tutorial ids. Members marked
 * const are fixed at compile time, while the public static fields near the end are ordinary fields
 * that can be reassigned while the game runs.
 */
using UnityEngine;

namespace SydaTia.Game
{
    public class Define
    {
        #region Const Value

        public const int DEFAULT_COIN_NUM = 0;

        /// <summary>
        /// MAX_BLOCK_NUM equals the first country's maximum of 44; the other three maximums are 30.
        /// </summary>
        public const int MAX_BLOCK_NUM = 44;

        public const int COUNTRY_MAX_BLOCK_NUM_1 = 44;
        public const int COUNTRY_MAX_BLOCK_NUM_2 = 30;
        public const int COUNTRY_MAX_BLOCK_NUM_3 = 30;
        public const int COUNTRY_MAX_BLOCK_NUM_4 = 30;

        public const int INIT_BLOCK_COUNT = 20;

        public const int LOADBLOCK_TRIGGER = 5;

        /// <summary>
        /// The four numbered bases are 1000 apart, and BLOCK_START_ID equals the first of them.
        /// </summary>
        public const int BLOCK_START_ID = 1001;
        public const int BLOCK_START_ID_1 = 1001;
        public const int BLOCK_START_ID_2 = 2001;
        public const int BLOCK_START_ID_3 = 3001;
        public const int BLOCK_START_ID_4 = 4001;

        /// <summary>
        /// HarborBlockContent.ShowShip shows the ship at index star level minus one, so stars 1 to
        /// 3 map to indices 0 to 2.
        /// </summary>
        public const int BLOCK_STAR_MAX = 3;

        /// <summary>
        /// The upgrade cost's factor per star: star 2 doubles it, star 3 doubles it again.
        /// </summary>
        public const int BLOCK_STAR_UPGRADE_RATIO = 2;

        public const int BOSS_CD_TIME = 3;

        public const string ANIM_COMMON_WALK = "common_walk";
        public const string ANIM_COMMON_IDLE1 = "common_idle1";
        public const string ANIM_FACTORY_WORK = "factory_work";
        public const string ANIM_HARBOR_HOLD = "harbor_hold";
        public const string ANIM_HARBOR_WALK = "harbor_walk";
        public const string ANIM_HARBOR_WALK1 = "harbor_walk_1";
        public const string ANIM_MARKET_INTRO = "market_intro";
        public const string ANIM_STREET_HORROR = "street_horror";
        public const string ANIM_STREET_KNOCK = "street_knock";

        #region Block

        /// <summary>
        /// FELLOW_MAN_PREFAB and FELLOW_WOMAN_PREFAB are the resource names FellowSpawnerMgr loads
        /// in its Init; FELLOW_HARBOR_PREFAB has the same value as FELLOW_PREFAB.
        /// </summary>
        public const string FELLOW_PREFAB = "Fellow";
        public const string FELLOW_MAN_PREFAB = "FellowMan";
        public const string FELLOW_WOMAN_PREFAB = "FellowWoman";
        public const string FELLOW_STREET_PREFAB = "StreetFellow";
        public const string FELLOW_HARBOR_PREFAB = "Fellow";
        public const string FELLOW_WINE_PREFAB = "WineFellow";
        public const string FELLOW_TOBACCO_PREFAB = "TobaccoFellow";
        public const string CASINO_PLAYER_PREFAB = "CasinoPlayer";

        /// <summary>
        /// Block background names are built as prefix plus country name plus star level; for star 2
        /// and a country name C, the casino block asks for "Block_Casino_C2".
        /// </summary>
        public const string BLOCK_STREET_BG_NAME = "Block_Street_";
        public const string BLOCK_BLACKMARKET_BG_NAME = "Block_BlackMarket_";
        public const string BLOCK_CASINO_BG_NAME = "Block_Casino_";
        public const string BLOCK_HARBOR_BG_NAME = "Block_Harbor_";
        public const string BLOCK_TOBACCO_BG_NAME = "Block_Tobacco";
        public const string BLOCK_WINE_BG_NAME = "Block_Wine";

        public const string BOARD_WINE = "map_Alcohol_equipment";
        public const string BOARD_TOBACCO = "map_smoke_equipment";

        public const string UI_COIN_EFFECT = "CoinRewardEffect";
        public const string UI_WINE_OBJ = "WineObj";
        public const string UI_TOBOCCO_OBJ = "TobaccoObj";
        public const string MUSIC_BOSS = "Boss_bg";

        #endregion

        #region Audio

        public const string SOUND_BUTTON_CLOSE = "Sound_Close";
        public const string SOUND_BUTTON_CLICK = "Sound_ButtonClick";
        public const string SOUND_BLOCK_UPGRADE = "Sound_LevelUp";
        public const string SOUND_BLOCK_EVOLVE = "Sound_Evolve";

        #endregion

        #region Property

        /// <summary>
        /// Each MIN and MAX pair is given as two separate values; for UPGRADE_RATE both are 3.
        /// </summary>
        public const int LEVELUP_RATE_MIN = 3;
        public const int LEVELUP_RATE_MAX = 8;

        public const int OFFLINE_MIN_TIME = 120;

        public const int OFFLINE_RATE_MIN = 2;
        public const int OFFLINE_RATE_MAX = 6;

        public const int FIGHT_RATE_MIN = 2;
        public const int FIGHT_RATE_MAX = 8;

        public const int UPGRADE_RATE_MIN = 3;
        public const int UPGRADE_RATE_MAX = 3;

        #endregion

        #region Tween

        public const float UPGRADE_SPINE_DELAY = .2f;
        public const float UPGRADE_PROPERTY_MOVE_OFFSET = -0.1f;
        public const float UPGRADE_PROPTERY_MOVE_TIME = 0.05f;
        public const int UPGRADE_PROPERTY_MOVE_LOOP = 4;

        #endregion

        #region Effect

        public const string BOSS_BOOM = "boss_boom";
        public const string MONEY_SPLASH = "money_splash";
        public const string EXP_TRAIL = "exp_Trail";

        public const string UPGRADE_EFFECT = "valueup";
        public const string ADDGANSTER_EFFECT = "AddGansterEffect";
        public const string TIP_HAND = "tip_Hand";

        #endregion

        #region Offline

        public const int OFFLINE_MONEY_RATE = 4;
        public const int OFFLINE_EXP_RATE = 30;

        #endregion

        #region UI

        public const string POP_DIALOG = "PopDialog";
        public const string RESET_EFFECT = "ResetEffectSpine";
        public const string REWARD_MONEY_EFFECT = "MoneyEffect";
        public const string REWARD_DIAMOND_EFFECT = "DiamondEffect";
        public const string RATE_RECORD = "rate";

        public const int MAX_SKILL_NUM = 9;

        /// <summary>
        /// These two use the same 1-to-2 and 2-to-3 naming as the star income ratios further down.
        /// </summary>
        public const int DIAMOND_1TO2 = 20;
        public const int DIAMOND_2TO3 = 50;
        public const int FREE_AD_COUNT = 3;

        public const int UPGRADE_CLICK_MIN = 3;
        public const int UPGRADE_CLICK_MAX = 6;

        public const int MISSION_MAX_ID = 27;

        public const float CLICK_SPEED_SCALE = 2.5f;

        public const int PLAYER_MAX_LEVEL = 240;

        public const int TOUCHE_TIP_INTERVAL = 30;

        #endregion

        #region Config

        /// <summary>
        /// Keys and default names for config lookups; each exponent key is its default name
        /// followed by _exponent_a through _exponent_d, and BOSS_FIGHT_A follows the same pattern
        /// with BossConfig.
        /// </summary>
        public const string BLOCK_KEY = "block";
        public const string LEVEL_KEY = "level";

        public const string BLOCK_DEFAULT_NAME = "BlockConfig";
        public const string LEVEL_DEFAULT_NAME = "LevelConfig";

        public const string BLOCK_A = "BlockConfig_exponent_a";
        public const string BLOCK_B = "BlockConfig_exponent_b";
        public const string BLOCK_C = "BlockConfig_exponent_c";
        public const string BLOCK_D = "BlockConfig_exponent_d";

        public const string LEVEL_A = "LevelConfig_exponent_a";
        public const string LEVEL_B = "LevelConfig_exponent_b";
        public const string LEVEL_C = "LevelConfig_exponent_c";
        public const string LEVEL_D = "LevelConfig_exponent_d";

        public const string TELEPHONE_CHANGE = "telephone_change";
        public const string RESET_DIAMOND_COST = "reset_diamond_cost";
        public const string RESET_INCOME_UI_CHANGE = "reset_income_ui_change";
        public const string BOSS_FIGHT_CHANGE = "boss_fight_change";

        public const string FELLOW_MOVE_SPEED = "fellow_move_speed";
        /// <summary>
        /// The default is stored as the string "1", so any numeric use has to parse it.
        /// </summary>
        public const string FELLOW_MOVE_SPEED_DEFAULT_VALUE = "1";

        public const string BOSS_FIGHT_DEFAULT_VALUE = "BossConfig";

        public const string BOSS_FIGHT_A = "BossConfig_exponent_a";

        #endregion

        public const int TUTORIAL_TASK_ID = 4;
        public const int TUTORIAL_BUNNY_GIRL_ID = 5;
        public const int TUTORIAL_SUPER_UPGRADE_ID = 6;
        public const int TUTORIAL_TALENT_ID = 7;

        public const string AD_PLACEMENT_INTER = "MainInter";

        public const string DAILY_TIME = "TimePerDay";

        public const string TIME_LOGIN_ANALYS = "LifeTimeFirstLogin";

        #endregion

        /// <summary>
        /// Being a static array that is not readonly, both the reference and its elements can be
        /// replaced at runtime; its 18 values rise from 2 to 180.
        /// </summary>
        public static int[] TIME_THRESHOLD = { 2, 3, 5, 7, 10, 12, 15, 20, 25, 30, 40, 50, 60, 75, 90, 120, 150, 180 };

        public static int BLOCK_UPGRADE_LEVEL_MAX = 60;

        /// <summary>
        /// The 2-to-3 ratio, 9, is three times the 1-to-2 ratio, 3.
        /// </summary>
        public static int BLOCK_STAR_INCOME_RATIO1TO2 = 3;
        public static int BLOCK_STAR_INCOME_RATIO2TO3 = 9;

        public static int FREE_UPGRADE_TIME_COUNTER = 120;
        /// <summary>
        /// These trigger block ids run consecutively from 1003 to 1006, just after
        /// BLOCK_START_ID_1.
        /// </summary>
        public static int TASK_TUTORIAL_TRIGGER_BLOCK_ID = 1003;
        public static int BUNNY_GIRL_TUTORIAL_TRIGGER_BLOCK_ID = 1004;
        public static int SUPER_UPGRADE_TUTORIAL_TRIGGER_BLOCK_ID = 1005;
        public static int TALENT_TUTORIAL_TRIGGER_BLOCK_ID = 1006;

        #region SpeedUp

        public const int SPEEDUP_INTERVAL = 2; 
        public const int SPEEDUP_TOTAL_TIME = 30;

        #endregion
    }
}
