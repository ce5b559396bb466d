using System;
using System.Collections.Generic;

public class ABVariables
{
#region Keys (private)
    public const string COOLDOWN_KEY                    = "Cooldown";
    public const string NEW_USER_COOLDOWN_KEY           = "NewUserCooldown";
    public const string UPDATING_USER_COOLDOWN_KEY      = "UpdatingUserCooldown";
    public const string IDLE_TIME_KEY                   = "IdleDisplayTime";
    public const string GLOBAL_COOLDOWN_ENABLED         = "GlobalCoolDownEnabled";
    public const string GLOBAL_FREQUENCY_CAP_ENABLED    = "GlobalFrequencyCapEnabled";

#region Regen (private keys)
    private const string REGEN_LIMIT_BASE_KEY           = "RegeLimitBase";
    private const string ONLINE_REGEN_BASE_KEY          = "OnlineRegenBase";
    private const string OFFLINE_REGEN_BASE_KEY         = "OfflineRegenBase";
#endregion // Regen
#region FTUE Sections (private keys)
    private const string TUTORIAL_ENABLED_KEY           = "TutorialEnabled";
    private const string COLLECTION_SECTION_ENABLED_KEY = "CollectionSectionEnabled";
    private const string PRIZE_SECTION_ENABLED_KEY      = "PrizeSectionEnabled";
#endregion // FTUE Sections
#region Premium Currency (private keys)
    private const string COST_KEY                       = "Cost";
    private const string PRIZE_LINE_TIER_UNLOCK_KEY     = "PrizeLineTierUnlock";
    private const string IMPULSE_SPAWN_KEY              = "ImpulseSpawn";
    private const string IMPULSE_SAVE_KEY               = "ImpulseSave";
    private const string BONUS_ITEM_KEY                 = "BonusItem";
    private const string MISC_KEY                       = "MiscItem";
    private const string SLOT_SPINS_KEY                 = "SlotSpins";
    private const string SLOT_SPINS_TIER_1_KEY          = "SlotSpinsTier1";
    private const string SLOT_SPINS_TIER_2_KEY          = "SlotSpinsTier2";
    private const string SLOT_SPINS_TIER_3_KEY          = "SlotSpinsTier3";
    private const string PUZZLES_KEY                    = "Puzzles";
    private const string NOTIFICATIONS_KEY              = "Notifications";
    private const string EARN_KEY                       = "Earn";
    private const string TIMER_SKIP_HORSE_FRENZY_KEY    = "TimerSkipHorseFrenzy";
    private const string TIMER_SKIP_MOVIEZ_KEY          = "TimerSkipMoviez";
    private const string TIMER_SKIP_PAPLINKO_KEY        = "TimerSkipPaplinko";
    private const string TIMER_SKIP_PRIZE_CLAW_KEY      = "TimerSkipPrizeClaw";
    private const string TIMER_SKIP_PRIZE_CLAW_TWO_KEY  = "TimerSkipPrizeClawTwo";
    private const string TIMER_SKIP_SONGZ_KEY           = "TimerSkipSongz";
    private const string COIN_DOZER_KEY                 = "CoinDozer";
    private const string FROG_TOSS_KEY                  = "FrogToss";
    private const string HORSE_FRENZY_KEY               = "HorseFrenzy";
    private const string MOVIEZ_KEY                     = "Moviez";
    private const string PAPLINKO_KEY                   = "Paplinko";
    private const string PRIZE_CLAW_KEY                 = "PrizeClaw";
    private const string PRIZE_CLAW_TWO_KEY             = "PrizeClawTwo";
    private const string SONGZ_KEY                      = "Songz";
    private const string CARNIVAL_A_CAROUSEL_KEY        = "CarnivalACarousel";
    private const string CARNIVAL_A_FERRIS_WHEEL_KEY    = "CarnivalAFerrisWheel";
    private const string CARNIVAL_A_SWING_KEY           = "CarnivalASwing";
    private const string CARNIVAL_B_BOUNCE_HOUSE_KEY    = "CarnivalBBounceHouse";
    private const string CARNIVAL_B_BUMPER_CARS_KEY     = "CarnivalBBumperCars";
    private const string CARNIVAL_B_GRAVITRON_KEY       = "CarnivalBGravitron";
    private const string CARNIVAL_C_TEA_CUP_KEY         = "CarnivalCTeaCup";
    private const string CARNIVAL_C_TRAIN_KEY           = "CarnivalCTrain";
    private const string BLACKJACK_KEY                  = "Blackjack";
    private const string CRAPS_KEY                      = "Craps";
    private const string POKER_KEY                      = "Poker";
    private const string ROULETTE_KEY                   = "Roulette";
    private const string SLOTS_KEY                      = "Slots";
    private const string CASINO_MAP_A_PIECE_0_KEY       = "CasinoMapAPiece0";
    private const string CASINO_MAP_A_PIECE_1_KEY       = "CasinoMapAPiece1";
    private const string CASINO_MAP_A_PIECE_2_KEY       = "CasinoMapAPiece2";
    private const string PIRATE_SHIP_KEY                = "PirateShip";
    private const string COIN_WHALE_KEY                 = "CoinWhale";
    private const string SHIP_WRECK_KEY                 = "ShipWreck";
    private const string PIRATE_MAP_00_GHOST_SHIP_KEY   = "PirateMap00GhostShip";
    private const string PIRATE_MAP_00_SKULL_KEY        = "PirateMap00Skull";
    private const string PIRATE_MAP_00_TAVERN_KEY       = "PirateMap00Tavern";
    private const string COIN_SHOWER_KEY                = "CoinShower";
    private const string COIN_WALL_KEY                  = "CoinWall";
    private const string PRIZE_BOX_KEY                  = "PrizeBox";
    private const string GIFT_COIN_KEY                  = "GiftCoin";
    private const string GIANT_COIN_KEY                 = "GiantCoin";
    private const string CHANCE_CHIP_KEY                = "ChanceChip";
    private const string SPEED_COIN_KEY                 = "SpeedCoin";
#endregion // Premium Currency
#region Interstitials (private keys)
    public const string LAUNCH_INTERSTITIAL_KEY         = "LaunchInterstitial";
    public const string IDLE_INTERSTITIAL_KEY           = "IdleInterstitial";
    public const string OUT_OF_COINS_INTERSTITIAL_KEY   = "OutofCoinsInterstitial";
    public const string SPECIAL_COLLECT_INTERSTITIAL_KEY = "SpecialCollectInterstitial";
    public const string EXIT_INTERSTITIAL_KEY           = "ExitInterstitial";

#endregion // Interstitials
#region Cross-promo Toasters (private keys)
    private const string GUMMY_DROP_KEY                 = "GummyDrop";
    private const string ENABLED_KEY        = "Enabled";
    private const string DURATION_KEY       = "Duration";
    private const string MIN_LEVEL_KEY      = "MinLevel";
    private const string TOTAL_DAYS_KEY     = "TotalDays";
#endregion // Cross-promo Toasters
#region Time Delta Variance (private keys)
    public const string INITIAL_KEY     = "Initial";
    public const string MAX_KEY         = "Max";
#endregion // Time Delta Variance
#region ChipDozer / CoinDozer Sigmoids (private keys)
    private const string BOX_COLLIDER_SIGMOID_KEY    = "BoxColliderSigmoid";
    private const string PITCOLLIDER_SIGMOID_KEY     = "PitColliderSigmoid";
#endregion // ChipDozer / CoinDozer Sigmoids
#region Shop Pricing (private keys)
    public const string PRIMARY_CURRENCY_KEY        = "PrimaryCurrency";
    public const string PREMIUM_CURRENCY_KEY        = "PremiumCurrency";
    public const string TIER_1_KEY                  = "Tier1";
    public const string TIER_2_KEY                  = "Tier2";
    public const string TIER_3_KEY                  = "Tier3";
    public const string TIER_4_KEY                  = "Tier4";
    public const string VALUE_KEY                   = "Value";
    public const string SALE_VALUE_KEY              = "SaleValue";
    public const string PRODUCT_ID_KEY              = "ProductID";
    public const string SALE_PRODUCT_ID_KEY         = "SaleProductID";
#endregion // Shop Pricing
#endregion // Keys (private)

#region Defaults (private)
    // Dozer Dollars
    private const int DOZER_DOLLAR_EARNED_MULTIPLIER_DEFAULT    = 4;
    private const float DOZER_DOLLAR_COST_MULTIPLIER_DEFAULT    = 4f;
    private const int DOZER_DOLLAR_BOUGHT_MULTIPLIER_DEFAULT    = 1;

