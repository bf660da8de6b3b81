/*
 * Tracks every boost component under the manager's object and keeps the set of active timed boosts
 * current. Initialization caches the instant and timed boosts into static arrays, runs each one's
 * init and load, hooks saving to the app's before-save event and does a first activation pass.
 * While runUpdateCheck is set, Update repeats that pass every 0.2 seconds. The pass moves timed
 * boosts in and out of the active list and raises OnShorestActiveBoostUpdateEvent with the active
 * count and the icon and formatted time of the boost closest to expiring. The static lookups and
 * load/save read the arrays, so Initialize must have run first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Diagnostics;
using UnityEngine;

public sealed class BoostManager : Module<BoostManager>
{
    public static event Action<int, string, string> OnShorestActiveBoostUpdateEvent;
    // Accessors
    public static TimedBoostBase[] get_timed_boosts() { return s_array_timed_boosts; }

    // Public API
    public static BoostBase get_boost(BoostType type)
    {
        // Linear search over all boosts; the first entry with the type wins, and null means none
        // matches.
        for (int i = 0; i < s_array_boosts.Length; ++i)
        {
            if (s_array_boosts[i].Type == type)
            {
                return s_array_boosts[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Same search as by type, comparing DataID with string equality; null when no boost carries
    /// that ID.
    /// </summary>
    public static BoostBase get_boost(string dataID)
    {
        for (int i = 0; i < s_array_boosts.Length; ++i)
        {
            if (s_array_boosts[i].DataID == dataID)
            {
                return s_array_boosts[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Searches only the timed boosts, so an instant boost of this type is never returned here.
    /// </summary>
    public static TimedBoostBase get_timed_boost(BoostType type)
    {
        for (int i = 0; i < s_array_timed_boosts.Length; ++i)
        {
            if (s_array_timed_boosts[i].Type == type)
            {
                return s_array_timed_boosts[i];
            }
        }
        return null;
    }

    protected override void AttemptToInitialize()
    {
        base.AttemptToInitialize();

        // Cache array
        s_array_instant_boosts = this.GetComponentsInChildren<InstantBoostBase>();
        s_array_timed_boosts = this.GetComponentsInChildren<TimedBoostBase>();
        // The combined array holds instant boosts first, then timed ones: with 3 instant and 2
        // timed boosts it has 5 slots and the timed boosts sit at indices 3 and 4.
        s_array_boosts = new BoostBase[s_array_instant_boosts.Length + s_array_timed_boosts.Length];
        // Capacity is the timed count, the most entries the active list can hold since a boost is
        // only added when it turns active.
        s_active_timed_boosts = new List<TimedBoostBase>(s_array_timed_boosts.Length);

        // Boosts init
        int idx = 0;
        for (int i = 0; i < s_array_instant_boosts.Length; ++i)
        {
            BoostBase boost = s_array_instant_boosts[i];
            s_array_boosts[idx++] = boost;
            // Each boost is initialized before its saved state is loaded.
            boost.init();
            boost.load();
        }
        for (int i = 0; i < s_array_timed_boosts.Length; ++i)
        {
            BoostBase boost = s_array_timed_boosts[i];
            s_array_boosts[idx++] = boost;
            boost.init();
            boost.load();
        }

        // Saving is driven by the app's before-save event rather than by callers.
        AppMain.on_before_save_event += on_before_save_listener;

        // Runs the first activation pass at once, so the active list and listeners reflect the
        // loaded boost state without waiting for Update.
        CheckTimedBoostActivate();
    }

    public static void load()
    {
        // Reloads every boost's saved state in array order.
        for (int i = 0; i < s_array_boosts.Length; ++i)
        {
            s_array_boosts[i].load();
        }
    }
    public static void save()
    {
        // Writes every boost's state; this is what the before-save listener calls.
        for (int i = 0; i < s_array_boosts.Length; ++i)
        {
            s_array_boosts[i].save();
        }
    }



    // Private
    private void Update()
    {
        // timeCount grows on every frame even while checks are off, so a pass runs on the first
        // frame after runUpdateCheck is set again.
        timeCount += Time.deltaTime;
        // Throttles the pass to about five times a second: it runs on the first frame with more
        // than 0.2 seconds built up, then restarts the count at zero.
        if (runUpdateCheck && timeCount > 0.2f)
        {
            timeCount = 0;
            // update remaining time for every active boost
            for (int i = 0; i < s_active_timed_boosts.Count; ++i)
            {
                // Only boosts already in the active list have their remaining time refreshed.
                s_active_timed_boosts[i].update_seconds_remaining();
            }

            bool has_change = false;

            // activate/deactivate as needed
            for (int i = 0; i < s_array_timed_boosts.Length; ++i)
            {
                TimedBoostBase boost = s_array_timed_boosts[i];
                bool prev_val = boost.IsActive;
                // update_is_active returns the new state; comparing it with IsActive read just
                // before finds transitions, and only those touch the list and the counter.
                bool curr_val = boost.update_is_active();
                if (curr_val != prev_val)
                {
                    has_change = true;

                    if (curr_val)
                    {
                        // A boost enters the list when it turns active and leaves when it turns
                        // inactive, and the counter moves by one with each change.
                        s_active_timed_boosts.Add(boost);
                        boost.on_activate();
                        s_active_boosts_count++;
                    }
                    else
                    {
                        s_active_timed_boosts.Remove(boost);
                        boost.on_deactivate();
                        s_active_boosts_count--;
                    }
                }
            }

            // cache shortest active timed boost
            shorestActiveBoost = GetShorestActiveBoost();
            if (shorestActiveBoost != null)
            {
                s_active_boosts_shortest_sprite_name = shorestActiveBoost.IconName;
                s_active_boosts_shortest_time_remaining = DateTimeUtilities.get_formatted_time_span(shorestActiveBoost.SecondsRemaining, false);
            }

            // Polling stops once no timed boost is active; something has to set runUpdateCheck
            // again for later activations to be seen by Update.
            if (s_active_timed_boosts.Count == 0)
            {
                runUpdateCheck = false;
            }

            // Raised after every pass, whether or not any boost changed state.
            if (OnShorestActiveBoostUpdateEvent != null)
                OnShorestActiveBoostUpdateEvent(s_active_boosts_count, s_active_boosts_shortest_sprite_name, s_active_boosts_shortest_time_remaining);
            // update GUI

        }
    }

    /// <summary>
    /// Same pass as Update, run once without the timer or the runUpdateCheck gate, except that the
    /// shortest boost is recomputed only when some boost changed state.
    /// </summary>
    private void CheckTimedBoostActivate()
    {
        // update remaining time for every active boost
        for (int i = 0; i < s_active_timed_boosts.Count; ++i)
        {
            s_active_timed_boosts[i].update_seconds_remaining();
        }

        bool has_change = false;

        for (int i = 0; i < s_array_timed_boosts.Length; ++i)
        {
            TimedBoostBase boost = s_array_timed_boosts[i];
            bool prev_val = boost.IsActive;
            bool curr_val = boost.update_is_active();
            if (curr_val != prev_val)
            {
                has_change = true;

                if (curr_val)
                {
                    s_active_timed_boosts.Add(boost);
                    boost.on_activate();
                    s_active_boosts_count++;
                }
                else
                {
                    s_active_timed_boosts.Remove(boost);
                    boost.on_deactivate();
                    s_active_boosts_count--;
                }
            }
        }

        // only update shortest active boost if there's a change to the active boost
        if (has_change)
        {
            shorestActiveBoost = GetShorestActiveBoost();
        }

        // Without a change the previously found boost is kept and only its time string is rebuilt
        // from its current SecondsRemaining.
        if (shorestActiveBoost != null)
        {
            s_active_boosts_shortest_sprite_name = shorestActiveBoost.IconName;
            s_active_boosts_shortest_time_remaining = DateTimeUtilities.get_formatted_time_span(shorestActiveBoost.SecondsRemaining, false);
        }

        if (s_active_timed_boosts.Count == 0)
        {
            runUpdateCheck = false;
        }

        if (OnShorestActiveBoostUpdateEvent != null)
            OnShorestActiveBoostUpdateEvent(s_active_boosts_count, s_active_boosts_shortest_sprite_name, s_active_boosts_shortest_time_remaining);
        // update GUI
    }

    /// <summary>
    /// Get the boost with the least seconds remaining.
    /// </summary>
    /// <returns></returns>
    private TimedBoostBase GetShorestActiveBoost()
    {
        TimedBoostBase _ret_val = null;
        // Starting at positive infinity lets the first active boost become the pick; an empty list
        // leaves the result null.
        float min_val = float.PositiveInfinity;
        for (int i = 0; i < s_active_timed_boosts.Count; ++i)
        {
            float prev_min_val = min_val;
            min_val = Mathf.Min(min_val, s_active_timed_boosts[i].SecondsRemaining);
            // The strict comparison keeps the earliest of equal times: for 30, 10 and 10 seconds
            // the boost at index 1 is returned.
            if (min_val < prev_min_val)
            {
                _ret_val = s_active_timed_boosts[i];
            }
        }
        return _ret_val;
    }

    /// <summary>
    /// Static so it can be attached to the static before-save event.
    /// </summary>
    private static void on_before_save_listener()
    {
        save();
    }

    // Debug
    [Conditional("UNITY_EDITOR")]
    private static void validity_checks()
    {
        // make sure a boost type is not used more than once in the array
        {
            // Calls to this method are kept only in builds defining UNITY_EDITOR. A distinct count
            // smaller than the full count means some type appears twice, and get_boost by type
            // would then return only the first.
            List<BoostType> types = s_array_boosts.Select(x => x.Type).ToList();
            if (types.Count != types.Distinct().Count())
            {
                UnityEngine.Debug.LogError("BoostManager: s_array_boosts contains duplicate BoostType entries");
            }
        }
        for (int i = 0; i < s_array_boosts.Length; ++i)
        {
            // Every boost, instant or timed, is also checked for a rarity left as Invalid.
            if (s_array_boosts[i].Rarity == BoostRarity.Invalid)
            {
                UnityEngine.Debug.LogError(string.Format("BoostManager: {0}.Rarity is Invalid", s_array_boosts[i].Type));
            }
        }
    }

    // Data
    private static BoostBase[] s_array_boosts;
    private static InstantBoostBase[] s_array_instant_boosts;
    private static TimedBoostBase[] s_array_timed_boosts;

    /// <summary>
    /// Timed boosts currently active, in the order they became active.
    /// </summary>
    private static List<TimedBoostBase> s_active_timed_boosts;
    private static int s_active_boosts_count;
    private static string s_active_boosts_shortest_time_remaining;


    private static string s_active_boosts_shortest_sprite_name;
    /// <summary>
    /// Seconds accumulated since the last throttled pass.
    /// </summary>
    private float timeCount;
    private TimedBoostBase shorestActiveBoost;

    /// <summary>
    /// Public so other code can restart the polling in Update, and hidden from the Inspector.
    /// </summary>
    [HideInInspector]
    public bool runUpdateCheck = false;
}
