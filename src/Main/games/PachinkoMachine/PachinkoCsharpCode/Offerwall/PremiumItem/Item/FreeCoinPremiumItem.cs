/*
 * Premium item priced by an A/B variable whose effect opens the incentive reward dialog for 20
 * primary currency; a video needs a cached video and the Toast placement.
 */
using UnityEngine;

public class FreeCoinPremiumItem : PremiumItem 
{
	public override int PremiumCurrencyBaseCost { get { return ABVariables.PREMIUM_CURRENCY_COST_FREE_COIN.Value; } }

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

		GUIManager.IncentiveRewardDialog.Show(PlayerResourceType.PrimaryCurrency, 20, false);
	}
}
