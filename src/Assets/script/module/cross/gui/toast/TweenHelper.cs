using UnityEngine;

public static class TweenHelper
{
	// Plays the tweens and returns the one that ends last (null when there are none).
	public static UITweener play_tweens(UITweener[] tweens, bool forward)
	{
		UITweener last = null;
		if (tweens == null)
		{
			return null;
		}
		for (int i = 0; i < tweens.Length; ++i)
		{
			if (tweens[i] == null)
			{
				continue;
			}
			tweens[i].Play(forward);
			if (last == null || tweens[i].delay + tweens[i].duration > last.delay + last.duration)
			{
				last = tweens[i];
			}
		}
		return last;
	}

	public static void reset_tweens(UITweener[] tweens)
	{
		if (tweens == null)
		{
			return;
		}
		for (int i = 0; i < tweens.Length; ++i)
		{
			if (tweens[i] != null)
			{
				tweens[i].ResetToBeginning();
			}
		}
	}

	public static void set_tweens_enabled(UITweener[] tweens, bool enabled)
	{
		if (tweens == null)
		{
			return;
		}
		for (int i = 0; i < tweens.Length; ++i)
		{
			if (tweens[i] != null)
			{
				tweens[i].enabled = enabled;
			}
		}
	}

	// Stops the tween at its beginning; enabling it again plays it from there.
	public static void Stop(UITweener tween)
	{
		tween.enabled = false;
		tween.ResetToBeginning();
	}
}
