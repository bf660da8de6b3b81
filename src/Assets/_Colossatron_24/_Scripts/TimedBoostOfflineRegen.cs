/*
 * Timed boost whose active factors are the configured factors scaled by
 * m_current_factor_multiplier from the base class, or zero after deactivation. Before each app
 * save it stores the boost's SecondsRemaining under a key built from Type and a fixed suffix.
 * SecondsRemainingAtLogoff reads that value back and returns 0 when no value was stored.
 */
using UnityEngine;

public class TimedBoostOfflineRegen : TimedBoostBase
{
    public const string SAVE_KEY_LOGOFF_SECONDS_REMAINING = "LogoffTimeRemaining";

    [SerializeField]
    private int m_factor_regen_extra_coins_offline = 1;

    [SerializeField]
    private int m_factor_regen_limit_increase = 20;

    private int m_active_factor_regen_limit_increase = 0;
    private int m_active_factor_regen_extra_coins_offline = 0;

    public int FactorRegenLimitIncrease { get { return m_factor_regen_limit_increase; } }
    public int FactorRegenExtraCoinsOffline { get { return m_factor_regen_extra_coins_offline; } }
    public int ActiveFactorRegenLimitIncrease { get { return m_active_factor_regen_limit_increase; } }
    public int ActiveFactorRegenExtraCoinsOffline { get { return m_active_factor_regen_extra_coins_offline; } }

    /// <summary>
    /// The key has the form Type + "." + "LogoffTimeRemaining", which is the same key that
    /// on_before_save_listener writes.
    /// </summary>
    public float SecondsRemainingAtLogoff {  get { return SavedDataManager.playerSave.get_float(string.Format("{0}.{1}", Type, SAVE_KEY_LOGOFF_SECONDS_REMAINING), 0); } }

    public override void init()
    {
        base.init();
        // Every call to init adds another subscription to the save event.
        AppMain.on_before_save_event += on_before_save_listener;
    }

    public override void load()
    {
        base.load();
        // The int cast truncates. For example, a factor of 20 × multiplier 1.5 gives 30, and 1 ×
        // 1.5 gives 1.
        m_active_factor_regen_limit_increase = (int)(m_factor_regen_limit_increase * m_current_factor_multiplier);
        m_active_factor_regen_extra_coins_offline = (int)(m_factor_regen_extra_coins_offline * m_current_factor_multiplier);
    }

    void on_before_save_listener()
    {
        SavedDataManager.playerSave.set_float(string.Format("{0}.{1}", Type, SAVE_KEY_LOGOFF_SECONDS_REMAINING), SecondsRemaining);
    }

    public override void on_activate()
    {
        m_active_factor_regen_limit_increase = (int)(m_factor_regen_limit_increase * m_current_factor_multiplier);
        m_active_factor_regen_extra_coins_offline = (int)(m_factor_regen_extra_coins_offline * m_current_factor_multiplier);
        base.on_activate();
    }

    public override void on_deactivate()
    {
        // The factors are zeroed before base.on_deactivate runs, so anything it triggers already
        // sees no bonus.
        m_active_factor_regen_limit_increase = 0;
        m_active_factor_regen_extra_coins_offline = 0;
        base.on_deactivate();
    }
}
