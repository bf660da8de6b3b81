// Stand-in for DOTween's TweenSettingsExtensions (Demigiant DOTween, namespace DG.Tweening, not available here): the chained settings, callbacks and Sequence building.
using UnityEngine;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
		{
			t.autoKill = autoKillOnCompletion;
			return t;
		}

		public static T SetId<T>(this T t, object id) where T : Tween
		{
			t.id = id;
			return t;
		}

		public static T SetTarget<T>(this T t, object target) where T : Tween
		{
			t.target = target;
			return t;
		}

		// loops -1 = infinite.
		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			return t.SetLoops(loops, t.loopType);
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			if (t.startupDone || t.isSequenced) return t;
			t.loops = loops < -1 ? -1 : (loops == 0 ? 1 : loops);
			t.loopType = loopType;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.easeType = ease;
			t.easeCurve = null;
			return t;
		}

		public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
		{
			t.easeCurve = animCurve;
			return t;
		}

		// true: the tween runs on unscaled time (ignores Time.timeScale).
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.isIndependentUpdate = isIndependentUpdate;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (t.startupDone) return t;
			t.delay = delay;
			return t;
		}

		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onStart = action;
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onUpdate = action;
			return t;
		}

		public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onStepComplete = action;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onKill = action;
			return t;
		}

		public static Sequence Append(this Sequence s, Tween t)
		{
			s.AddTween(s.duration, t);
			return s;
		}

		public static Sequence Join(this Sequence s, Tween t)
		{
			s.AddTween(s.lastTweenInsertTime, t);
			return s;
		}

		public static Sequence Insert(this Sequence s, float atPosition, Tween t)
		{
			s.AddTween(atPosition, t);
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			s.AddInterval(interval);
			return s;
		}

		public static Sequence PrependInterval(this Sequence s, float interval)
		{
			s.PrependInterval(interval);
			return s;
		}

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			s.AddCallback(s.duration, callback);
			return s;
		}

		public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
		{
			s.AddCallback(atPosition, callback);
			return s;
		}
	}

	public static class TweenExtensions
	{
		// Jumps to the end (no effect on infinite loops) and runs OnComplete.
		public static void Complete(this Tween t)
		{
			TweenManager.Complete(t);
		}

		public static void Complete(this Tween t, bool withCallbacks)
		{
			TweenManager.Complete(t);
		}

		public static void Kill(this Tween t, bool complete = false)
		{
			TweenManager.Kill(t, complete);
		}

		public static bool IsActive(this Tween t)
		{
			return t.active;
		}

		public static bool IsComplete(this Tween t)
		{
			return t.active && t.isComplete;
		}

		public static bool IsPlaying(this Tween t)
		{
			return t.active && t.isPlaying;
		}
	}
}
