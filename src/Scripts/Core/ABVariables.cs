/*
 * Declares the game's tunable settings as shared static readonly variables, each built from a
 * string key and a default value, and grouped by feature: coin spawn weights, balance, toasts,
 * mystery box rewards, premium currency costs and first-session spawn scripts. Code can read a
 * setting either through its field or by its key through the typed get_ helpers. Those helpers
 * pass the key to ABVariableBase.find and return a fallback when the lookup yields nothing of the
 * requested variable type. IsImpulseSaveEnabled turns one string setting into a flag.
 */
using System;

using UnityEngine;

// Class for holding global variables.

public class ABVariables
{
	/* ================================================================
	// Weights for the custom coin distribution
	================================================================ */
	public static readonly ABVariableFloat COIN_WEIGHT_BLUE_INITIAL = new ABVariableFloat("CoinWeights.Blue.Initial", 50);
	/// <summary>
	/// Dollar is the only coin kind whose initial weight default is 25 rather than 50.
	/// </summary>
	public static readonly ABVariableFloat COIN_WEIGHT_DOLLAR_INITIAL = new ABVariableFloat("CoinWeights.Dollar.Initial", 25);
	public static readonly ABVariableFloat COIN_WEIGHT_GIFT_INITIAL = new ABVariableFloat("CoinWeights.Gift.Initial", 50);
	public static readonly ABVariableFloat COIN_WEIGHT_RED_INITIAL = new ABVariableFloat("CoinWeights.Red.Initial", 50);
	public static readonly ABVariableFloat COIN_WEIGHT_SILVER_INITIAL = new ABVariableFloat("CoinWeights.Silver.Initial", 50);
	public static readonly ABVariableFloat COIN_WEIGHT_SILVER_BURST_INITIAL = new ABVariableFloat("CoinWeights.SilverBurst.Initial", 50);
	public static readonly ABVariableFloat COIN_WEIGHT_WALL_INITIAL = new ABVariableFloat("CoinWeights.Wall.Initial", 50);
	public static readonly ABVariableFloat COIN_WEIGHT_XP_INITIAL = new ABVariableFloat("CoinWeights.XP.Initial", 50);
	public static readonly ABVariableFloat COIN_WEIGHT_SCRATCH_OFF_INITIAL = new ABVariableFloat("CoinWeights.ScratchOff.Initial", 50);
	public static readonly ABVariableFloat COIN_WEIGHT_QUEST_INITIAL = new ABVariableFloat("CoinWeights.Quest.Initial", 50);
	public static readonly ABVariableFloat COIN_WEIGHT_WHEEL_INITIAL = new ABVariableFloat("CoinWeights.Wheel.Initial", 50);
    public static readonly ABVariableFloat COIN_WEIGHT_GHOST_INITIAL = new ABVariableFloat("CoinWeights.Ghost.Initial", 50);
    public static readonly ABVariableFloat COIN_WEIGHT_MOON_INITIAL = new ABVariableFloat("CoinWeights.Moon.Initial", 50);
    public static readonly ABVariableFloat COIN_WEIGHT_SLOTS_INITIAL = new ABVariableFloat("CoinWeights.Slots.Initial", 50);
    public static readonly ABVariableFloat COIN_WEIGHT_CHIP_STACK_INITIAL = new ABVariableFloat("CoinWeights.ChipStack.Initial", 50);
    /// <summary>
    /// The key says InstantBoostFrost while the field says FROST_COIN, so a lookup by name must use
    /// the key string, not a form of the field name.
    /// </summary>
    public static readonly ABVariableFloat COIN_WEIGHT_FROST_COIN_INITIAL = new ABVariableFloat("CoinWeights.InstantBoostFrost.Initial", 50);