    // Tapjoy
    private const bool TAPJOY_GAMIFICATION_ENABLED_DEFAULT      = true;
    private const int TAPJOY_REWARD_AMOUNT_DEFAULT              = 5;
    private const int TAPJOY_UNCOMMON_REWARD_THRESHOLD_DEFAULT  = 250;

    // Free Coin Button
    private const bool FREE_COINS_BUTTON_VIDEO_ADS_ENABLED_DEFAULT = false;

    // IAP Defaults
#region Currency IAP Pricing ( set identical to product tier values if you do not know what to use )
    // PRIMARY_CURRENCY IAP Defaults
    private const string PRIMARY_CURRENCY_TIER_1_PRODUCT_ID_DEFAULT         = "currency.primary.variant.one";
    private const string PRIMARY_CURRENCY_TIER_2_PRODUCT_ID_DEFAULT         = "currency.primary.variant.five";
    private const string PRIMARY_CURRENCY_TIER_3_PRODUCT_ID_DEFAULT         = "currency.primary.variant.ten";
    private const string PRIMARY_CURRENCY_TIER_4_PRODUCT_ID_DEFAULT         = "currency.primary.variant.twelve";
    private const string PRIMARY_CURRENCY_TIER_1_SALE_PRODUCT_ID_DEFAULT    = "currency.primary.sale.one";
    private const string PRIMARY_CURRENCY_TIER_2_SALE_PRODUCT_ID_DEFAULT    = "currency.primary.sale.five";
    private const string PRIMARY_CURRENCY_TIER_3_SALE_PRODUCT_ID_DEFAULT    = "currency.primary.sale.ten";
    private const string PRIMARY_CURRENCY_TIER_4_SALE_PRODUCT_ID_DEFAULT    = "currency.primary.sale.twelve";
    // PREMIUM_CURRENCY IAP Defaults
    private const string PREMIUM_CURRENCY_TIER_1_PRODUCT_ID_DEFAULT         = "currency.premium.variant.two";
    private const string PREMIUM_CURRENCY_TIER_2_PRODUCT_ID_DEFAULT         = "currency.premium.variant.nine";
    private const string PREMIUM_CURRENCY_TIER_3_PRODUCT_ID_DEFAULT         = "currency.dozerdollar.variant.three";
#endregion // Currency IAP Pricing ( set identical to product tier values if you do not know what to use )
#region Cross-promo (Redirect URLs)
    // Prize Claw 2 URL for Cross-promo
    private const string CROSS_PROMO_PRIZE_CLAW_2_URL_DEFAULT = "http://app.appsflyer.com/com.dalratec.prizeclaw2?pid=Internal_XPro&c=CDV_GP_Toaster&af_siteid=CDVInternal&af_sub5=CDVToaster";

    // Gummy Drop URL for Cross-promo
    private const string CROSS_PROMO_GUMMY_DROP_URL_DEFAULT = "https://PUBLISHER_ID.measurementapi.com/serve?action=click&publisher_id=PUBLISHER_ID&site_id=SITE_ID";
#endregion // Cross-promo (Redirect URLs)
#region ChaosFreakQuest
    private const float FIXED_DELTA_TIME_DEFAULT = 0.027f;
    private const float FIXED_DELTA_TIME_MIN = 0.021f;
    private const float FIXED_DELTA_TIME_MAX = 0.029f;
#endregion // ChaosFreakQuest
#endregion // Defaults (private)

#region AB Variables
    // COIN SHOP
    public static readonly ABVariableBool COIN_SHOP_FTUE_ENABLED;

    // SLOT_REWARD_ORDER
    public static readonly ABVariableArrayString SLOT_REWARD_FTUE;

    // FTUE
    public static readonly ABVariableDictionary FTUE_VARIABLES;

    // REGEN
    private static readonly ABVariableDictionary REGEN_LIMIT_VARIABLES;

    // DOZER DOLLAR COIN
    public static readonly ABVariableBool DOZER_DOLLAR_COIN_ENABLED;
    public static readonly ABVariableInt DOZER_DOLLAR_COIN_COOLDOWN;
    public static readonly ABVariableInt DOZER_DOLLAR_STARTING_AMOUNT;
    public static readonly ABVariableInt DOZER_DOLLAR_EARNED_MULTIPLIER;
    public static readonly ABVariableInt DOZER_DOLLAR_BOUGHT_MULTIPLIER;
    public static readonly ABVariableFloat DOZER_DOLLAR_COST_MULTIPLIER;

    // PREMIUM_CURRENCY
    private static readonly ABVariableDictionary PREMIUM_CURRENCY_VARIABLES;

    // STARTER PACKS
    public static readonly ABVariableBool STARTER_PACK_ENABLED;
    public static readonly ABVariableString STARTER_PACK_VARIATION;

    // TAPJOY
    public static readonly ABVariableBool TAPJOY_GAMIFICATION_ENABLED;
    public static readonly ABVariableInt TAPJOY_UNCOMMON_REWARD_THRESHOLD;
    public static readonly ABVariableInt TAPJOY_RARE_REWARD_THRESHOLD;
    public static readonly ABVariableInt TAPJOY_DOZER_DOLLAR_REWARD_AMOUNT;

    // IMPULSE AB TESTS
    public static readonly ABVariableString IMPULSE_SAVE_SYSTEM_TYPE;
    public static readonly ABVariableString IMPULSE_SPAWN_SYSTEM_TYPE;

    // Video ADs
    public static readonly ABVariableBool FREE_COINS_BUTTON_VIDEO_ADS_ENABLED;
    public static readonly ABVariableBool DOZER_DOLLAR_VIDEO_ADS_ENABLED;
    public static readonly ABVariableInt DOZER_DOLLAR_VIDEO_ADS_REWARD;

    // INTERSTITIALS
    public static readonly ABVariableFloat GLOBAL_INTERSTITIAL_COOLDOWN;
    public static readonly ABVariableFloat GLOBAL_FREQUENCY_CAP_TIME;
    public static readonly ABVariableInt GLOBAL_FREQUENCY_CAP_LIMIT;
    private static readonly ABVariableDictionary INTERSTITIAL_VARIABLES;

    // SHOP PRICES
    public static readonly ABVariableBool SHOP_PRICES_ENABLED;
    private static readonly ABVariableDictionary SHOP_VARIABLES;

    public static readonly ABVariableInt FREE_COINS_HIGHLIGHT_THRESHOLD;

    public static readonly ABVariableBool CASINO_MACHINE_ENABLED;
    public static readonly ABVariableFloat CASINO_BOX_COLLIDER_COIN_COUNT_CUTOFF;
    private static readonly ABVariableDictionary CHIP_DOZER_VARIABLES;

    // PRIZE CLAW 2 CROSS PROMO
    public static readonly ABVariableBool PC2_TOASTER_ENABLED;
    public static readonly ABVariableFloat PC2_TOASTER_DURATION;
    public static readonly ABVariableInt PC2_TOASTER_MIN_LEVEL;
    public static readonly ABVariableInt PC2_TOASTER_TOTAL_DAYS;

    // GUMMY DROP AND PRIZE CLAW CROSS PROMO
    private static readonly ABVariableDictionary TOAST_VARIABLES;

    // REDIRECT URLS
    private static readonly ABVariableDictionary CROSS_PROMO_ATTRIBUTION_URL_VARIABLES;

    // RUBBERBANDING
    public static readonly ABVariableBool PRIZELINE_RUBBERBANDING_ENABLED;
    public static readonly ABVariableBool SPECIAL_COIN_RUBBERBANDING_ENABLED;
    public static readonly ABVariableFloat COIN_WEIGHT_REDUCTION_FACTOR;
    public static readonly ABVariableFloat COIN_WEIGHT_INCREASE_PERCENT;
    public static readonly ABVariableFloat COIN_WEIGHT_INCREASE_CONSTANT;
    private static readonly ABVariableDictionary COIN_WEIGHTS_VARIABLES;
    private static readonly ABVariableDictionary CHIP_WEIGHTS_VARIABLES;

