/*
 * Queues tutorial prompts and shows them one at a time from a single coroutine, waiting until each
 * prompt is flagged ready and the player can be interrupted. show_tutorial enqueues a prompt that
 * is not yet recorded as shown and starts process_tutorial_prompts if it is not already running.
 * The coroutine dequeues into m_current_tutorial, instantiates a copy and then polls every 0.1
 * seconds until dismiss_current_tutorial clears it. Dismissal records the prompt as shown,
 * reverses the pause, popup and escape-button changes made on display, and then runs the prompt's
 * dismiss callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;



/// <summary>
/// This class controls the playing and stopping of tutorial
/// prompts.
/// </summary>
public class TutorialManager : Module<TutorialManager> {
	/// <summary>
	/// Copied into the static TutorialsEnabled at initialization; while that is false,
	/// show_tutorial ignores every request.
	/// </summary>
	[SerializeField] private bool			tutorialEnable = false;
	[Header("Reference")]
	[SerializeField] private UIButton		button_Screen;
	[SerializeField] private UIPanel		mask;
	[SerializeField] private UIPanel 		tutorialPanel;

	[Header("Toturial")]
	[SerializeField] private NotEnoughCoinTutorial	notEnoughCoinTutorial;
	[SerializeField] private CoinAttackTutorial	coinAttackTutorial;
	[SerializeField] private SkillVideoTutorial		giantCoinVideoTutorial;
	[SerializeField] private SkillVideoTutorial		coinWallVideoTutorial;
	[SerializeField] private SkillVideoTutorial		coinShowerVideoTutorial;
	[SerializeField] private ShakeSystemTutorial	shakeSystemTutorial;
	[SerializeField] private DailyQuestTutorial		dailyQuestTutorial;
	[SerializeField] private SlotSpinTutorial		spinWheelSpinTutorial;
	[SerializeField] private SlotSpinVideoTutorial	spinWheelVideoTutorial;
	[SerializeField] private PiggyBankTutorial		piggyBankTutorial;


	public static NotEnoughCoinTutorial NotEnoughCoinTutorial {
		get { return MSingletonMonoBehaviour<TutorialManager>.Instance.notEnoughCoinTutorial; }
	}
	public static CoinAttackTutorial CoinAttackTutorial {
		get { return MSingletonMonoBehaviour<TutorialManager>.Instance.coinAttackTutorial; }
	}
	public static SkillVideoTutorial GiantCoinVideoTutorial {
		get { return MSingletonMonoBehaviour<TutorialManager>.Instance.giantCoinVideoTutorial; }
	}
	public static SkillVideoTutorial CoinShowerVideoTutorial {
		get { return MSingletonMonoBehaviour<TutorialManager>.Instance.coinShowerVideoTutorial; }
	}
	public static SkillVideoTutorial CoinWallVideoTutorial {
		get { return MSingletonMonoBehaviour<TutorialManager>.Instance.coinWallVideoTutorial; }
	}
	public static ShakeSystemTutorial ShakeSystemTutorial {
		get { return MSingletonMonoBehaviour<TutorialManager>.Instance.shakeSystemTutorial; }
	}
	public static DailyQuestTutorial DailyQuestTutorial {
		get { return MSingletonMonoBehaviour<TutorialManager>.Instance.dailyQuestTutorial; }
	}
	public static SlotSpinTutorial SpinWheelSpinTutorial {
		get { return MSingletonMonoBehaviour<TutorialManager>.Instance.spinWheelSpinTutorial; }
	}
	public static SlotSpinVideoTutorial SpinWheelVideoTutorial {
		get { return MSingletonMonoBehaviour<TutorialManager>.Instance.spinWheelVideoTutorial; }
	}
	public static PiggyBankTutorial PiggyBankTutorial {
		get { return MSingletonMonoBehaviour<TutorialManager>.Instance.piggyBankTutorial; }
	}

	public static bool TutorialsEnabled {
		get;
		set;
	}


	/// <summary>
	/// While true, IsPlayerReadyForTutorial is false, so the coroutine keeps waiting on the current
	/// prompt until this is cleared.
	/// </summary>
	public static bool IgnorePlayerRedirects {
		get;
		set;
	}


	public bool IsTutorialShowing {
		get {
			return (m_tutorial_object != null);
		}
	}


	public TutorialPrompt CurrentTutorial {
		get {
			return m_current_tutorial;
		}
	}


	/// <summary>
	/// The prompt being waited on or displayed has already been dequeued, so it is not counted
	/// here.
	/// </summary>
	public int NumPendingTutorials {
		get {
			return m_tutorial_prompts.Count;
		}
	}


	/// <summary>
	/// Read from player save on first access and cached in s_tutorials_skipped; the setter writes
	/// through to the save. When true, get_has_been_shown reports every prompt as shown.
	/// </summary>
	public static bool TutorialsSkipped {
		get {
			if (!s_tutorials_skipped.HasValue) {
				s_tutorials_skipped = SavedDataManager.playerSave.get_bool(kTutorialsSkippedKey, false);
			}
			return s_tutorials_skipped.Value;
		}

		set {
			s_tutorials_skipped = value;
			SavedDataManager.playerSave.set_bool(kTutorialsSkippedKey, s_tutorials_skipped.Value);
		}
	}


	public UIButton ButtonScreen {
		get { return button_Screen; }
	}
	public UIPanel Mask {
		get { return mask; }
	}
	public UIPanel TutorialPanel {
		get { return tutorialPanel; }
	}


	private Queue<TutorialPrompt>	m_tutorial_prompts;
	private TutorialPrompt			m_current_tutorial;
	private bool					m_coroutine_running;
	private YieldInstruction		m_yield_wait;
	/// <summary>
	/// The live copy made from m_current_tutorial; non-null means a prompt is on screen.
	/// </summary>
	private TutorialPrompt			m_tutorial_object;
	/// <summary>
	/// Session-only record used for prompts without a SaveKey; it is not persisted.
	/// </summary>
	private List<string>			m_shown_tutorial_ids;


	private const string kTutorialsSkippedKey = "TutorialManager.tutorials_skipped";


	private static bool? s_tutorials_skipped = null;


	protected override void AttemptToInitialize() {
		base.AttemptToInitialize();

		m_tutorial_prompts = new Queue<TutorialPrompt>();
		m_shown_tutorial_ids = new List<string>();

		// One wait object is reused by every poll in the coroutine.
		m_yield_wait = new WaitForSeconds(0.1f);

		// Both stay hidden until a tutorial needs them; a click on the screen button dismisses the
		// current tutorial.
		button_Screen.gameObject.SetActive(false);
		mask.gameObject.SetActive(false);

		EventDelegate.Add(button_Screen.onClick, button_clicked);

		TutorialsEnabled = tutorialEnable;
	}


	// Show the specified tutorial once. It will be shown immediately if 'ShowIfReady' is true, or when you
	// set 'ShowIfReady' on the TutorialPrompt to true.
	public void show_tutorial(TutorialPrompt tutorial, Action on_tutorial_dismissed_callback = null) {
		if (!TutorialsEnabled) {
			return;
		}

		// The callback is stored on the prompt object itself, so a second request for the same
		// prompt replaces the earlier callback.
		tutorial.on_dismiss_callback = on_tutorial_dismissed_callback;

		// An already-shown prompt is not queued again, but ShowIfReady is still set below.
		if (!get_has_been_shown(tutorial)) {
			m_tutorial_prompts.Enqueue(tutorial);
		}
		tutorial.ShowIfReady = true;
		// A coroutine that is already running picks the new entry up from the queue.
		if (!m_coroutine_running) {
			StartCoroutine(process_tutorial_prompts());
		}
	}


	private bool IsPlayerReadyForTutorial {
		get {
			// Ready when redirects are not ignored and either no prompt is current, the current
			// one may appear anywhere, or the app accepts an interrupt with no GUI screen or popup
			// locked.
			return !IgnorePlayerRedirects && (m_current_tutorial == null || !m_current_tutorial.MainScreenNoDialogsOnly ||
			                                  (MSingletonMonoBehaviour<AppMain>.Instance.IsReadyToExcuteInterrupt &&
			                                   !GUIManager.IsScreenLocked && !GUIPopup.IsScreenLocked));
		}
	}


	private IEnumerator process_tutorial_prompts() {
		m_coroutine_running = true;

		// Only the queue is checked, so once the last prompt is dequeued and displayed the
		// coroutine ends and that prompt stays until the button or back key dismisses it.
		while (m_tutorial_prompts.Count > 0) {
			// De-queue the next prompt.
			if (m_current_tutorial == null) {
				m_current_tutorial = m_tutorial_prompts.Dequeue();
			}

			if (m_current_tutorial != null) {
				// Wait until we're allowed to display the tutorial prompt.
				while ((m_current_tutorial != null && !m_current_tutorial.ShowIfReady) || !IsPlayerReadyForTutorial || 
				       (m_current_tutorial != null && m_current_tutorial.ShowAfterMainPageAnimationDone && !GUIManager.MainPage.IsShowingAnimationComplete)) {
					yield return m_yield_wait;
				}

				// Time to show the tutorial prompt.
				if (m_current_tutorial != null) {
					// Drops prompts recorded as shown after they were queued, such as a second
					// entry for one already dismissed, without displaying them.
					if (get_has_been_shown(m_current_tutorial)) {
						m_current_tutorial = null;
					}
					else {
						// While a prompt waits for dismissal, each pass lands here and only waits
						// again, so no second copy is created.
						if (m_tutorial_object == null) {
							load_and_display_tutorial_resource();
						}
						yield return m_yield_wait;
					}
				}
			}
		}
		m_coroutine_running = false;
	}


	/// <summary>
	/// Applies the prompt's display flags before instantiating a copy under this manager;
	/// dismiss_current_tutorial reverses each change using the same flags.
	/// </summary>
	private void load_and_display_tutorial_resource() {
		// Disable all popups.
		if (m_current_tutorial.ClearAndDisablePopups) {
			MSingletonMonoBehaviour<PopupManager>.Instance.disable_popups();
		}

		// Pause the game time.
		if (m_current_tutorial.Pause) {
			Time.timeScale = 0f;
		}

		if (!m_current_tutorial.AllowHardwareButtonsWhenShown) {
			GUIManager.LockEscapeButton = true;
		}

		// The queued prompt acts as a template; the copy is what gets shown and later destroyed by
		// HideTutorial.
		m_tutorial_object = Instantiate(m_current_tutorial) as TutorialPrompt;

		m_tutorial_object.transform.SetParent(transform);
		m_tutorial_object.transform.localScale = Vector3.one;
		m_tutorial_object.Initialize();
		m_tutorial_object.Show();
	}


	/// <summary>
	/// Does nothing when no prompt is current.
	/// </summary>
	public void dismiss_current_tutorial() {
		if (m_tutorial_object != null) {
			m_tutorial_object.HideTutorial();
			m_tutorial_object = null;
		}

		if (m_current_tutorial != null) {
			// Recorded before the coroutine's next poll, so that poll frees the slot instead of
			// showing this prompt again.
			set_has_been_shown(m_current_tutorial, true);

			if (m_current_tutorial.Pause) {
				GameSpeed.resume_default_game_speed();
			}

			if (m_current_tutorial.ClearAndDisablePopups) {
				MSingletonMonoBehaviour<PopupManager>.Instance.enable_popups(false);
			}

			if (!m_current_tutorial.AllowHardwareButtonsWhenShown) {
				GUIManager.LockEscapeButton = false;
			}

			// The current prompt is cleared before the callback runs, so a callback that calls
			// show_tutorial can have its new prompt dequeued next.
			var callback = m_current_tutorial.on_dismiss_callback;
			m_current_tutorial = null;
			if (callback != null) {
				callback();
			}
		}
	}


	/// <summary>
	/// Pending prompts are cleared first, so only the one on screen is left to dismiss; a prompt
	/// that is dequeued but not yet displayed stays current.
	/// </summary>
	public void dismiss_all_tutorials() {
		m_tutorial_prompts.Clear();
		if (IsTutorialShowing) {
			dismiss_current_tutorial();
		}
	}


	/// <summary>
	/// A global skip answers true for every prompt and a null prompt reads as not shown; otherwise
	/// SaveKey chooses between the session list and the saved flag.
	/// </summary>
	public bool get_has_been_shown(TutorialPrompt tutorial) {
		if (TutorialsSkipped) {
			return true;
		}
		if (tutorial == null) {
			return false;
		}
		if (string.IsNullOrEmpty(tutorial.SaveKey)) {
			return m_shown_tutorial_ids.Contains(tutorial.SaveKey);
		}

		return SavedDataManager.playerSave.get_bool(tutorial.SaveKey, false);
	}


	/// <summary>
	/// With a SaveKey the flag is persisted; otherwise the session list gains the key on true and
	/// loses it on false only if present.
	/// </summary>
	public void set_has_been_shown(TutorialPrompt tutorial, bool value) {
		if (tutorial == null) {
			return;
		}

		if (!string.IsNullOrEmpty(tutorial.SaveKey)) {
			SavedDataManager.playerSave.set_bool(tutorial.SaveKey, value);
		}
		else if (value) {
			m_shown_tutorial_ids.Add(tutorial.SaveKey);
		}
		else if (m_shown_tutorial_ids.Contains(tutorial.SaveKey)) {
			m_shown_tutorial_ids.Remove(tutorial.SaveKey);
		}
		
		if (value) {
			tutorial.ShowIfReady = true;
		}
	}

	/// <summary>
	/// The back button, like the screen button, ends only the current prompt; queued prompts
	/// remain.
	/// </summary>
	public void hardware_back_button_up() {
		dismiss_current_tutorial();
	}

	public void button_clicked() {
		dismiss_current_tutorial();
	}
}