	/// <summary>
	/// Each Max pairs with the Initial above that has the same coin segment in its key; most
	/// defaults are 500, ten times their initial 50.
	/// </summary>
	public static readonly ABVariableFloat COIN_WEIGHT_BLUE_MAX = new ABVariableFloat("CoinWeights.Blue.Max", 500);
	/// <summary>
	/// Dollar again differs: its max of 50 is only twice its initial 25, where the other kinds
	/// allow ten times.
	/// </summary>
	public static readonly ABVariableFloat COIN_WEIGHT_DOLLAR_MAX = new ABVariableFloat("CoinWeights.Dollar.Max", 50);
	public static readonly ABVariableFloat COIN_WEIGHT_GIFT_MAX = new ABVariableFloat("CoinWeights.Gift.Max", 500);
	public static readonly ABVariableFloat COIN_WEIGHT_RED_MAX = new ABVariableFloat("CoinWeights.Red.Max", 500);
	public static readonly ABVariableFloat COIN_WEIGHT_SILVER_MAX = new ABVariableFloat("CoinWeights.Silver.Max", 500);
	public static readonly ABVariableFloat COIN_WEIGHT_SILVER_BURST_MAX = new ABVariableFloat("CoinWeights.SilverBurst.Max", 500);
	public static readonly ABVariableFloat COIN_WEIGHT_WALL_MAX = new ABVariableFloat("CoinWeights.Wall.Max", 500);
	public static readonly ABVariableFloat COIN_WEIGHT_XP_MAX = new ABVariableFloat("CoinWeights.XP.Max", 500);
	public static readonly ABVariableFloat COIN_WEIGHT_SCRATCH_OFF_MAX = new ABVariableFloat("CoinWeights.ScratchOff.Max", 500);
	public static readonly ABVariableFloat COIN_WEIGHT_QUEST_MAX = new ABVariableFloat("CoinWeights.Quest.Max", 500);
	public static readonly ABVariableFloat COIN_WEIGHT_WHEEL_MAX = new ABVariableFloat("CoinWeights.Wheel.Max", 500);
    public static readonly ABVariableFloat COIN_WEIGHT_GHOST_MAX = new ABVariableFloat("CoinWeights.Ghost.Max", 500);
    public static readonly ABVariableFloat COIN_WEIGHT_MOON_MAX = new ABVariableFloat("CoinWeights.Moon.Max", 500);
    public static readonly ABVariableFloat COIN_WEIGHT_SLOTS_MAX = new ABVariableFloat("CoinWeights.Slots.Max", 500);
    public static readonly ABVariableFloat COIN_WEIGHT_CHIP_STACK_MAX = new ABVariableFloat("CoinWeights.ChipStack.Max", 500);
    public static readonly ABVariableFloat COIN_WEIGHT_FROST_COIN_MAX = new ABVariableFloat("CoinWeights.InstantBoostFrost.Max", 500);

    /* ================================================================
    // Game Balance
    ================================================================ */
    public static readonly ABVariableInt GAME_BALANCE_COIN_THRESHOLD = new ABVariableInt("GameBalance.CoinThreshold", 1000000);
    public static readonly ABVariableFloat GAME_BALANCE_COIN_TRANSFORM_Z_LOWER_BOUND = new ABVariableFloat("GameBalance.CoinTransformZLowerBound", -2.0f, -2.0f, 0);

    /* ================================================================
    // Special Coin Spawn System
    ================================================================ */
    public static readonly ABVariableBool SPECIAL_COIN_RUBBERBANDING_ENABLED = new ABVariableBool("SpecialCoinRubberbandingEnabled", false);
    /// <summary>
    /// These three keys have no group prefix, unlike the CoinWeights keys, so get_float must be
    /// called with exactly these strings; the flag above defaults to false.
    /// </summary>
    public static readonly ABVariableFloat COIN_WEIGHT_REDUCTION_FACTOR = new ABVariableFloat("CoinWeightReductionFactor", 2.0f);
    public static readonly ABVariableFloat COIN_WEIGHT_INCREASE_PERCENT = new ABVariableFloat("CoinWeightIncreasePercent", 0.1f);
    public static readonly ABVariableFloat COIN_WEIGHT_INCREASE_CONSTANT = new ABVariableFloat("CoinWeightIncreaseConstant", 5f);

	// Game balance for wall rules
	public static readonly ABVariableBool GAME_BALANCE_COIN_WALL_RULES = new ABVariableBool("GameBalance.CoinWallRules", false);

    // Level to unlock fortune wheel
    public static readonly ABVariableInt SPIN_WHEEL_UNLOCK_LEVEL = new ABVariableInt("FortuneWheel.UnlockLevel", 6);

    /* ================================================================
    // Starting layout index
    ================================================================ */
    public static readonly ABVariableInt STARTING_LAYOUT_INDEX = new ABVariableInt("StartingLayoutIndex", 0, 0);

