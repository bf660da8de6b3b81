/*
 * Plays a jackpot run. Activation raises the machine walls and applies the coin shower effect. The
 * coroutine then repeats a cycle: three delayed giant coin drops, a delayed coin wave, then a
 * cooldown. The cycle runs once per whole unit of the multiplier, at least once; with the 1 second
 * defaults each cycle lasts 5 seconds.
 */
using UnityEngine;
using System.Collections;

public sealed class InstantBoostJackpotSequence : InstantBoostBase
{
    public const float DEFAULT_GIANT_COIN_SPAWN_DELAY_IN_SECONDS = 1f;
    public const float DEFAULT_COIN_WAVE_SPAWN_DELAY_IN_SECONDS = 1f;
    public const float DEFAULT_COOLDOWN_IN_SECONDS = 1f;

    WaitForSeconds m_yield_giant_coin_spawn_delay_in_seconds;
    WaitForSeconds m_yield_coin_wave_spawn_delay_in_seconds;
    WaitForSeconds m_yield_cooldown_in_seconds;

    [SerializeField]
    float m_giant_coin_spawn_delay_in_seconds = DEFAULT_GIANT_COIN_SPAWN_DELAY_IN_SECONDS;

    [SerializeField]
    float m_coin_wave_spawn_delay_in_seconds = DEFAULT_COIN_WAVE_SPAWN_DELAY_IN_SECONDS;

    [SerializeField]
    float m_cooldown_in_seconds = DEFAULT_COOLDOWN_IN_SECONDS;

    protected override void on_activate(Machine machine)
    {
        machine.raise_walls();

        MSingletonNormal<CoinEffectShower>.Instance.apply();
    }

    protected override IEnumerator on_activate_coroutine(Machine machine)
    {
        // Truncation means a multiplier of 1.9 still gives one cycle, while 3 gives three.
        var loop_count = Mathf.Max(1, (int)m_current_factor_multiplier);
        for (int i = 0; i < loop_count; ++i)
        {
            yield return m_yield_giant_coin_spawn_delay_in_seconds;
            MSingletonNormal<CoinEffectDropGiant>.Instance.apply_immediately();

            yield return m_yield_giant_coin_spawn_delay_in_seconds;
            MSingletonNormal<CoinEffectDropGiant>.Instance.apply_immediately();

            yield return m_yield_giant_coin_spawn_delay_in_seconds;
            MSingletonNormal<CoinEffectDropGiant>.Instance.apply_immediately();

            yield return m_yield_coin_wave_spawn_delay_in_seconds;
            MSingletonMonoBehaviour<CoinEffectWave>.Instance.activate();

            yield return m_yield_cooldown_in_seconds;
        }
    }

    public override void init()
    {
        base.init();

        // The waits are cached from the serialized seconds here. init must run before any
        // activation, and later edits to the seconds have no effect.
        m_yield_giant_coin_spawn_delay_in_seconds = new WaitForSeconds(m_giant_coin_spawn_delay_in_seconds);
        m_yield_coin_wave_spawn_delay_in_seconds = new WaitForSeconds(m_coin_wave_spawn_delay_in_seconds);
        m_yield_cooldown_in_seconds = new WaitForSeconds(m_cooldown_in_seconds);
    }
}
