/*
 * Exposes one active factor: the serialized factor times the current multiplier while active, e.g.
 * 2 at multiplier 3 gives 6, and 1 otherwise.
 */
using UnityEngine;

public class TimedBoostMultiplier : TimedBoostBase
{
    [SerializeField]
    protected float m_factor = 2f;

    public float Factor { get { return m_factor; } }

    float m_active_factor = 1f;

    public float ActiveFactor { get { return m_active_factor; } }

    public override void on_activate()
    {
        m_active_factor = m_factor * m_current_factor_multiplier;
        
        base.on_activate();
    }

    public override void on_deactivate()
    {
        m_active_factor = 1f;

        base.on_deactivate();
    }
}
