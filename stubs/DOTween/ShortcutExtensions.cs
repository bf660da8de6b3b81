// Stand-in for DOTween's ShortcutExtensions (Demigiant DOTween, namespace DG.Tweening, not available here): the DO* tweens of a Transform, plus DOKill/DOComplete by target.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Vector3Tween(target, () => target.position, x => target.position = x, endValue, duration, snapping);
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return AxisTween(target, () => target.position, x => target.position = x, 0, endValue, duration, snapping);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return AxisTween(target, () => target.position, x => target.position = x, 1, endValue, duration, snapping);
		}

		public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return AxisTween(target, () => target.position, x => target.position = x, 2, endValue, duration, snapping);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Vector3Tween(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return AxisTween(target, () => target.localPosition, x => target.localPosition = x, 0, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return AxisTween(target, () => target.localPosition, x => target.localPosition = x, 1, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return AxisTween(target, () => target.localPosition, x => target.localPosition = x, 2, endValue, duration, snapping);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Vector3Tween(target, () => target.localScale, x => target.localScale = x, endValue, duration, false);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return AxisTween(target, () => target.localScale, x => target.localScale = x, 0, endValue, duration, false);
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return AxisTween(target, () => target.localScale, x => target.localScale = x, 1, endValue, duration, false);
		}

		public static Tweener DOScaleZ(this Transform target, float endValue, float duration)
		{
			return AxisTween(target, () => target.localScale, x => target.localScale = x, 2, endValue, duration, false);
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return RotationTween(target, () => target.rotation, x => target.rotation = x, endValue, duration, mode);
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return RotationTween(target, () => target.localRotation, x => target.localRotation = x, endValue, duration, mode);
		}

		// Jumps (up along Y) numJumps times while moving to endValue; the jump height is jumpPower.
		public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
		{
			return JumpTween(target, () => target.localPosition, x => target.localPosition = x, endValue, jumpPower, numJumps, duration, snapping);
		}

		public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
		{
			return JumpTween(target, () => target.position, x => target.position = x, endValue, jumpPower, numJumps, duration, snapping);
		}

		// Shakes the scale around its start value, back to it at the end.
		public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
		{
			Vector3 start = Vector3.zero;
			TweenerCore<float> t = new TweenerCore<float>(() => 0f, f =>
			{
				if (f >= 1f)
				{
					target.localScale = start;
					return;
				}
				float amount = strength * (fadeOut ? 1f - f : 1f) * Mathf.Sin(f * vibrato * duration * Mathf.PI * 2f);
				target.localScale = start + new Vector3(amount, amount, amount);
			}, 1f, duration, DOTween.LerpFloat);
			t.onStartup = () => start = target.localScale;
			t.target = target;
			return TweenManager.Add(t);
		}

		// Moves through the waypoints from the current position (curved paths are followed as straight segments).
		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			return PathTween(target, () => target.position, x => target.position = x, path, duration);
		}

		public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			return PathTween(target, () => target.localPosition, x => target.localPosition = x, path, duration);
		}

		// Completes the tweens of this target; returns how many.
		public static int DOComplete(this Component target, bool withCallbacks = false)
		{
			return TweenManager.FilteredOperation(target, TweenManager.Complete);
		}

		// Kills the tweens of this target; returns how many.
		public static int DOKill(this Component target, bool complete = false)
		{
			return TweenManager.FilteredOperation(target, t => TweenManager.Kill(t, complete));
		}

		static Tweener Vector3Tween(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping)
		{
			DOSetter<Vector3> set = snapping ? (x => setter(new Vector3(Mathf.Round(x.x), Mathf.Round(x.y), Mathf.Round(x.z)))) : setter;
			TweenerCore<Vector3> t = new TweenerCore<Vector3>(getter, set, endValue, duration, Vector3.LerpUnclamped);
			t.target = target;
			return TweenManager.Add(t);
		}

		// Tweens one axis (0 = x, 1 = y, 2 = z) of a Vector3 and leaves the other axes as they are.
		static Tweener AxisTween(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, int axis, float endValue, float duration, bool snapping)
		{
			TweenerCore<float> t = new TweenerCore<float>(() => getter()[axis], x =>
			{
				Vector3 v = getter();
				v[axis] = snapping ? Mathf.Round(x) : x;
				setter(v);
			}, endValue, duration, DOTween.LerpFloat);
			t.target = target;
			return TweenManager.Add(t);
		}

		static Tweener RotationTween(Transform target, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode)
		{
			Quaternion startRotation = Quaternion.identity;
			Vector3 startEuler = Vector3.zero;
			Vector3 endEuler = endValue;

			TweenerCore<float> t = new TweenerCore<float>(() => 0f, f =>
			{
				switch (mode)
				{
					case RotateMode.WorldAxisAdd:
						setter(Quaternion.Euler(endValue * f) * startRotation);
						break;
					case RotateMode.LocalAxisAdd:
						setter(startRotation * Quaternion.Euler(endValue * f));
						break;
					default:
						setter(Quaternion.Euler(Vector3.LerpUnclamped(startEuler, endEuler, f)));
						break;
				}
			}, 1f, duration, DOTween.LerpFloat);

			t.onStartup = () =>
			{
				startRotation = getter();
				startEuler = startRotation.eulerAngles;
				if (mode == RotateMode.Fast)
				{
					// The shortest way round on each axis.
					endEuler = startEuler + new Vector3(DeltaAngle(startEuler.x, endValue.x), DeltaAngle(startEuler.y, endValue.y), DeltaAngle(startEuler.z, endValue.z));
				}
			};
			t.target = target;
			return TweenManager.Add(t);
		}

		static float DeltaAngle(float from, float to)
		{
			float delta = (to - from) % 360f;
			if (delta > 180f) delta -= 360f;
			if (delta < -180f) delta += 360f;
			return delta;
		}

		static Sequence JumpTween(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping)
		{
			if (numJumps < 1) numJumps = 1;
			Vector3 start = Vector3.zero;

			TweenerCore<float> jump = new TweenerCore<float>(() => 0f, f =>
			{
				Vector3 v = Vector3.LerpUnclamped(start, endValue, f);
				float phase = f >= 1f ? 0f : f * numJumps - Mathf.Floor(f * numJumps);
				v.y += jumpPower * 4f * phase * (1f - phase);
				if (snapping) v = new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
				setter(v);
			}, 1f, duration, DOTween.LerpFloat);
			jump.onStartup = () => start = getter();
			jump.target = target;
			TweenManager.Add(jump).SetEase(Ease.Linear);

			Sequence s = DOTween.Sequence();
			s.target = target;
			s.Append(jump).SetEase(DOTween.defaultEaseType);
			return s;
		}

		static Tweener PathTween(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3[] path, float duration)
		{
			Vector3[] points = new Vector3[path.Length + 1];
			float[] lengths = new float[path.Length + 1];
			Array.Copy(path, 0, points, 1, path.Length);

			TweenerCore<float> t = new TweenerCore<float>(() => 0f, f =>
			{
				float total = lengths[lengths.Length - 1];
				float distance = f * total;
				for (int i = 1; i < points.Length; ++i)
				{
					if (distance <= lengths[i] || i == points.Length - 1)
					{
						float segment = lengths[i] - lengths[i - 1];
						float k = segment > 0f ? (distance - lengths[i - 1]) / segment : 1f;
						setter(Vector3.LerpUnclamped(points[i - 1], points[i], k));
						return;
					}
				}
			}, 1f, duration, DOTween.LerpFloat);

			t.onStartup = () =>
			{
				points[0] = getter();
				for (int i = 1; i < points.Length; ++i) lengths[i] = lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
			};
			t.target = target;
			return TweenManager.Add(t);
		}
	}
}