    private static readonly ABVariableDictionary PHYSICS_VARIABLES;

    // LEANPLUM
    public static readonly ABVariableBool LEANPLUM_METRICS_ENABLED      = new ABVariableBool("SendLeanplumMetrics", true);
    public static readonly ABVariableString LEANPLUM_DISABLED_EVENTS    = new ABVariableString("DisabledMetricEvents", string.Empty);
#endregion // AB Variables

#region Constructor
    static ABVariables()
    {        
        // COIN SHOP 
        COIN_SHOP_FTUE_ENABLED                          = new ABVariableBool("CoinShopFTUEEnabled", false);

        // SLOT_REWARD_ORDER
        SLOT_REWARD_FTUE
            = new ABVariableArrayString("SlotRewardFTUE", new[]{ "PrizeRandom", "CoinGift" } );

        // FTUE
        FTUE_VARIABLES = new ABVariableDictionary( "FTUE", new Dictionary<string, object>{
            { TUTORIAL_ENABLED_KEY,              false },
            { COLLECTION_SECTION_ENABLED_KEY,   false },
            { PRIZE_SECTION_ENABLED_KEY,        false },
        });

        // REGEN
        REGEN_LIMIT_VARIABLES = new ABVariableDictionary( "Regen", new Dictionary<string, object>{
            { REGEN_LIMIT_BASE_KEY,     0 },
            { ONLINE_REGEN_BASE_KEY,    30 },
            { OFFLINE_REGEN_BASE_KEY,   540 },            
        });

        // DOZER DOLLAR COIN
        DOZER_DOLLAR_COIN_ENABLED       = new ABVariableBool("DozerDollarCoinEnabled", true);
        DOZER_DOLLAR_COIN_COOLDOWN      = new ABVariableInt("DozerDollarCoinCooldownAmount", 6, 0);
        DOZER_DOLLAR_STARTING_AMOUNT    = new ABVariableInt("DozerDollarStartingAmount", 5, 0);
        DOZER_DOLLAR_EARNED_MULTIPLIER  = new ABVariableInt("DozerDollarEarnedMultiplier", DOZER_DOLLAR_EARNED_MULTIPLIER_DEFAULT, 1);
        DOZER_DOLLAR_BOUGHT_MULTIPLIER  = new ABVariableInt("DozerDollarBoughtMultiplier", DOZER_DOLLAR_BOUGHT_MULTIPLIER_DEFAULT, 1);
        DOZER_DOLLAR_COST_MULTIPLIER    = new ABVariableFloat("DozerDollarCostMultiplier", DOZER_DOLLAR_COST_MULTIPLIER_DEFAULT, 1);

        // PREMIUM_CURRENCY
        PREMIUM_CURRENCY_VARIABLES = new ABVariableDictionary( PREMIUM_CURRENCY_KEY, new Dictionary<string, object>{
            // COST
            { COST_KEY,   new Dictionary<string, object>{
                // BONUS_ITEM
                { BONUS_ITEM_KEY,   new Dictionary<string, object>{
                    { COIN_SHOWER_KEY,          5 },
                    { COIN_WALL_KEY,            3 },
                    { PRIZE_BOX_KEY,            5 },
                    { GIFT_COIN_KEY,            5 },
                    { GIANT_COIN_KEY,           5 },
                    { CHANCE_CHIP_KEY,          5 },
                    { SPEED_COIN_KEY,           5 },
                }},
                // MISC
                { MISC_KEY,   new Dictionary<string, object>{
                    { PRIZE_LINE_TIER_UNLOCK_KEY,   1 },
                    { IMPULSE_SPAWN_KEY,            3 },
                    { IMPULSE_SAVE_KEY,             3 },
                }},
                // SLOT_SPINS
                { SLOT_SPINS_KEY,   new Dictionary<string, object>{
                    { SLOT_SPINS_TIER_1_KEY,    3 },
                    { SLOT_SPINS_TIER_2_KEY,    6 },
                    { SLOT_SPINS_TIER_3_KEY,    10 },
                }},
                // PUZZLES
                { PUZZLES_KEY,   new Dictionary<string, object>{
                    // MINIGAMES
                    { HORSE_FRENZY_KEY,             10 },
                    { MOVIEZ_KEY,                   10 },
                    { PAPLINKO_KEY,                 30 },
                    { PRIZE_CLAW_KEY,               10 },
                    { PRIZE_CLAW_TWO_KEY,           10 },
                    { SONGZ_KEY,                    30 },
                }},
            }},
            // EARN
            { EARN_KEY,   new Dictionary<string, object>{
                // MISC
                { MISC_KEY,   new Dictionary<string, object>{
                    { NOTIFICATIONS_KEY,            1 },
                }},
                // PUZZLES
                { PUZZLES_KEY,   new Dictionary<string, object>{
                    // TIMER_SKIP
                    { TIMER_SKIP_HORSE_FRENZY_KEY,  3 },
                    { TIMER_SKIP_MOVIEZ_KEY,        4 },
                    { TIMER_SKIP_PAPLINKO_KEY,      4 },
                    { TIMER_SKIP_PRIZE_CLAW_KEY,    4 },
                    { TIMER_SKIP_PRIZE_CLAW_TWO_KEY, 4 },
                    { TIMER_SKIP_SONGZ_KEY,         4 },
                    { COIN_DOZER_KEY,               "5" },
                    { FROG_TOSS_KEY,                "6" },
                    // MINIGAMES
                    { HORSE_FRENZY_KEY,             "12" },
                    { MOVIEZ_KEY,                   "15" },
                    { PAPLINKO_KEY,                 "15" },
                    { PRIZE_CLAW_KEY,               "15" },
                    { PRIZE_CLAW_TWO_KEY,           "15" },
                    { SONGZ_KEY,                    "15" },
                    //CARNIVALS
                    { CARNIVAL_A_CAROUSEL_KEY,      "2,1" },
                    { CARNIVAL_A_FERRIS_WHEEL_KEY,  "2,1" },
                    { CARNIVAL_A_SWING_KEY,         "2,1" },
                    { CARNIVAL_B_BOUNCE_HOUSE_KEY,  "2,1" },
                    { CARNIVAL_B_BUMPER_CARS_KEY,   "2,1" },
                    { CARNIVAL_B_GRAVITRON_KEY,     "2,1" },
                    { CARNIVAL_C_TEA_CUP_KEY,       "2,1" },
                    { CARNIVAL_C_TRAIN_KEY,         "2,1" },
                    //CASINOS
                    { BLACKJACK_KEY,                "5" },
                    { CRAPS_KEY,                    "20" },
                    { POKER_KEY,                    "15" },
                    { ROULETTE_KEY,                 "10" },
                    { SLOTS_KEY,                    "7" },
                    { CASINO_MAP_A_PIECE_0_KEY,     "2,1" },
                    { CASINO_MAP_A_PIECE_1_KEY,     "2,1" },
                    { CASINO_MAP_A_PIECE_2_KEY,     "2,1" },
                }},
            }}
        });

        // STARTER PACKS
        STARTER_PACK_ENABLED                    = new ABVariableBool("StarterPackEnabled", false);
        STARTER_PACK_VARIATION                  = new ABVariableString("StarterPackVariation", "StarterPackA");

        // TAPJOY
        TAPJOY_GAMIFICATION_ENABLED             = new ABVariableBool("TapjoyGamificationEnabled", TAPJOY_GAMIFICATION_ENABLED_DEFAULT);                                                                        
        TAPJOY_UNCOMMON_REWARD_THRESHOLD        = new ABVariableInt("TapjoyUncommonRewardThreshold", TAPJOY_UNCOMMON_REWARD_THRESHOLD_DEFAULT, 1);                                                         
        TAPJOY_RARE_REWARD_THRESHOLD            = new ABVariableInt("TapjoyRareRewardThreshold", 900, 1);                                                                                                       
        TAPJOY_DOZER_DOLLAR_REWARD_AMOUNT       = new ABVariableInt("TapjoyDozerDollarRewardAmount", TAPJOY_REWARD_AMOUNT_DEFAULT, 1);                                                                          

        // IMPULSE AB TESTS
        IMPULSE_SAVE_SYSTEM_TYPE        = new ABVariableString("ImpulseSaveSystemType", "disabled");                                                                

        IMPULSE_SPAWN_SYSTEM_TYPE       = new ABVariableString("ImpulseSpawnSystemType", "disabled");                                                                

        // Video ADs
        FREE_COINS_BUTTON_VIDEO_ADS_ENABLED                  = new ABVariableBool("FreeCoinsButtonVideoAds", FREE_COINS_BUTTON_VIDEO_ADS_ENABLED_DEFAULT);

        DOZER_DOLLAR_VIDEO_ADS_ENABLED = new ABVariableBool("DozerDollarVideoAdsEnabled", true);
        DOZER_DOLLAR_VIDEO_ADS_REWARD  = new ABVariableInt("DozerDollarVideoAdsReward", 1);

        // INTERSTITIALS
        GLOBAL_INTERSTITIAL_COOLDOWN    = new ABVariableFloat("InterstitialGlobalCooldown", 1.5f);
        GLOBAL_FREQUENCY_CAP_TIME       = new ABVariableFloat("InterstitialGlobalFrequencyCapTime", 60.0f);
        GLOBAL_FREQUENCY_CAP_LIMIT      = new ABVariableInt("InterstitialGlobalFrequencyCap", -1);

        INTERSTITIAL_VARIABLES = new ABVariableDictionary( "InterstitialValues", new Dictionary<string, object>{
            { LAUNCH_INTERSTITIAL_KEY,                  new Dictionary<string, object>{
                { COOLDOWN_KEY,                             720.0f },
                { NEW_USER_COOLDOWN_KEY,                    1440.0f },
                { UPDATING_USER_COOLDOWN_KEY,               1440.0f },
                { GLOBAL_COOLDOWN_ENABLED,                  1.0f },
                { GLOBAL_FREQUENCY_CAP_ENABLED,             1.0f },
            }},
            { IDLE_INTERSTITIAL_KEY,                    new Dictionary<string, object>{
                { COOLDOWN_KEY,                             0.0f },
                { NEW_USER_COOLDOWN_KEY,                    0.0f },
                { UPDATING_USER_COOLDOWN_KEY,               0.0f },
                { GLOBAL_COOLDOWN_ENABLED,                  1.0f },
                { GLOBAL_FREQUENCY_CAP_ENABLED,             1.0f },
                { IDLE_TIME_KEY,                            1.5f },
            }},
            { OUT_OF_COINS_INTERSTITIAL_KEY,                new Dictionary<string, object>{
                { COOLDOWN_KEY,                             90.0f },
                { NEW_USER_COOLDOWN_KEY,                    0.0f },
                { UPDATING_USER_COOLDOWN_KEY,               0.0f },
                { GLOBAL_COOLDOWN_ENABLED,                  1.0f },
                { GLOBAL_FREQUENCY_CAP_ENABLED,             1.0f },
            }},
            { SPECIAL_COLLECT_INTERSTITIAL_KEY,             new Dictionary<string, object>{
                { COOLDOWN_KEY,                             0.0f },
                { NEW_USER_COOLDOWN_KEY,                    0.0f },
                { UPDATING_USER_COOLDOWN_KEY,               0.0f },
                { GLOBAL_COOLDOWN_ENABLED,                  1.0f },
                { GLOBAL_FREQUENCY_CAP_ENABLED,             1.0f },
            }},
            { EXIT_INTERSTITIAL_KEY,                        new Dictionary<string, object>{
                { COOLDOWN_KEY,                             0.0f },
                { NEW_USER_COOLDOWN_KEY,                    0.0f },
                { UPDATING_USER_COOLDOWN_KEY,               0.0f },
                { GLOBAL_COOLDOWN_ENABLED,                  0.0f },
                { GLOBAL_FREQUENCY_CAP_ENABLED,             0.0f },
            }},
        });

        // SHOP PRICES
        SHOP_PRICES_ENABLED                 = new ABVariableBool("ShopPricesEnabled", false);

        SHOP_VARIABLES = new ABVariableDictionary( "Shop", new Dictionary<string, object>{
            { PRIMARY_CURRENCY_KEY,   new Dictionary<string, object>{
                { TIER_1_KEY,   new Dictionary<string, object>{
                    { VALUE_KEY,            50 },
                    { SALE_VALUE_KEY,       100 },
                    { PRODUCT_ID_KEY,       PRIMARY_CURRENCY_TIER_1_PRODUCT_ID_DEFAULT },
                    { SALE_PRODUCT_ID_KEY,  PRIMARY_CURRENCY_TIER_1_SALE_PRODUCT_ID_DEFAULT },
                }},
                { TIER_2_KEY,   new Dictionary<string, object>{
                    { VALUE_KEY,            300 },
                    { SALE_VALUE_KEY,       600 },
                    { PRODUCT_ID_KEY,       PRIMARY_CURRENCY_TIER_2_PRODUCT_ID_DEFAULT },
                    { SALE_PRODUCT_ID_KEY,  PRIMARY_CURRENCY_TIER_2_SALE_PRODUCT_ID_DEFAULT },
                }},
                { TIER_3_KEY,   new Dictionary<string, object>{
                    { VALUE_KEY,            750 },
                    { SALE_VALUE_KEY,       1500 },
                    { PRODUCT_ID_KEY,       PRIMARY_CURRENCY_TIER_3_PRODUCT_ID_DEFAULT },
                    { SALE_PRODUCT_ID_KEY,  PRIMARY_CURRENCY_TIER_3_SALE_PRODUCT_ID_DEFAULT },
                }},
                { TIER_4_KEY,   new Dictionary<string, object>{
                    { VALUE_KEY,            2000 },
                    { SALE_VALUE_KEY,       4000 },
                    { PRODUCT_ID_KEY,       PRIMARY_CURRENCY_TIER_4_PRODUCT_ID_DEFAULT },
                    { SALE_PRODUCT_ID_KEY,  PRIMARY_CURRENCY_TIER_4_SALE_PRODUCT_ID_DEFAULT },
                }},
            }},
            { PREMIUM_CURRENCY_KEY,   new Dictionary<string, object>{
                { TIER_1_KEY,   new Dictionary<string, object>{
                    { VALUE_KEY,            5 },
                    { PRODUCT_ID_KEY,       PREMIUM_CURRENCY_TIER_1_PRODUCT_ID_DEFAULT },
                }},
                { TIER_2_KEY,   new Dictionary<string, object>{
                    { VALUE_KEY,            30 },
                    { PRODUCT_ID_KEY,       PREMIUM_CURRENCY_TIER_2_PRODUCT_ID_DEFAULT },
                }},
                { TIER_3_KEY,   new Dictionary<string, object>{
                    { VALUE_KEY,            100 },
                    { PRODUCT_ID_KEY,       PREMIUM_CURRENCY_TIER_3_PRODUCT_ID_DEFAULT },
                }},
            }},
        });

        FREE_COINS_HIGHLIGHT_THRESHOLD = new ABVariableInt("FreeCoinsHighlightThreshold", 10);

        CASINO_MACHINE_ENABLED                  = new ABVariableBool("CasinoEnabled", true);
        CASINO_BOX_COLLIDER_COIN_COUNT_CUTOFF   = new ABVariableFloat("CasinoBoxColliderCoinCountCutoff", 50f);

        CHIP_DOZER_VARIABLES = new ABVariableDictionary( "ChipDozer", new Dictionary<string, object>{
            { BOX_COLLIDER_SIGMOID_KEY,  new Dictionary<string, object>{
                { ENABLED_KEY,                  false },
                { "YMin",                       10f },
                { "YRange",                     50f },
                { "Slope",                      0.1f },
                { "XOffset",                    1f },
            }},
            { PITCOLLIDER_SIGMOID_KEY,  new Dictionary<string, object>{
                { ENABLED_KEY,                  false },
                { "YMin",                       2.45f },
                { "YRange",                     0.775f },
                { "Slope",                      0.125f },
                { "XOffset",                    0.1f },
            }},
        });

        // PRIZE CLAW 2 CROSS PROMO
        PC2_TOASTER_ENABLED                  = new ABVariableBool("PrizeClawTwoToasterEnabled", false);
        PC2_TOASTER_DURATION                 = new ABVariableFloat("PrizeClawTwoToasterDuration", 31.0f);
        PC2_TOASTER_MIN_LEVEL                = new ABVariableInt("PrizeClawTwoToasterMinLevel", 4, 1);
        PC2_TOASTER_TOTAL_DAYS               = new ABVariableInt("PrizeClawTwoToasterTotalDays", 30, 1 );

        // GUMMY DROP AND PRIZE CLAW CROSS PROMO
        TOAST_VARIABLES = new ABVariableDictionary( "Toast", new Dictionary<string, object>{
            { GUMMY_DROP_KEY,               new Dictionary<string, object>{
                { ENABLED_KEY,                  false },
                { DURATION_KEY,                 31f },
                { MIN_LEVEL_KEY,                4 },
                { TOTAL_DAYS_KEY,               30 },
            }},
        });

        // REDIRECT URLS
        CROSS_PROMO_ATTRIBUTION_URL_VARIABLES = new ABVariableDictionary("CrossPromoAttributionURLs", new Dictionary<string, object> {
            { PRIZE_CLAW_TWO_KEY,               CROSS_PROMO_PRIZE_CLAW_2_URL_DEFAULT },
            { GUMMY_DROP_KEY,                 CROSS_PROMO_GUMMY_DROP_URL_DEFAULT },
        });

        // RUBBERBANDING
        PRIZELINE_RUBBERBANDING_ENABLED             = new ABVariableBool("PrizelineRubberbandingEnabled", false);
        SPECIAL_COIN_RUBBERBANDING_ENABLED          = new ABVariableBool("SpecialCoinRubberbandingEnabled", false);
        COIN_WEIGHT_REDUCTION_FACTOR                = new ABVariableFloat("CoinWeightReductionFactor", 2.0f);
        COIN_WEIGHT_INCREASE_PERCENT                = new ABVariableFloat("CoinWeightIncreasePercent", 0.1f);
        COIN_WEIGHT_INCREASE_CONSTANT               = new ABVariableFloat("CoinWeightIncreaseConstant", 5.0f);

        COIN_WEIGHTS_VARIABLES = new ABVariableDictionary( "CoinWeights", new Dictionary<string, object>{
            { "Blue",       new Dictionary<string, object>{
                { INITIAL_KEY,      50f },
                { MAX_KEY,          500f },
            }},
            { "Dollar",     new Dictionary<string, object>{
                { INITIAL_KEY,      25f },
                { MAX_KEY,          50f },
            }},
            { "GameCenter",    new Dictionary<string, object>{
                { INITIAL_KEY,      50f },
                { MAX_KEY,          500f },
            }},
            { "Gift",       new Dictionary<string, object>{
                { INITIAL_KEY,      50f },
                { MAX_KEY,          500f },
            }},
            { "Red",        new Dictionary<string, object>{
                { INITIAL_KEY,      50f },
                { MAX_KEY,          500f },
            }},
            { "Silver",     new Dictionary<string, object>{
                { INITIAL_KEY,      50f },
                { MAX_KEY,          500f },
            }},
            { "SilverBurst",    new Dictionary<string, object>{
                { INITIAL_KEY,      50f },
                { MAX_KEY,          500f },
            }},
            { "Speed",      new Dictionary<string, object>{
                { INITIAL_KEY,      50f },
                { MAX_KEY,          500f },
            }},
            { "Wall",       new Dictionary<string, object>{
                { INITIAL_KEY,      50f },
                { MAX_KEY,          500f },
            }},
            { "XP",         new Dictionary<string, object>{
                { INITIAL_KEY,      50f },
                { MAX_KEY,          500f },
            }},
        });

        CHIP_WEIGHTS_VARIABLES = new ABVariableDictionary( "ChipWeights", new Dictionary<string, object>{
            { "Dollar",     new Dictionary<string, object>{
                { INITIAL_KEY,      25f },
                { MAX_KEY,          50f },
            }},
            { "Gambler",    new Dictionary<string, object>{
                { INITIAL_KEY,      50f },
                { MAX_KEY,          500f },
            }},
            { "GiantRewarder",    new Dictionary<string, object>{
                { INITIAL_KEY,      50f },
                { MAX_KEY,          500f },
            }},
            { "Gift",       new Dictionary<string, object>{
                { INITIAL_KEY,      50f },
                { MAX_KEY,          500f },
            }},
            { "Silver",       new Dictionary<string, object>{
                { INITIAL_KEY,      50f },
                { MAX_KEY,          500f },
            }},
            { SLOTS_KEY,       new Dictionary<string, object>{
                { INITIAL_KEY,      50f },
                { MAX_KEY,          500f },
            }},
            { "Wall",         new Dictionary<string, object>{
                { INITIAL_KEY,      50f },
                { MAX_KEY,          500f },
            }},
            { "XP",         new Dictionary<string, object>{
                { INITIAL_KEY,      50f },
                { MAX_KEY,          500f },
            }},
        });

        PHYSICS_VARIABLES = new ABVariableDictionary( "Physics", new Dictionary<string, object>{
            { "FixedTimeStep", FIXED_DELTA_TIME_DEFAULT },
        });
    }
#endregion // Constructor

#region Error handling
    private static bool s_initialize_called = false;
#endregion // Error handling
    
#region Properties

#region Regen
    // returns the base amount for how much of the daily limit is given to the user after a new day
    public static int REGEN_LIMIT_BASE
    {
        get
        {
            var _result = 0;                        // default is 0 (no refresh)
            try
            {
                _result = Convert.ToInt32(REGEN_LIMIT_VARIABLES.Value[REGEN_LIMIT_BASE_KEY]);
            }
            catch (Exception)
            {
                return 0;
            }
            return _result;
        }
    }
    // default is 30 seconds if online
    public static int ONLINE_REGEN_BASE_SECONDS
    {
        get
        {
            var _result = 30;                       // default is 30 seconds ( 0.5 minutes )
            try
            {
                _result = Convert.ToInt32(REGEN_LIMIT_VARIABLES.Value[ONLINE_REGEN_BASE_KEY]);
            }
            catch (Exception)
            {
                return 30;
            }
            return _result < 1 ? 30 : _result;      // if the value is less than 1, return the default
        }
    }
    // default is 540 seconds if not online
    public static int OFFLINE_REGEN_BASE_SECONDS
    {
        get
        {
            var _result = 540;                      // default is 540 seconds ( 9 minutes )
            try
            {
                _result = Convert.ToInt32(REGEN_LIMIT_VARIABLES.Value[OFFLINE_REGEN_BASE_KEY]);
            }
            catch (Exception)
            {
                return 540;
            }
            return _result < 1 ? 540 : _result;      // if the value is less than 1, return the default
        }
    }
#endregion // Regen

#region FTUE Sections bool get
    public static bool FTUE_TUTORIAL_ENABLED
    {
        get
        {
            var _result = false;
            try
            {
                _result = (bool)FTUE_VARIABLES.Value[TUTORIAL_ENABLED_KEY];
            }
            catch (Exception)
            {
                return false;
            }
            return _result;
        }
    }
    public static bool FTUE_COLLECTION_SECTION_ENABLED
    {
        get
        {
            var _result = false;
            try
            {
                _result = (bool)FTUE_VARIABLES.Value[COLLECTION_SECTION_ENABLED_KEY];
            }
            catch (Exception)
            {
                return false;
            }
            return _result;
        }
    }
    public static bool FTUE_PRIZE_SECTION_ENABLED
    {
        get
        {
            var _result = false;
            try
            {
                _result = (bool)FTUE_VARIABLES.Value[PRIZE_SECTION_ENABLED_KEY];
            }
            catch (Exception)
            {
                return false;
            }
            return _result;
        }
    }
#endregion // FTUE Sections bool get

#region Premium Currency
    // the cost of the prize line tier unlock
    public static int PREMIUM_CURRENCY_COST_PRIZE_LINE_TIER_UNLOCK
    {
        get
        {
            var _result = 10;                       // default is 10 dozer dollars for this item
            try
            {
                _result = Convert.ToInt32(((PREMIUM_CURRENCY_VARIABLES.Value[COST_KEY]
                    as Dictionary<string, object>)[MISC_KEY]
                    as Dictionary<string, object>)[PRIZE_LINE_TIER_UNLOCK_KEY]);
            }
            catch (Exception)
            {
                return 10;
            }
            return _result < 1 ? 10 : _result;      // less than 1 = invalid
        }
    }
    // the cost of a prize impulse spawn
    public static int PREMIUM_CURRENCY_COST_IMPULSE_SPAWN
    {
        get
        {
            var _result = 3;                        // default is 3 dozer dollars for this item
            try
            {
                _result = Convert.ToInt32(((PREMIUM_CURRENCY_VARIABLES.Value[COST_KEY]
                    as Dictionary<string, object>)[MISC_KEY]
                    as Dictionary<string, object>)[IMPULSE_SPAWN_KEY]);
            }
            catch (Exception)
            {
                return 3;
            }
            return _result < 1 ? 3 : _result;       // less than 1 = invalid
        }
    }
    // the cost of a prize impulse save
    public static int PREMIUM_CURRENCY_COST_IMPULSE_SAVE
    {
        get
        {
            var _result = 3;                        // default is 3 dozer dollars for this item
            try
            {
                _result = Convert.ToInt32(((PREMIUM_CURRENCY_VARIABLES.Value[COST_KEY]
                    as Dictionary<string, object>)[MISC_KEY]
                    as Dictionary<string, object>)[IMPULSE_SAVE_KEY]);
            }
            catch (Exception)
            {
                return 3;
            }
            return _result < 1 ? 3 : _result;       // less than 1 = invalid
        }
    }
    // the cost of a coin shower bonus item
    public static int PREMIUM_CURRENCY_COST_COIN_SHOWER
    {
        get
        {
            var _result = 5;                        // default is 5 dozer dollars for this item
            try
            {
                _result = Convert.ToInt32(((PREMIUM_CURRENCY_VARIABLES.Value[COST_KEY]
                    as Dictionary<string, object>)[BONUS_ITEM_KEY]
                    as Dictionary<string, object>)[COIN_SHOWER_KEY]);
            }
            catch (Exception)
            {
                return 5;
            }
            return _result < 1 ? 5 : _result;       // less than 1 = invalid
        }
    }
    // the cost of a coin wall bonus item
    public static int PREMIUM_CURRENCY_COST_COIN_WALL
    {
        get
        {
            var _result = 3;                        // default is 3 dozer dollars for this item
            try
            {
                _result = Convert.ToInt32(((PREMIUM_CURRENCY_VARIABLES.Value[COST_KEY]
                    as Dictionary<string, object>)[BONUS_ITEM_KEY]
                    as Dictionary<string, object>)[COIN_WALL_KEY]);
            }
            catch (Exception)
            {
                return 3;
            }
            return _result < 1 ? 3 : _result;       // less than 1 = invalid
        }
    }
    // the cost of a prize box bonus item
    public static int PREMIUM_CURRENCY_COST_PRIZE_BOX
    {
        get
        {
            var _result = 5;                        // default is 5 dozer dollars for this item
            try
            {
                _result = Convert.ToInt32(((PREMIUM_CURRENCY_VARIABLES.Value[COST_KEY]
                    as Dictionary<string, object>)[BONUS_ITEM_KEY]
                    as Dictionary<string, object>)[PRIZE_BOX_KEY]);
            }
            catch (Exception)
            {
                return 5;
            }
            return _result < 1 ? 5 : _result;       // less than 1 = invalid
        }
    }
    // the cost of a gift coin bonus item
    public static int PREMIUM_CURRENCY_COST_GIFT_COIN
    {
        get
        {
            var _result = 5;                        // default is 5 dozer dollars for this item
            try
            {
                _result = Convert.ToInt32(((PREMIUM_CURRENCY_VARIABLES.Value[COST_KEY]
                    as Dictionary<string, object>)[BONUS_ITEM_KEY]
                    as Dictionary<string, object>)[GIFT_COIN_KEY]);
            }
            catch (Exception)
            {
                return 5;
            }
            return _result < 1 ? 5 : _result;       // less than 1 = invalid
        }
    }
    // the cost of a giant coin bonus item
    public static int PREMIUM_CURRENCY_COST_GIANT_COIN
    {
        get
        {
            var _result = 5;                        // default is 5 dozer dollars for this item
            try
            {
                _result = Convert.ToInt32(((PREMIUM_CURRENCY_VARIABLES.Value[COST_KEY]
                    as Dictionary<string, object>)[BONUS_ITEM_KEY]
                    as Dictionary<string, object>)[GIANT_COIN_KEY]);
            }
            catch (Exception)
            {
                return 5;
            }
            return _result < 1 ? 5 : _result;       // less than 1 = invalid
        }
    }
    // the cost of a chance chip bonus item
    public static int PREMIUM_CURRENCY_COST_CHANCE_CHIP
    {
        get
        {
            var _result = 5;                        // default is 5 dozer dollars for this item
            try
            {
                _result = Convert.ToInt32(((PREMIUM_CURRENCY_VARIABLES.Value[COST_KEY]
                    as Dictionary<string, object>)[BONUS_ITEM_KEY]
                    as Dictionary<string, object>)[CHANCE_CHIP_KEY]);
            }
            catch (Exception)
            {
                return 5;
            }
            return _result < 1 ? 5 : _result;       // less than 1 = invalid
        }
    }
    // the cost of a speed coin bonus item
    public static int PREMIUM_CURRENCY_COST_SPEED_COIN
    {
        get
        {
            var _result = 3;                        // default is 3 dozer dollars for this item
            try
            {
                _result = Convert.ToInt32(((PREMIUM_CURRENCY_VARIABLES.Value[COST_KEY]
                    as Dictionary<string, object>)[BONUS_ITEM_KEY]
                    as Dictionary<string, object>)[SPEED_COIN_KEY]);
            }
            catch (Exception)
            {
                return 3;
            }
            return _result < 1 ? 3 : _result;       // less than 1 = invalid
        }
    }
    
