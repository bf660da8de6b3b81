// Stand-in for DOTween's Tween, Tweener and Sequence (Demigiant DOTween, namespace DG.Tweening, not available here): tweens that really advance with engine time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public abstract class Tween
	{
		public object id;
		public object target;

		internal float delay;
		internal float duration;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal Ease easeType = Ease.OutQuad;
		internal AnimationCurve easeCurve;
		internal bool isIndependentUpdate;
		internal bool autoKill = true;

		internal TweenCallback onStart;
		internal TweenCallback onUpdate;
		internal TweenCallback onStepComplete;
		internal TweenCallback onComplete;
		internal TweenCallback onKill;

		internal bool active = true;
		internal bool isPlaying = true;
		internal bool isComplete;
		internal bool isSequenced;
		internal bool startupDone;

		// Time since the tween began playing, delay included.
		internal float elapsed;
		internal int completedLoops;

		internal float fullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

		// Reads the start values (when the tween first starts, after its delay).
		internal abstract void Startup();

		// Sets the target values for the given time inside the given loop.
		internal abstract void Apply(float loopTime, int loop);

		// Back to the start, for a Sequence that begins a new loop.
		internal virtual void Rewind()
		{
			elapsed = 0f;
			completedLoops = 0;
			isComplete = false;
			isPlaying = true;
		}

		internal void GotoElapsed(float e)
		{
			elapsed = e;
			if (e < delay) return;
			GotoPosition(e - delay);
		}

		void GotoPosition(float p)
		{
			if (!startupDone)
			{
				startupDone = true;
				Startup();
				TweenManager.Invoke(onStart);
				if (!active) return;
			}

			bool done = p >= fullDuration;
			int loop;
			float t;

			if (done)
			{
				loop = loops - 1;
				t = duration;
			}
			else if (duration <= 0f)
			{
				loop = 0;
				t = 0f;
			}
			else
			{
				loop = (int)(p / duration);
				t = p - loop * duration;
			}

			int previousLoops = completedLoops;
			completedLoops = done ? loops : loop;

			Apply(t, loop);
			TweenManager.Invoke(onUpdate);

			for (int i = previousLoops; i < completedLoops && active; ++i) TweenManager.Invoke(onStepComplete);

			if (done && !isComplete && active)
			{
				isComplete = true;
				isPlaying = false;
				TweenManager.Invoke(onComplete);
			}
		}

		// 0..1 inside a loop, reversed on the way back of a Yoyo loop, then eased.
		internal float EasedFactor(float loopTime, int loop)
		{
			float f = duration > 0f ? Mathf.Clamp01(loopTime / duration) : 1f;
			if (loopType == LoopType.Yoyo && (loop & 1) == 1) f = 1f - f;
			return EaseManager.Evaluate(easeType, easeCurve, f);
		}
	}

	public abstract class Tweener : Tween
	{
	}

	// A tween of one value of type T, read through a getter and written through a setter.
	internal sealed class TweenerCore<T> : Tweener
	{
		readonly DOGetter<T> getter;
		readonly DOSetter<T> setter;
		readonly Func<T, T, float, T> lerp;
		readonly T endValue;
		T startValue;

		// Runs before the start value is read (shortcuts use it to read their own start state).
		internal Action onStartup;

		internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
		{
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = duration;
			this.lerp = lerp;
		}

		internal override void Startup()
		{
			if (onStartup != null) onStartup();
			startValue = getter();
		}

		internal override void Rewind()
		{
			base.Rewind();
			if (startupDone) setter(startValue);
		}

		internal override void Apply(float loopTime, int loop)
		{
			float e = EasedFactor(loopTime, loop);
			if (loopType == LoopType.Incremental) e += loop;
			setter(lerp(startValue, endValue, e));
		}
	}

	public sealed class Sequence : Tween
	{
		sealed class Item
		{
			public float at;
			public Tween tween;
			public TweenCallback callback;
		}

		readonly List<Item> items = new List<Item>();
		internal float lastTweenInsertTime;
		float lastTime = -1f;
		int lastLoop;

		internal Sequence()
		{
			easeType = Ease.Linear;
		}

		internal void AddTween(float at, Tween t)
		{
			TweenManager.RemoveFromActive(t);
			t.isSequenced = true;
			if (t.loops < 0) t.loops = 1;
			items.Add(new Item { at = at, tween = t });
			lastTweenInsertTime = at;
			duration = Math.Max(duration, at + t.delay + t.fullDuration);
		}

		internal void AddCallback(float at, TweenCallback callback)
		{
			items.Add(new Item { at = at, callback = callback });
			lastTweenInsertTime = at;
			duration = Math.Max(duration, at);
		}

		internal void AddInterval(float interval)
		{
			lastTweenInsertTime = duration;
			duration += interval;
		}

		internal void PrependInterval(float interval)
		{
			for (int i = 0; i < items.Count; ++i) items[i].at += interval;
			lastTweenInsertTime = 0f;
			duration += interval;
		}

		internal void KillChildren()
		{
			for (int i = 0; i < items.Count; ++i)
			{
				Tween t = items[i].tween;
				if (t != null) TweenManager.Kill(t, false);
			}
		}

		internal override void Startup()
		{
			items.Sort((a, b) => a.at.CompareTo(b.at));
		}

		internal override void Rewind()
		{
			base.Rewind();
			lastTime = -1f;
			lastLoop = 0;
			for (int i = items.Count - 1; i >= 0; --i)
			{
				if (items[i].tween != null) items[i].tween.Rewind();
			}
		}

		internal override void Apply(float loopTime, int loop)
		{
			if (loop != lastLoop)
			{
				lastLoop = loop;
				lastTime = -1f;
				for (int i = items.Count - 1; i >= 0; --i)
				{
					if (items[i].tween != null) items[i].tween.Rewind();
				}
			}

			float t = duration > 0f ? EasedFactor(loopTime, loop) * duration : 0f;

			for (int i = 0; i < items.Count && active; ++i)
			{
				Item item = items[i];

				if (item.callback != null)
				{
					if (item.at <= t && item.at > lastTime) TweenManager.Invoke(item.callback);
					continue;
				}

				Tween child = item.tween;
				if (t < item.at || child.isComplete || !child.active) continue;
				if (TweenManager.IsTargetDestroyed(child)) continue;

				child.GotoElapsed(Math.Min(t - item.at, child.delay + child.fullDuration));
			}
			lastTime = t;
		}
	}
}
