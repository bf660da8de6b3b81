/*
 * Regenerates the primary currency up to an upgrade-driven limit, both while the game runs and for
 * time spent away. Initialization subscribes to application resume and starts a once-per-second
 * coroutine that counts down OnlineRegenRate seconds, grants one coin at zero and broadcasts the
 * remaining seconds, or -1 once the limit is reached. On each resume, handle_offline_item_regen
 * grants coins for the time since logoff, capped at the limit, and raises on_offline_regen_event.
 * Rates and the limit come from Progression upgrade values; the balance comes from saved player
 * data.
 */
using System;
using System.Collections;

using DG.Tweening;
using SGF;
using UnityEngine;

/// <summary>
/// RegenManager 2.0
/// 
/// RegenManager controls Coin regeneration when offline and online. Replaces PassiveCoinRegenManager
/// 
/// OfflineManagement:
/// OfflineControl determines when a player is eligible for offline (away) rewards and if the player has started a new session
/// 
/// OnlineControl:
/// On a regular basis determined by the OnlineCoinsRegenRate upgrade, the singleton grants the player coins until they reach their limit
/// </summary>
public class RegenManager : Module<RegenManager>
{
    public const int HIDE_TIMER_TEXT_DEFAULT = -1;
    public const string LAST_REGEN_CALCULATION_TIME_SAVE_KEY = "LastRegenCalculationTime";

    public static event Action<int> on_offline_regen_event;
    public static event Action<int> on_regen_timer_update_event;

    private int seconds_until_next_regen = 0;

    public DateTime LastRegenCalculationTime
    {
        get { return SavedDataManager.playerSave.GetLastRegenCalculationTime(); }
    }

    /// <summary>
    /// Seconds of offline time per regenerated coin, truncated from the upgrade value and raised to
    /// at least 1, so the divisions below never divide by zero.
    /// </summary>
    public int OfflineRegenRate
    {
        get
        {
            int regenRate = (int)Progression.Instance.GetUpgradePropertyByType(UpgradeType.OfflineCoinsRegenRate);
            if (regenRate < 1)
                regenRate = 1;
            return regenRate;
        }
    }

    public int OnlineRegenRate
    {
        get
        {
            int regenRate = (int)Progression.Instance.GetUpgradePropertyByType(UpgradeType.OnlineCoinsRegenRate);
            if (regenRate < 1)
                regenRate = 1;
            return regenRate;
        }
    }

    public int RegenLimit
    {
        get { return Mathf.Max((int)Progression.Instance.GetUpgradePropertyByType(UpgradeType.CoinRegenLimit), 1); }
    }

    /// <summary>
    /// Coins still missing up to the limit, never negative: a limit of 50 with 45 coins gives 5,
    /// and with 60 coins gives 0.
    /// </summary>
    public int CoinsToMaxRegen
    {
        get { return Mathf.Max(0,RegenLimit - SavedDataManager.playerCoreData.primaryCurrencyAmount); }
    }

    protected override void AttemptToInitialize()
    {
        base.AttemptToInitialize();

        SessionManager.OnApplicationResumeEvent += on_application_resume_listener;

        // The coroutine waits one second before it first reads the countdown, so assigning it
        // after StartCoroutine still takes effect before the first tick.
        StartCoroutine(regenerate_coins());
        seconds_until_next_regen = OnlineRegenRate;
    }



    public DateTime time_to_max_regen_offline()
    {
        int items_regenerated = 0;
        return time_to_max_regen_offline(out items_regenerated);
    }

    /// <summary>
    /// Missing coins times OfflineRegenRate seconds, rounded up to whole minutes and added to now:
    /// with a rate of 90 and one coin missing, 90 / 60 = 1.5 rounds up to 2 minutes.
    /// coins_regenerated receives the number of missing coins.
    /// </summary>
    public DateTime time_to_max_regen_offline(out int coins_regenerated)
    {
        coins_regenerated = 0;
        float totalTime = OfflineRegenRate * CoinsToMaxRegen;
        int offlineItemsAddGCUntilCapped = Math.Max(0, RegenLimit - (SavedDataManager.playerCoreData.primaryCurrencyAmount + coins_regenerated));
        float offlineTimeAddTotalUntilCapped = OfflineRegenRate * offlineItemsAddGCUntilCapped;
        coins_regenerated += offlineItemsAddGCUntilCapped;
        return DateTime.Now.AddMinutes(Mathf.CeilToInt(offlineTimeAddTotalUntilCapped/60.0f));
    }