    /* ================================================================
    // Boost dialog sale
    ================================================================ */
    public static readonly ABVariableBool BOOST_SALE_ENABLED = new ABVariableBool("BoostDialogSystem.SaleEnabled", false);
    public static readonly ABVariableFloat BOOST_SALE_PERCENTAGE_VALUE = new ABVariableFloat("BoostDialogSystem.SalePercentage", 0.5f, 0);

    /// <summary>
    /// Start and end are plain strings, so any reader must parse them itself; both defaults use a
    /// yyyy-MM-ddTHH:mm:ss layout with no time zone, and the end default sits at the last second of
    /// its day.
    /// </summary>
    public static readonly ABVariableString BOOST_SALE_START_DATE = new ABVariableString("BoostDialogSystem.SaleDuration.StartDate", "2016-09-01T00:00:00");
    public static readonly ABVariableString BOOST_SALE_END_DATE = new ABVariableString("BoostDialogSystem.SaleDuration.EndDate", "2016-09-30T23:59:59");

    /* ================================================================
    // Timestep
    ================================================================ */
    public static readonly ABVariableFloat FIXED_DELTA_TIME = new ABVariableFloat("Physics.FixedTimeStep", 0.027f, 0.021f, 0.029f);

    /* ================================================================
    // Toasts
    ================================================================ */
    public static readonly ABVariableBool TOAST_GLOBAL_SHOW_CONFIRMATION = new ABVariableBool("Toast.GlobalShowConfirmation", true);
	/// <summary>
	/// The minimum level is an int default of 2; the two timing keys below end in Sec and are ints
	/// as well, so only whole-second values can be stored.
	/// </summary>
	public static readonly ABVariableInt TOAST_GLOBAL_MIN_LEVEL = new ABVariableInt("Toast.GlobalMinLevel", 2);
    public static readonly ABVariableInt TOAST_GLOBAL_DELAY_AFTER_APP_START = new ABVariableInt("Toast.GlobalDelayAfterAppStartSec", 30);
    public static readonly ABVariableInt TOAST_GLOBAL_COOLDOWN = new ABVariableInt("Toast.GlobalCooldownSec", 5);

    /* ================================================================
    // Bonus coin toasts
    ================================================================ */
    public static readonly ABVariableArrayInt BONUS_COIN_REGEN_LIMIT_ONE = new ABVariableArrayInt("Regen.MachineOne.CoinRegenLimit", new int[] { 40, 42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53 });
    /// <summary>
    /// Both regen default arrays hold 13 entries, so indexes 0 to 12 are valid in either; the first
    /// rises 40, 42, then by 1 up to 53, the second by 2 from 0 to 24.
    /// </summary>
    public static readonly ABVariableArrayInt BONUS_COIN_REGEN_LIMIT_TWO = new ABVariableArrayInt("Regen.MachineTwo.CoinRegenLimit", new int[] { 0, 2, 4, 6, 8, 10, 12, 14, 16, 18, 20, 22, 24 });

    /* ================================================================
    // Mystery Box feature
    ================================================================ */
    public static readonly ABVariableInt MYSTERY_BOX_UNLOCK_LEVEL = new ABVariableInt("MysteryBox.Other.UnlockLevel", 0, 1);
    public static readonly ABVariableInt MYSTERY_BOX_COLLECTION_LIMIT = new ABVariableInt("MysteryBox.Other.CollectionLimit", 3, 1);
    /// <summary>
    /// A float, unlike the int settings around it, so a fractional hour count can be stored here.
    /// </summary>
    public static readonly ABVariableFloat MYSTERY_BOX_RESET_TIMEHOURS = new ABVariableFloat("MysteryBox.Other.ResetTimeHours", 24, 1);

