/*
 * Lists the conditions for offering a coin-wall video: network access, a cached video, an expired
 * cooldown, an available placement, a special item in a gutter collider, and a wall that is
 * neither rising nor fully risen. Each lambda returns null when its condition holds and false when
 * it does not.
 */
using UnityEngine;
using System.Collections.Generic;
using Session;
using Debug = UnityEngine.Debug;

public class BonusTestCoinWallVideo : BonusTest 
{
	/// <summary>
	/// Trigger zones set in the inspector; an empty array makes the gutter condition return false.
	/// </summary>
	[SerializeField] protected ItemCollisionTracker[] m_item_colliders;

	public override List<ShowConditionalInfo> generate_show_conditionals()
	{
		return new List<ShowConditionalInfo>()
		{
			new ShowConditionalInfo
			(
				"Has Internet",
				"NetworkStateManager.isConnected",
				() => Platform.CheckNetworkAccess()? (bool?)null : false
			),
			new ShowConditionalInfo
			(
				"Video Cached",
				"IncentiveManager.Instance.IsCachedVideoAvailable",
				() => IncentiveManager.Instance.IsCachedVideoAvailable? (bool?)null : false
			),
			new ShowConditionalInfo
			(
				"Cooldown Expired",
				"IsCooldownExpired",
				() => IsCooldownExpired? (bool?)null : false
			),
			new ShowConditionalInfo
			(
				"Toast Placement Available",
				"IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.Toast)",
				() => IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.SkillToast)? (bool?)null : false
			),
			new ShowConditionalInfo
			(
				"Special Item Near Gutter",
				"Any Prize/Puzzle/NonBasicCoin within colliders near the side gutters",
				() => 
				{ 
					bool item_near_wall = false;

					for(int j = 0; j < m_item_colliders.Length; ++j)
					{
						for(int i = 0; i < m_item_colliders[j].Items.Count; ++i)
						{
							ItemCollectable item = m_item_colliders[j].Items[i];
							// Puzzles and prizes always count; coins count only outside the Basic
							// group, so a coin with GroupId Basic leaves the flag unset.
							if(item.SystemId == "Puzzle" || item.SystemId == "Prize" || (item.SystemId == "Coin" && item.GroupId != "Basic"))
							{
								item_near_wall = true;
								break;
							}

							if(item_near_wall) break;
						}
					}

					return item_near_wall? (bool?)null : false;
				}
			),
			new ShowConditionalInfo
			(
				"Wall Not Rising Or FullyRisen",
				"MachineManager.CurrentMachine.get_coin_wall_status()",
				() => 
				{
					CoinWall.WallState status = MachineManager.CurrentMachine.get_coin_wall_status();
					// Only Rising and FullyRisen return false; every other wall state returns
					// null.
					return status != CoinWall.WallState.Rising && status != CoinWall.WallState.FullyRisen? (bool?)null : false;
				}	
			)
		};
	}
}
