/*
 * Speeds up the plow for a timed run whose remaining seconds are tracked per machine ID and saved
 * alongside the base pending counts. Activation scales the plow speed and drop limiter factors by
 * the multiplier and turns on the plow's effect state. The coroutine counts down in half-second
 * ticks while the machine is not paused. When a machine is set, leftover time resumes the run
 * before any pending trigger is used.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public sealed class InstantBoostSpeedDozer : InstantBoostBase
{
    //Save key
    string m_save_key_machine_id_to_time_remaining;

    [SerializeField]
    float m_duration_in_seconds = 20f;

    [SerializeField]
    float m_factor_plow_speed = 2f;
    public float FactorPlowSpeed { get { return m_factor_plow_speed; } }
    float m_active_factor_plow_speed = 1f;
    public float ActiveFactorPlowSpeed { get { return m_active_factor_plow_speed; } }

    [SerializeField]
    float m_factor_drop_limiter_cooldown;
    public float FactorDropLimiterCooldown { get { return m_factor_drop_limiter_cooldown; } }
    float m_active_factor_drop_limiter_cooldown = 1f;
    public float ActiveFactorDropLimiterCooldown { get { return m_active_factor_drop_limiter_cooldown; } }

    Dictionary<string, float> m_machine_id_to_time_remaining = new Dictionary<string, float>(2);

    static readonly WaitForSeconds UPDATE_TIMER_WAIT = new WaitForSeconds(0.5f);

    public override void init()
    {
        base.init();

        m_save_key_machine_id_to_time_remaining = string.Format("{0}.{1}", Type, "MachineIDToTimeRemaining"); ;
    }

    public override void load()
    {
        base.load();

        load_dict(m_save_key_machine_id_to_time_remaining, m_machine_id_to_time_remaining);
    }

    public override void save()
    {
        base.save();

        save_dict(m_save_key_machine_id_to_time_remaining, m_machine_id_to_time_remaining);
    }

    protected override void on_activate(Machine machine)
    {
        // Factors are fixed at activation, e.g. a plow speed factor of 2 at multiplier 1.5 gives
        // 3; deactivation returns them to 1.
        m_active_factor_plow_speed = m_factor_plow_speed * m_current_factor_multiplier;
        m_active_factor_drop_limiter_cooldown = m_factor_drop_limiter_cooldown * m_current_factor_multiplier;

        machine.Plow.SetSpeedDozerEffectState(true);
    }

    protected override void on_deactivate(Machine machine)
    {
        m_active_factor_plow_speed = 1f;
        m_active_factor_drop_limiter_cooldown = 1f;

        machine.Plow.SetSpeedDozerEffectState(false);
    }

    protected override IEnumerator on_activate_coroutine(Machine machine)
    {
        var time_remaining = get_time_remaining_for_machine_id(machine.Identifier);
        // Zero or missing time starts a fresh run of the full duration; positive time resumes a
        // run that was saved or interrupted earlier.
        if(time_remaining <= 0f)
        {
            time_remaining = m_duration_in_seconds;
            m_machine_id_to_time_remaining[machine.Identifier] = time_remaining;
        }

        while (time_remaining > 0f)
        {
            var time_before = Time.time;

            yield return UPDATE_TIMER_WAIT;

            // Each tick measures scaled Time.time across the wait. A tick that ends while paused
            // subtracts nothing, and writing the value back every tick lets save capture progress.
            if (!machine.IsPaused)
            {
                var elapsed_time_seconds = Time.time - time_before;
                time_remaining -= elapsed_time_seconds;

                m_machine_id_to_time_remaining[machine.Identifier] = time_remaining;
            }
        }

        // Reset to 0 so the next activation starts a full-length run instead of resuming a spent
        // remainder.
        m_machine_id_to_time_remaining[machine.Identifier] = 0f;
    }

    protected override void on_post_machine_set_listener(Machine machine, string load_type)
    {
        StopAllCoroutines();

        // Resuming calls activate directly, so no pending trigger is consumed for leftover time.
        if(get_time_remaining_for_machine_id(machine.Identifier) > 0f)
        {
            //if we have some time left on our speed dozer, activate immediately
            activate(machine);
        }
        else
        {
            try_start_pending_boost(machine);
        }
    }

    public float get_time_remaining_for_machine_id(string machine_id)
    {
        float value;
        m_machine_id_to_time_remaining.TryGetValue(machine_id, out value);
        return value;
    }
}
