// Stand-in for DOTween's EaseManager (Demigiant DOTween, namespace DG.Tweening, not available here): the easing equations.
using System;
using UnityEngine;

namespace DG.Tweening
{
	internal static class EaseManager
	{
		const float Overshoot = 1.70158f;
		const float PiOver2 = (float)(Math.PI * 0.5);
		const float TwoPi = (float)(Math.PI * 2);

		// Eased value for t in 0..1 (0 at the start, 1 at the end).
		public static float Evaluate(Ease ease, AnimationCurve curve, float t)
		{
			if (curve != null) return curve.Evaluate(t);

			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - (float)Math.Cos(t * PiOver2);
				case Ease.OutSine: return (float)Math.Sin(t * PiOver2);
				case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
				case Ease.InQuad: return t * t;
				case Ease.Unset:
				case Ease.OutQuad: return -t * (t - 2f);
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -2f * t * t + 4f * t - 1f;
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
				case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
				case Ease.InQuart: return t * t * t * t;
				case Ease.OutQuart: t -= 1f; return 1f - t * t * t * t;
				case Ease.InOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - 8f * (t - 1f) * (t - 1f) * (t - 1f) * (t - 1f);
				case Ease.InQuint: return t * t * t * t * t;
				case Ease.OutQuint: t -= 1f; return t * t * t * t * t + 1f;
				case Ease.InOutQuint: return t < 0.5f ? 16f * t * t * t * t * t : 1f + 16f * (t - 1f) * (t - 1f) * (t - 1f) * (t - 1f) * (t - 1f);
				case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
				case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
				case Ease.InOutExpo:
					if (t <= 0f) return 0f;
					if (t >= 1f) return 1f;
					return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
				case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
				case Ease.OutCirc: t -= 1f; return (float)Math.Sqrt(1f - t * t);
				case Ease.InOutCirc:
					return t < 0.5f ? 0.5f * (1f - (float)Math.Sqrt(1f - 4f * t * t)) : 0.5f * ((float)Math.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)) + 1f);
				case Ease.InElastic:
					if (t <= 0f || t >= 1f) return t;
					return -(float)(Math.Pow(2, 10 * (t - 1f)) * Math.Sin((t - 1.075f) * TwoPi / 0.3f));
				case Ease.OutElastic:
					if (t <= 0f || t >= 1f) return t;
					return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075f) * TwoPi / 0.3f)) + 1f;
				case Ease.InOutElastic:
					if (t <= 0f || t >= 1f) return t;
					return t < 0.5f
						? -0.5f * (float)(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125f) * TwoPi / 4.5f))
						: 0.5f * (float)(Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125f) * TwoPi / 4.5f)) + 1f;
				case Ease.InBack: return t * t * ((Overshoot + 1f) * t - Overshoot);
				case Ease.OutBack: t -= 1f; return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
				case Ease.InOutBack:
				{
					const float s = Overshoot * 1.525f;
					t *= 2f;
					if (t < 1f) return 0.5f * (t * t * ((s + 1f) * t - s));
					t -= 2f;
					return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
				}
				case Ease.InBounce: return 1f - OutBounce(1f - t);
				case Ease.OutBounce: return OutBounce(t);
				case Ease.InOutBounce: return t < 0.5f ? 0.5f * (1f - OutBounce(1f - 2f * t)) : 0.5f * OutBounce(2f * t - 1f) + 0.5f;
			}
			return t;
		}

		static float OutBounce(float t)
		{
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
	}
}
