/*
 * Holds a cooldown condition and an upgrade condition for offering an upgrade; the cooldown lambda
 * returns null once IsCooldownExpired is true and false before.
 */
using System.Collections.Generic;

public class BonusTestUpgrade : BonusTest 
{
	public override List<ShowConditionalInfo> generate_show_conditionals()
	{
		return new List<ShowConditionalInfo>()
        {
			new ShowConditionalInfo
			(
				"Cooldown Expired",
				"IsCooldownExpired",
				() => IsCooldownExpired? (bool?)null : false
			),
			new ShowConditionalInfo
			(
				"Has Avaliable Upgrade",
				"GUIManager.LevelPage.HasAvaliableUpgrade",
				() => false
			)
		};
    }
}
