using System;

public static class TickTimer
{
	// Calls the callback once after the delay (game time).
	public static void RegisterNoParam(float delay, Action callback)
	{
		MonoBehaviourProxy.ExecuteAfterDelay(delay, callback);
	}
}