    // the number of dozer dollars it costs to roll the 1st tier in SlotSpins
    private static int PREMIUM_CURRENCY_COST_SLOT_SPINS_TIER_1
    {
        get
        {
            var _result = 3;                        // default is 3 dozer dollars for this item
            try
            {
                _result = Convert.ToInt32(((PREMIUM_CURRENCY_VARIABLES.Value[COST_KEY]
                    as Dictionary<string, object>)[SLOT_SPINS_KEY]
                    as Dictionary<string, object>)[SLOT_SPINS_TIER_1_KEY]);
            }
            catch (Exception)
            {
                return 3;
            }
            return _result < 1 ? 3 : _result;       // less than 1 = invalid
        }
    }
    // the number of dozer dollars it costs to roll the 2nd tier in SlotSpins
    private static int PREMIUM_CURRENCY_COST_SLOT_SPINS_TIER_2
    {
        get
        {
            var _result = 6;                        // default is 6 dozer dollars for this item
            try
            {
                _result = Convert.ToInt32(((PREMIUM_CURRENCY_VARIABLES.Value[COST_KEY]
                    as Dictionary<string, object>)[SLOT_SPINS_KEY]
                    as Dictionary<string, object>)[SLOT_SPINS_TIER_2_KEY]);
            }
            catch (Exception)
            {
                return 6;
            }
            return _result < 1 ? 6 : _result;       // less than 1 = invalid
        }
    }
    // the number of dozer dollars it costs to roll the final tier in SlotSpins
    private static int PREMIUM_CURRENCY_COST_SLOT_SPINS_TIER_3
    {
        get
        {
            var _result = 10;                       // default is 10 dozer dollars for this item
            try
            {
                _result = Convert.ToInt32(((PREMIUM_CURRENCY_VARIABLES.Value[COST_KEY]
                    as Dictionary<string, object>)[SLOT_SPINS_KEY]
                    as Dictionary<string, object>)[SLOT_SPINS_TIER_3_KEY]);
            }
            catch (Exception)
            {
                return 10;
            }
            return _result < 1 ? 10 : _result;      // less than 1 = invalid
        }
    }
    // the cost of a slot spins based off of the id
    public static int get_slot_spin_cost( string id )
    {
        if ( id == SLOT_SPINS_TIER_1_KEY )
        {
            return PREMIUM_CURRENCY_COST_SLOT_SPINS_TIER_1;
        }
        else if ( id == SLOT_SPINS_TIER_2_KEY )
        {
            return PREMIUM_CURRENCY_COST_SLOT_SPINS_TIER_2;
        }
        else if ( id == SLOT_SPINS_TIER_3_KEY )
        {
            return PREMIUM_CURRENCY_COST_SLOT_SPINS_TIER_3;
        }
        // default to tier 1 if the id is not valid
        return PREMIUM_CURRENCY_COST_SLOT_SPINS_TIER_1;
    }

