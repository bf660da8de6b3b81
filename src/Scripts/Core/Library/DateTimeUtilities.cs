using System;

public static class DateTimeUtilities
{
	// As a clock ("05:07", "1:05:07"), or in words ("30m", "1h 30m", "45s") when descriptive.
	public static string get_formatted_time_span(float seconds, bool descriptive = false)
	{
		TimeSpan span = TimeSpan.FromSeconds(Math.Max(0, Math.Floor(seconds)));
		int hours = (int)span.TotalHours;

		if (descriptive)
		{
			if (hours > 0)
			{
				return span.Minutes > 0 ? string.Format("{0}h {1}m", hours, span.Minutes) : string.Format("{0}h", hours);
			}
			if (span.Minutes > 0)
			{
				return span.Seconds > 0 ? string.Format("{0}m {1}s", span.Minutes, span.Seconds) : string.Format("{0}m", span.Minutes);
			}
			return string.Format("{0}s", span.Seconds);
		}

		if (hours > 0)
		{
			return string.Format("{0}:{1:D2}:{2:D2}", hours, span.Minutes, span.Seconds);
		}
		return string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
	}

	public static string get_formatted_time_remaining(DateTime now, DateTime end)
	{
		return get_formatted_time_span((float)(end - now).TotalSeconds);
	}
}
