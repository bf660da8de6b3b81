/*
 * Tracks a timed boost with two end times. A wall-clock DateTime is saved and survives restarts;
 * an end on Time.unscaledTime counts down during play. trigger may raise the multiplier, extends
 * the timer by the data's duration and sets BoostManager's runUpdateCheck flag. load rebuilds the
 * in-session end from the saved date. Callers poll update_seconds_remaining and update_is_active
 * to see expiry.
 */
using System;
using UnityEngine;

public abstract class TimedBoostBase : BoostBase
{
    static readonly DateTime DEFAULT_DATE_TIME = default(DateTime);

    public event Action<bool> on_boost_active_changed_event;

    [SerializeField]
    bool m_user_extendable= true;

    protected float m_current_factor_multiplier = 1f;

    //Editor
    public float DefaultSecondsToAdd { get { return boostData.duration; } }
    string m_display_default_duration;

    //Save key
    string m_save_key_end_time;
    string m_save_key_factor_multiplier;

    public float SecondsRemaining { get { return m_seconds_remaining; } }

    bool m_is_active;
    public bool IsActive { get { return m_is_active; } private set { m_is_active = value; } }

    DateTime m_end_time;
    float m_seconds_remaining;
    float m_end_time_relative;

    public bool UserExtendable { get { return m_user_extendable; } private set { m_user_extendable = value; } }

    public string DisplayDefaultDuration { get { return m_display_default_duration; } }

    public bool update_is_active()
    {
        // Reads the cached remaining seconds, so it reflects expiry only after
        // update_seconds_remaining has run.
        IsActive = m_seconds_remaining > 0;
        return IsActive;
    }

    public virtual void on_activate()
    {
        if(on_boost_active_changed_event != null)
        {
            on_boost_active_changed_event(true);
        }
    }

    public virtual void on_deactivate()
    {
        if (on_boost_active_changed_event != null)
        {
            on_boost_active_changed_event(false);
        }
    }

    //Getters
    public float update_seconds_remaining()
    {
        // Negative once the end has passed; add_seconds and update_is_active treat anything not
        // above 0 as expired.
        m_seconds_remaining = m_end_time_relative - Time.unscaledTime;
        return m_seconds_remaining;
    }

    public void add_seconds(float seconds)
    {
        // Running timers are extended, e.g. 30 s left plus 60 gives 90. An expired timer restarts
        // from now, so time already past is not counted.
        if (m_seconds_remaining > 0f)
        {
            m_end_time = m_end_time.AddSeconds(seconds);
            m_seconds_remaining += seconds;
            m_end_time_relative += seconds;
        }
        else
        {
            m_end_time = DateTime.Now.AddSeconds(seconds);
            m_seconds_remaining = seconds;
            m_end_time_relative = Time.unscaledTime + seconds;
        }
    }

    public void add_time_span(TimeSpan time_span)
    {
        add_seconds((float)time_span.TotalSeconds);
    }

    public void deactivate()
    {
        // Clears the timers and the multiplier only; on_deactivate and its event are not called
        // here.
        m_end_time = DEFAULT_DATE_TIME;
        m_seconds_remaining = 0;
        m_end_time_relative = 0;

        m_current_factor_multiplier = 1f;
    }

    /// <summary>
    /// Only a higher multiplier reruns on_activate, so subclasses recompute their active factors;
    /// an equal or lower one just adds time.
    /// </summary>
    public override void trigger(float factor_multiplier)
    {
        //if we got a higher multiplier while it's active, allow that to take over
        if(m_current_factor_multiplier < factor_multiplier)
        {
            m_current_factor_multiplier = factor_multiplier;
            on_activate();
        }
        
        add_seconds(DefaultSecondsToAdd);
        MSingletonMonoBehaviour<BoostManager>.Instance.runUpdateCheck = true;
    }

    public override void init()
    {
        base.init();

        m_display_default_duration = DateTimeUtilities.get_formatted_time_span(DefaultSecondsToAdd, true);

        m_save_key_end_time = string.Format("{0}.{1}", Type, "EndTime"); ;
        m_save_key_factor_multiplier = string.Format("{0}.{1}", Type, "FactorMultiplier"); ;

        m_is_active = false;
    }

    public override void load()
    {
        m_end_time = SavedDataManager.playerSave.get_date(m_save_key_end_time);
        m_current_factor_multiplier = SavedDataManager.playerSave.get_float(m_save_key_factor_multiplier, 1f);
        // Time elapsed while the game was closed is subtracted. An end time already past, or the
        // default date, clamps to 0.
        m_seconds_remaining = Math.Max(0, (float)(m_end_time - DateTime.Now).TotalSeconds);

        m_end_time_relative = Time.unscaledTime + m_seconds_remaining;

        if(m_seconds_remaining > 0f)
        {
            MSingletonMonoBehaviour<BoostManager>.Instance.runUpdateCheck = true;
        }
    }

    public override void save()
    {
        SavedDataManager.playerSave.set_date(m_save_key_end_time, m_end_time);
        SavedDataManager.playerSave.set_float(m_save_key_factor_multiplier, m_current_factor_multiplier);
    }
}
