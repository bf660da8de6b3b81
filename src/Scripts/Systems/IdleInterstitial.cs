/*
 * Shows an interstitial ad after the player has been idle for a set time. Update adds frame time
 * to a seconds counter while the component is enabled and no pause requests are open. Touches,
 * Escape presses and app resumes reset the counter to zero. Once the counter reaches the threshold
 * and no blocking dialog or tutorial is up, the counter resets and an ad is requested.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SGF.Store;

public class IdleInterstitial : MonoBehaviour 
{
    /// <summary>
    /// Counts open pause requests, shared by all instances; each pause_counter needs a matching
    /// unpause_counter before counting resumes.
    /// </summary>
    private static int s_counter_pause_requests = 0;

    private float m_idle_interstitial_counter   = 0;

    private TimeSpan m_idle_time                = new TimeSpan();

	public bool Enabled { get; set; }
    public static bool IsCounterPaused { get { return s_counter_pause_requests > 0; } }
	public int Counter { get { return (int)this.m_idle_interstitial_counter; } }
    public int ShowTimeThreshold { get { return (int)m_idle_time.TotalSeconds; } }

    public static void pause_counter() { s_counter_pause_requests++; }
	public static void unpause_counter() { s_counter_pause_requests--; }
	
	void Start()
	{
        init();
	}
	
	
	public void init()
	{
        // The threshold is 30 seconds; the 91-second fallback below applies only to a non-positive
        // value.
        this.m_idle_time = TimeSpan.FromMinutes(0.5);

        if (m_idle_time.TotalSeconds <= 0)
            m_idle_time = TimeSpan.FromSeconds(91);

		this.Enabled = true;
        // These subscriptions are added in every init call, so calling init again attaches the
        // listeners a second time.
        InputManager.OnTouchResultEvent                                 += this.on_touched_event_listener;
        AppMain.on_hardware_button_pressed_event                        += this.on_hardware_button_pressed_listener;
        SessionManager.OnApplicationResumeEvent                  += this.on_application_resume_interstitials;
	}
	
	void Update ()
	{
        if (this.Enabled && IsCounterPaused == false)
		{
            this.m_idle_interstitial_counter   += Time.deltaTime;

			if (this.can_show_interstitial())
			{
                // The counter is reset before the ad request, so the next attempt comes only after
                // another full idle period. Example: 30 seconds without touch shows an ad, and the
                // next one needs 30 more idle seconds.
                this.m_idle_interstitial_counter = 0;
                Platform.ShowAdsInterstitialWithReadyCheck();
			}
		}	
	}


    private void on_touched_event_listener(List<TouchResult> touch_results)
	{
        this.m_idle_interstitial_counter		= 0;
	}

    private void on_hardware_button_pressed_listener()
    {
        this.m_idle_interstitial_counter        = 0;
    }

    private void on_application_resume_interstitials(bool should_start_new_session) 
    {
        this.m_idle_interstitial_counter        = 0;
    }
	
	public bool can_show_interstitial()
	{
		// All four conditions must hold. The shop and rate dialogs must be inactive. Either no
		// tutorial is showing or the current tutorial allows ads. The idle counter must have
		// reached the threshold in seconds.
		if (GUIManager.ShopDialog.gameObject.activeInHierarchy == false &&
		    (TutorialManager.Instance.IsTutorialShowing == false || TutorialManager.Instance.CurrentTutorial.TurnOffAdsWhileShown == false) &&
            GUIManager.RateDialog.gameObject.activeInHierarchy == false && 
            this.m_idle_interstitial_counter >= this.m_idle_time.TotalSeconds)
		{
			return true;
		}
		
		return false;
	}
	
	
	public virtual void enable()
	{
		this.Enabled = true;
	}
	
	public virtual void disable()
	{
		this.Enabled = false;
	}
}
