using System;
using UnityEngine;

/**
 * Class that runs the BonusItem PlayerPrefs flag updates and button behaviours
 */
public class BonusItemButton : MonoBehaviour
{
	[SerializeField]
	protected string m_premium_item_identifier;

	/// <summary>
	/// Used to differentiate all buttons that exist through server side code. We dont want to send multiple names to the server (button name, premium item
	/// name, etc). m_identifier is that single source of truth for index of external button calls. Set this to be identical to the Buy Name Resource ID Externally
	/// </summary>
	[SerializeField]
	protected string m_identifier;

	[SerializeField]
	protected string m_purchase_source; // used to differentiate the source of puchases for flurry metrics

	/// <summary>
	/// Used to inform our dialog manager which dialog to launch.
	/// </summary>
	[SerializeField]
	protected BonusItemConfirmationInfo m_confirmation_dialog_info;
	[SerializeField]
	protected UIButton button_purchase;
	[SerializeField]
	protected UIButton button_watchVideo;
	[SerializeField]
	protected SkillButton button_skill;

	// Cost will change if a sale is involved. Base cost is the original price and cost is the discounted price
	protected int m_base_cost;
	protected int m_cost;
	protected bool m_item_affordable;
	protected NamedValue<ComparableColor> m_text_color;

	// The premium item data related to this button
	protected PremiumItem m_premium_item;

	// The callback registry used to register/unregister button presses
	protected CallbackRegistry m_callbacks = new CallbackRegistry();

	// Internal vars
	protected bool m_show_confirmation;

	// This button press callback gets called before purchases are attempted
	public event Action<string, bool> on_button_pressed_event;

	// This callback is fired on successful purchase
	public event Action<string, string> on_purchase_made_event;
	public static event Action<string, string> s_on_button_pressed_event;
	public static event Action<string, string, int> s_on_purchase_made_event;
	// this callback is so that the manager can relay the cancelled event back up from the confirmation dialog up to the slide in buttons manager
	public event Action<string> on_confirmation_cancelled_event;
	public event Action<string> on_watch_ad_event;

	public string Identifier
	{
		get { return m_identifier; }
	}

	public string PremiumIdentifier
	{
		get { return m_premium_item_identifier; }
	}

	/// <summary>
	/// This is used when we need messaging to not happen based on the assigned button but on another big message.
	/// Currently it is used so that all of the A/B testing buttons fire metrics on the main assigned button
	/// </summary>
	public virtual string MetricsIdentifier
	{
		get { return m_identifier; }
	}

	// Retrieves and stores all of the variables that this object needs to work
	private void Start()
	{
		if (button_purchase != null)
		{
			// Clearing first drops any handlers wired in the inspector, so a click reaches only
			// button_clicked.
			button_purchase.onClick.Clear();
			EventDelegate.Add(this.button_purchase.onClick, button_clicked);
		}

		if(button_watchVideo != null)
		{
			button_watchVideo.onClick.Clear();
			EventDelegate.Add(this.button_watchVideo.onClick, watch_ad_button_clicked);
		}
                           
		if(button_skill != null)
		{
			button_skill.WatchVideoClickEvent += watch_ad_button_clicked;
		}

		m_show_confirmation = ABVariables.TOAST_GLOBAL_SHOW_CONFIRMATION.Value;

		// This test runs before m_premium_item is looked up below, so it only sees an item
		// assigned earlier, for example by BonusItemSlideInButton.display.
		if (m_premium_item is ImpulseSavePremiumItem)
		{
			m_show_confirmation = true;
		}

		// Without an identifier there is no item lookup, and the cost fields keep their defaults.
		if (string.IsNullOrEmpty(m_premium_item_identifier))
		{
			return;
		}

		m_premium_item = BonusItemsManager.Instance.get_item(m_premium_item_identifier);

		// Init
		m_base_cost = 0;
		m_cost = 0;
		m_item_affordable = false;
		m_text_color = null;

		update_cost();
	}

	private void OnEnable()
	{
		// The handler is only added if a machine is already loaded when the button is enabled.
		if (MachineManager.IsMachineLoaded)
		{
			// Any time the diamond count gets changed we want to check if the discount must be applied to the price for some shared experience for premium items.
			PremiumItem.on_premium_currency_updated_event += update_cost;
		}
	}

	private void OnDestroy()
	{
		if (button_watchVideo != null)
		{
			EventDelegate.Remove(button_watchVideo.onClick, watch_ad_button_clicked);
		}
		if(button_skill != null)
		{
			button_skill.WatchVideoClickEvent -= watch_ad_button_clicked;
		}

		// Removing a handler that was never added does nothing, so no IsMachineLoaded check is
		// needed here.
		PremiumItem.on_premium_currency_updated_event -= update_cost;
	}

	private void on_boost_sale_updated_listener()
	{
		update_cost();
	}

