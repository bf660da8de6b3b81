using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The manager that runs all the bonus items that serve as the framework for all of the fire and forget-style bonus offers currently in place
/// </summary>
public class BonusItemsManager : Module<BonusItemsManager>
{
	PremiumItem[] m_available_items;

	/// <summary>
	/// Raised only after a purchase has gone through, after currency is deducted and
	/// purchase_completed has run.
	/// </summary>
	public static Action<PremiumItem> on_bonus_purchased_event;

	protected override void AttemptToInitialize()
	{
		base.AttemptToInitialize();

		// get a reference to all the possible premium items that this IAP bonus item manager has on it
		m_available_items = GetComponentsInChildren<PremiumItem>();

		// GetComponentsInChildren only finds components on active objects, so items under inactive
		// children are never initialized or returned here.
		if (m_available_items != null)
		{
			for (int i = 0; i < m_available_items.Length; i++)
			{
				m_available_items[i].init();
			}
		}
	}

	// Because the manager persists across scenes we need to clear out its references so it doesnt cause issues with trying to load items from a prior scene
	public void clear_items()
	{
		m_available_items = null;
	}

	/// <summary>
	/// Returns all of the PremiumItems that have been found on the manager
	/// </summary>
	public PremiumItem[] get_items(MachineNames machine)
	{
		List<PremiumItem> availableItems = new List<PremiumItem>();

		// After clear_items this returns an empty array, never null.
		if (m_available_items == null)
		{
			return availableItems.ToArray();
		}

		for (int i = 0; i < m_available_items.Length; i++)
		{
			var item = m_available_items[i];

			if( item.is_valid_for_machine(machine))
			{
				availableItems.Add(item);
			}
		}

		return availableItems.ToArray();
	}

	/// <summary>
	/// Retrieves a reference to a player item from the list of available premium items that were listed on the manager
	/// </summary>
	public PremiumItem get_item(string name)
	{
		if (m_available_items == null)
		{
			return null;
		}

		for (int i = 0; i < m_available_items.Length; i++)
		{
			// Cache reference to Bonus Item
			PremiumItem item = m_available_items[i];
			// Only items valid for the currently loaded machine can match. If two items share an
			// Identifier, the first one in child order wins.
			if (item.is_valid_for_machine(MachineManager.CurrentMachineNameEnum) && item.Identifier == name)
			{
				return item;
			}
		}

		return null;
	}

	/// <summary>
	/// When we do have a name that we want to look up a reference for bonus item, this function will find and return it
	/// </summary>
	public bool can_activate_power(string item_name)
	{
		PremiumItem premium_item = get_item(item_name);
		// An unknown name, or one not valid for the current machine, reads as false.
		return premium_item != null ? premium_item.can_activate() : false;
	}

	public bool can_afford_power(string item_name)
	{
		PremiumItem premium_item = get_item(item_name);
		return premium_item != null ? premium_item.can_afford() : false;
	}

	/// <summary>
	/// Called whenever a player purchases a bonus item, invoking the item's apply effects method, using up currency, and calls the actions from the GameState
	/// to send out onPurchaseCompleted events
	/// </summary>
	public bool purchase_item(string item_name, string metrics_source)
	{
		PremiumItem premium_item = get_item(item_name);
		// Only can_activate gates the purchase here.
		if (premium_item == null || !premium_item.can_activate())
		{
			return false;
		}
		// Effects are applied before the cost is deducted. PremiumCurrencyCost is read after
		// apply_effects, so the amount taken is whatever it returns at that point.
		premium_item.apply_effects();
		PlayerStats.Instance.AddAmount(PlayerResourceType.PremiumCurrency, -premium_item.PremiumCurrencyCost, premium_item.ChangeType, metrics_source, premium_item.Identifier);
		premium_item.purchase_completed();

		if (on_bonus_purchased_event != null)
		{
			on_bonus_purchased_event(premium_item);
		}

		return true;
	}
}
