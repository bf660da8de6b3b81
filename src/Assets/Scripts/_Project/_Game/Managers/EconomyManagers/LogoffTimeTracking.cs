using System;
using UnityEngine;

/// <summary>
/// Remembers when the player last left the game (pause or quit), across runs, for the offline coin regen.
/// </summary>
public class LogoffTimeTracking : MSingletonMonoBehaviour<LogoffTimeTracking>
{
	private const string LOGOFF_TIME_SAVE_KEY = "LogoffTimeTracking::LogoffTime";

	/// <summary>When the player last left; the start of this run if he never left before.</summary>
	public DateTime LogoffTime { get; private set; }

	public void Init()
	{
		long binary;
		if (long.TryParse(PlayerPrefs.GetString(LOGOFF_TIME_SAVE_KEY, string.Empty), out binary))
		{
			LogoffTime = DateTime.FromBinary(binary);
		}
		else
		{
			LogoffTime = DateTime.Now;
		}

		SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
		SessionManager.OnApplicationQuitEvent += on_application_quit_listener;
	}

	private void on_application_pause_listener(bool start_new_session_on_resume)
	{
		record_logoff_time();
	}

	private void on_application_quit_listener()
	{
		record_logoff_time();
	}

	private void record_logoff_time()
	{
		LogoffTime = DateTime.Now;
		PlayerPrefs.SetString(LOGOFF_TIME_SAVE_KEY, LogoffTime.ToBinary().ToString());
		PlayerPrefs.Save();
	}
}
