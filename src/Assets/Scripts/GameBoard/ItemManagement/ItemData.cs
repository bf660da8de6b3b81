using System;
using UnityEngine;

public class ItemData
{
	#region Public Members

	public string id;
	public string name;
	public string name_singular;
	public string name_plural;
	public string icon;
	public int rwd_xp;
	public int rwd_primary;                 // Amount of coins awarded for this item collected.
	public int rwd_shake_points;
	public int rwd_spins;
	public int rwd_slots;
	public int rwd_premium;
	public float weight;

	#endregion


	#region Public Properties

	/// <summary>
	/// For special coins the extra amount is rolled again on every read, so two reads can differ.
	/// </summary>
	public int RewardCoinCount
	{
		get
		{
			if(IsSpecialCoin)
			{
				return rwd_primary + GetSpecialCoinExtraCoin();
			}
			else
			{
				// The upgrade value is truncated toward zero by the int cast, for example 1.9 adds
				// 1.
				return rwd_primary + (int)MSingletonMonoBehaviour<Progression>.Instance.GetUpgradePropertyByType(UpgradeType.CoinDouble);
			}
		}
	}

	public int RewardXP
	{
		get
		{
			if(IsSpecialCoin)
			{
				if(IsXpCoin)
				{
					// An XP coin ignores rwd_xp and returns only the upgrade value.
					return (int)MSingletonMonoBehaviour<Progression>.Instance.GetUpgradePropertyByType(UpgradeType.XPCoinExtraXP);
				}
				else
				{
					return rwd_xp + (int)MSingletonMonoBehaviour<Progression>.Instance.GetUpgradePropertyByType(UpgradeType.SpecialCoinExtraXP);
				}
			}
			else
			{
				return rwd_xp + (int)MSingletonMonoBehaviour<Progression>.Instance.GetUpgradePropertyByType(UpgradeType.CoinDouble);
			}
		}
	}

	#endregion


	#region Private Properties

	/// <summary>
	/// Any id other than "1005" counts as special, including null.
	/// </summary>
	private bool IsSpecialCoin
	{
		get
		{
			return id != "1005";
		}
	}

	private bool IsXpCoin
	{
		get
		{
			return id == "1015";
		}
	}

	#endregion


	#region Private Functions

	/// <summary>
	/// Example: 2.3 gives lower 2, upper 3 and probability about 0.3, so a roll at or below 0.3
	/// gives 3. A whole value has lower equal to upper, so the result is always that value.
	/// </summary>
	private int GetSpecialCoinExtraCoin()
	{
		// The integer part of the Upgrade value is the guaranteed number of extra coins, 
		// and if there's a fractional component, it's the probability to earn one more coin.
		// Say it's 6.05, then 6 coins is guaranteed, and there's 5% to get addition 1 coins.
		float guaranteed_extra_coin = MSingletonMonoBehaviour<Progression>.Instance.GetUpgradePropertyByType(UpgradeType.SpecialCoinExtraCoin);
		int lower_bound = Mathf.FloorToInt(guaranteed_extra_coin);
		int upper_bound = Mathf.CeilToInt(guaranteed_extra_coin);
		float probability = guaranteed_extra_coin - lower_bound;
		float roll = UnityEngine.Random.Range(0f, 1f);
		return roll <= probability ? upper_bound : lower_bound;
	}

	#endregion


	#region Debug

	public override string ToString()
	{
		return $"{name} - {rwd_primary} - {rwd_premium} - {rwd_xp}";
	}

	#endregion
}
