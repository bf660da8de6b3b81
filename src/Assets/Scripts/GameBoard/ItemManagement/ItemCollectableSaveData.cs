/*
 * Serializable snapshot of one collectable's identity and pose. The constructor captures the three
 * ID parts, world position and Euler rotation. get_item later rebuilds a live item through
 * ItemCollector and puts it back at that pose.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemCollectableSaveData
{
	#region Serialized Members

	[SerializeField]
	private string m_system_id;

	[SerializeField]
	private string m_group_id;

	[SerializeField]
	private string m_item_id;

	[SerializeField]
	private Vector3 m_position = Vector3.zero;

	[SerializeField]
	private Vector3 m_rotation = Vector3.zero;

	#endregion


	#region Public Functions

	public ItemCollectableSaveData(ItemCollectable item)
	{
		m_system_id = item.SystemId;
		m_group_id = item.GroupId;
		m_item_id = item.ItemId;
		m_position = item.gameObject.transform.position;
		// Rotation is stored as Euler angles and converted back into a quaternion on restore.
		m_rotation = item.gameObject.transform.eulerAngles;
	}

	public override string ToString()
	{
		return m_system_id + "." + m_group_id + "." + m_item_id;
	}

	public ItemCollectable get_item()
	{
		// display_only is false, so the recreated item is a normal item; null comes back if no
		// interface handles the stored system ID.
		ItemCollectable item_collectable = MSingletonNormal<ItemCollector>.Instance.create_item(m_system_id, m_group_id, m_item_id, false);
		if (item_collectable != null)
		{
			Transform transform = item_collectable.gameObject.transform;
			transform.position = m_position;
			transform.rotation = Quaternion.Euler(m_rotation);
			// Scale is not saved; every restored item gets a scale of one.
			transform.localScale = Vector3.one;
		}
		return item_collectable;
	}
    #endregion
}
