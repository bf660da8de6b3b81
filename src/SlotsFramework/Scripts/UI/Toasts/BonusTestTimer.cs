/*
 * Schedules bonus toasts for one placement. A poll, driven by a one-shot timer restarted after
 * each attempt, checks the global conditions, picks the best eligible BonusTest, and shows it
 * through BonusItemSlideInButtonsManager for that test's Duration. Button, purchase, cancel and ad
 * events from that manager either clear the active test or hold it while a purchase confirmation
 * is open, and each hide starts the test's own display cooldown. Awake creates the timers; init
 * must run afterwards to build the conditions, subscribe to events and start polling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BonusTestTimer : MonoBehaviour
{
    [SerializeField]
    private BonusToastPlacement m_toast_placement;
    /// <summary>
    /// Global gates that must all return true before any test is considered; init replaces this
    /// with the built set.
    /// </summary>
    private Dictionary<string, Func<bool>> m_show_conditionals = new Dictionary<string, Func<bool> >();
    [SerializeField]
    private BonusTest[] bonusTests;
    
    /// <summary>
    /// Poll timer; when it fires it calls show_bonus_listener.
    /// </summary>
    private Timer m_show_bonus_timer;
    private bool m_is_show_bonus_timer_initialized;
    /// <summary>
    /// Active-toast timer; when it fires it hides the current toast through hide_bonus_listener.
    /// </summary>
    private Timer m_hide_bonus_timer;
    private bool m_is_hide_bonus_timer_initialized;
    private float m_bonus_interval = 5f;
    private List<BonusTest> m_bonus_tests;
    private BonusTest m_active_test;
    /// <summary>
    /// The last test shown; a test that cannot repeat is skipped while it is still this one.
    /// </summary>
    private BonusTest m_last_passing_test;
    /// <summary>
    /// Set when a pressed toast waits for purchase. It blocks new toasts through the Toast Awaiting
    /// Confirmation gate until a purchase, a cancel, or a press on another button clears it.
    /// </summary>
    private bool m_awaiting_confirmation;
    private float m_toast_timer_fill;
    /// <summary>
    /// Guards show_new_toast_coroutine so a second show started during the delay returns at once.
    /// </summary>
    private bool m_show_toast_coroutine_started;
    /// <summary>
    /// Counts toasts shown since init; each shown test stores the value it had before the
    /// increment.
    /// </summary>
    public static int ToastCounter { get; set; }
    public BonusToastPlacement ToastPlacement { get { return m_toast_placement; } }
    public string ActiveTestId
    {
        get
        {
            return ((m_active_test != null) ? m_active_test.Identifier : null);
        }
    }
    public float ActiveTestTimeRemaining
    {
        get
        {
            return (m_hide_bonus_timer != null) ? m_hide_bonus_timer.get_remaining_time() : 0f;
        }
    }
    public float NextTestPollTimeRemaining
    {
        get
        {
            return (m_show_bonus_timer != null) ? m_show_bonus_timer.get_remaining_time() : 0f;
        }
    }
    /// <summary>
    /// Filled from the serialized array on first read.
    /// </summary>
    public List<BonusTest> BonusTests
    {
        get
        {
            if (m_bonus_tests == null)
            {
                load_bonus_tests();
            }
            return m_bonus_tests;
        }
    }

	public Dictionary<string, Func<bool>> ShowConditionals
	{
		get
		{
			return m_show_conditionals;
		}
	}
    private void Awake()
    {
        // The timers are created here without a length or callback; start_interval_timer and
        // start_duration_timer bind those on first use.
        m_show_bonus_timer = new Timer(null, null);
        m_hide_bonus_timer = new Timer(null, null);
    }

    public void init()
    {
        m_show_conditionals = generate_show_conditionals();
        ToastCounter = 0;

        BonusItemSlideInButtonsManager.on_button_pressed_event += bonus_button_pressed_listener;
        BonusItemSlideInButtonsManager.on_purchase_made_event += bonus_purchased_listener;
        BonusItemSlideInButtonsManager.on_confirmation_cancelled_event += confirmation_cancelled_listener;
        BonusItemSlideInButtonsManager.on_ad_watch_event += watch_ad_listener;

		// Starts polling with the current global cooldown.
		refresh_bonus_interval();

        m_toast_timer_fill = 1f;

    }

    private Dictionary<string, Func<bool>> generate_show_conditionals()
    {

        Dictionary<string, Func<bool> > conditionals = new Dictionary<string, Func<bool>>();
		conditionals.Add("System Level Unlock", () =>
		{
			return (MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel >= ABVariables.TOAST_GLOBAL_MIN_LEVEL.Value);
		});
        conditionals.Add("App Start Delay", () =>
        {
            return Time.realtimeSinceStartup > ABVariables.TOAST_GLOBAL_DELAY_AFTER_APP_START.Value;
        });
        conditionals.Add("TapHere Not Showing", () =>
        {
            return MachineManager.CurrentMachine.TapHereHidden;
        });
        conditionals.Add("Tutorial Not Showing", () =>
        {
            return !MSingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialShowing;
        });
        conditionals.Add("No Toast Showing or Overridable", () =>
        {
            // Passes when nothing is showing, when the showing test allows override, or when its
            // duration has run out.
            return m_active_test == null || m_active_test.AllowsOverride || m_hide_bonus_timer.is_expired();
        });
        conditionals.Add("Toast Awaiting Confirmation", () =>
        {
            return !m_awaiting_confirmation;
        });
        conditionals.Add("No Dialog Showing", () =>
        {
            return GUIPopup.CurrentPopup == null;
        });
        conditionals.Add("Skill Button Unlocked", () =>
        {
            return !TutorialManager.TutorialsEnabled || SavedDataManager.playerSave.skillButtonUnlocked;
        });

        return conditionals;
    }

    private void load_bonus_tests()
    {

        // Keeps only available tests whose Identifier matches a button with this placement. A test
        // is added once per matching button, so two buttons with the same identifier add it twice.
        List<BonusItemSlideInButton> all_show_bonuses = MSingletonMonoBehaviour<BonusItemSlideInButtonsManager>.Instance.get_buttons_with_placement(m_toast_placement);

        m_bonus_tests = new List<BonusTest>();
        foreach (BonusTest test in bonusTests)
        {
            if (!test.Available)
            {
                continue;
            }

            foreach (BonusItemSlideInButton show_bonus in all_show_bonuses)
            {
                if (test.Identifier == show_bonus.Identifier)
                {
                    m_bonus_tests.Add(test);
                }
            }
        }
    }

	private void Update()
	{
		// The timers advance only here, so polling and toast durations pause outside the main GUI
		// mode and while the machine is paused.
		if (GUIManager.CurrentGUIMode == GUIMode.Main && !MachineManager.CurrentMachine.IsPaused)
        {
            m_show_bonus_timer.update();
            m_hide_bonus_timer.update();

            if (m_active_test != null)
            {
            }
		}
	}

    void OnDestroy()
    {
        BonusItemSlideInButtonsManager.on_button_pressed_event -= bonus_button_pressed_listener;
        BonusItemSlideInButtonsManager.on_purchase_made_event -= bonus_purchased_listener;
        BonusItemSlideInButtonsManager.on_confirmation_cancelled_event -= confirmation_cancelled_listener;
        BonusItemSlideInButtonsManager.on_ad_watch_event -= watch_ad_listener;
    }

    /// <summary>
    /// The callback and interval are bound only on first use; refresh_bonus_interval clears the
    /// flag so a changed cooldown takes effect.
    /// </summary>
    private void start_interval_timer()
    {
        if (!m_is_show_bonus_timer_initialized)
        {
            m_is_show_bonus_timer_initialized = true;
            m_show_bonus_timer.init_one_shot_timer(m_bonus_interval, show_bonus_listener);
        }

        m_show_bonus_timer.reset(0f);
    }

    private void start_duration_timer()
    {
        if (!m_is_hide_bonus_timer_initialized)
        {
            m_is_hide_bonus_timer_initialized = true;
            // Bound once, with the Duration of the first test shown; later showings pass their own
            // Duration to reset.
            m_hide_bonus_timer.init_one_shot_timer(m_active_test.Duration, hide_bonus_listener);
        }

        m_hide_bonus_timer.reset(m_active_test.Duration);

    }

    private void show_bonus_listener()
    {
        if (m_bonus_tests == null) { load_bonus_tests(); }

        // Any failing global gate restarts the poll and skips test selection entirely.
        foreach (var condition in m_show_conditionals)
        {
            if(!condition.Value())
            {
                start_interval_timer();
                return;
            }
        }

        BonusTest new_test = get_valid_bonus();
		// A non-repeatable test is rejected only when it was the last one shown. For example,
		// showing A and then B lets a non-repeatable A show again.
		if (new_test != null && (new_test.CanBeRepeated || new_test!= m_last_passing_test))
        {
            // With a toast already up, the new one replaces it only if the current test allows
            // override and ranks lower. The 0.5 delay then lets the old toast's hide finish first.
            if (m_active_test == null || m_active_test.is_overridden_by(new_test))
            {
                float show_delay = (m_active_test != null) ? 0.5f : 0f;
				StartCoroutine(show_new_toast_coroutine(new_test, show_delay));
            }
            else
            {
				start_interval_timer();
            }
        }
		else
		{
			start_interval_timer();
		}
    }

    IEnumerator show_new_toast_coroutine(BonusTest new_test, float delay)
    {
        if(m_show_toast_coroutine_started)
        {
			yield break;
        }

        m_show_toast_coroutine_started = true;

		// Hiding here starts the old test's cooldown and clears m_active_test before the wait.
		if (m_active_test != null)
		{
			hide_bonus_listener();
		}

		yield return new WaitForSeconds(delay);  // wait for the hide to finish before we show the toast.

		m_active_test = new_test;
        m_last_passing_test = m_active_test;

        MSingletonMonoBehaviour<BonusItemSlideInButtonsManager>.Instance.show_bonus_button(m_active_test.Identifier, m_active_test.PremiumItem);
		m_active_test.bonus_shown();
		m_active_test.IsCooldownExpired = false;
        // For example, with ToastCounter at 4 the test records 4 and the counter becomes 5.
        m_active_test.LastDisplayCountValue = ToastCounter;
        ToastCounter++;
		// Both timers restart, so the next poll is timed from the moment this toast appears.
		start_duration_timer();
		start_interval_timer();
                
        m_show_toast_coroutine_started = false;
    }

    /// <summary>
    /// Expects m_bonus_tests to be loaded and walks it in order. A passing test with force show
    /// active wins at once; otherwise the smallest Priority number wins, and ties keep the earlier
    /// test, so priorities 3, 1, 1 choose the first 1. A test whose Priority is int.MaxValue can
    /// win only by force show, and null is returned when no test passes.
    /// </summary>
    private BonusTest get_valid_bonus()
    {
        int highest_priority = int.MaxValue;
        BonusTest next_bonus_test = null;

		int bonus_test_count = m_bonus_tests.Count;
		for (int i = 0; i < bonus_test_count; ++i)
        {
			BonusTest bonus_test = m_bonus_tests[i];

			if (bonus_test.conditions_are_met())
            {
                // You're automatically high-priority if we're force-showing a toast.
                if (bonus_test.is_force_show_active())
                {
                    next_bonus_test = bonus_test;
                    break;
                }
                else if (bonus_test.Priority < highest_priority)
                {
                    next_bonus_test = bonus_test;
                    highest_priority = next_bonus_test.Priority;
                }
            }
        }

        return next_bonus_test;
    }

    /// <summary>
    /// Clears the active test and resets the poll timer; does nothing when no toast is active.
    /// </summary>
    public void hide_current_bonus()
    {
        if (m_active_test != null)
        {
            StartCurrentBonusCooldown();

            MSingletonMonoBehaviour<BonusItemSlideInButtonsManager>.Instance.hide_bonus_button_immediate(this, m_active_test.Identifier);
            m_active_test = null;
            m_show_bonus_timer.reset(0f);
        }
    }

    private void hide_bonus_listener()
    {
        if (m_active_test != null)
        {
            hide_current_bonus();
        }
    }

	/// <summary>
	/// A press on the active toast hides it and starts its cooldown. If the test waits for
	/// purchase, it stays active and m_awaiting_confirmation blocks further toasts until a purchase
	/// or cancel event arrives; otherwise it is cleared at once. A press on any other button only
	/// clears the waiting flag.
	/// </summary>
	private void bonus_button_pressed_listener(string button_name, bool confirmation_opened)
	{
        if (m_active_test != null && m_active_test.Identifier == button_name)
        {
            StartCurrentBonusCooldown();

			MSingletonMonoBehaviour<BonusItemSlideInButtonsManager>.Instance.hide_bonus_button_immediate(this, m_active_test.Identifier);

			if (m_active_test.WaitForPurchased)
			{
				m_awaiting_confirmation = true;
			}
			else
			{
				m_active_test = null;
				m_awaiting_confirmation = false;
			}
		}
		else
		{
			m_awaiting_confirmation = false;
		}
	}

	/// <summary>
	/// Clears the waiting flag for any button, but clears the active test only when the name
	/// matches.
	/// </summary>
	private void bonus_purchased_listener(string button_name, string source)
	{
		if (m_active_test != null && m_active_test.Identifier == button_name)
		{
			m_active_test = null;
		}

		m_awaiting_confirmation = false;
	}

	private void confirmation_cancelled_listener(string button_name)
	{
		if (m_active_test != null && m_active_test.Identifier == button_name)
		{
			m_active_test = null;
		}

		m_awaiting_confirmation = false;
	}

    /// <summary>
    /// Unlike the purchase and cancel handlers, this clears the waiting flag only when the name
    /// matches.
    /// </summary>
    private void watch_ad_listener(string button_name)
    {
        if (m_active_test != null && m_active_test.Identifier == button_name)
        {
            m_active_test = null;
            m_awaiting_confirmation = false;
        }
    }

	/// <summary>
	/// Only Puzzle items trigger the ImpulseSave toast. Because it goes straight to the coroutine,
	/// it skips the global gates and replaces whatever toast is showing.
	/// </summary>
	void on_item_guttered_listener(ItemCollectable item)
	{
        if (!ABVariables.IsImpulseSaveEnabled)
        {
            return;
        }

		// If we already have a currently-running Impulse Save, don't show an Impulse Save, ever.
		if (m_active_test != null && m_active_test.Identifier == "ImpulseSave")
		{
			return;
		}

		if (item.SystemId == "Puzzle")
		{
			BonusTest test_for_puzzle_gutter = get_bonus_test_by_name("ImpulseSave");
			if (test_for_puzzle_gutter != null)
			{
				StartCoroutine(show_new_toast_coroutine(test_for_puzzle_gutter, 0.5f));
			}
		}
	}

	/// <summary>
	/// Same as the item gutter handler, but any guttered prize triggers the ImpulseSave toast.
	/// </summary>
	void on_prize_guttered_listener(ItemCollectable item)
	{
		if (!ABVariables.IsImpulseSaveEnabled)
		{
			return;
		}

		// If we already have a currently-running Impulse Save, don't show an Impulse Save, ever.
		if (m_active_test != null && m_active_test.Identifier == "ImpulseSave")
		{
			return;
		}

		BonusTest test_for_prize_gutter = get_bonus_test_by_name("ImpulseSave");
		if (test_for_prize_gutter != null)
		{
			StartCoroutine(show_new_toast_coroutine(test_for_prize_gutter, 0.5f));
		}
	}

    /// <summary>
    /// A Speed group item shows CoinWallsExtension only when no toast is showing, or when the
    /// showing one is CoinWallsExtension itself and either allows override or has run out.
    /// </summary>
    void on_item_collected_listener(ItemCollectable item)
    {
		// If we already have an impulse toast, don't override it.
		if (m_active_test != null && !m_active_test.AllowsOverride && !m_hide_bonus_timer.is_expired())
		{
			return;
		}

        // If we already have a different test, we don't want Speed Wall at all.
        if (m_active_test != null && m_active_test.Identifier != "CoinWallsExtension")
        {
            return;
        }

        if(item.GroupId == "Speed")
        {
            BonusTest coin_wall_test = get_bonus_test_by_name("CoinWallsExtension");
            if (coin_wall_test != null)
            {
                StartCoroutine(show_new_toast_coroutine(coin_wall_test, 0f));
            }
        }
    }

	void on_impulse_save_dialog_resolved_listener()
	{
		m_active_test = null;
		m_awaiting_confirmation = false;
	}

	void on_offer_awarded_listener()
	{
	}

	void on_menu_screen_enabled_changed_listener()
	{
		refresh_bonus_interval();
	}

	/// <summary>
	/// Reads the global cooldown from ABVariables and rebinds the poll timer to it.
	/// </summary>
	private void refresh_bonus_interval()
	{
		m_bonus_interval = ABVariables.TOAST_GLOBAL_COOLDOWN.Value;
		m_is_show_bonus_timer_initialized = false;	// This guarantees we re-register the timer with the appropriate params.
		start_interval_timer();
	}
	
	/// <summary>
	/// Returns the first loaded test with that Identifier, or null; loads the tests on first use.
	/// </summary>
	public BonusTest get_bonus_test_by_name(string name)
	{
		if (m_bonus_tests == null) { load_bonus_tests(); }
		foreach (BonusTest test in m_bonus_tests)
		{
			if (test.Identifier == name)
			{
				return test;
			}
		}

		return null;
	}

    /// <summary>
    /// The Conditional attributes drop calls to this method unless DEBUG or UNITY_EDITOR is
    /// defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void debug_show_specific_test(BonusTest test)
    {
        // Shows the given test only if it is loaded, skipping both the global gates and the test's
        // own conditionals.
        if (m_bonus_tests.is_null_or_empty() || !m_bonus_tests.Contains(test))
        {
            return;
        }

		float show_delay = (m_active_test != null) ? 0.5f : 0f;

		StartCoroutine(show_new_toast_coroutine(test, show_delay));
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void debug_force_show_next_valid_test()
	{
		// If there's a valid toast, then show it.
		BonusTest test_to_show = get_valid_bonus();
		// Same selection as show_bonus_listener, but without the global gates.
		if (test_to_show != null && (test_to_show.CanBeRepeated || test_to_show != m_last_passing_test))
		{
			if (m_active_test == null || m_active_test.is_overridden_by(test_to_show))
			{
				float show_delay = (m_active_test != null) ? 0.5f : 0f;
				StartCoroutine(show_new_toast_coroutine(test_to_show, show_delay));
			}
			else
			{
				start_interval_timer();
			}
		}
		else
		{
			start_interval_timer();
		}
	}

    private void StartCurrentBonusCooldown()
    {
        // Can't capture bonus test class member as it becomes null when hidden. Need to capture it now.
        BonusTest bt = m_active_test;
        // Once DisplayCooldown passes, the callback sets IsCooldownExpired on the copied test,
        // which its Cooldown Expired conditional reads. Callers must have a non-null active test.
        AK.Timer.Register(bt.DisplayCooldown, () => 
        {
            bt.IsCooldownExpired = true;
        }, null, false, false, null);
    }
}
