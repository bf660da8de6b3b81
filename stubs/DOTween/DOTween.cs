// Stand-in for DOTween's DOTween class and its tween manager (Demigiant DOTween, namespace DG.Tweening, not available here): every active tween is advanced each frame by a hidden MonoBehaviour.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		public static Ease defaultEaseType = Ease.OutQuad;
		public static bool defaultAutoKill = true;
		public static float timeScale = 1f;

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return TweenManager.Add(new TweenerCore<float>(getter, setter, endValue, duration, LerpFloat));
		}

		public static Tweener To(DOGetter<double> getter, DOSetter<double> setter, double endValue, float duration)
		{
			return TweenManager.Add(new TweenerCore<double>(getter, setter, endValue, duration, LerpDouble));
		}

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return TweenManager.Add(new TweenerCore<int>(getter, setter, endValue, duration, LerpInt));
		}

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return TweenManager.Add(new TweenerCore<Color>(getter, setter, endValue, duration, LerpColor));
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return TweenManager.Add(new TweenerCore<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped));
		}

		public static Sequence Sequence()
		{
			Sequence s = new Sequence();
			TweenManager.Add(s);
			s.easeType = Ease.Linear;
			return s;
		}

		// Kills every tween with this target or id; returns how many.
		public static int Kill(object targetOrId, bool complete = false)
		{
			return TweenManager.FilteredOperation(targetOrId, t => TweenManager.Kill(t, complete));
		}

		public static int KillAll(bool complete = false)
		{
			return TweenManager.FilteredOperation(null, t => TweenManager.Kill(t, complete));
		}

		internal static float LerpFloat(float a, float b, float t) { return a + (b - a) * t; }

		internal static double LerpDouble(double a, double b, float t) { return a + (b - a) * t; }

		internal static int LerpInt(int a, int b, float t) { return (int)Math.Round(a + (b - a) * (double)t); }

		internal static Color LerpColor(Color a, Color b, float t)
		{
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
	}

	internal static class TweenManager
	{
		static readonly List<Tween> activeTweens = new List<Tween>();
		static DOTweenComponent component;

		internal static T Add<T>(T t) where T : Tween
		{
			if (component == null)
			{
				GameObject go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				component = go.AddComponent<DOTweenComponent>();
			}
			if (!(t is Sequence)) t.easeType = DOTween.defaultEaseType;
			t.autoKill = DOTween.defaultAutoKill;
			activeTweens.Add(t);
			return t;
		}

		internal static void RemoveFromActive(Tween t)
		{
			activeTweens.Remove(t);
		}

		internal static bool IsTargetDestroyed(Tween t)
		{
			UnityEngine.Object o = t.target as UnityEngine.Object;
			return !ReferenceEquals(o, null) && o == null;
		}

		internal static void Update(float deltaTime, float unscaledDeltaTime)
		{
			if (activeTweens.Count == 0) return;

			Tween[] tweens = activeTweens.ToArray();
			for (int i = 0; i < tweens.Length; ++i)
			{
				Tween t = tweens[i];
				if (!t.active) continue;

				if (IsTargetDestroyed(t))
				{
					Kill(t, false);
					continue;
				}
				if (!t.isPlaying) continue;

				float dt = (t.isIndependentUpdate ? unscaledDeltaTime : deltaTime) * DOTween.timeScale;
				t.GotoElapsed(t.elapsed + dt);

				if (t.isComplete && t.autoKill && t.active) Kill(t, false);
			}
		}

		internal static void Complete(Tween t)
		{
			if (!t.active || t.isSequenced || t.loops < 0) return;
			if (!t.isComplete) t.GotoElapsed(t.delay + t.fullDuration);
			if (t.autoKill && t.active) Kill(t, false);
		}

		internal static void Kill(Tween t, bool complete)
		{
			if (!t.active) return;
			if (complete && !t.isSequenced) Complete(t);
			if (!t.active) return;

			t.active = false;
			t.isPlaying = false;
			activeTweens.Remove(t);

			Sequence s = t as Sequence;
			if (s != null) s.KillChildren();

			Invoke(t.onKill);
		}

		// Runs the operation on each top-level tween whose target or id matches (all of them when targetOrId is null).
		internal static int FilteredOperation(object targetOrId, Action<Tween> operation)
		{
			int count = 0;
			Tween[] tweens = activeTweens.ToArray();
			for (int i = 0; i < tweens.Length; ++i)
			{
				Tween t = tweens[i];
				if (!t.active) continue;
				if (targetOrId != null && !Equals(t.target, targetOrId) && !Equals(t.id, targetOrId)) continue;
				operation(t);
				++count;
			}
			return count;
		}

		// Runs a tween callback; an error inside it is logged and the tween goes on (as DOTween's safe mode).
		internal static void Invoke(TweenCallback callback)
		{
			if (callback == null) return;
			try
			{
				callback();
			}
			catch (Exception e)
			{
				Debug.LogWarning("DOTween: an error inside a tween callback was taken care of: " + e);
			}
		}
	}

	// The hidden object that drives the tweens ("[DOTween]", kept across scene loads).
	public class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			TweenManager.Update(Time.deltaTime, Time.unscaledDeltaTime);
		}
	}
}
