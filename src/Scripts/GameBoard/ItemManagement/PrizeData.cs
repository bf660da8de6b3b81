/*
 * Plain data for one prize kind. Its reward properties add the player's current upgrade value from
 * Progression to the base coin and XP amounts.
 */
using UnityEngine;

public class PrizeData
{
	#region Public Members

	public string			id;
	public string			name;
	public string			name_singular;
	public int				rwd_xp;
	public int				rwd_primary;               // Amount of coins awarded for this prize collected.
	public int				rwd_shake_points;
	public Rarity			rarity;

	#endregion


	#region Public Properties

	public int RewardCoinCount
	{
		get
		{
			// The upgrade value is read as a float and truncated to an int before adding, so 2.7
			// adds 2.
			return rwd_primary + (int)MSingletonMonoBehaviour<Progression>.Instance.GetUpgradePropertyByType(UpgradeType.PrizesGiveMoreXP);
		}
	}

	public int RewardXPCount
	{
		get
		{
			return rwd_xp + (int)MSingletonMonoBehaviour<Progression>.Instance.GetUpgradePropertyByType(UpgradeType.PrizesGiveMoreXP);
		}
	}

	#endregion


	#region Debug

	public override string ToString()
	{
		return $"{id} - {name} - {name_singular}";
	}

	#endregion
}
