using UnityEngine;

// The boost a boost coin starts when it is collected: the coin tower, giant coin shower, jackpot and mega push are queued
// as special sequences (their overlay, then the boost, one after another); the others are triggered at once.
public class ActiveBoost : Active
{
    [SerializeField]
    private BoostType m_boost_type = BoostType.Invalid;

    protected override void activate(ItemCollectable item)
    {
        SequenceCommandInvoker invoker = ServiceLocator.Instance.SequenceCommandInvoker;
        switch (m_boost_type)
        {
            case BoostType.InstantBoostCoinTower:
                invoker.AddCommand(new ApplyCoinTowerCommand());
                break;
            case BoostType.InstantBoostGiantCoinShower:
                invoker.AddCommand(new ApplyGiantCoinShowerCommand());
                break;
            case BoostType.InstantBoostJackpotSequence:
                invoker.AddCommand(new ApplyJackportCommand());
                break;
            case BoostType.InstantBoostMegaPushWithCoinWave:
                invoker.AddCommand(new ApplyMegaPushCommand());
                break;
            default:
                BoostBase boost = BoostManager.get_boost(m_boost_type);
                if (boost != null)
                {
                    boost.trigger(1f);
                }
                break;
        }
    }
}
