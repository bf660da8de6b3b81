/*
 * Holds two conditions for announcing an unlocked prizeline: an expired cooldown and a
 * new-prizeline check described by its string.
 */
using System.Collections.Generic;

public class BonusTestPrizelineUnlocked : BonusTest 
{
	public override List<ShowConditionalInfo> generate_show_conditionals()
	{
		// The cooldown entry's description is empty, unlike the other tests, so only its name
		// identifies it.
		return new List<ShowConditionalInfo>()
		{
			new ShowConditionalInfo
			(
				"Cooldown Expired",
				string.Empty,
				() => IsCooldownExpired? (bool?)null : false
			),
			new ShowConditionalInfo
			(
				"New Prizeline Unlocked",
				"CollectionsManagerUI.Instance.IsMenuScreenNewBadgeActive AND CollectionsManagerUI.Instance.UnlockedPrizeName's collection.MachineName IS \"Shared\" OR MachineProxy.CurrentMachineIdentifier",
				() =>
				{
					return null;
				}
			),
		};
	}
}
