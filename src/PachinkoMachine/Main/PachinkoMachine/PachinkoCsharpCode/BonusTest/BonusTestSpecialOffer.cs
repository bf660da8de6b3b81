/*
 * Offers the skill pack once the cooldown has expired, while the SkillToast video placement is
 * unavailable and the pack itself is available.
 */
using UnityEngine;
using System.Collections.Generic;
using Session;

public class BonusTestSpecialOffer : BonusTest 
{
	private string m_special_offer_name = null; 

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
				"Skill Toast IncentVideo Not Available",
				"Module<IncentivizedInfo>.Instance.placement_available(IncentVideoPlacement.SkillToast)",
				() =>
				{
					// Checked first: an available skill video blocks the offer before the pack is
					// even queried.
					if(IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.SkillToast)) return false;
					if(!OfferPackManager.SkillPack.IsAvailable()) return false;
					return null;
				}
			)
		};
	}

	public override void bonus_shown()
	{

	}
}