    // unlocks a puzzle based off of the id
    public static int get_puzzle_unlock_cost( string id )
    {
        var _result = 10;                        // default is 10 dozer dollars for this item
        try
        {
            _result = Convert.ToInt32(((PREMIUM_CURRENCY_VARIABLES.Value[COST_KEY]
                as Dictionary<string, object>)[PUZZLES_KEY]
                as Dictionary<string, object>)[id]);
        }
        catch (Exception)
        {
            return 10;
        }
        return _result < 1 ? 10 : _result;      // less than 1 = invalid
    }

    // the number of dozer dollars to notify with a button for
    public static int DOZER_DOLLAR_EARN_NOTIFICATIONS
    {
        get
        {
            var _result = 1;
            try
            {
                _result = Convert.ToInt32((((PREMIUM_CURRENCY_VARIABLES.Value[EARN_KEY] as Dictionary<string, object>)[MISC_KEY]
                    as Dictionary<string, object>)[NOTIFICATIONS_KEY]));
            }
            catch (Exception)
            {
                return 1;
            }
            return _result < 1 ? 1 : _result;      // less than 1 = invalid
        }
    }

    // the dozer dollars earned for a puzzle based off of the id
    public static int[] get_puzzle_dozer_dollar_earnings( string id )
    {
        var _result = new int[1] { 1 };
        try
        {
            var _valid_string = ((PREMIUM_CURRENCY_VARIABLES.Value[EARN_KEY]
                as Dictionary<string, object>)[PUZZLES_KEY]
                as Dictionary<string, object>)[id].ToString().Split(',');
            _result = new int[_valid_string.Length];
            for( int i = 0; i < _valid_string.Length; ++ i )
            {
                _result[i] = Convert.ToInt32(_valid_string[i]);
            };            
        }
        catch (Exception)
        {
            var _default_valid_string = ((PREMIUM_CURRENCY_VARIABLES.DefaultValue[EARN_KEY]
                as Dictionary<string, object>)[PUZZLES_KEY]
                as Dictionary<string, object>)[id].ToString().Split(',');
            _result = new int[_default_valid_string.Length];
            for( int i = 0; i < _default_valid_string.Length; ++ i )
            {
                _result[i] = Convert.ToInt32(_default_valid_string[i]);
            };  
            return _result;
        }
        
        return _result;
    }

