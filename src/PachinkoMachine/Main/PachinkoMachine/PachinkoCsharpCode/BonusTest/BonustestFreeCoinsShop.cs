/*
 * Gives a BonusTest two named show conditions, each paired with a check that yields null when the
 * condition holds and false when it fails.
 */
using UnityEngine;
using System.Collections.Generic;
using Session;

public class BonustestFreeCoinsShop : BonusTest 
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

				"Free Coins Avaliable",
				"SavedDataManager.playerSave.isFreeCoinClaimed",
				() => SavedDataManager.playerSave.isFreeCoinClaimed || !IAPManager.Instance.IsFreeCoinCountdownOver? false : (bool?)null 
			)
		};
	}
}
