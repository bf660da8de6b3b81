/*
 * Offers the welcome pack once the cooldown has expired, while the FreePremium video placement is
 * unavailable and the pack is available.
 */
using UnityEngine;
using System.Collections.Generic;
using Session;

public class BonusTestWelcomPack : BonusTest 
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
				"Free Cash IncentVideo Not Available",
				"Module<IncentivizedInfo>.Instance.placement_available(IncentVideoPlacement.FreePremium)",
				() =>
				{
					// A free premium video takes precedence: when that placement is open the pack
					// is never queried and the result is false.
					if(IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.FreePremium)) return false;
					if(!OfferPackManager.WelcomePack.IsAvailable()) return false;
					return null;
				}
			)
		};
	}
}
