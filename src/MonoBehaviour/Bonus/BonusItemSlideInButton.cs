/*
 * Shows a bonus button as a toast. display binds a premium item, refreshes its cost, shows the
 * toast, sets Active and logs a ready event. hide_immediate unpauses the toast and clears Active.
 * The slide-in buttons manager reads Active after each call to decide whether to raise its shown
 * and dismissed events.
 */
using System;
using UnityEngine;

/// <summary>
/// Extends the BonusItemButton by toggling on/off its display as a toast
/// </summary>
public class BonusItemSlideInButton : BonusItemButton
{
	[SerializeField]
	protected ToastBase m_button;

	[SerializeField]
	private bool m_send_display_event_to_metrics;

	[SerializeField]
	protected BonusToastPlacement m_toast_placement;

	[SerializeField]
	protected float m_hide_delay_seconds = 3.0f;

	public bool Active { get; private set; }

	public static event Action<string> on_button_metrics_displayed_event;

	public BonusToastPlacement ToastPlacement
	{
		get
		{
			return m_toast_placement;
		}
	}

	/// <summary>
	/// Shows the toast for the given premium item, updates its cost and logs the matching display event
	/// </summary>
	public virtual void display(PremiumItem item)
	{
		// With no toast assigned, Active is left unchanged, so the manager raises no shown event.
		if (m_button == null)
		{
			return;
		}

		m_premium_item = item;
		update_cost();

		m_button.show(-1);
		// The toast stays paused until hide_immediate unpauses it.
		m_button.pause();

		if(button_skill != null)
		{
			// The state is captured before the switch to Video so it can be restored when the hide
			// tween finishes.
			var previousSkillState = button_skill.CurrentState;
			button_skill.SetSkillButtonDisplayState(SkillButton.SkillButtonState.Video);
			m_button.onHideTweenFinishedEvent += () =>
			{
				button_skill.SetSkillButtonDisplayState(previousSkillState);
				
			};   
		}     
		Active = true;
		if (m_send_display_event_to_metrics && on_button_metrics_displayed_event != null)
		{
			// MetricsIdentifier lets subclasses report under another button's name.
			on_button_metrics_displayed_event(MetricsIdentifier);
		}

		// The item type is checked first. Other items fall back to the BonusButtonClickListener
		// type on this object, and an unlisted type or a missing listener logs nothing.
		if (item is FreeCoinPremiumItem)
		{
			FlurryAnalysis.Instance.LogEventButtonEvent("PushEvent_FreeCoinsVideo_Ready");
		}
		else if (item is FreePremiumCurrencyPremiumItem)
		{
			FlurryAnalysis.Instance.LogEventButtonEvent("PushEvent_FreePremiumCurrencyVideo_Ready");
		}
		else
		{
			BonusButtonClickListener buttonClickListener = GetComponent<BonusButtonClickListener>();

			if (buttonClickListener != null)
			{
				if (buttonClickListener.type == BonusTestType.FreeCoins_Shop)
				{
					FlurryAnalysis.Instance.LogEventButtonEvent("PushEvent_FreeCoinsShop_Ready");
				}
				else if (buttonClickListener.type == BonusTestType.Piggy_Bank)
				{
					FlurryAnalysis.Instance.LogEventButtonEvent("PushEvent_PiggyBank_Ready");
				}
				else if (buttonClickListener.type == BonusTestType.BadgeSpawn)
				{
					FlurryAnalysis.Instance.LogEventButtonEvent("PushEvent_BadgeExpense_Ready");
				}
				else if (buttonClickListener.type == BonusTestType.SpecialOffer)
				{
					FlurryAnalysis.Instance.LogEventButtonEvent("PushEvent_SkillPackage_Ready");
				}
				else if (buttonClickListener.type == BonusTestType.WelcomePack)
				{
					FlurryAnalysis.Instance.LogEventButtonEvent("PushEvent_WelcomePackage_Ready");
				}
			}
		}
	}

	/// <summary>
	/// Unpauses the toast and marks the button as no longer active.
	/// </summary>
	public void hide_immediate()
	{
		if (m_button == null)
		{
			return;
		}

		m_button.unpause();

		// The manager compares Active before and after this call and raises its dismissed event
		// only when Active changed from true to false.
		Active = false;
	}
}
