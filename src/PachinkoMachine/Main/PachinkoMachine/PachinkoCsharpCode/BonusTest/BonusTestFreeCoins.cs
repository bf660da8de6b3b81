/*
 * Conditions for offering a free-coins video: a cached video, an expired cooldown, a primary
 * balance at or below a threshold, and the FreePrimary placement available.
 */
using System.Collections.Generic;
using Session;

public class BonusTestFreeCoins : BonusTest 
{
	/// <summary>
	/// The list is rebuilt on each call, and each lambda reads live state when it runs, not when
	/// the list is made.
	/// </summary>
	public override List<ShowConditionalInfo> generate_show_conditionals()
	{
		// The threshold is bonusTestData.value: with a value of 500, a player holding 500 coins
		// gets null and one holding 501 gets false.
		return new List<ShowConditionalInfo>()
		{
			new ShowConditionalInfo
			(
				"Video Cached",
				"IncentiveManager.Instance.IsCachedVideoAvailable",
				() => IncentiveManager.Instance.IsCachedVideoAvailable? (bool?)null : false
			),
			new ShowConditionalInfo
			(
				"Cooldown Expired",
				"IsCooldownExpired",
				() => IsCooldownExpired? (bool?)null : false
			),
			new ShowConditionalInfo
			(
				"Max Primary Currency",
				"PlayerResourceManager.Instance.get_amount(PlayerResourceType.PrimaryCurrency) <= ABVariables.FREE_COINS_HIGHLIGHT_THRESHOLD.Value (\"Offerwall.FreeCoinsHighlightThreshold\")",
				() => PlayerStats.Instance.GetAmount(PlayerResourceType.PrimaryCurrency) <= bonusTestData.value? (bool?)null : false
			),
			new ShowConditionalInfo
			(
				"Toast Placement Available",
				"Module<IncentivizedInfo>.Instance.placement_available(IncentVideoPlacement.FreePrimary)",
				() => IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.FreePrimary)? (bool?)null : false
			),
		};
	}
}
