/*
 * Keeps one guttered item in the shared static ItemToSave and, when the item is applied, clones it
 * into the current machine at a named spawn point. Gutter listeners fill the slot, bonus-button
 * events decide whether a dismissal discards it, and apply_effects consumes it and then resets.
 * Nothing is subscribed unless init runs with the A/B switch on.
 */
using UnityEngine;

// Saves a guttered puzzle and spawns it back into the slot machine

public class ImpulseSavePremiumItem : PremiumItem
{
	public const string IDENTIFIER = "ImpulseSave";

	/// <summary>
	/// Static, so every instance shares one saved item; null or empty means nothing is waiting to
	/// be restored.
	/// </summary>
	static public ItemCollectableID ItemToSave { get; private set; }
	static public bool AllowNewItemsToBeSaved{ get; set; }

	public override int PremiumCurrencyBaseCost { get { return ABVariables.PREMIUM_CURRENCY_COST_IMPULSE_SAVE.Value; } }

	const string IMPULSE_SAVE_TRANSFORM = "ImpulseSaveTransform";

	/// <summary>
	/// Set once a puzzle is held, and blocks both gutter listeners until reset_saved_item clears
	/// it.
	/// </summary>
	bool m_puzzle_saved = false;
	/// <summary>
	/// True after this item's bonus button was pressed, so a later dismissal keeps the saved item
	/// for the purchase.
	/// </summary>
	bool m_dialog_open	= false;

	static public event System.Action<string, string> on_impulse_save_premium_event;


	public override void init()
	{
		if (!ABVariables.IsImpulseSaveEnabled)
			return;
		
		AllowNewItemsToBeSaved = true;

		ItemCollector.Instance.on_item_guttered_event	+= on_item_guttered_listener;
		PrizeManager.on_prize_guttered_event			+= on_prize_guttered_listener;
		BonusItemSlideInButtonsManager.on_bonus_button_dismissed			+= on_button_dismissed;
		BonusItemSlideInButtonsManager.on_button_pressed_event += on_bonus_dialog_open;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		ItemCollector.Instance.on_item_guttered_event	-= on_item_guttered_listener;
		PrizeManager.on_prize_guttered_event			-= on_prize_guttered_listener;
		BonusItemSlideInButtonsManager.on_bonus_button_dismissed			-= on_button_dismissed;
		BonusItemSlideInButtonsManager.on_button_pressed_event -= on_bonus_dialog_open;
	}

	public override void apply_effects()
	{
		if (!MachineManager.HasCurrentMachine)
			return;
		
		if (ItemToSave == null)
			return;

		ItemCollectable clone = ItemCollector.Instance.create_item(ItemToSave, false);
		if (clone == null)
			return;

		// Add item to storage so it can get back to the parking submachine later. 
		ItemStorage.Instance.add_item_collectable(clone);

		Transform spawn_loc = MachineManager.CurrentMachine.get_named_transform(IMPULSE_SAVE_TRANSFORM);
		clone.transform.position = spawn_loc.position;

		// Only a restored prize raises the activation count; restored puzzles leave it unchanged.
		if (ItemToSave.SystemID == "Prize")
		{
			ActivationsLifetime = ActivationsLifetime + 1;
		}
		
		// Check for activations that should fire off when an item spawns.
		Active.activate_all_activators(clone, Active.TriggerType.OnSpawn);

		if (on_impulse_save_premium_event != null)
			on_impulse_save_premium_event(clone.SystemId, clone.MetricsId);

		reset_saved_item();
	}

	void on_item_guttered_listener(ItemCollectable item)
	{
		if (m_puzzle_saved || !AllowNewItemsToBeSaved)
			return;

		if (item.SystemId == "Puzzle")
		{
			// Intentionally only save one puzzle
			if (ItemToSave == null || ItemToSave.IsEmpty || ItemToSave.SystemID == "Prize")
			{
				ItemToSave = item.ItemCollectableID;
				m_puzzle_saved = true;
			}
		}
	}

	void on_prize_guttered_listener(ItemCollectable item)
	{
		if (m_puzzle_saved || !AllowNewItemsToBeSaved)
			return;

		// A prize is stored only when the slot is empty, so it never replaces an item already
		// held.
		if (ItemToSave == null || ItemToSave.IsEmpty)
			ItemToSave = item.ItemCollectableID;
	}

	void on_button_dismissed(string button_name)
	{
		if (!m_dialog_open && button_name == Identifier)
		{
			reset_saved_item();
		}
	}

	void on_bonus_dialog_open(string button_name, bool comfirmation)
	{
		if(button_name == Identifier)
		{
			m_dialog_open = true;
		}
	}


	public void reset_saved_item()
	{
		ItemToSave = null;
		m_puzzle_saved = false;
		m_dialog_open = false;
	}

	protected override void update_cost()
	{
		// do nothing, cost isn't going to change
	}
}
