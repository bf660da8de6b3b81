/*
 * Conditions for a prize-box video: network access, a cached video, an expired cooldown, the Toast
 * placement, fewer MysteryBox items than bonusTestData.value, and MysteryBoxManager able to spawn.
 * It shares the last two checks with BonusTestPrizeBox and adds the video and connectivity ones.
 */
using UnityEngine;
using System.Collections.Generic;
using Session;

public class BonusTestPrizeBoxVideo : BonusTest 
{
	public override List<ShowConditionalInfo> generate_show_conditionals()
	{
		// Each lambda returns null when its check holds and false otherwise; the MysteryBox count
		// is strict, so a value of 2 allows zero or one box.
		return new List<ShowConditionalInfo>()
        {
			new ShowConditionalInfo
			(
				"Has Internet",	
				"NetworkStateManager.isConnected",
				() => Platform.CheckNetworkAccess()? (bool?)null : false
			),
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
				"Toast Placement Available",
				"IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.Toast)",
				() => IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.Toast)? (bool?)null : false
			),
			new ShowConditionalInfo
			(
				"Min Items on Field",	
				"ItemStorage.Instance.count_items(\"Prize\") < ABVariables.TOAST_PRIZE_BOX_MAX_PRIZES.Value (\"Toast.PrizeBox.MaxItems\")",
				() => ItemStorage.Instance.count_items("MysteryBox") < bonusTestData.value? (bool?)null : false
			),
			new ShowConditionalInfo
			(
				"Can Spawn Mystery Box",	
				"Module<MysteryBoxManager>.Instance.CanSpawn",
				() => MysteryBoxManager.Instance.CanSpawn()? (bool?)null : false
			),
		};
	}
}