    /// <summary>
    /// The thirteen weight defaults add up to 110 (20 + 20 + nine 4s + 8 + 26); read as relative
    /// weights, premium currency would hold 20 of those 110 and crafting event keys 26.
    /// </summary>
    public static readonly ABVariableInt MYSTERY_BOX_WEIGHTS_PREMIUM_CURRENCY = new ABVariableInt("MysteryBox.Weights.PremiumCurrency", 20, 0);
    public static readonly ABVariableInt MYSTERY_BOX_WEIGHTS_PRIMARY_CURRENCY = new ABVariableInt("MysteryBox.Weights.PrimaryCurrency", 20, 0);
    public static readonly ABVariableInt MYSTERY_BOX_WEIGHTS_COIN_WALL = new ABVariableInt("MysteryBox.Weights.CoinWall", 4, 0);
    public static readonly ABVariableInt MYSTERY_BOX_WEIGHTS_GIANT_COIN = new ABVariableInt("MysteryBox.Weights.GiantCoin", 4, 0);
    public static readonly ABVariableInt MYSTERY_BOX_WEIGHTS_COIN_SHOWER = new ABVariableInt("MysteryBox.Weights.CoinShower", 4, 0);
    public static readonly ABVariableInt MYSTERY_BOX_WEIGHTS_GIFT_COIN = new ABVariableInt("MysteryBox.Weights.GiftCoin", 4, 0);
    public static readonly ABVariableInt MYSTERY_BOX_WEIGHTS_SILVER_BURST = new ABVariableInt("MysteryBox.Weights.SilverBurst", 4, 0);
    public static readonly ABVariableInt MYSTERY_BOX_WEIGHTS_FULL_MOON = new ABVariableInt("MysteryBox.Weights.FullMoon", 4, 0);
    /// <summary>
    /// Field name says WHEEL_SPINS but the key says WheelTokens; name lookups must use the key.
    /// </summary>
    public static readonly ABVariableInt MYSTERY_BOX_WEIGHTS_WHEEL_SPINS = new ABVariableInt("MysteryBox.Weights.WheelTokens", 4, 0);
    public static readonly ABVariableInt MYSTERY_BOX_WEIGHTS_QUEST_TOKENS = new ABVariableInt("MysteryBox.Weights.QuestTokens", 4, 0);
    public static readonly ABVariableInt MYSTERY_BOX_WEIGHTS_FROST_COINS = new ABVariableInt("MysteryBox.Weights.FrostCoins", 4, 0);
    public static readonly ABVariableInt MYSTERY_BOX_WEIGHTS_CRAFTING_KEYS = new ABVariableInt("MysteryBox.Weights.CraftingKeys", 8, 0);
    public static readonly ABVariableInt MYSTERY_BOX_WEIGHTS_CRAFTING_EVENT_KEYS = new ABVariableInt("MysteryBox.Weights.CraftingEventKeys", 26, 0);

    /// <summary>
    /// Amounts pair with the weights above through the same last key segment, thirteen of each in
    /// the same order; most default to 1, currencies and crafting keys higher.
    /// </summary>
    public static readonly ABVariableInt MYSTERY_BOX_AMOUNTS_PREMIUM_CURRENCY = new ABVariableInt("MysteryBox.Amounts.PremiumCurrency", 3, 0);
    public static readonly ABVariableInt MYSTERY_BOX_AMOUNTS_PRIMARY_CURRENCY = new ABVariableInt("MysteryBox.Amounts.PrimaryCurrency", 10, 0);
    public static readonly ABVariableInt MYSTERY_BOX_AMOUNTS_COIN_WALL = new ABVariableInt("MysteryBox.Amounts.CoinWall", 1, 0);
    public static readonly ABVariableInt MYSTERY_BOX_AMOUNTS_GIANT_COIN = new ABVariableInt("MysteryBox.Amounts.GiantCoin", 1, 0);
    public static readonly ABVariableInt MYSTERY_BOX_AMOUNTS_COIN_SHOWER = new ABVariableInt("MysteryBox.Amounts.CoinShower", 1, 0);
    public static readonly ABVariableInt MYSTERY_BOX_AMOUNTS_GIFT_COIN = new ABVariableInt("MysteryBox.Amounts.GiftCoin", 1, 0);
    public static readonly ABVariableInt MYSTERY_BOX_AMOUNTS_SILVER_BURST = new ABVariableInt("MysteryBox.Amounts.SilverBurst", 1, 0);
    public static readonly ABVariableInt MYSTERY_BOX_AMOUNTS_FULL_MOON = new ABVariableInt("MysteryBox.Amounts.FullMoon", 1, 0);
    /// <summary>
    /// Same WheelTokens key mismatch as the matching weight field.
    /// </summary>
    public static readonly ABVariableInt MYSTERY_BOX_AMOUNTS_WHEEL_SPINS = new ABVariableInt("MysteryBox.Amounts.WheelTokens", 1, 0);
    public static readonly ABVariableInt MYSTERY_BOX_AMOUNTS_QUEST_TOKENS = new ABVariableInt("MysteryBox.Amounts.QuestTokens", 1, 0);
    public static readonly ABVariableInt MYSTERY_BOX_AMOUNTS_FROST_COINS = new ABVariableInt("MysteryBox.Amounts.FrostCoins", 1, 0);
    public static readonly ABVariableInt MYSTERY_BOX_AMOUNTS_CRAFTING_KEYS = new ABVariableInt("MysteryBox.Amounts.CraftingKeys", 5, 0);
    public static readonly ABVariableInt MYSTERY_BOX_AMOUNTS_CRAFTING_EVENT_KEYS = new ABVariableInt("MysteryBox.Amounts.CraftingEventKeys", 5, 0);

