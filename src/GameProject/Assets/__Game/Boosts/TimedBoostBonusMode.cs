/*
 * Scales five spawn and limit factors by the current multiplier while active, and puts them back
 * to 1 on deactivate. Readers use the Active getters, which stay at 1 when inactive.
 */
using UnityEngine;

public sealed class TimedBoostBonusMode : TimedBoostBase
{
    [SerializeField]
    float m_factor_rare_prize_spawn_rate = 4f;
    public float FactorRarePrizeSpawnRate { get { return m_factor_rare_prize_spawn_rate; } }
    float m_active_factor_rare_prize_spawn_rate = 1f;
    public float ActiveFactorRarePrizeSpawnRate { get { return m_active_factor_rare_prize_spawn_rate; } }

    [SerializeField]
    float m_factor_special_points = 2f;
    public float FactorSpecialPoints { get { return m_factor_special_points; } }
    float m_active_factor_special_points = 1f;
    public float ActiveFactorSpecialPoints { get { return m_active_factor_special_points; } }

    [SerializeField]
    float m_factor_silver_coin_spawn_rate = 2f;
    public float FactorSilverCoinSpawnRate { get { return m_factor_silver_coin_spawn_rate; } }
    float m_active_factor_silver_coin_spawn_rate = 1f;
    public float ActiveFactorSilverCoinSpawnRate { get { return m_active_factor_silver_coin_spawn_rate; } }

    [SerializeField]
    float m_factor_max_special_coins_on_field = 2f;
    public float FactorMaxSpecialCoinsOnField { get { return m_factor_max_special_coins_on_field; } }
    float m_active_factor_max_special_coins_on_field = 1f;
    public float ActiveFactorMaxSpecialCoinsOnField { get { return m_active_factor_max_special_coins_on_field; } }

    [SerializeField]
    float m_factor_max_prizes_on_field = 2f;
    public float FactorMaxPrizesOnField { get { return m_factor_max_prizes_on_field; } }
    float m_active_factor_max_prizes_on_field = 1f;
    public float ActiveFactorMaxPrizesOnField { get { return m_active_factor_max_prizes_on_field; } }

    public override void on_activate()
    {
        // Each active value is the serialized factor times the multiplier, e.g. a rare prize rate
        // of 4 at multiplier 2 gives 8. TimedBoostBase.trigger calls this again on a higher
        // multiplier, so the values are recomputed from the base factors rather than compounded.
        m_active_factor_rare_prize_spawn_rate = m_factor_rare_prize_spawn_rate * m_current_factor_multiplier;
        m_active_factor_special_points = m_factor_special_points * m_current_factor_multiplier;
        m_active_factor_silver_coin_spawn_rate = m_factor_silver_coin_spawn_rate * m_current_factor_multiplier;
        m_active_factor_max_special_coins_on_field = m_factor_max_special_coins_on_field * m_current_factor_multiplier;
        m_active_factor_max_prizes_on_field = m_factor_max_prizes_on_field * m_current_factor_multiplier;

        // The base call raises the active-changed event after the factors are set, so listeners
        // read the new values.
        base.on_activate();
    }

    public override void on_deactivate()
    {
        m_active_factor_rare_prize_spawn_rate = 1f;
        m_active_factor_special_points = 1f;
        m_active_factor_silver_coin_spawn_rate = 1f;
        m_active_factor_max_special_coins_on_field = 1f;
        m_active_factor_max_prizes_on_field = 1f;

        // Same order as activation: values reset before listeners are told the boost is off.
        base.on_deactivate();
    }
}
