/*
 * Keeps the list of collectables lying on the current machine's field, a running coin count, and
 * their storage in player save data. Items join through add_item_collectable, which parents them
 * under this object and hooks their destroy event. They leave through remove_item_collectable or
 * destroy_item. load_collectables_on_field rebuilds the list from numbered save slots per machine
 * and must run before save_collectables_on_field, which does nothing until a load has happened.
 * Loaded items outside fixed bounds are discarded through ItemCollector, and count and lookup
 * helpers filter the list by system, group and item IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SGF;

public class ItemStorage : Module<ItemStorage>
{
	#region Private Consts

	private const string NUM_COLLECTABLES_ON_FIELD_LEGACY_SAVE_KEY = "ItemStorage.NumCollectables";
	/// <summary>
	/// The machine identifier is appended to this prefix, so each machine keeps its own item count.
	/// </summary>
	private const string NUM_COLLECTABLES_ON_FIELD_SAVE_KEY = "ItemStorage.NumCollectables.";
	/// <summary>
	/// The presence of this key marks that the one-time legacy coin handling for RedBrick has
	/// already run.
	/// </summary>
	private const string LEGACY_RED_BRICK_COIN_LOADED_SAVE_KEY = "ItemStorage.LoadedRedBrickLegacyCoins";
	// If more than 1000 loose items became an issue in the future, we kan increase it.
	// This is just for a safety measure. 
	private const int MAX_NUM_EXPECTED_ITEM_COUNT = 1000;

	// System id that coins are stored under (ItemCollectable.SystemId of a coin, CoinManager.ITEM_SYSTEM_IDENTIFIER).
	public const string CoinCollectableName = CoinManager.ITEM_SYSTEM_IDENTIFIER;

    #endregion


    #region Public Types

    /// <summary>
    /// Raised on every change to NumCoinsOnBoard, including when a load assigns the full recount.
    /// </summary>
    public static event Action<int> on_num_coins_set_event;
	public static event Action on_collectables_on_field_loaded_event;

	#endregion


	#region Private Members

	/// <summary>
	/// Saving stays off until a load has built CollectablesOnField, which is null before that.
	/// </summary>
	private bool m_collectables_loaded = false;
	private bool m_item_bounds_initialized = false;
	private Transform m_transform = null;
	private Bounds m_item_bounds = new Bounds();
	/// <summary>
	/// Set on quit so destroy callbacks during shutdown skip list edits.
	/// </summary>
	private bool m_application_is_quitting = false;
	private int m_num_coins = 0;

	#endregion


	#region Public Properties

	/// <summary>
	/// Null until load_collectables_on_field assigns it, so every caller except count_items and the
	/// destroy listener needs a load first.
	/// </summary>
	public List<ItemCollectable> CollectablesOnField
	{
		get;
		private set;
	}

	public bool IsRidePieceOnBoard
	{
		get;
		private set;
	}

	public int NumCoinsOnBoard
	{
		get
		{
			return m_num_coins;
		}
		private set
		{
			m_num_coins = value;
			if(on_num_coins_set_event != null)
			{
				on_num_coins_set_event(m_num_coins);
			}
		}
	}

	#endregion


	#region Unity Methods

	private void OnApplicationQuit()
	{
		m_application_is_quitting = true;
	}

	#endregion


	#region Public Functions

	public void destroy_item(GameObject item_object, bool skip_destroy = false)
	{
		// The item is removed from the list, adjusting the coin count, before it prepares for
		// deletion; skip_destroy lets a caller keep the GameObject alive.
		ItemCollectable item_collectable = item_object.GetComponent<ItemCollectable>();
		remove_item_collectable(item_collectable);
		item_collectable.prepare_for_deletion();
		if (!skip_destroy)
		{
			UnityEngine.Object.Destroy(item_object);
		}
	}

	#endregion


	#region Private Functions

	protected override void AttemptToInitialize()
	{
		base.AttemptToInitialize();
		// Bounds come from PrizeManager's fixed corner points; until this runs, the bounds check
		// does nothing.
		m_item_bounds.SetMinMax(PrizeManager.OUT_OF_BOUNDS_MIN_POINT, PrizeManager.OUT_OF_BOUNDS_MAX_POINT);
		m_item_bounds_initialized = true;
	}

	public void save_collectables_on_field()
	{
		if(!m_collectables_loaded || !MachineManager.HasCurrentMachine)
		{
			return;
		}

		this.Log("Save");

		string machine_id = MachineManager.CurrentMachineIdentifier;

		// Save the number of items on board.
		SavedDataManager.playerSave.set_int(NUM_COLLECTABLES_ON_FIELD_SAVE_KEY + machine_id, CollectablesOnField.Count);

		// Save each item.
		// If more than 1000 loose items became an issue in the future, we kan increase it.
		// This is just for a safety measure. 
		int num_iterations = (MAX_NUM_EXPECTED_ITEM_COUNT < CollectablesOnField.Count) ? CollectablesOnField.Count : MAX_NUM_EXPECTED_ITEM_COUNT;
		// Slots below Count are written. Later slots belong to a larger earlier save and are
		// deleted until delete_from_index returns false. For example, with 3 items, slots 0 to 2
		// are written and deletion starts at slot 3.
		for (int i = 0; i < num_iterations; i++)
		{
            if (i < CollectablesOnField.Count)
            {
                // Index i is the slot key, so the list order at save time becomes the slot order
                // on load.
                CollectablesOnField[i].save_from_index(machine_id, i, true);

                // Extra Saveable components store their own data under the same index, which
                // load_instance_data(i) reads back on load.
                Saveable[] savables = CollectablesOnField[i].GetComponents<Saveable>();
                for (int j = 0; j < savables.Length; j++)
                {
                    savables[j].save_instance_data(i);
                }
            }
			else
			{
				if(!ItemCollectable.delete_from_index(machine_id, i))
				{
					break;
				}
			}
		}
	}

	public void load_collectables_on_field()
	{
		if(!MachineManager.HasCurrentMachine)
		{
			return;
		}

		string machine_id = MachineManager.CurrentMachineIdentifier;

		// Get the total number of collectables saved.
		int num_collectables_on_field = SavedDataManager.playerSave.get_int(NUM_COLLECTABLES_ON_FIELD_SAVE_KEY + machine_id, 0);

		// Instantiate them.
		CollectablesOnField = new List<ItemCollectable>(num_collectables_on_field);
		// Legacy coin handling applies only on vanilla hardware, only on RedBrick, and only while
		// the marker key is absent.
		bool handle_red_brick_coins = PlatformsHardware.IsVanilla && machine_id == "RedBrick" && 
			!SavedDataManager.playerSave.has_key(LEGACY_RED_BRICK_COIN_LOADED_SAVE_KEY, SaveKeyType.Other);
		for (int i = 0; i < num_collectables_on_field; i++)
		{
			// A slot that yields no item is skipped, so the list can end up shorter than the saved
			// count.
			ItemCollectable item_collectable = MSingletonNormal<ItemCollector>.Instance.create_item_from_saved_data(machine_id, i, handle_red_brick_coins);
			if(item_collectable == null)
			{
				continue;
			}

            Saveable[] savables = item_collectable.GetComponents<Saveable>();
            for (int j = 0; j < savables.Length; j++)
            {
                savables[j].load_instance_data(i);
            }

            // Each item is added, then immediately bounds-checked; one outside the bounds is
            // discarded through ItemCollector.
            add_item_collectable(item_collectable);
			collectable_bounds_check_and_destroy(item_collectable);
		}
			
		// Update current number of Coins.
		NumCoinsOnBoard = count_items("Coin");
		m_collectables_loaded = true;

		// The marker is written on any RedBrick load, so the legacy handling runs at most once per
		// save.
		if(machine_id == "RedBrick")
		{			
			SavedDataManager.playerSave.set_bool(LEGACY_RED_BRICK_COIN_LOADED_SAVE_KEY, true);
		}
	   
		if(on_collectables_on_field_loaded_event != null)
		{
			on_collectables_on_field_loaded_event();
		}
	}

	public void collectable_bounds_check_and_destroy(ItemCollectable item_collectable)
	{
		// Before AttemptToInitialize has set the bounds, no item is discarded here.
		if(!m_item_bounds_initialized)
		{
			return;
		}

		if(item_collectable == null)
		{
			return;
		}

		// Item OoB checking - final check to determine if an item is out of map
		if(!m_item_bounds.Contains(item_collectable.transform.position))
		{
			MSingletonNormal<ItemCollector>.Instance.discard_item(item_collectable);
		}
	}

	public void add_item_collectable(ItemCollectable item_collectable)
	{
		if(item_collectable == null)
		{
			return;
		}

		// Don't add duplicate collectables.
		if (CollectablesOnField.Contains(item_collectable))
		{
			return;
		}

		// Subscribed only on the first add, because duplicates return above.
		item_collectable.on_destroy_event += on_item_destroyed_listener;
		CollectablesOnField.Add(item_collectable);

		// Parent collectables our selves.
		item_collectable.transform.parent = m_transform;

		// The coin count changes on a type check, whereas count_items matches on the SystemId
		// string.
		if(item_collectable is Coin)
		{
			NumCoinsOnBoard += 1;
		}
	}

	private void on_item_destroyed_listener(ItemCollectable item_collectable)
	{
		// Don't bother with the following if application's quitting.
		if (m_application_is_quitting)
		{
			return;
		}

		// The list may still be null if no load has run.
		if (CollectionExtensions.is_null_or_empty(CollectablesOnField))
		{
			return;
		}

		// Sometimes a ball OnDestroy message will show up after a screen change. This is okay.
		CollectablesOnField.Remove(item_collectable);
	}

	public void remove_item_collectable(ItemCollectable item_collectable)
	{
		if(item_collectable == null)
		{
			return;
		}

		CollectablesOnField.Remove(item_collectable);

		if (item_collectable is Coin)
		{
			NumCoinsOnBoard -= 1;
		}
	}

	/// <summary>
	/// Empty or null group and item filters match anything, but system_id must match exactly;
	/// count_items("Coin", "Basic") counts every Basic coin whatever its item ID.
	/// </summary>
	public int count_items(string system_id, string group_id = null, string item_id = null)
	{
		int count = 0;
		if (CollectablesOnField != null)
		{
			for (int i = 0; i < CollectablesOnField.Count; i++)
			{
				if (CollectablesOnField[i].SystemId == system_id)
				{
					if (string.IsNullOrEmpty(group_id) || CollectablesOnField[i].GroupId == group_id)
					{
						if (string.IsNullOrEmpty(item_id) || CollectablesOnField[i].ItemId == item_id)
						{
							count += 1;
						}
					}
				}
			}
		}
		return count;
	}

	public int count_special_coins()
	{
		int count = 0;
		for(int i = 0; i < CollectablesOnField.Count; i++)
		{
			// A special coin is any coin whose group is not "Basic".
			if(CollectablesOnField[i].SystemId == "Coin" && CollectablesOnField[i].GroupId != "Basic")
			{
				count += 1;
			}
		}
		return count;
	}

	public int get_total_rare_prizes_on_field()
	{
		int count = 0;

		foreach(ItemCollectable item in CollectablesOnField)
		{
			if(null == item)
				continue;

			if(item.SystemId == "Prize")
			{
				Prize prize = item as Prize;
				if(null != prize)
				{
					// Rarity is tested as flags, so a prize counts if either the Rare or the
					// SuperRare bit is set.
					if((prize.Rarity & (Rarity.Rare | Rarity.SuperRare)) != 0)
					{
						count++;
					}
				}						
			}
		}
		
		return count;
	}

	/// <summary>
	/// index counts only matching items: index 2 returns the third match in list order, or null if
	/// fewer than three exist.
	/// </summary>
	public ItemCollectable get_item_by_index(int index, string system_id, string group_id = null, string item_id = null)
	{
		int count = 0;
		for(int i = 0; i < CollectablesOnField.Count; i++)
		{
			if(CollectablesOnField[i].SystemId == system_id)
			{
				if(string.IsNullOrEmpty(group_id) || CollectablesOnField[i].GroupId == group_id)
				{
					if(string.IsNullOrEmpty(item_id) || CollectablesOnField[i].ItemId == item_id)
					{
						if(count == index)
						{
							return CollectablesOnField[i];
						}
						count++;
					}
				}
			}
		}
		return null;
	}

	public ItemCollectable get_next_item(ItemCollectable item_in, string system_id, string group_id = null, string item_id = null)
	{
		// If item_in is absent, index ends at Count and the method returns null; otherwise the
		// search starts just after item_in.
		int index = 0;
		for(; index < CollectablesOnField.Count; index++)
		{
			if(CollectablesOnField[index] == item_in)
			{
				index++;
				break;
			}
		}

		for(; index < CollectablesOnField.Count; index++)
		{
			if(CollectablesOnField[index].SystemId == system_id)
			{
				if(string.IsNullOrEmpty(group_id) || CollectablesOnField[index].GroupId == group_id)
				{
					if(string.IsNullOrEmpty(item_id) || CollectablesOnField[index].ItemId == item_id)
					{
						return CollectablesOnField[index];
					}
				}
			}
		}
		return null;
	}
	#endregion


	#region Debug Functions

	public void discard_all_items()
	{
		this.Log("discard  all items");

		int count = CollectablesOnField.Count;
		// Walks from the end so that entries removed during a discard do not shift the ones still
		// to visit.
		for (int i = count - 1; i >= 0; i--)
		{
			MSingletonNormal<ItemCollector>.Instance.discard_item(CollectablesOnField[i]);
		}
	}

	public void freeze_all_items(bool should_freeze)
    {
		int count = CollectablesOnField.Count;
        for (int i = count - 1; i >= 0; i--)
        {
            Rigidbody rigidbody = CollectablesOnField[i].GetComponent<Rigidbody>();
            if (rigidbody != null)
            {
				if (should_freeze)
				{
					rigidbody.useGravity = false;
					// Freezing turns off gravity and locks all six axes; unfreezing clears the
					// constraints and wakes the body so it moves at once.
					rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ |
					RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
				}
				else
				{
					rigidbody.useGravity = true;
					rigidbody.constraints = RigidbodyConstraints.None;
					rigidbody.WakeUp();
				}
            }
        }
    }

	public void wake_all_items()
	{
		int count = CollectablesOnField.Count;
		for(int i = count - 1; i >= 0; i--)
		{
			Rigidbody rigidbody = CollectablesOnField[i].GetComponent<Rigidbody>();
			if(rigidbody != null)
			{
				rigidbody.WakeUp();
			}
		}
	}

	public void collect_all_items_of_type_debug(string system_id)
	{
	}

	public void gutter_all_items_of_type_debug(string system_id)
	{
	}

	public void discard_all_items_of_type_debug(string system_id)
	{
	}


	private void map_function_to_all_collectables(string system_id, Action<ItemCollectable> operate_on_item_collectable)
	{
		int count = CollectablesOnField.Count;
		for (int i = count - 1; i >= 0; i--)
		{
			if (system_id == null || CollectablesOnField[i].SystemId == system_id)
			{
				operate_on_item_collectable(CollectablesOnField[i]);
			}
		}
	}
	#endregion


	#region Private Consts


	protected override bool Awake()
	{
		base.Awake();

		// Cached so add_item_collectable can parent items under this object.
		m_transform = transform;
		return true;
	}
    #endregion
}
