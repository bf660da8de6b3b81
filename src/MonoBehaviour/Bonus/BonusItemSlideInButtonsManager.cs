using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages all of the buttons in the main menu that can be either A/B testing bonus offers for purchases or just to give a little boost to the player like XP sale and Super Spin.
/// This handles showing and hiding the buttons, getting references to the bonus items, firing off analytics events, doing purchases, etc.
/// </summary>
public class BonusItemSlideInButtonsManager : Module<BonusItemSlideInButtonsManager>
{
	protected BonusItemSlideInButton[] m_current_available_buttons;

	protected ResourceLoader m_current_loader;

	/// <summary>
	/// Delay passed to wait_to_call before m_is_offer_active is cleared after a hide.
	/// </summary>
	private const float BUTTON_TWEEN_DURATION = 0.7f;

	/// <summary>
	/// Set by show_bonus_button and cleared only by the delayed callback in
	/// hide_bonus_button_immediate.
	/// </summary>
	private bool m_is_offer_active;

	// Important for our metrics listeners. This event will be triggered in addition to the MetricsManager to ensure we track all button presses.
	public static event Action<string, bool> on_button_pressed_event;

	// Important for credit pushes.  This is sent in addition to the static s_ event to allow us to try and use instance buttons for metrics on summary screen
	public static event Action<string, string> on_purchase_made_event;

	// Important for cancelled credit pushes, including cancelling before watching videos. This is sent in addition to the static s_ event to allow us to try and use instance buttons
	public static event Action<string> on_confirmation_cancelled_event;
	public static event Action<string> on_bonus_button_shown_event;
	public static event Action<string> on_bonus_button_dismissed;
	public static event Action<string> on_ad_watch_event;

	public BonusItemSlideInButton[] BonusItemSlideInButtons
	{
		get 
		{
			return m_current_available_buttons;
		}
	}

	/// <summary>
	/// Called whenever a new machine is laoded up so that new buttons are listened to/tracked
	/// </summary>
	public void load_bonus_buttons()
	{
		//remove all listeners from the old buttons
		if (m_current_available_buttons != null)
		{
			// Old buttons are unsubscribed before the array is replaced. Otherwise they would keep
			// forwarding into the static events.
			for (int i = 0; i < m_current_available_buttons.Length; i++)
			{
				m_current_available_buttons[i].on_button_pressed_event -= bonus_button_pressed_listener;
				m_current_available_buttons[i].on_purchase_made_event -= bonus_purchased_listener;
				m_current_available_buttons[i].on_confirmation_cancelled_event -= confirmation_cancelled_listener;
				m_current_available_buttons[i].on_watch_ad_event -= bonus_watch_ad_listner;
			}
		}

		//unload old buttons
		if (m_current_loader != null)
		{
			m_current_loader.unload();
			m_current_available_buttons = null;
		}

		// grab the new buttons and set them all up
		m_current_available_buttons = GUIManager.MainPage.BonusButtons;

		// With no buttons nothing is subscribed, and every lookup below returns null.
		if(m_current_available_buttons.is_null_or_empty())
		{
			return;
		}

		for (int i = 0; i < m_current_available_buttons.Length; i++)
		{
			m_current_available_buttons[i].on_button_pressed_event += bonus_button_pressed_listener;
			m_current_available_buttons[i].on_purchase_made_event += bonus_purchased_listener;
			m_current_available_buttons[i].on_confirmation_cancelled_event += confirmation_cancelled_listener;
			m_current_available_buttons[i].on_watch_ad_event += bonus_watch_ad_listner;
		}
	}

	public BonusItemSlideInButton get_button_by_name(string bonus_item_button_name)
	{
		if (string.IsNullOrEmpty(bonus_item_button_name))
		{
			return null;
		}

		if(m_current_available_buttons.is_null_or_empty())
		{
			return null;
		}

		for (int i = 0; i < m_current_available_buttons.Length; i++)
		{
			// Entries may be null, for example destroyed objects, and are skipped.
			if(m_current_available_buttons[i] == null)
			{
				continue;
			}

			// Matches on Identifier, not PremiumIdentifier. The first match wins.
			if (m_current_available_buttons[i].Identifier == bonus_item_button_name)
			{
				return m_current_available_buttons[i];
			}
		}

		return null;
	}

