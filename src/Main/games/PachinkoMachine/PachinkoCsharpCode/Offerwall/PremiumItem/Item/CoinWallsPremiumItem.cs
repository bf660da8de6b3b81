/*
 * Raises the current machine's walls as a premium item priced by an A/B variable; a video needs a
 * cached video and the Toast placement.
 */
using UnityEngine;

public class CoinWallsPremiumItem : PremiumItem 
{
	public override int PremiumCurrencyBaseCost { get { return ABVariables.PREMIUM_CURRENCY_COST_COIN_WALL.Value; } }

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

		// Without a current machine nothing rises and no activation is counted, yet the popup
		// below is still requested.
		if(MachineManager.HasCurrentMachine)
		{
			MachineManager.CurrentMachine.raise_walls();
			ActivationsLifetime++;
		}

		PopupManager.Instance.request_popup(true, PopupManager.PopupLocations.BottomLeft, "CoinWalls", "OriginalMachine");
	}
}
