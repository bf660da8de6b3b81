/*
 * Premium item that spawns a mystery box and adds one to the saved activation count; its price
 * comes from an A/B variable and its video uses the toast placement.
 */
using UnityEngine;

public class PrizeBoxPremiumItem : PremiumItem
{
	public override int PremiumCurrencyBaseCost	{ get { return ABVariables.PREMIUM_CURRENCY_COST_PRIZE_BOX.Value; } }
	public override bool IsVideoAvailable 	{ get { return IncentiveManager.Instance.IsCachedVideoAvailable && IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.Toast); } }

	public override bool can_activate()
	{
		return base.can_activate();
	}

	public override void apply_effects()
	{
		MysteryBoxManager.Instance.spawn();
		ActivationsLifetime++;
	}
}
