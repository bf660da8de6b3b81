/*
 * Sells a coin shower: cost comes from an A/B variable, a video needs both a cached video and the
 * Toast placement, and each applied effect bumps ActivationsLifetime.
 */
using UnityEngine;

public class CoinShowerPremiumItem : PremiumItem 
{
	public override int PremiumCurrencyBaseCost { get { return ABVariables.PREMIUM_CURRENCY_COST_COIN_SHOWER.Value; } }

	public override bool IsVideoAvailable
	{
		get
		{
			return IncentiveManager.Instance.IsCachedVideoAvailable && IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.Toast);
		}
	}

	public override void apply_effects()
	{
		base.apply_effects();
		CoinEffectShower.Instance.apply(null, null, 0, null);
		ActivationsLifetime++;
	}
}