    // the cost to get attempt a minigame early or move in a tutorial
    public static int get_puzzle_timer_override_cost( string id )
    {
        var _result = 3;                        // default is 3 dozer dollars for this item
        try
        {
            _result = Convert.ToInt32((((PREMIUM_CURRENCY_VARIABLES.Value[EARN_KEY]
                as Dictionary<string, object>)[PUZZLES_KEY]
                as Dictionary<string, object>)[id]));
        }
        catch (Exception)
        {
            return Convert.ToInt32((((PREMIUM_CURRENCY_VARIABLES.DefaultValue[EARN_KEY]
                as Dictionary<string, object>)[PUZZLES_KEY]
                as Dictionary<string, object>)[id]));
        }
        return _result < 1 ? 3 : _result;       // less than 1 = invalid
    }
#endregion // Premium Currency

#region Interstitials
    public static float get_interstitial_value( string placement, string variable_name )
    {
        var _result = 0.0f;
        try
        {
            _result = Convert.ToSingle((INTERSTITIAL_VARIABLES.Value[placement] as Dictionary<string, object>)[variable_name]);
        }
        catch (Exception)
        {
            return Convert.ToSingle((INTERSTITIAL_VARIABLES.DefaultValue[placement] as Dictionary<string, object>)[variable_name]);
        }
        return _result;
    }
#endregion // Interstitials

#region Shop
    public static int get_shop_value_int( string currency_key, string tier_key, string variable_name )
    {
        var _result = 0;
        try
        {
            _result = Convert.ToInt32(((SHOP_VARIABLES.Value[currency_key] 
                as Dictionary<string, object>)[tier_key]
                as Dictionary<string, object>)[variable_name]);
        }
        catch (Exception)
        {
            return Convert.ToInt32(((SHOP_VARIABLES.DefaultValue[currency_key] 
                as Dictionary<string, object>)[tier_key] 
                as Dictionary<string, object>)[variable_name]);
        }
        return _result;
    }
    public static string get_shop_value_string( string currency_key, string tier_key, string variable_name )
    {
        string _result = null;
        try
        {
            _result = ((SHOP_VARIABLES.Value[currency_key] 
                as Dictionary<string, object>)[tier_key] 
                as Dictionary<string, object>)[variable_name].ToString();
        }
        catch (Exception)
        {
            return ((SHOP_VARIABLES.DefaultValue[currency_key] 
                as Dictionary<string, object>)[tier_key] 
                as Dictionary<string, object>)[variable_name].ToString();
        }
        return _result;
    }
    private static object get_shop_value( string currency_key, string tier_key, string variable_name )
    {
        object _result = null;             
        try
        {
            _result = ((SHOP_VARIABLES.Value[currency_key] 
                as Dictionary<string, object>)[tier_key] 
                as Dictionary<string, object>)[variable_name];
        }
        catch (Exception)
        {
            return ((SHOP_VARIABLES.DefaultValue[currency_key] 
                as Dictionary<string, object>)[tier_key] 
                as Dictionary<string, object>)[variable_name];
        }
        return _result;
    }
#endregion // Shop

#region Chip Dozer
    public static bool CASINO_BOX_COLLIDER_ENABLED
    {
        get
        {
            var _result = false;
            try
            {
                _result = Convert.ToBoolean((CHIP_DOZER_VARIABLES.Value[BOX_COLLIDER_SIGMOID_KEY]
                    as Dictionary<string, object>)[ENABLED_KEY]);
            }
            catch (Exception)
            {
                return false;
            }
            return _result;
        }
    }
    public static Sigmoid CASINO_BOX_COLLIDER_SIGMOID
    {
        get
        {
            var _result = (Sigmoid)null;
            try
            {
                _result = new Sigmoid(
                    Convert.ToSingle((CHIP_DOZER_VARIABLES.Value[BOX_COLLIDER_SIGMOID_KEY]
                        as Dictionary<string, object>)["YMin"]),
                    Convert.ToSingle((CHIP_DOZER_VARIABLES.Value[BOX_COLLIDER_SIGMOID_KEY]
                        as Dictionary<string, object>)["YRange"]),
                    Convert.ToSingle((CHIP_DOZER_VARIABLES.Value[BOX_COLLIDER_SIGMOID_KEY]
                        as Dictionary<string, object>)["Slope"]),
                    Convert.ToSingle((CHIP_DOZER_VARIABLES.Value[BOX_COLLIDER_SIGMOID_KEY]
                        as Dictionary<string, object>)["XOffset"])
                );
            }
            catch (Exception)
            {
                return new Sigmoid(
                    Convert.ToSingle((CHIP_DOZER_VARIABLES.DefaultValue[BOX_COLLIDER_SIGMOID_KEY]
                        as Dictionary<string, object>)["YMin"]),
                    Convert.ToSingle((CHIP_DOZER_VARIABLES.DefaultValue[BOX_COLLIDER_SIGMOID_KEY]
                        as Dictionary<string, object>)["YRange"]),
                    Convert.ToSingle((CHIP_DOZER_VARIABLES.DefaultValue[BOX_COLLIDER_SIGMOID_KEY]
                        as Dictionary<string, object>)["Slope"]),
                    Convert.ToSingle((CHIP_DOZER_VARIABLES.DefaultValue[BOX_COLLIDER_SIGMOID_KEY]
                        as Dictionary<string, object>)["XOffset"])
                );
            }
            return _result;
        }
    }
    public static bool CASINO_PIT_COLLIDER_ENABLED
    {
        get
        {
            var _result = false;
            try
            {
                _result = Convert.ToBoolean((CHIP_DOZER_VARIABLES.Value[PITCOLLIDER_SIGMOID_KEY]
                    as Dictionary<string, object>)[ENABLED_KEY]);
            }
            catch (Exception)
            {
                return false;
            }
            return _result;
        }
    }
    public static Sigmoid CASINO_PIT_COLLIDER_SIGMOID
    {
        get
        {
            var _result = (Sigmoid)null;
            try
            {
                _result = new Sigmoid(
                    Convert.ToSingle((CHIP_DOZER_VARIABLES.Value[PITCOLLIDER_SIGMOID_KEY]
                        as Dictionary<string, object>)["YMin"]),
                    Convert.ToSingle((CHIP_DOZER_VARIABLES.Value[PITCOLLIDER_SIGMOID_KEY]
                        as Dictionary<string, object>)["YRange"]),
                    Convert.ToSingle((CHIP_DOZER_VARIABLES.Value[PITCOLLIDER_SIGMOID_KEY]
                        as Dictionary<string, object>)["Slope"]),
                    Convert.ToSingle((CHIP_DOZER_VARIABLES.Value[PITCOLLIDER_SIGMOID_KEY]
                        as Dictionary<string, object>)["XOffset"])
                );
            }
            catch (Exception)
            {
                return new Sigmoid(
                    Convert.ToSingle((CHIP_DOZER_VARIABLES.DefaultValue[PITCOLLIDER_SIGMOID_KEY]
                        as Dictionary<string, object>)["YMin"]),
                    Convert.ToSingle((CHIP_DOZER_VARIABLES.DefaultValue[PITCOLLIDER_SIGMOID_KEY]
                        as Dictionary<string, object>)["YRange"]),
                    Convert.ToSingle((CHIP_DOZER_VARIABLES.DefaultValue[PITCOLLIDER_SIGMOID_KEY]
                        as Dictionary<string, object>)["Slope"]),
                    Convert.ToSingle((CHIP_DOZER_VARIABLES.DefaultValue[PITCOLLIDER_SIGMOID_KEY]
                        as Dictionary<string, object>)["XOffset"])
                );
            }
            return _result;
        }
    }
#endregion // Chip Dozer

#region Toasters

#region Gummy Drop
    public static bool GUMMY_DROP_TOASTER_ENABLED
    {
        get
        {
            var _result = false;
            try
            {
                _result = (bool)(TOAST_VARIABLES.Value[GUMMY_DROP_KEY]
                    as Dictionary<string, object>)[ENABLED_KEY];
            }
            catch (Exception)
            {
                return false;
            }
            return _result;
        }
    }
    public static float GUMMY_DROP_DURATION
    {
        get
        {
            var _result = 31f;
            try
            {
                _result = Convert.ToSingle((TOAST_VARIABLES.Value[GUMMY_DROP_KEY]
                    as Dictionary<string, object>)[DURATION_KEY]);
            }
            catch (Exception)
            {
                return 31f;
            }
            return _result;
        }
    }
    public static int GUMMY_DROP_MIN_LEVEL
    {
        get
        {
            var _result = 4;
            try
            {
                _result = Convert.ToInt32((TOAST_VARIABLES.Value[GUMMY_DROP_KEY]
                    as Dictionary<string, object>)[MIN_LEVEL_KEY]);
            }
            catch (Exception)
            {
                return 4;
            }
            return _result < 1 ? 4 : _result;      // less than 1 = invalid
        }
    }
    public static int GUMMY_DROP_TOTAL_DAYS
    {
        get
        {
            var _result = 30;
            try
            {
                _result = Convert.ToInt32((TOAST_VARIABLES.Value[GUMMY_DROP_KEY]
                    as Dictionary<string, object>)[TOTAL_DAYS_KEY]);
            }
            catch (Exception)
            {
                return 30;
            }
            return _result < 1 ? 30 : _result;      // less than 1 = invalid
        }
    }
#endregion // Gummy Drop
#endregion // Toasters

#region Redirect URLs
    public static string CROSS_PROMO_PRIZE_CLAW_2_URL
    {
        get
        {
            var _result = CROSS_PROMO_PRIZE_CLAW_2_URL_DEFAULT;
            try
            {
                _result = CROSS_PROMO_ATTRIBUTION_URL_VARIABLES.Value[PRIZE_CLAW_TWO_KEY].ToString();
            }
            catch (Exception)
            {
                return CROSS_PROMO_PRIZE_CLAW_2_URL_DEFAULT;
            }
            return _result;
        }
    }
    public static string CROSS_PROMO_GUMMY_DROP_URL
    {
        get
        {
            var _result = CROSS_PROMO_GUMMY_DROP_URL_DEFAULT;
            try
            {
                _result = CROSS_PROMO_ATTRIBUTION_URL_VARIABLES.Value[GUMMY_DROP_KEY].ToString();
            }
            catch (Exception)
            {
                return CROSS_PROMO_GUMMY_DROP_URL_DEFAULT;
            }
            return _result;
        }
    }