    private void on_application_resume_listener(bool start_new_session)
    {
        handle_offline_item_regen(1, true);
    }

    public int handle_offline_item_regen(int multiplier = 1, bool giveRewardImmediately = true)
    {
        // Returns 0 without raising the event when less than one offline interval has passed since
        // the last calculation; a zero or negative lapse, as after the device clock moved back, is
        // let through.
        TimeSpan timeLapse = DateTime.Now - LastRegenCalculationTime;
        if (timeLapse.TotalSeconds < OfflineRegenRate && timeLapse.TotalSeconds > 0)
        {
            return 0;
        }

        int numItems = 0;

        if (SavedDataManager.playerCoreData.primaryCurrencyAmount < RegenLimit)
        {
            numItems = num_items_regenerated_while_offline();
            if (numItems > 0 && giveRewardImmediately)
            {
                MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(PlayerResourceType.PrimaryCurrency, numItems, PlayerResourceChangeType.RegenOffline);
            }
        }

        // Raised whenever the interval check passes: with 0 when the balance is already at the
        // limit, and with the computed count even when giveRewardImmediately is false.
        if (on_offline_regen_event != null)
        {
            on_offline_regen_event(numItems);
        }

        return numItems;
    }

    /// <summary>
    /// Counts from LogoffTimeTracking's logoff time, not from the last calculation, one coin per
    /// OfflineRegenRate seconds, truncated and capped to the room below RegenLimit. With rate 60,
    /// 330 seconds away, 48 coins and limit 50: 330 / 60 gives 5, capped to 2. Grants nothing
    /// itself.
    /// </summary>
    public int num_items_regenerated_while_offline()
    {
        if (OfflineRegenRate == 0)
            return 0;

        int currentItemCount = SavedDataManager.playerCoreData.primaryCurrencyAmount;
        if (currentItemCount >= RegenLimit)
            return 0;

        // Stored as the DateTime.ToBinary value written as a decimal string; reached only while
        // the balance is below the limit.
        SavedDataManager.playerSave.LastRegenCalculationTime = DateTime.Now.ToBinary().ToString();

        DateTime logoffTime = LogoffTimeTracking.Instance.LogoffTime;
        float secondsSinceLogoff = (float)DateTime.Now.Subtract(logoffTime).TotalSeconds;

        int numItemsToRegen = 0;
        int itemsToAdd = (int)Mathf.Max(secondsSinceLogoff / OfflineRegenRate, 0.0f);
        if (currentItemCount + itemsToAdd > RegenLimit)
        {
            numItemsToRegen = RegenLimit - currentItemCount;
        }
        else
        {
            numItemsToRegen = itemsToAdd;
        }

        return numItemsToRegen;
    }

    /// <summary>
    /// With OnlineRegenRate 3 the ticks report 2, 1, 0, and the coin is granted on the third
    /// second. At or above the limit the countdown is reset every second, so it restarts in full
    /// once the balance drops.
    /// </summary>
    private IEnumerator regenerate_coins()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            if (SavedDataManager.playerCoreData.primaryCurrencyAmount >= RegenLimit)
            {
                if (on_regen_timer_update_event != null)
                {
                    on_regen_timer_update_event(HIDE_TIMER_TEXT_DEFAULT);
                }
                seconds_until_next_regen = OnlineRegenRate;
            }
            else
            {
                seconds_until_next_regen -= 1;
                if (on_regen_timer_update_event != null)
                {
                    on_regen_timer_update_event(seconds_until_next_regen);
                }

                if (seconds_until_next_regen == 0)
                {
                    seconds_until_next_regen = OnlineRegenRate;
                    MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(PlayerResourceType.PrimaryCurrency, 1, PlayerResourceChangeType.RegenOnline);
                }
            }
        }
    }


    /// <summary>
    /// Calls are compiled out unless DEBUG is defined where they are made. Tops the balance up to
    /// the limit in one grant and raises the offline event with that amount, even when it is 0.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    public void debug_regen()
    {
        int num_items_needed_to_max_regen = CoinsToMaxRegen;
        if (num_items_needed_to_max_regen > 0)
            MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(PlayerResourceType.PrimaryCurrency, num_items_needed_to_max_regen, PlayerResourceChangeType.Debug);

        if (on_offline_regen_event != null)
        {
            on_offline_regen_event(num_items_needed_to_max_regen);
        }
    }
}
