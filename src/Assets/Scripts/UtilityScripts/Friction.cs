using UnityEngine;
using SGF;

// This can be applied to all colliders (for coins and the base of the machine) interacting with this coin.
public class Friction : MonoBehaviour 
{
	[SerializeField]
	protected PhysicMaterial[] m_gameplay_balance_physic_materials = null;
	/// <summary>
	/// Level i applies while total coins are below entry i. Example: 35 coins gives level 1. At 90
	/// or more no level matches and the material is left unchanged. Five materials are needed.
	/// </summary>
	protected static readonly int[] FRICTION_LEVEL_PER_TOTAL_COINS = new int[] { 30, 40, 60, 75, 90};				
		
	/// <summary>
	/// Starts at -1 so the first call always applies a material.
	/// </summary>
	protected int m_friction_level = -1;

	// This can encompass the number of coins on the board, the number of boards, etc.
	public void  set_total_coins(int total_coins)
	{
		PhysicMaterial physic_material = null;
		for (int i = 0; i < FRICTION_LEVEL_PER_TOTAL_COINS.Length; ++i)
		{
			if (total_coins < FRICTION_LEVEL_PER_TOTAL_COINS[i])
			{
				// An unchanged level returns early so the material is not reassigned.
				if (m_friction_level == i)
				{
					return;
				}

				m_friction_level = i;
				physic_material = m_gameplay_balance_physic_materials[i];
				break;
			}
		}

		if (physic_material != null)
		{  
			set_physic_material(physic_material);
		}

	}

	protected virtual void set_physic_material(PhysicMaterial physic_material)
	{
	}
}
