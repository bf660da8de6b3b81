/*
 * Offers a prize box while fewer MysteryBox items than bonusTestData.value are on the field and
 * MysteryBoxManager can spawn one.
 */
using System.Collections.Generic;

public class BonusTestPrizeBox : BonusTest 
{
	public override List<ShowConditionalInfo> generate_show_conditionals()
	{
		// The count is strictly less: with a value of 3, three boxes on the field return false.
		return new List<ShowConditionalInfo>()
		{
			new ShowConditionalInfo
			(
				"Max Prizes on Field",	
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
