/*
 * Builds show conditions only for the DailyQuestsRewardUnlockedNewQuest identifier; any other
 * identifier yields an empty list.
 */
using System.Collections.Generic;


public class BonusTestDailyQuests : BonusTest 
{
	public static int PriorQuestsCompleted { get; set; }

	private static bool s_check_cooldown = true;

	public override List<ShowConditionalInfo> generate_show_conditionals()
	{
		List<ShowConditionalInfo> list = new List<ShowConditionalInfo>();

		if(Identifier == "DailyQuestsRewardUnlockedNewQuest")
		{
			list.Add
			(
				new ShowConditionalInfo
				(
					"Cooldown Enabled and Expired",
					"s_check_cooldown == false OR (IsCooldownExpired)",
					() => (!s_check_cooldown || IsCooldownExpired)? (bool?)null : false
				)
			);
		}

		return list;
	}
}
