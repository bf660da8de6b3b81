/*
 * Base toast that animates in, waits through a pausable countdown, then animates out and
 * deactivates itself. show starts the intro tweens, on_show_tweens_finished launches
 * waiting_coroutine, and when the wait ends dismiss plays the outro tweens or the intro tweens in
 * reverse, ending in on_dismiss_tweens_finished. The two finish callbacks are swapped on the
 * watched tween so each direction triggers only its own handler.
 */
using System;
using System.Collections;
using UnityEngine;

public class ToastBase : MonoBehaviour
{
	protected const float WAIT_INTERVAL = 0.25f;
										public int Priority				{ get; private set; }
	public bool IsTweening				{ get; private set; }				

	[SerializeField] string				m_identifier					= "Unknown";
	[SerializeField] ToastManager.Side	m_side							= ToastManager.Side.Invalid;
	[SerializeField] int				m_priority;
	[SerializeField] bool				m_dismiss_by_popup				= true;
	[SerializeField] bool				m_dismiss_on_click				= true;
	[SerializeField] bool				m_ignore_cooldown;
	[SerializeField] protected UITweener[] m_tweens;
	[SerializeField] protected UITweener[] m_outro_tweens				= null;
	[SerializeField] protected UI2DSprite	m_flash_timer;

	protected Transform					m_transform;
	protected float						m_remaining_wait;
	/// <summary>
	/// A counter rather than a flag, so nested pause calls need matching unpause calls; it never
	/// drops below zero.
	/// </summary>
	protected int						m_pause_requests				= 0;

	public string Identifier	{ get { return m_identifier; } }
	public bool DismissByPopup	{ get { return m_dismiss_by_popup; } }
	public bool IgnoreCooldown	{ get { return m_ignore_cooldown; } }
	public ToastManager.Side Side { get { return m_side; } }

	static public event Action<ToastBase> on_show_tweens_finished_event;
	static public event Action<ToastBase> on_dismiss_tweens_finished_event;
	static public event Action<ToastBase> on_toast_click_event;
	public event Action onHideTweenFinishedEvent;

	// Public Functions
	public virtual void setup()
	{
		Priority = fetch_priority();
	}
	protected virtual int fetch_priority()
	{
		return m_priority;
	}

	public virtual bool is_relevant()
	{
		return false;
	}

	public void pause()
	{
		m_pause_requests = Mathf.Max(0, m_pause_requests + 1);
	}
	public void unpause()
	{
		m_pause_requests = Mathf.Max(0, m_pause_requests - 1);
	}

	public virtual void dismiss()
	{
		// Pause requests are dropped so none carry over into the next show.
		m_pause_requests = 0;
		refresh_tweens();

		UITweener tween;

		if (m_outro_tweens != null && m_outro_tweens.Length > 0)
		{
			tween = TweenHelper.play_tweens(m_outro_tweens, true);
		}
		else
		{
			tween = TweenHelper.play_tweens(m_tweens, false);
		}

		if (tween != null)
		{
			// Removed first so a tween reused from the intro does not also fire the show handler
			// when it finishes.
			EventDelegate.Remove(tween.onFinished, on_show_tweens_finished);
			EventDelegate.Add(tween.onFinished, on_dismiss_tweens_finished);
		}
	}

	public virtual void on_click()
	{
		if (on_toast_click_event != null)
			on_toast_click_event(this);

		if (m_dismiss_on_click)
			dismiss();
	}

	protected virtual void on_show_tweens_finished()
	{
		StartCoroutine(waiting_coroutine());

		if (on_show_tweens_finished_event != null)
			on_show_tweens_finished_event(this);

		IsTweening = false;
	}

	public virtual void show(float wait_duration = -1)
	{
		// The default of -1 skips the countdown, so the toast dismisses as soon as its intro
		// tweens finish.
		m_remaining_wait = wait_duration;

		// Stops a countdown left from an earlier show so it cannot dismiss this one.
		StopAllCoroutines();

		NGUITools.SetActive(gameObject, true);

		play_tweens();
	}


	public void hide()
	{
		dismiss();
	}
	
	protected virtual void on_dismiss_tweens_finished()
	{
		NGUITools.SetActive(gameObject, false);

		// Reset the outro tweens and disable
		if (m_outro_tweens != null && m_outro_tweens.Length > 0)
		{
			TweenHelper.reset_tweens(m_outro_tweens);

			TweenHelper.reset_tweens(m_tweens);

			TweenHelper.set_tweens_enabled(m_outro_tweens, false);
		}

		if (on_dismiss_tweens_finished_event != null)
			on_dismiss_tweens_finished_event(this);

		if (onHideTweenFinishedEvent != null)
		{
			// Cleared before the call, so each subscription runs once per hide; handlers added
			// during the call wait for the next hide.
			Action hide_finished = onHideTweenFinishedEvent;
			onHideTweenFinishedEvent = null;
			hide_finished();
		}
	}

	protected virtual void on_wait()
	{
	}
	
	protected virtual void refresh_tweens()	{ }

	//=====================================================================================
	protected void play_tweens()
	{
		IsTweening = true;

		NGUITools.SetActive(gameObject, true);

		// reset timer to 0 visibility
		if (m_flash_timer != null)
		{
			m_flash_timer.alpha = 0.0f;
		}

		TweenHelper.reset_tweens(m_tweens);

		UITweener tween = TweenHelper.play_tweens(m_tweens, true);

		if (tween != null)
		{
			EventDelegate.Remove(tween.onFinished, on_dismiss_tweens_finished);
			EventDelegate.Add(tween.onFinished, on_show_tweens_finished);
		}
	}
	
	protected IEnumerator waiting_coroutine()
	{
		while (m_pause_requests > 0)
		{
			yield return new WaitForEndOfFrame();
		}

		// Example: a wait of 1.0 runs four 0.25 s steps, and 0.3 runs two because 0.05 is still
		// above zero, so the wait rounds up to whole steps.
		while (m_remaining_wait > 0)
		{
			yield return new WaitForSeconds(WAIT_INTERVAL);
			// Pauses are checked after each step, so time spent paused is not counted against the
			// wait.
			while (m_pause_requests > 0)
			{
				yield return new WaitForEndOfFrame();
			}
			m_remaining_wait -= WAIT_INTERVAL;
			on_wait();
		}

		dismiss();
	}

	protected virtual void Awake()
	{
		m_transform = transform;
	}

	void OnEnable ()
	{
		// Deactivating the GameObject stops its coroutines, so a toast re-enabled while paused
		// restarts its wait here.
		if (m_pause_requests > 0)
		{
			StartCoroutine(waiting_coroutine());
		}
	}
}
