using System;

/// <summary>
/// Application pause / resume / quit as game events. The engine's OnApplicationPause and OnApplicationQuit
/// messages reach MonoBehaviourProxy, which forwards them here.
/// </summary>
public static class SessionManager
{
	/// <summary>The application goes to the background; the argument says whether its return starts a new session.</summary>
	public static event Action<bool> OnApplicationPauseEvent;
	public static event Action OnApplicationQuitEvent;
	/// <summary>The application is back; the argument says whether this starts a new session (false after an ad).</summary>
	public static event Action<bool> OnApplicationResumeEvent;

	private static bool s_start_new_session_on_resume = true;

	static SessionManager()
	{
		MonoBehaviourProxy.onApplicationPause += on_application_pause;
		MonoBehaviourProxy.onApplicationQuit += on_application_quit;
		// Instance makes the proxy when the scene has none.
		_ = MonoBehaviourProxy.Instance;
	}

	/// <summary>Platform clears this while an ad holds the application in the background.</summary>
	public static void set_start_new_session_on_resume(bool start_new_session)
	{
		s_start_new_session_on_resume = start_new_session;
	}

	private static void on_application_pause(bool pause)
	{
		if (pause)
		{
			if (OnApplicationPauseEvent != null)
			{
				OnApplicationPauseEvent(s_start_new_session_on_resume);
			}
		}
		else if (OnApplicationResumeEvent != null)
		{
			OnApplicationResumeEvent(s_start_new_session_on_resume);
		}
	}

	private static void on_application_quit()
	{
		if (OnApplicationQuitEvent != null)
		{
			OnApplicationQuitEvent();
		}
	}
}
