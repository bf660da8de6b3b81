using System.Collections.Generic;
using UnityEngine;

/**
 * Add a rigid body to this and a collider that is a trigger. It will track how many items collide with it.
 */
public class ItemCollisionTracker : MonoBehaviour 
{
	private List<ItemCollectable> m_items = new List<ItemCollectable>();

	public List<ItemCollectable> Items { get { return m_items; } }

	public void OnDisable()
	{
		m_items.Clear();
	}

	private void OnTriggerEnter(Collider collider)
	{
		ItemCollectable item = collider.gameObject.GetComponent<ItemCollectable>();

		if(item != null)
		{
			// The Contains check keeps duplicates out and subscribes the delete listener only once
			// per stay.
			if(!m_items.Contains(item))
			{
				m_items.Add(item);
				item.on_delete_event += on_item_delete_listener;
			}
		}
	}

	private void OnTriggerExit(Collider collider)
	{
		ItemCollectable item = collider.gameObject.GetComponent<ItemCollectable>();

		if(item != null)
		{
			m_items.Remove(item);
		}
	}

	/// <summary>
	/// Keeps the list from holding items deleted while inside the zone.
	/// </summary>
	private void on_item_delete_listener(ItemCollectable item)
	{
		m_items.Remove(item);
	}
}
