/*
 * Tracks whether a timed boost sale is running, using an enabled flag and start and end dates read
 * from AB variables at startup. The resume listener is hooked up only when the sale is enabled and
 * has a valid date range, and it re-checks the sale at each new session.
 * on_boost_sale_changed_event fires only when the active state actually flips.
 */
using System;
using UnityEngine;

public class BonusItemsSale : Module<BonusItemsSale>
{
	// Boosts sale
	#region
	private bool m_boost_sale_active;
	private bool m_boost_sale_enabled;
	private bool m_is_hooked_up;
	public static event Action on_boost_sale_changed_event;

	// Exposed properties for Designer overrides.

	public DateTime StartDate { get; set; }
	public DateTime EndDate { get; set; }
	public float BoostSalePercentage
	{
		get { return ABVariables.BOOST_SALE_PERCENTAGE_VALUE.Value; }
	}

	public bool IsBoostSaleActive
	{
		// Both ends are inclusive and use local time: with a 10:00 start and a 12:00 end, 12:00
		// still counts as active.
		get { return m_boost_sale_enabled && DateTime.Now >= StartDate && DateTime.Now <= EndDate; }
	}

	public bool IsEnabled
	{
		get { return m_boost_sale_enabled; }
		set
		{
			m_boost_sale_enabled = value;

			if (value) {
				try_to_activate();
			}

			update_boost_sale();
		}
	}

	protected override void AttemptToInitialize()
	{
		base.AttemptToInitialize();
		m_boost_sale_enabled = ABVariables.BOOST_SALE_ENABLED.Value;   // Allow device to override.

		DateTime startDate;
		// If parsing fails, the out value is DateTime.MinValue, which try_to_activate treats as no
		// date set.
		DateTime.TryParse(ABVariables.BOOST_SALE_START_DATE.Value, out startDate);
		DateTime endDate;
		DateTime.TryParse(ABVariables.BOOST_SALE_END_DATE.Value, out endDate);
		StartDate = startDate;
		EndDate = endDate;
		try_to_activate();
		// This sets the starting state without firing the event, so later updates report only real
		// changes.
		m_boost_sale_active = IsBoostSaleActive;      // Do initial check. 
	}

	/// <summary>
	/// m_is_hooked_up stops a second subscription when IsEnabled is set to true again.
	/// </summary>
	public void try_to_activate() {
		// Check if boost settings are OK and hook up listener.
		if (m_boost_sale_enabled && StartDate != DateTime.MinValue && EndDate != DateTime.MinValue && StartDate < EndDate && !m_is_hooked_up) {
			SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
			m_is_hooked_up = true;
		}
	}

	private void update_boost_sale()
	{
		bool wasActive = m_boost_sale_active;
		m_boost_sale_active = IsBoostSaleActive;

		// Turning IsEnabled off also reaches this check, so a running sale reports that it has
		// ended.
		if(on_boost_sale_changed_event != null && wasActive != m_boost_sale_active)
		{
			on_boost_sale_changed_event();
		}
	}

	private void on_application_resume_listener(bool is_new_session)
	{
		if (is_new_session)
		{
			update_boost_sale();
		}
	}
	#endregion // Boost sales.
}