    /* ================================================================
    // Premium Currency buy with cash
    ================================================================ */
    public static readonly ABVariableInt PREMIUM_CURRENCY_COST_COIN_SHOWER = new ABVariableInt("PremiumCurrency.Cost.BonusItem.CoinShower", 5, 1);
    public static readonly ABVariableInt PREMIUM_CURRENCY_COST_COIN_WALL = new ABVariableInt("PremiumCurrency.Cost.BonusItem.CoinWall", 3, 1);
    /// <summary>
    /// The only cost key ending in .Base, and the only cost here given 2 for both numbers after the
    /// key.
    /// </summary>
    public static readonly ABVariableInt PREMIUM_CURRENCY_COST_ANY_PRIZE_BASE = new ABVariableInt("PremiumCurrency.Cost.MiscItem.AnyPrize.Base", 2, 2);
    public static readonly ABVariableInt PREMIUM_CURRENCY_COST_GIANT_COIN = new ABVariableInt("PremiumCurrency.Cost.BonusItem.GiantCoin", 5, 1);
    public static readonly ABVariableInt PREMIUM_CURRENCY_COST_IMPULSE_SAVE = new ABVariableInt("PremiumCurrency.Cost.MiscItem.ImpulseSave", 3, 1);
    public static readonly ABVariableInt PREMIUM_CURRENCY_COST_IMPULSE_SPAWN = new ABVariableInt("PremiumCurrency.Cost.MiscItem.ImpulseSpawn", 3, 1);
    public static readonly ABVariableInt PREMIUM_CURRENCY_COST_PRIZE_BOX = new ABVariableInt("PremiumCurrency.Cost.BonusItem.PrizeBox", 5, 1);
    public static readonly ABVariableInt PREMIUM_CURRENCY_COST_FREE_COIN = new ABVariableInt("PremiumCurrency.Cost.BonusItem.FreeCoin", 3, 1);

    /* ================================================================
    // Prizelines
    ================================================================ */
    public static readonly ABVariableBool PRIZELINE_FTUE_ENABLED = new ABVariableBool("Prizes.Prizelines.FTUE.Enabled", false);

    /* ================================================================
    // FTUE Spawn System
    ================================================================ */
    public static readonly ABVariableString FTUE_PRIZE_SCRIPT = new ABVariableString("FTUESpawnSystem.PrizeScript",
        "Watch.Red");

    /// <summary>
    /// The default is one comma-separated string of 60 fields, 20 repeated groups of a coin name
    /// then two signed decimals; decimals appear with one or two places, for example -1.9 and
    /// -1.00, and the name Teal appears although no Teal coin weight is declared above.
    /// </summary>
    public static readonly ABVariableString FTUE_SPECIAL_COIN_SCRIPT = new ABVariableString("FTUESpawnSystem.SpecialCoinScript",
        "Teal,0.00,-1.9,Red,-0.25,-1.00,Silver,0.00,0.00,Blue,-0.85,-1.00,Silver,0.00,-1.00,Blue,0.25,-1.00,Dollar,0.00,0.30,Silver,-0.25,-0.50,Red,0.25,-1.90,Blue,0.00,-1.00,Silver,0.25,-0.50,Silver,-0.75,-0.25,Blue,0.50,-0.29,Teal,-0.65,-0.29,Dollar,0.65,0.00,Red,0.75,-0.20,Silver,-0.75,-1.50,Silver,0.65,-1.75,Silver,0.25,-0.29,Silver,-0.50,-0.50"
        );

