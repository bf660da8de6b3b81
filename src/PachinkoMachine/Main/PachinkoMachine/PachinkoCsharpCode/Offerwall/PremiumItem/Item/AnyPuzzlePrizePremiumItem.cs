/*
 * Premium item priced by PREMIUM_CURRENCY_COST_ANY_PRIZE_BASE whose video needs a cached video and
 * the BonusDialog placement; apply_effects adds nothing to the base behaviour.
 */
using UnityEngine;

public class AnyPuzzlePrizePremiumItem : PremiumItem 
{
	public override int PremiumCurrencyBaseCost { get { return ABVariables.PREMIUM_CURRENCY_COST_ANY_PRIZE_BASE.Value; } }

	public override bool IsVideoAvailable
	{
		get
		{
			return IncentiveManager.Instance.IsCachedVideoAvailable && 
                IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.BonusDialog);
		}
	}

	public override void apply_effects()
	{
		base.apply_effects();
	}
}