    public static string get_cross_promo_url( AppType app_type )
    {
        switch( app_type )
        {
        case AppType.PrizeClawTwo:          return CROSS_PROMO_PRIZE_CLAW_2_URL;
        }

        return string.Empty;
    }
#endregion // Redirect URLs

#region Coin/Chip Rubberbanding
    // how aggresively do dupes effect chances
    public static float get_coin_weights_value( int machine_type, string coin, string variable_name )
    {
        var _result = 0.0f;
        try
        {
            if ( machine_type == (int)MachineType.COIN_DOZER )
            {
                _result = Convert.ToSingle((COIN_WEIGHTS_VARIABLES.Value[coin] as Dictionary<string, object>)[variable_name]);
            }
            else    // CHIP_DOZER
            {
                _result = Convert.ToSingle((CHIP_WEIGHTS_VARIABLES.Value[coin] as Dictionary<string, object>)[variable_name]);
            }
        }
        catch (Exception)
        {
            return 0.0f;
        }
        return _result;
    }
#endregion // Coin/Chip Rubberbanding

#region ChaosFreakQuest - (use if reset button ever stops working on droid somehow)
    public static float FIXED_DELTA_TIME
    {
        get
        {
            var _result = FIXED_DELTA_TIME_DEFAULT;
            try
            {
                _result = Convert.ToSingle(PHYSICS_VARIABLES.Value["FixedTimeStep"]);
            }
            catch (Exception)
            {
                return FIXED_DELTA_TIME_DEFAULT;
            }
            return (_result < FIXED_DELTA_TIME_MIN || _result > FIXED_DELTA_TIME_MAX) ? FIXED_DELTA_TIME_DEFAULT : _result;
        }
    }
#endregion // ChaosFreakQuest

#endregion // Properties

#region Methods

