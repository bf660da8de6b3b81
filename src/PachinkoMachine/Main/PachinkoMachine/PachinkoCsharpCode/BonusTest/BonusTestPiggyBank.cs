/*
 * Offers the piggy bank once it is unlocked, the cooldown has expired and the bank is full; each
 * lambda returns null when met and false otherwise.
 */
using System.Collections.Generic;

public class BonusTestPiggyBank : BonusTest 
{
	public override List<ShowConditionalInfo> generate_show_conditionals()
	{
		return new List<ShowConditionalInfo>()
		{
			new ShowConditionalInfo
			(
				"Piggy Bank Available",	
				"Module<SavingPigManager>.Instance.IsUnlocked",
				() => PiggyBankManager.Instance.IsUnlocked? (bool?)null : false
			),
			new ShowConditionalInfo
			(
				"Cooldown Expired",	
				"IsCooldownExpired",
				() => IsCooldownExpired? (bool?)null : false
			),
			new ShowConditionalInfo
			(

				"Piggy Bank Full",
				"Module<SavingPigManager>.Instance.IsFull",
				() => PiggyBankManager.Instance.IsFull? (bool?)null : false
			)
		};
	}
}
