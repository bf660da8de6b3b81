/*
 * Runs one-shot boosts as coroutines on the current machine and queues extra triggers per machine
 * ID. trigger starts the boost if idle, or else bumps the pending count. activate calls the
 * on_activate hook and runs the subclass coroutine; afterwards try_start_pending_boost either uses
 * one pending trigger to activate again or deactivates. When the machine changes, running
 * coroutines stop and the new machine's queue is checked.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public abstract class InstantBoostBase : BoostBase
{
    protected const char DELIMITER_LIST = '|';
    protected const char DELIMITER_KEY_VALUE = ':';

    protected static readonly char[] SPLIT_DELIMITER_LIST = new char[] { DELIMITER_LIST };

    protected static readonly StringBuilder s_string_builder = new StringBuilder(64);

    /// <summary>
    /// Pending trigger counts keyed by machine identifier; a missing key reads as zero. Saved as a
    /// string under a key built in init.
    /// </summary>
    protected Dictionary<string, int> m_machine_id_to_pending_boosts = new Dictionary<string, int>(2);

    /// <summary>
    /// Highest multiplier received since the last deactivation, so queued runs reuse it; deactivate
    /// resets it to 1.
    /// </summary>
    protected float m_current_factor_multiplier = 1f;

    bool m_is_active;

    string m_save_key_machine_id_to_pending_boosts;
    string m_save_key_machine_id_current_factor_multiplier;

    public bool IsActive { get { return m_is_active; } }

    protected abstract IEnumerator on_activate_coroutine(Machine machine);

    protected virtual void on_activate(Machine machine) { }
    protected virtual void on_deactivate(Machine machine) { }

    protected virtual void on_post_machine_set_listener(Machine machine, string load_type)
    {
        // Stops whatever run belonged to the previous machine before the newly set one is
        // evaluated.
        StopAllCoroutines();
        try_start_pending_boost(machine);
    }

    protected void try_start_pending_boost(Machine machine)
    {
        int pending_boosts;
        if (m_machine_id_to_pending_boosts.TryGetValue(machine.Identifier, out pending_boosts) && pending_boosts > 0)
        {
            // One queued trigger is consumed per activation, e.g. with no new triggers a count of
            // 2 yields two more runs before deactivation.
            --m_machine_id_to_pending_boosts[machine.Identifier];
            activate(machine);
        }
        else
        {
            deactivate(machine);
        }
    }

    protected void activate(Machine machine)
    {
        m_is_active = true;

        on_activate(machine);

        StartCoroutine(activate_coroutine(machine));
    }

    void deactivate(Machine machine)
    {
        m_is_active = false;
        m_current_factor_multiplier = 1f;

        on_deactivate(machine);

        // The callback fires once and is then cleared, so each set_on_deactivate_action covers
        // only the next deactivation; setting it again replaces the earlier one.
        if (on_deactivate_action != null)
        {
            on_deactivate_action();
        }

        on_deactivate_action = null;
    }

    Action on_deactivate_action;

    public void set_on_deactivate_action(Action deactivate_action)
    {
        on_deactivate_action = deactivate_action;
    }

    IEnumerator activate_coroutine(Machine machine)
    {
        // Waiting on the nested coroutine means the pending check runs only after the subclass
        // effect finishes.
        yield return StartCoroutine(on_activate_coroutine(machine));

        try_start_pending_boost(machine);
    }

    public override void trigger(float factor_multiplier = 1f)
    {
        var machine = MachineManager.CurrentMachine;
        if (machine == null)
        {
            return;
        }

        // Mathf.Max keeps the larger value, so a trigger with 1 after one with 2 leaves 2 in
        // effect.
        m_current_factor_multiplier = Mathf.Max(m_current_factor_multiplier, factor_multiplier);

        if(!m_is_active)
        {
            activate(machine);
            return;
        }

        // While active, the trigger is queued against the current machine rather than restarting
        // the run.
        if (m_machine_id_to_pending_boosts.ContainsKey(machine.Identifier))
        {
            ++m_machine_id_to_pending_boosts[machine.Identifier];
        }
        else
        {
            m_machine_id_to_pending_boosts.Add(machine.Identifier, 1);
        }
    }

    public override void init()
    {
        base.init();

        MachineManager.onPostMachineSetEvent += on_post_machine_set_listener;

        // Keys combine the boost type name with a suffix, so each boost type saves separately;
        // init must run before load or save.
        m_save_key_machine_id_to_pending_boosts = string.Format("{0}.{1}", Type, "MachineIDToPendingBoosts");
        m_save_key_machine_id_current_factor_multiplier = string.Format("{0}.{1}", Type, "MachineIDToCurrentFactorMultiplier");
    }

    public override void load()
    {
        load_dict(m_save_key_machine_id_to_pending_boosts, m_machine_id_to_pending_boosts);
        m_current_factor_multiplier = SavedDataManager.playerSave.get_float(m_save_key_machine_id_current_factor_multiplier, 1f);
    }

    public override void save()
    {
        save_dict(m_save_key_machine_id_to_pending_boosts, m_machine_id_to_pending_boosts);
        SavedDataManager.playerSave.set_float(m_save_key_machine_id_current_factor_multiplier, m_current_factor_multiplier);
    }

    protected static void load_dict<T>(string save_key, Dictionary<string, T> dict)
    {
        // Parses id:value entries joined by '|'. Empty segments are dropped, and segments without
        // exactly one ':' are skipped. An unconvertible value is stored as default(T) and logged.
        // dict.Add throws on a key already present.
        var split_string = SavedDataManager.playerSave.get_string(save_key, string.Empty).Split(SPLIT_DELIMITER_LIST, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < split_string.Length; ++i)
        {
            var key_value_pair = split_string[i].Split(DELIMITER_KEY_VALUE);
            
            if (key_value_pair.Length == 2)
            {
                var target_key = key_value_pair[0];

                T target_value;
                try
                {
                    target_value = (T)Convert.ChangeType(key_value_pair[1], typeof(T));
                }
                catch (Exception e)
                {
                    target_value = default(T);
                    Debug.Log(e.Message);
                }

                dict.Add(target_key, target_value);
            }
        }
    }

    protected static void save_dict<T>(string save_key, Dictionary<string, T> dict)
    {
        // The builder is static and shared by every instant boost, so it is cleared first. Putting
        // the separator before all but the first entry yields a:1|b:2 with no trailing '|'.
        s_string_builder.Length = 0;
        
        var loop_count = 0;
        foreach (var kvp in dict)
        {
            if (loop_count == 0)
            {
                s_string_builder.Append(kvp.Key).Append(DELIMITER_KEY_VALUE).Append(kvp.Value);
            }
            else
            {
                s_string_builder.Append(DELIMITER_LIST).Append(kvp.Key).Append(DELIMITER_KEY_VALUE).Append(kvp.Value);
            }

            ++loop_count;
        }

        SavedDataManager.playerSave.set_string(save_key, s_string_builder.ToString());
    }

    /// <summary>
    /// Returns 0 for an unknown machine ID, since TryGetValue leaves the out value at its default.
    /// </summary>
    public int get_pending_boosts_for_machine_id(string machine_id)
    {
        int value;
        m_machine_id_to_pending_boosts.TryGetValue(machine_id, out value);
        return value;
    }

    [System.Diagnostics.Conditional("DEBUG")]
    public void clear_all_pending()
    {
    }

    protected virtual void OnDestroy()
    {
        MachineManager.onPostMachineSetEvent -= on_post_machine_set_listener;
    }

    [ContextMenu("Debug Trigger")]
    protected void Debug_Trigger()
    {
        trigger(1f);
    }
}
