/*
 * Picks string keys at random in proportion to their weights, then rubber-bands the weights. The
 * pick's weight is divided by a decrease factor, and every other enabled item grows by a
 * percentage plus a constant, up to its own maximum. Items are loaded disabled from ABVariables
 * defaults, are enabled and given bonus multipliers by callers, and are persisted in the player
 * save under prefixed keys. A "Wall" item is also held at its initial weight whenever the
 * coin-wall rules are on and the player holds enough coins.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Rubberband weight for weighted random selection, seems to suit items coming, not coming, permanently no more coming.
/// </summary>
public class WeightedRandomSelector
{
    private const string WEIGHT_SAVE_KEY = "weight";
    private const string ENABLED_SAVE_KEY = "enabled";
    private const string BONUS_MULTIPLIER_SAVE_KEY = "bonus_multiplier";

    /// <summary>
    /// decrease_factor divides the chosen item's weight; increase_percent is a fraction (0.1 means
    /// 10%), and increase_constant is added after it for the other items.
    /// </summary>
    public WeightedRandomSelector(float decrease_factor, float increase_percent, float increase_constant)
    {
        WeightTable = new Dictionary<string, Item>();
        m_decrease_factor = decrease_factor;
        m_increase_percent = increase_percent;
        m_increase_constant = increase_constant;
    }

    //helper properties that some classes use
    public Dictionary<string, Item> WeightTable { get; private set; }

    //logic for providing ability to not get wall
    public bool CoinWallCoinCountThresholdMet
    {
        // True only when the coin-wall rule flag is on and the primary currency balance is at
        // least the threshold.
        get
        {
            if (ABVariables.GAME_BALANCE_COIN_WALL_RULES.Value)
            {
                int coins = MSingletonMonoBehaviour<PlayerStats>.Instance.GetAmount(PlayerResourceType.PrimaryCurrency);
                if (coins >= ABVariables.GAME_BALANCE_COIN_THRESHOLD.Value)
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Reads each key's weights from ABVariables as "&lt;coin_weight_key&gt;.&lt;key&gt;.Initial"
    /// and ".Max", e.g. "CoinWeights.Wall.Initial". Items start disabled; add_item skips empty or
    /// repeated keys and keeps the first entry.
    /// </summary>
    public void init_default_weights(string[] keys, string coin_weight_key)
    {
        Debug.Log("todo abvariable get float");
        foreach (string key in keys)
        {
            float initial_weight = ABVariables.get_float(coin_weight_key + "." + key + ".Initial");
            float max_weight = ABVariables.get_float(coin_weight_key + "." + key + ".Max");

            add_item(key, initial_weight, max_weight, false);
        }
    }

    private void add_item(string name, float initial_weight, float max_weight, bool enabled, float bonus_multiplier = 1f)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        if (WeightTable.ContainsKey(name))
        {
            return;
        }

        WeightTable[name] = new Item(initial_weight, max_weight, enabled, bonus_multiplier);
    }
    
    public void enable_item(string name, bool enable)
    {
        if (WeightTable.ContainsKey(name))
        {
            WeightTable[name].Enabled = enable;
        }
    }

    public void set_bonus_multiplier(string name, float bonus_multiplier)
    {
        if (WeightTable.ContainsKey(name))
        {
            WeightTable[name].BonusMultiplier = bonus_multiplier;
        }
    }

    /// <summary>
    /// Roulette selection over enabled items by AdjustedWeight, in dictionary enumeration order.
    /// With A at 2 and B at 3 the sum is 5; a draw of 2.5 passes A, leaves 0.5 after subtracting,
    /// and lands on B. Returns null, with no weight update, when nothing is enabled.
    /// </summary>
    public string choose_item(bool update_item_weights = true)
    {
        float sum = WeightTable.Where(item => item.Value.Enabled).Sum(item => item.Value.AdjustedWeight);
        float random = UnityEngine.Random.Range(0f, sum);
        string chosen = null;
        foreach (var pair in WeightTable)
        {
            if (pair.Value.Enabled == false)
            {
                continue;
            }

            if (random <= pair.Value.AdjustedWeight)
            {
                chosen = pair.Key;
                break;
            }
            random -= pair.Value.AdjustedWeight;
        }

        if (string.IsNullOrEmpty(chosen) == false && update_item_weights)
        {
            update_weights(chosen);
        }

        return chosen;
    }

    /// <summary>
    /// Only Weight changes here; BonusMultiplier keeps its value, and disabled items are skipped.
    /// </summary>
    public void update_weights(string chosen_item)
    {
        if (string.IsNullOrEmpty(chosen_item))
        {
            return;
        }

        foreach (var pair in WeightTable)
        {
            Item item = pair.Value;

            if (item.Enabled == false)
            {
                continue;
            }

            if (chosen_item == pair.Key)
            {
                decrease_weight(item);
            }
            else
            {
                increase_weight(item);
            }

            if (pair.Key == "Wall" && CoinWallCoinCountThresholdMet)
            {
                float weight = ABVariables.get_float("CoinWeights" + "." + pair.Key + ".Initial");
                if( item.Weight > weight )
                    item.Weight = weight;
            }
        }
    }

    /// <summary>
    /// Restores only Weight from the "CoinWeights" initial values, whatever key was given to
    /// init_default_weights; Enabled and BonusMultiplier are kept.
    /// </summary>
    public void reset_weights()
    {
        foreach (var pair in WeightTable)
        {
            Item item = pair.Value;
            float weight = ABVariables.get_float("CoinWeights" + "." + pair.Key + ".Initial");
            item.Weight = weight;
        }
    }

    /// <summary>
    /// A factor of 2 halves a weight of 8 to 4; a factor of zero or below leaves the weight
    /// unchanged.
    /// </summary>
    public void decrease_weight(Item item)
    {
        if (m_decrease_factor > 0)
        {
            item.Weight /= m_decrease_factor;
        }
    }

    /// <summary>
    /// With percent 0.1, constant 0.5 and weight 4: 4 × 1.1 + 0.5 = 4.9, then limited to MaxWeight,
    /// which also pulls a weight already above the maximum down to it.
    /// </summary>
    public void increase_weight(Item item)
    {
        float increased_weight = item.Weight * (m_increase_percent + 1) + m_increase_constant;
        item.Weight = Mathf.Min(item.MaxWeight, increased_weight);
    }

    /// <summary>
    /// Each saved value defaults to the current in-memory value, so call this after the items have
    /// been added.
    /// </summary>
    public void load_state(string save_string_prefix)
    {
        foreach (var pair in WeightTable)
        {
            pair.Value.Weight = SavedDataManager.playerSave.get_float(build_save_key(save_string_prefix, pair.Key, WEIGHT_SAVE_KEY), pair.Value.Weight);
            pair.Value.Enabled = SavedDataManager.playerSave.get_bool(build_save_key(save_string_prefix, pair.Key, ENABLED_SAVE_KEY), pair.Value.Enabled);
            pair.Value.BonusMultiplier = SavedDataManager.playerSave.get_float(build_save_key(save_string_prefix, pair.Key, BONUS_MULTIPLIER_SAVE_KEY), pair.Value.BonusMultiplier);
        }

        // One-time reset: the first load without this save flag puts all weights back to their
        // initial values and then sets the flag.
        if (SavedDataManager.playerSave.get_bool("SpecialCoinRubberBandingReset") == false)
        {
            reset_weights();
            SavedDataManager.playerSave.set_bool("SpecialCoinRubberBandingReset", true);
        }
        // Expects a "Wall" entry when the threshold is met; otherwise the indexer throws
        // KeyNotFoundException.
        if( CoinWallCoinCountThresholdMet)
        {
            float weight = ABVariables.get_float("CoinWeights" + "." + "Wall" + ".Initial");
            if (WeightTable["Wall"].Weight > weight)
                WeightTable["Wall"].Weight = weight;
        }
    }

    public void save_state(string save_string_prefix)
    {
        foreach (var pair in WeightTable)
        {
            SavedDataManager.playerSave.set_float(build_save_key(save_string_prefix, pair.Key, WEIGHT_SAVE_KEY), pair.Value.Weight);
            SavedDataManager.playerSave.set_bool(build_save_key(save_string_prefix, pair.Key, ENABLED_SAVE_KEY), pair.Value.Enabled);
            SavedDataManager.playerSave.set_float(build_save_key(save_string_prefix, pair.Key, BONUS_MULTIPLIER_SAVE_KEY), pair.Value.BonusMultiplier);
        }
    }

    /// <summary>
    /// Joins with dots: prefix "Slots", item "Wall" and suffix "weight" give "Slots.Wall.weight".
    /// </summary>
    private string build_save_key(string prefix, string item, string suffix)
    {
        return string.Format("{0}.{1}.{2}", prefix, item, suffix);
    }

    //subclasses
    public class Item
    {
        public Item(float initial_weight, float max_weight, bool enabled, float bonus_multiplier)
        {
            Weight = initial_weight;
            MaxWeight = max_weight;
            Enabled = enabled;
            BonusMultiplier = bonus_multiplier;
        }

        public float Weight { get;  set; }
        public float MaxWeight { get; set; }
        public bool Enabled { get; set; }
        public float BonusMultiplier { get; set; }
        /// <summary>
        /// Weight scaled by the bonus, e.g. 3 × 1.5 = 4.5; only selection uses it, while the
        /// rubber-band updates act on Weight.
        /// </summary>
        public float AdjustedWeight { get { return Weight * BonusMultiplier; } }
    }

    //data
    private float m_decrease_factor = 2f;
    private float m_increase_percent;
    private float m_increase_constant;
}
