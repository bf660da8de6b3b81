using UnityEngine;
using System.Collections;

public sealed class InstantBoostMegaPushWithCoinWave : InstantBoostBase
{
    /// <summary>
    /// Read through CurrentMegaPushState. Set by on_activate, the coroutine and on_deactivate.
    /// </summary>
    public enum MegaPushState
    {
        Inactive,
        WaitingToActivate,
        Active,
        CoolingDown,
    }

    [SerializeField]
    float m_plow_speed_multiplier = 2f;

    [SerializeField]
    float m_plow_max_z = -2;

    [SerializeField]
    float m_cooldown_seconds = 1f;

    [SerializeField]
    float m_coin_wave_delay_seconds;

    WaitForSeconds m_cooldown_wait;
    WaitForSeconds m_coin_wave_wait;

    public float PlowSpeedMultiplier { get { return m_plow_speed_multiplier; } }

    public float PlowMaxZ { get { return m_plow_max_z; } }

    public MegaPushState CurrentMegaPushState { get { return m_current_mega_push_state; } }
    MegaPushState m_current_mega_push_state;

    public override void init()
    {
        base.init();

        m_cooldown_wait = new WaitForSeconds(m_cooldown_seconds);
        // Built once from the serialized values; later edits don't apply.
        m_coin_wave_wait = new WaitForSeconds(m_coin_wave_delay_seconds);
    }

    protected override void on_activate(Machine machine)
    {
        m_current_mega_push_state = MegaPushState.WaitingToActivate;
    }

    protected override void on_deactivate(Machine machine)
    {
        m_current_mega_push_state = MegaPushState.Inactive;
    }

    /// <summary>
    /// Aligns the push with the plow cycle. Any current forward stroke finishes and a full backward
    /// stroke is waited out, so Active begins with a fresh forward stroke.
    /// </summary>
    protected override IEnumerator on_activate_coroutine(Machine machine)
    {
        var plow = machine.Plow;

        //Wait for the plow to enter the backward state
        while (plow.CurrentState == Plow.PlowState.Forward)
        {
            yield return null;
        }

        //Wait for the plow to enter the forward state
        while (plow.CurrentState == Plow.PlowState.Backward)
        {
            yield return null;
        }

        // Active is reached only after the plow has completed a backward stroke since activation.
        m_current_mega_push_state = MegaPushState.Active;

        //Wait for the plow to enter the backward state
        while (plow.CurrentState == Plow.PlowState.Forward)
        {
            yield return null;
        }

        //Wait for the plow to reach the trigger point where the coin wave can happen
        while (plow.CurrentZ <= plow.MaxZ)
        {
            yield return null;
        }

        //Let the plow keep going and tell the coin wave to start...
        var coin_wave_coroutine = StartCoroutine(activate_coin_wave_coroutine());

        //Wait for the plow to enter the forward state
        while (plow.CurrentState == Plow.PlowState.Backward)
        {
            yield return null;
        }

        //Now we are definitely cooling down
        m_current_mega_push_state = MegaPushState.CoolingDown;

        // Cooldown starts once the plow turns forward again; the waves may still be running
        // alongside it.
        yield return m_cooldown_wait;

        // Waits for the waves as well, so the next queued run or deactivation never overlaps a
        // wave.
        yield return coin_wave_coroutine;
    }

    IEnumerator activate_coin_wave_coroutine()
    {
        // Truncated multiplier, at least one: 2.9 gives 2 waves. Each wave is preceded by
        // m_coin_wave_delay_seconds and runs to completion before the next starts.
        var wave_count = Mathf.Max(1, (int)m_current_factor_multiplier);
        for (int i = 0; i < wave_count; ++i)
        {
            yield return m_coin_wave_wait;

            yield return StartCoroutine(MSingletonMonoBehaviour<CoinEffectWave>.Instance.activate_coroutine());
        }
    }
}
