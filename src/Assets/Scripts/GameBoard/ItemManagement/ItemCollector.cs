/*
 * Routes item lifecycle calls to the ItemInterface registered for each item's system type. Each
 * system registers once through add_interface. After that, collect, gutter and discard resolve the
 * interface from the item's system ID and raise three events in order: that interface's delist
 * event, its specific event, then this collector's own global event. Creation takes the same
 * route, and create_item_from_saved_data reads an ID from a save slot, creates the item and lets
 * it load its own state. Items whose system has no registered interface are ignored, and creation
 * returns null for them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemCollector
{
	#region Public Static Types

	public event Action<ItemCollectable> on_item_collected_event;
	public event Action<ItemCollectable> on_item_guttered_event;
	public event Action<ItemCollectable> on_item_discarded_event;

	#endregion


	#region Private Members

	/// <summary>
	/// Private constructor; the single instance comes from MSingletonNormal.
	/// </summary>
	private ItemCollector()
	{

	}

	public static ItemCollector Instance { get { return MSingletonNormal<ItemCollector>.Instance; } }

	/// <summary>
	/// One interface per system type; unknown or empty system IDs map to the Default key.
	/// </summary>
	private Dictionary<ItemInterface.SystemType, ItemInterface> m_item_interfaces = new Dictionary<ItemInterface.SystemType, ItemInterface>();

	#endregion


	#region Public Functions

	public void add_interface(ItemInterface.SystemType type, ItemInterface item_interface)
	{
		// Dictionary.Add throws if the type is already present, so each system type can be
		// registered only once.
		m_item_interfaces.Add(type, item_interface);
	}

	public void collect_item(ItemCollectable item_collectable)
	{
		ItemInterface item_interface = get_item_interface(item_collectable.SystemId);
		// With no registered interface the call does nothing, and no event fires.
		if(item_interface == null)
		{
			return;
		}

		// Delist listeners always run before the collect listeners for the same item.
		item_interface.delist_item(item_collectable);
		item_interface.collect_item(item_collectable);
		if(on_item_collected_event != null)
		{
			on_item_collected_event(item_collectable);
		}
	}

	public void gutter_item(ItemCollectable item_collectable)
	{
		ItemInterface item_interface = get_item_interface(item_collectable.SystemId);
		if(item_interface == null)
		{
			return;
		}

		item_interface.delist_item(item_collectable);
		item_interface.gutter_item(item_collectable);
		if(on_item_guttered_event != null)
		{
			on_item_guttered_event(item_collectable);
		}
	}

	public void discard_item(ItemCollectable item_collectable)
	{
		ItemInterface item_interface = get_item_interface(item_collectable.SystemId);
		if(item_interface == null)
		{
			return;
		}

		item_interface.delist_item(item_collectable);
		item_interface.discard_item(item_collectable);
		if(on_item_discarded_event != null)
		{
			on_item_discarded_event(item_collectable);
		}
	}

	public ItemCollectable create_item(ItemCollectableID id, bool display_only = false)
	{
		// Passes the three parts through unchanged to the string overload.
		return create_item(id.SystemID, id.GroupID, id.ItemID, display_only);
	}

	public ItemCollectable create_item(string type_id, string group_id, string item_id, bool display_only = false)
	{
		ItemInterface item_interface = get_item_interface(type_id);
		if(item_interface == null)
		{
			return null;
		}

		return item_interface.create_item(group_id, item_id, display_only);
	}

	public ItemCollectable create_item_from_saved_data(string machine_identifier, int storage_index, bool handle_legacy_coin_transform = false)
	{
		// A null ID means the slot held nothing usable; the cast makes the check use
		// ItemCollectableID's overloaded ==.
		ItemCollectableID id = ItemCollectable.get_item_collectable_id_from_save_key(machine_identifier, storage_index);
		if(id == (ItemCollectableID)null)
		{
			return null;
		}

		ItemCollectable item = create_item(id);
		if(item == null)
		{
			return null;
		}

		// handle_legacy_coin_transform is passed straight to the item's own loader.
		item.load_from_index(machine_identifier, storage_index, handle_legacy_coin_transform);

		return item;
	}

	#endregion


	#region Private Functions

	private ItemInterface get_item_interface(string type_id)
	{
		if(string.IsNullOrEmpty(type_id))
		{
			return null;
		}

		// Unknown non-empty IDs come back as SystemType.Default, so they resolve only if something
		// was registered under Default.
		ItemInterface.SystemType type = ItemInterface.get_system_type_from_id(type_id);
		ItemInterface item_interface = null;

		if (!m_item_interfaces.TryGetValue(type, out item_interface))
		{
			return null;
		}

		return item_interface;
	}

	#endregion
}
