/*
 * Applies the friction material chosen by Friction to this object's BoxCollider, cached in Awake,
 * and assigns it only when it differs.
 */
using UnityEngine;
using SGF;

[RequireComponent(typeof(BoxCollider))]
public class FloorFriction : Friction 
{
	private BoxCollider m_cached_collider = null;

	private void Awake()
	{
		m_cached_collider = GetComponent<BoxCollider>();
	}

	protected override void set_physic_material(PhysicMaterial physic_material)
	{
		if (m_cached_collider.sharedMaterial != physic_material)
		{
			m_cached_collider.material = physic_material;
		}
	}

}
