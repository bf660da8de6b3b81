/*
 * Per-system hub of events through which ItemCollector reaches the code that owns one kind of
 * item. Owners subscribe to the collect, gutter, discard and delist events and supply a creation
 * handler. Each public method raises its matching event only when it has subscribers. A static
 * table maps system ID strings to SystemType values.
 */
using System;
using System.Collections.Generic;

public class ItemInterface
{
	#region Public Types

	/// <summary>
	/// Creation is an event, so the owning system decides how an item is built; the handler's
	/// return value becomes the created item.
	/// </summary>
	public delegate ItemCollectable ItemCreateDelegate(string group_id, string item_id, bool display_only = false);
	public event Action<ItemCollectable>	on_item_collected_event;
	public event Action<ItemCollectable>	on_item_guttered_event;
	public event Action<ItemCollectable>	on_item_discarded_event;
	public event Action<ItemCollectable>	on_item_delist_event;
	public event ItemCreateDelegate			on_item_created_event;

	public enum SystemType
	{
		Default,
		Coin,
		Prize,
		Badge,
		MysteryBox,
		Die,
		JackpotLetters,
		SeasonalPrize,
		CraftingKey
	}

	#endregion


	#region Private Members

	/// <summary>
	/// Keys must match exactly, including case; Default has no string entry.
	/// </summary>
	private static readonly Dictionary<string, SystemType> s_system_id_dictionary = new Dictionary<string, SystemType>
	{
		{"Coin", SystemType.Coin},
		{"Prize", SystemType.Prize},
		{"Badge", SystemType.Badge},
		{"MysteryBox", SystemType.MysteryBox},
		{"Die", SystemType.Die},
		{"JackpotLetters", SystemType.JackpotLetters},
		{"SeasonalPrize", SystemType.SeasonalPrize},
		{"CraftingKey", SystemType.CraftingKey}
	};
	#endregion


	#region Balls of the Universe

	/// <summary>
	/// Null, empty and unknown IDs all yield SystemType.Default; for example, "coin" in lower case
	/// gives Default.
	/// </summary>
	public static SystemType get_system_type_from_id(string system_id)
	{
		if(string.IsNullOrEmpty(system_id))
		{
			return SystemType.Default;
		}

		SystemType type = SystemType.Default;
		if (!s_system_id_dictionary.TryGetValue(system_id, out type))
		{
		}

		return type;
	}

	#endregion


	#region Public Functions

	public void collect_item(ItemCollectable item)
	{
		if(on_item_collected_event != null)
		{
			on_item_collected_event(item);
		}
	}

	public void gutter_item(ItemCollectable item)
	{
		if(on_item_guttered_event != null)
		{
			on_item_guttered_event(item);
		}
	}

	public void discard_item(ItemCollectable item)
	{
		if(on_item_discarded_event != null)
		{
			on_item_discarded_event(item);
		}
	}

	public void delist_item(ItemCollectable item)
	{
		if(on_item_delist_event != null)
		{
			on_item_delist_event(item);
		}
	}

	public ItemCollectable create_item(string group_id, string item_id, bool display_only = false)
	{
		ItemCollectable item = null;
		if(on_item_created_event != null)
		{
			// With several subscribers, invoking a value-returning delegate gives only the last
			// subscriber's result.
			ItemCollectable temp_item = on_item_created_event(group_id, item_id, display_only);
			if(item == null)
			{
				item = temp_item;
			}
		}

		return item;
	}

	#endregion
}
