using DG.Tweening;
using UnityEngine;

public static class UIHelper
{
	// Plays the tweens (from their beginning in the new direction when reset) and returns the one that ends last.
	public static UITweener play_tweens(UITweener[] tweens, bool forward, bool reset)
	{
		UITweener last = TweenHelper.play_tweens(tweens, forward);
		if (reset)
		{
			TweenHelper.reset_tweens(tweens);
		}
		return last;
	}

	public static float get_tween_duration(UITweener[] tweens)
	{
		float duration = 0f;
		if (tweens == null)
		{
			return duration;
		}
		for (int i = 0; i < tweens.Length; ++i)
		{
			if (tweens[i] != null)
			{
				duration = Mathf.Max(duration, tweens[i].delay + tweens[i].duration);
			}
		}
		return duration;
	}

	// Puts a fresh copy of the widget resource under the attach point, in place of what was there.
	public static void attach_widget(ResourceID widget_id, Transform attach_point)
	{
		attach_point.destroy_children();
		if (widget_id != null && widget_id.IsValid)
		{
			ResourceManager.Instance.create(widget_id, attach_point);
		}
	}

	public static void begin_rotation(Transform target, float duration, Vector3 from, Vector3 to)
	{
		target.localEulerAngles = from;
		target.DOLocalRotate(to, duration);
	}

	// The middle of the sprite's rectangle in its own local space.
	public static Vector3 local_center(UISprite sprite)
	{
		Vector3[] corners = sprite.localCorners;
		return Vector3.Lerp(corners[0], corners[2], 0.5f);
	}
}
