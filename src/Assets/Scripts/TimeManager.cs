/*
 * Holds the game's current time and announces when it has been obtained. GetTimeSync runs on
 * initialization and on demand: it takes the device clock, sets the success flag and raises
 * OnGetNetworkTimeSuccessfully before returning.
 */
using UnityEngine;
using System.Collections;
using System;

public class TimeManager : Module<TimeManager>
{
    private DateTime dateTime;

    public DateTime DateTime
    {
        get { return dateTime; }
        set { dateTime = value; }
    }

	public bool IsGetNetworkTimeSuccessfully { get; set; }

	public static event Action OnGetNetworkTimeSuccessfully;
	public static event Action OnGetNetworkTimeFailed;

	protected override void AttemptToInitialize()
	{
		base.AttemptToInitialize();

		GetTimeSync();
	}

	public void GetTimeSync()
	{
		
		DateTime = DateTime.Now;
	
		IsGetNetworkTimeSuccessfully = true;

		if (OnGetNetworkTimeSuccessfully != null) {
			OnGetNetworkTimeSuccessfully ();
		}
	}


	/// <summary>
	/// Coroutine that retries every 30 seconds until the flag is true. On a non-empty response, it
	/// parses the text after the first two characters as milliseconds past the local-time 1970
	/// epoch.
	/// </summary>
	private IEnumerator GetTime()
	{
		WWW www = new WWW("http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1");

		yield return www;

		// If the flag is already true, the loop body never runs.
		while (IsGetNetworkTimeSuccessfully == false)
		{
			if (www == null || www.text == string.Empty || www.text.Trim() == string.Empty)
			{
				DateTime = DateTime.Now;

				IsGetNetworkTimeSuccessfully = false;

				if (OnGetNetworkTimeFailed != null)
				{
					OnGetNetworkTimeFailed();
				}
			}
			else
			{
				IsGetNetworkTimeSuccessfully = true;

				string timeStr = www.text.Substring(2);
				DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));

				DateTime = startTime.AddMilliseconds(Convert.ToDouble(timeStr));

				if (OnGetNetworkTimeSuccessfully != null)
				{
					OnGetNetworkTimeSuccessfully();
					
				}
			}

			yield return new WaitForSeconds(30);
		}
	}
}
