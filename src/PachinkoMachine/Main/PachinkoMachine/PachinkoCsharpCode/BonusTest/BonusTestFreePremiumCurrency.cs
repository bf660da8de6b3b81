/*
 * Conditions for offering a free premium-currency video: a cached video, an expired cooldown, a
 * premium balance at or below bonusTestData.value, and the FreePremium placement available.
 */
using System.Collections.Generic;
using Session;

public class BonusTestFreePremiumCurrency : BonusTest 
{
	public override List<ShowConditionalInfo> generate_show_conditionals()
	{
		// The premium balance is compared inclusively: with a threshold of 10, a balance of 10
		// returns null and 11 returns false. Each lambda reads live state when it runs, not when
		// this list is built.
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
				"Max Premium Currency",
				"PlayerResourceManager.Instance.get_amount(PlayerResourceType.PremiumCurrency) <= ABVariables.FREE_PREMIUM_CURRENCY_HIGHLIGHT_THRESHOLD.Value (\"Offerwall.FreePremiumCurrencyHighlightThreshold\")",
				() => PlayerStats.Instance.GetAmount(PlayerResourceType.PremiumCurrency) <= bonusTestData.value? (bool?)null : false
			),
			new ShowConditionalInfo
			(
				"Toast Placement Available",
				"Module<IncentivizedInfo>.Instance.placement_available(IncentVideoPlacement.FreePremium)",
				() => IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.FreePremium)? (bool?)null : false
			),
		};
	}
}