    /// <summary>
    /// With the default "disabled", IsImpulseSaveEnabled returns false.
    /// </summary>
    public static readonly ABVariableString IMPULSE_SAVE_SYSTEM_TYPE = new ABVariableString("ImpulseMechanics.ImpulseSaveSystemType", "disabled");

    /* ================================================================
    // Helpers
    ================================================================*/
    public static ABVariableBase find(string name)
    {
        // Pure pass-through, so its result for a key is whatever ABVariableBase.find returns.
        return ABVariableBase.find(name);
    }

    /// <summary>
    /// Each typed getter below follows one pattern: look the key up, cast with as, and fall back
    /// when the cast yields null.
    /// </summary>
    public static bool get_bool(string name, bool? on_fail_value = null)
    {
        // The as cast gives null both when find returns nothing and when the key belongs to a
        // variable of another type, so the two cases cannot be told apart here.
        ABVariableBool v = ABVariableBase.find(name) as ABVariableBool;
        // For example get_bool("X", true) returns true when no ABVariableBool comes back, and
        // get_bool("X") returns false because the null fallback is coalesced.
        return v != null ? v.Value : on_fail_value ?? false;
    }

    public static int get_int(string name, int? on_fail_value = null)
    {
        // Asking get_int for a key that holds an ABVariableFloat yields the fallback, not a
        // converted number.
        ABVariableInt v = ABVariableBase.find(name) as ABVariableInt;
        // For example get_int("X", 7) gives 7 on a failed lookup, and get_int("X") gives 0.
        return v != null ? v.Value : on_fail_value ?? 0;
    }

    public static float get_float(string name, float? on_fail_value = null)
    {
        ABVariableFloat v = ABVariableBase.find(name) as ABVariableFloat;
        // The 0 literal is converted to 0f, so a failed lookup without a fallback returns 0f.
        return v != null ? v.Value : on_fail_value ?? 0;
    }

    /// <summary>
    /// Reference-type getters have no coalescing default, so a failed lookup with no fallback
    /// returns null and callers must check for it.
    /// </summary>
    public static string get_string(string name, string on_fail_value = null)
    {
        ABVariableString v = ABVariableBase.find(name) as ABVariableString;
        return v != null ? v.Value : on_fail_value;
    }

    public static string[] get_string_array(string name, string[] on_fail_value = null)
    {
        // Only an ABVariableArrayString matches; an int or float array stored under this key
        // yields the fallback.
        ABVariableArrayString v = ABVariableBase.find(name) as ABVariableArrayString;
        return v != null ? v.Value : on_fail_value;
    }

    public static int[] get_int_array(string name, int[] on_fail_value = null)
    {
        // An ABVariableArrayInt key such as Regen.MachineOne.CoinRegenLimit matches here only if
        // find returns that variable for the key.
        ABVariableArrayInt v = ABVariableBase.find(name) as ABVariableArrayInt;
        return v != null ? v.Value : on_fail_value;
    }

    public static float[] get_float_array(string name, float[] on_fail_value = null)
    {
        // A float array and an int array are distinct types here, so an int array key never
        // satisfies this getter.
        ABVariableArrayFloat v = ABVariableBase.find(name) as ABVariableArrayFloat;
        return v != null ? v.Value : on_fail_value;
    }

    public static bool[] get_bool_array(string name, bool[] on_fail_value = null)
    {
        // Like the other array getters, this returns on_fail_value, null by default, whenever the
        // cast fails.
        ABVariableArrayBool v = ABVariableBase.find(name) as ABVariableArrayBool;
        return v != null ? v.Value : on_fail_value;
    }

    /// <summary>
    /// Reads IMPULSE_SAVE_SYSTEM_TYPE each time it is accessed, so a changed value shows on the
    /// next read.
    /// </summary>
    public static bool IsImpulseSaveEnabled
    {
        get
        {
            // ToLower is called on Value directly, so Value must not be null; Replace with a null
            // new value deletes every space, so "Dozer Dollar" becomes "dozerdollar".
            string value = IMPULSE_SAVE_SYSTEM_TYPE.Value.ToLower().Replace(" ", null);

            // Only that exact normalized text enables the flag; "disabled" or any other value
            // returns false.
            return value == "dozerdollar";
        }
    }

}