	protected void update_cost()
	{
		if (string.IsNullOrEmpty(m_premium_item_identifier))
		{
			return;
		}

		// Looked up afresh each time, because get_item filters by the current machine.
		PremiumItem premium_item = BonusItemsManager.Instance.get_item(m_premium_item_identifier);

		if (premium_item != null)
		{
			m_base_cost = premium_item.PremiumCurrencyBaseCost;
			m_cost = premium_item.PremiumCurrencyCost;
			m_item_affordable = premium_item.can_afford();
		}
	}

	/// <summary>
	/// Checks to see if a confirmation is required and if the player has gone through the confirmation dialog they will be directed towards handle_purchase_attempt
	/// </summary>
	public virtual void button_clicked()
	{
		// An ImpulseSave item with nothing to save ignores the click entirely, and no events are
		// raised.
		if (m_premium_item is ImpulseSavePremiumItem && ImpulseSavePremiumItem.ItemToSave == null)
		{
			return;
		}

		// Pressed events fire before any purchase attempt, whether or not the purchase then
		// succeeds.
		if (on_button_pressed_event != null)
		{
			on_button_pressed_event(Identifier, m_show_confirmation);
		}

		if(s_on_button_pressed_event != null)
		{
			s_on_button_pressed_event(Identifier, m_purchase_source);
		}


		// A direct purchase happens only when no confirmation is wanted, or the dialog resource ID
		// is not valid.
		if (m_show_confirmation && m_confirmation_dialog_info.button_resource_id.IsValid)
		{
		}
		else
		{
			handle_purchase_attempt();
		}
	}

	/// <summary>
	/// Plays a video ad.
	/// </summary>
	protected void watch_ad_button_clicked()
	{
		// Reports the press with confirmation false, because watching an ad never opens the
		// confirmation dialog.
		if(on_button_pressed_event != null)
		{
			on_button_pressed_event(Identifier, false);
		}

		PremiumItem premium_item = BonusItemsManager.Instance.get_item(m_premium_item_identifier);
		if (premium_item != null)
		{
			premium_item.apply_effects_with_video_watching();
		}

		if (on_watch_ad_event != null)
		{
			on_watch_ad_event(m_identifier);
		}
	}

	private void handle_purchase_attempt()
	{
		// Also false for an empty or unknown identifier, or one not valid for the current machine.
		if (BonusItemsManager.Instance.can_activate_power(m_premium_item_identifier))
		{
			purchase_bonus_item(m_purchase_source);
		}
		else if (!string.IsNullOrEmpty(m_premium_item_identifier))
		{
			PremiumItem premium_item = BonusItemsManager.Instance.get_item(m_premium_item_identifier);
		}       
	}

	/// <summary>
	/// Gives the player their power-up that they just purchased and sends the purchase event callbacks
	/// </summary>
	private void purchase_bonus_item(string source)
	{
		// The result is not checked, so the events below fire whenever this is reached.
		// handle_purchase_attempt has already checked can_activate_power.
		BonusItemsManager.Instance.purchase_item(m_premium_item_identifier, source);

		if (on_purchase_made_event != null)
		{
			on_purchase_made_event(Identifier, source);
		}

		if (s_on_purchase_made_event != null)
		{
			var premiumItem = BonusItemsManager.Instance.get_item(m_premium_item_identifier);
			// The cost is read after the purchase has run, so it reflects the price at that point
			// rather than before the effects.
			s_on_purchase_made_event(Identifier, source, premiumItem.PremiumCurrencyCost);
		}
	}

	/// <summary>
	/// Once a purchase attempt has been completed and successful we call this function to do any further clean up necessary
	/// </summary>
	void bonus_item_purchased_listener(string button_identifier, string source)
	{
		if(on_purchase_made_event != null)
		{
			on_purchase_made_event(Identifier, source);
		}

		if (s_on_purchase_made_event != null)
		{
			var premiumItem = BonusItemsManager.Instance.get_item(m_premium_item_identifier);
			s_on_purchase_made_event(Identifier, source, premiumItem.PremiumCurrencyCost);
		}
	}

	/// <summary>
	/// Once a ad to be watched has been completed and successful we call this function to do any further clean up necessary
	/// </summary>
	void bonus_item_watch_ad_listener(string button_name)
	{
		if(on_watch_ad_event != null)
		{
			on_watch_ad_event(Identifier);
		}
	}

	protected void on_button_pressed(string identifier, bool show_confirmation)
	{
		if (on_button_pressed_event != null)
		{
			on_button_pressed_event(identifier, show_confirmation);
		}

		if(s_on_button_pressed_event != null)
		{
			// The static event always carries this button's own Identifier and source, not the
			// identifier argument.
			s_on_button_pressed_event(Identifier, m_purchase_source);
		}
	}

	void on_confirmation_cancelled_listener(string button_identifier)
	{
		if (on_confirmation_cancelled_event != null)
		{
			// Forwards this button's Identifier rather than button_identifier.
			on_confirmation_cancelled_event(Identifier);
		}
	}
}
