/*
 * Conditions for a free-toy video: an expired cooldown, video ads ready on the platform, and
 * PrizeManager able to spawn a prize; Available is overridden to return false.
 */
using UnityEngine;
using System.Collections.Generic;
using Session;

public class BonusTestFreeToy : BonusTest 
{
	public override bool Available { get { return false; } }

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
				"Video Available",
				string.Empty,
				() => Platform.IsVideoAdsReady()? (bool?)null : false
			),
			new ShowConditionalInfo
			(
				"Can Spawn Prize",
				string.Empty,
				() =>
				     {
						// CanSpawnPrize is called twice, once for the log and once for the result.
						Debug.Log("Can Spawn Prize:" + PrizeManager.Instance.CanSpawnPrize());
						return PrizeManager.Instance.CanSpawnPrize()? (bool?)null : false;
					}
			)
		};
	}
}
