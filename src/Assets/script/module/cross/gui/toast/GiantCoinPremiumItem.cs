/*
 * Premium item whose effect drops a giant coin and adds one to the saved activation count; its
 * price comes from an A/B variable and its video uses the toast placement.
 */
using UnityEngine;


public class GiantCoinPremiumItem : PremiumItem
{
	[SerializeField] string m_popup_name = "GiantCoin";
	[SerializeField] string m_popup_directory_name = "OriginalMachine";

	public override int PremiumCurrencyBaseCost	{ get { return ABVariables.PREMIUM_CURRENCY_COST_GIANT_COIN.Value; } }
	public override bool IsVideoAvailable		{ get { return IncentiveManager.Instance.IsCachedVideoAvailable && IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.Toast); } }

	public override void apply_effects()
	{
		CoinEffectDropGiant.Instance.apply();
		ActivationsLifetime++;
	}
}