    public static void initialize()
    {
        // only allow this method to be called 1 time per game launch
        if ( s_initialize_called ) 
        {
            return;
        }
        // mark this flag that this method was called
        s_initialize_called = true;
    }

    // default get
    // finds an ABVariable by name
    public static ABVariableBase find( string name )
    {
        return ABVariableBase.find( name );
    }

    // bool get
    // finds an ABVariableBool by name
    public static bool get_bool( string name )
    {
        var _variable = ABVariableBase.find( name ) as ABVariableBool;
        if ( _variable == null )
            return false;
        return _variable.Value;
    }

    // int get
    // finds an ABVariableInt by name
    public static int get_int( string name )
    {
        var _variable = ABVariableBase.find( name ) as ABVariableInt;
        if ( _variable == null )
            return 0;
        return _variable.Value;
    }

    // float get
    // finds an ABVariableFloat by name
    public static float get_float( string name )
    {
        var _variable = ABVariableBase.find( name ) as ABVariableFloat;
        if ( _variable == null )
            return 0.0f;
        return _variable.Value;
    }

    // string get
    // finds an ABVariableString by name
    public static string get_string( string name )
    {
        var _variable = ABVariableBase.find( name ) as ABVariableString;
        if ( _variable == null )
            return string.Empty;
        return _variable.Value;
    }
#endregion // Methods
}
