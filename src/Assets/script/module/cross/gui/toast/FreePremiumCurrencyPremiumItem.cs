/// <summary>
/// Costs nothing, so can_afford passes outside a sale; a video needs a cached video and the toast
/// placement, and applying the item opens the premium-currency reward dialog with a fixed
/// multiplier.
/// </summary>
public class FreePremiumCurrencyPremiumItem : PremiumItem
{
	public override int PremiumCurrencyBaseCost		{ get { return 0; } }
	public override bool IsVideoAvailable			{ get { return IncentiveManager.Instance.IsCachedVideoAvailable && IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.Toast); } }

	public override void apply_effects()
	{
		base.apply_effects();
		int multi = Constant.VideoReward.FREE_CASH_A;
		GUIManager.IncentiveRewardDialog.Show(PlayerResourceType.PremiumCurrency, multi);
	}
}
