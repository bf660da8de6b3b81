/*
 * Drops giant coins one at a time, with a fixed delay after each. The count is m_num_coins times
 * the whole part of the multiplier, at least one; e.g. 5 coins at multiplier 2.5 gives 10.
 */
using UnityEngine;
using System.Collections;

public sealed class InstantBoostGiantCoinShower : InstantBoostBase
{
    public const int DEFAULT_NUM_COINS = 5;

    [SerializeField]
    float m_delay_in_seconds = 1f;

    [SerializeField]
    int m_num_coins = DEFAULT_NUM_COINS;

    WaitForSeconds m_wait;

    public override void init()
    {
        base.init();
        // The wait is built once here, so the delay is fixed at init.
        m_wait = new WaitForSeconds(m_delay_in_seconds);
    }
    void Start()
    {
    }

    protected override IEnumerator on_activate_coroutine(Machine machine)
    {
        var total_num_giant_coins = Mathf.Max(m_num_coins * (int)m_current_factor_multiplier, 1);
        for (int i = 0; i < total_num_giant_coins; ++i)
        {
            MSingletonNormal<CoinEffectDropGiant>.Instance.apply_immediately();
            yield return m_wait;
        }
    }
}
