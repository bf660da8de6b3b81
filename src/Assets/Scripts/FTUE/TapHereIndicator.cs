/*
 * Blinks this renderer every half second as a tap prompt from Awake until the first coin drop,
 * then switches it off for good. The flashing coroutine lights the renderer only when the prompt
 * is not hidden and the main page is showing. Page-change and coin-drop events update that state.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class TapHereIndicator : MonoBehaviour
{
	private const float TAP_HERE_BUTTON_FLICKER_INTERVAL_SECONDS = 0.5f;

	private bool m_is_tap_here_button_hidden;

	private bool m_is_tap_here_button_active;

	private bool m_is_on_main_screen;

	private Renderer m_cached_renderer;

	public bool TapHereHidden
	{
		get
		{
			// An inactive prompt always reports itself as hidden.
			if (m_is_tap_here_button_active)
			{
				return m_is_tap_here_button_hidden;
			}
			return true;
		}
		set
		{
			m_is_tap_here_button_hidden = value;
			// Hiding turns the renderer off at once. Unhiding waits for the next flash tick to
			// show it again.
			if (value)
			{
				m_cached_renderer.enabled = false;
			}
		}
	}

	private void Awake()
	{
		m_cached_renderer = GetComponent<Renderer>();
		GUIPage.OnPageChangeEvent += on_screen_change_listener;
		CoinDropSystem.coin_drop_event += coin_drop_listener;
		m_is_on_main_screen = (GUIPage.CurrentPage is MainPage);
		set_tap_here_button_active(is_activate: true);
	}

	private void OnDestroy()
	{
		GUIPage.OnPageChangeEvent -= on_screen_change_listener;
		CoinDropSystem.coin_drop_event -= coin_drop_listener;
	}

	private void set_tap_here_button_active(bool is_activate)
	{
		// Ignores repeat calls, so a second coroutine is never started while one is running.
		if (!(m_is_tap_here_button_active == is_activate))
		{
			m_is_tap_here_button_active = is_activate;
			if (m_is_tap_here_button_active)
			{
				StartCoroutine(tap_here_flashing_coroutine());
			}
			else
			{
				m_cached_renderer.enabled = false;
			}
		}
	}

	private IEnumerator tap_here_flashing_coroutine()
	{
		// The loop checks the flag only after each wait, so deactivation ends the coroutine within
		// one interval.
		while (m_is_tap_here_button_active)
		{
			// Alternates on and off each tick. If any condition fails, the renderer is forced off
			// instead.
			m_cached_renderer.enabled = (!TapHereHidden && !m_cached_renderer.enabled && m_is_on_main_screen);
			yield return new WaitForSeconds(0.5f);
		}
		yield break;
	}

	private void coin_drop_listener(Coin coin)
	{
		set_tap_here_button_active(is_activate: false);
	}

	private void on_screen_change_listener()
	{
		if (GUIPage.CurrentPage is MainPage)
		{
			m_is_on_main_screen = true;
			return;
		}
		m_is_on_main_screen = false;
		// Leaving the main page turns the renderer off at once. Returning only sets the flag, and
		// the next tick shows it again.
		m_cached_renderer.enabled = false;
	}
}
