/*
 * Tracks up to six drop indicators, each one a cooldown slot. remove_indicator fills the next free
 * slot with the current time and the current machine's Plow.CycleTime. Update frees slots whose
 * cooldown, scaled by the speed-dozer boost factor, has run out. Every change to the used count
 * goes through NumUsedIndicators, which raises onUsedIndicatorChangedEvent.
 */
using UnityEngine;

/*
 * Limits coin drop per X (X is CycleTime) seconds.
 * 
 * Drop Limiter is treated as "Bullet" and once act like Plow Blade
 */
public class CoinDropLimiter : Module<CoinDropLimiter>
{
    public event System.Action<int> onUsedIndicatorChangedEvent;

    private int m_num_used_indicators;
    /// <summary>
    /// Parallel arrays sized to TotalIndicators; only entries below NumUsedIndicators hold live
    /// data.
    /// </summary>
    private float[] m_indicator_start_times = new float[6];
    private float[] m_indicator_cooldowns = new float[6];
    private bool m_is_instant_regen_on;

    public bool IsInstantRegenOn
    {
        get { return m_is_instant_regen_on; }
        set {
            m_is_instant_regen_on = value; 
            // Turning instant regen on frees all slots at once, and while it stays on
            // remove_indicator adds none.
            if (m_is_instant_regen_on) NumUsedIndicators = 0;
        }
    }

    public int TotalIndicators
    {
        get { return 6; } // Plow Blade Number
    }

    public int NumAvailableIndicators
    {
        get { return Mathf.Max(TotalIndicators - NumUsedIndicators, 0); }
    }

    public int NumUsedIndicators
    {
        get { return m_num_used_indicators; }
        set
        {
            m_num_used_indicators = value;
            if (onUsedIndicatorChangedEvent != null) onUsedIndicatorChangedEvent(NumUsedIndicators);
        }
    }

    public float NextFullIndicatorsTime
    {
        get {
            float max_end_time = float.NegativeInfinity;
            // Returns the latest end time among used slots without the boost factor that Update
            // applies; with no slots used it returns negative infinity.
            for(int i=0; i < NumUsedIndicators; i++) {
                max_end_time = Mathf.Max(m_indicator_start_times[i] + m_indicator_cooldowns[i], max_end_time);
            }
            return max_end_time;
        }
    }

    public void remove_indicator()
    {
        // Cannot obtain Plow CycleTime (machine not yet loaded?)
        if (!MachineManager.HasCurrentMachine) return;

        // When all slots are used or instant regen is on, the call is ignored: no slot is filled
        // and no event is raised.
        if (NumUsedIndicators >= TotalIndicators) return;
        if (m_is_instant_regen_on) return;

        float current_time = Time.time;
        m_indicator_start_times[NumUsedIndicators] = current_time;
        m_indicator_cooldowns[NumUsedIndicators] = MachineManager.CurrentMachine.Plow.CycleTime;
        NumUsedIndicators++;
    }

    

    void Update()
    {
        float current_time = Time.time;
        int wk_i = 0;

        InstantBoostSpeedDozer booster = (InstantBoostSpeedDozer)BoostManager.get_boost(BoostType.InstantBoostSpeedDozer);
        // Uses a factor of 1 when no booster is found.
        float booster_factor = (booster != null) ? booster.ActiveFactorDropLimiterCooldown : 1;

        while (wk_i < NumUsedIndicators)
        {
            // Example: a start of 10 s, a cooldown of 4 s and a factor of 0.5 give an expiry at 12
            // s instead of 14 s.
            float remaining_duration = m_indicator_start_times[wk_i] + (m_indicator_cooldowns[wk_i] * booster_factor) - current_time;
            if (remaining_duration <= 0)
            {
                NumUsedIndicators--;
                // Removes the slot by moving the last used slot into wk_i without advancing wk_i,
                // so the moved entry is checked in the same pass; slot order is not kept. The
                // event fires once for each freed slot.
                m_indicator_start_times[wk_i] = m_indicator_start_times[NumUsedIndicators];
                m_indicator_cooldowns[wk_i] = m_indicator_cooldowns[NumUsedIndicators];
                
            }
            else
            {
                wk_i++;
            }
        }
    }
}
