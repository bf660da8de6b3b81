using UnityEngine;
using SGF;

// This can be applied to all colliders (for coins and the base of the machine) interacting with this coin.
public class CoinFriction : Friction 
{
	/// <summary>
	/// Left empty, so coins never swap materials; only the base class's level tracking runs.
	/// </summary>
	protected override void set_physic_material(PhysicMaterial physic_material)
	{
	}

}