	public List<BonusItemSlideInButton> get_buttons_with_placement(BonusToastPlacement toast_placement)
	{
		var list = new List<BonusItemSlideInButton>();

		if (m_current_available_buttons.is_null_or_empty())
		{
			// Returns null rather than an empty list when there are no buttons, so callers must
			// check for both.
			return null;
		}

		for (int i = 0; i < m_current_available_buttons.Length; i++)
		{
			var button = m_current_available_buttons[i];

			if (button == null)
			{
				continue;
			}

			if (button.ToastPlacement == toast_placement)
			{
				list.Add(button);
			}
		}

		return list;
	}

	public void show_bonus_button(string button_name, PremiumItem premium_item)
	{
		// Set before the lookup, so it stays true even when the name matches no button.
		m_is_offer_active = true;

		BonusItemSlideInButton button = get_button_by_name(button_name);

		if (button == null)
		{
			return;
		}

		button.display(premium_item);

		// Raised only if display actually activated the button.
		if (on_bonus_button_shown_event != null && button.Active)
		{
			on_bonus_button_shown_event(button.Identifier);
		}
	}

	/// <summary>
	/// When we need to immediately hide the push and remove it from the behind the scenes portion of the game: mainly for making sure that once one is hidden
	/// another cannot be shown at the same time
	/// </summary>
	public void hide_bonus_button_immediate(string button_name)
	{
		// Runs once per timer. The first pass hides the button, so later passes see it inactive
		// and raise no dismissed event. Each pass still schedules its own delayed flag check.
		foreach (BonusTestTimer timer in MachineManager.CurrentMachine.BonusTestTimers)
		{
			hide_bonus_button_immediate(timer, button_name);
		}
	}

	public void hide_bonus_button_immediate(BonusTestTimer timer, string button_name)
	{
		BonusItemSlideInButton button = get_button_by_name(button_name);

		if (button == null)
		{
			return;
		}

		bool was_active = button.Active;
		button.hide_immediate();

		// Dismissed fires only on an active-to-inactive change.
		if (on_bonus_button_dismissed != null && was_active && !button.Active)
		{
			on_bonus_button_dismissed(button_name);
		}

		GameHelperCD.wait_to_call(this, () =>
		{
			// Checked after the delay. The flag is cleared only if the timer has no active test or
			// is still on this button's test.
			if (timer.ActiveTestId == null || timer.ActiveTestId == button_name)
			{
				m_is_offer_active = false;
			}
		}, BUTTON_TWEEN_DURATION, false);
	}

	/// <summary>
	/// Calls to this method are dropped unless the DEBUG symbol is defined where they are made.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")]
	public void hide_all_bonus_buttons_immediate()
	{
		if (m_current_available_buttons.is_null_or_empty())
		{
			return;
		}

		// Unlike hide_bonus_button_immediate, this leaves m_is_offer_active unchanged.
		for (int i = 0; i < m_current_available_buttons.Length; i++)
		{
			if (m_current_available_buttons[i] == null)
			{
				continue;
			}

			if (m_current_available_buttons[i].Active)
			{
				m_current_available_buttons[i].hide_immediate();

				if (on_bonus_button_dismissed != null)
				{
					on_bonus_button_dismissed(m_current_available_buttons[i].Identifier);
				}
			}
		}
	}

	/// <summary>
	/// Wrapper method over the on_button_pressed_event callback to give pressed currently non-static metrics access to our on_bonus_button_pressed event
	/// </summary>
	void bonus_button_pressed_listener(string button_name, bool confirmation_opened)
	{
		// Re-raises a button's instance event as a static one, so listeners need not subscribe to
		// each button.
		if (on_button_pressed_event != null)
		{
			on_button_pressed_event(button_name, confirmation_opened);
		}
	}

	/// <summary>
	/// Wrapper method over the buttons' on_purchase_made_event callback to give metrics access to our static on_purchase_made_event
	/// </summary>
	void bonus_purchased_listener(string button_name, string source)
	{
		if (on_purchase_made_event != null)
		{
			on_purchase_made_event(button_name, source);
		}
	}

	/// <summary>
	/// Wrapper method over the buttons' on_watch_ad_event callback to give metrics access to our static on_ad_watch_event
	/// </summary>
	void bonus_watch_ad_listner(string button_name)
	{
		if (on_ad_watch_event != null)
		{
			on_ad_watch_event(button_name);
		}
	}
	/// <summary>
	/// Passes through the exit credit push events
	/// </summary>
	void confirmation_cancelled_listener(string button_name)
	{
		if (on_confirmation_cancelled_event != null)
		{
			on_confirmation_cancelled_event(button_name);
		}
	}
}
