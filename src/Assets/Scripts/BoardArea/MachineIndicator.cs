/*
 * Drives a row of progress renderers for one machine gauge and plays a flashing completion effect
 * when the gauge fills. Callers push a fraction through UpdateProgressIndicator, which is
 * converted to a lit-segment count and tweened toward that count. Reaching 0.99 starts a looping
 * colour tween on lightMaterial and plays the machine's indicator audio. Update ends the effect
 * after 2.5 real-time seconds and then reapplies the latest cached fraction. Fractions that arrive
 * during the effect are only cached.
 */
using DG.Tweening;
using UnityEngine;

public class MachineIndicator : MonoBehaviour
{
	public enum IndicatorType
	{
		Cash,
		MysteryBox,
		Special
	}

	private const float COMPLTE_ANIMATION_DURATION = 2.5f;

	[SerializeField]
	private Renderer[] progressIndicator;

	[SerializeField]
	private GameObject[] decoration;

	[SerializeField]
	private Material lightMaterial;

	[SerializeField]
	private IndicatorType indicatorType;

	[SerializeField]
	private Material activeMaterial;

	[SerializeField]
	private Material deactiveMaterial;

	private bool isPlayingCompleteAnimation;

	/// <summary>
	/// Latest fraction passed in, kept so the gauge can catch up once the completion effect ends.
	/// </summary>
	private float cachedPercent;

	/// <summary>
	/// Number of segments currently lit. It is driven by the tween, so it can lag behind the
	/// requested amount.
	/// </summary>
	private int displayValue;

	private float completeAnimationStartTime;

	private DG.Tweening.Tweener completeTweener;

	public void UpdateProgressIndicator(float percent)
	{
		// Cached before the check, so a value sent mid-animation is not lost.
		cachedPercent = percent;
		if (!isPlayingCompleteAnimation)
		{
			UpdateProgress(percent);
			// The effect starts only from here, so a full gauge must be reported again after the
			// effect ends to replay it.
			if (percent >= 0.99f)
			{
				PlayCompleteAnimation();
			}
		}
	}

	private void UpdateProgress(float percent)
	{
		// Rounds to the nearest segment. For example, 10 renderers at 0.46 gives 4.6, so 5 are
		// lit.
		int amount = Mathf.RoundToInt(percent * (float)progressIndicator.Length);
		SetIndictorProgress(amount);
	}

	private void SetIndictorProgress(int availableAmount)
	{
		// Decreases snap at once and stop any visual lag when the gauge drops, for example after a
		// reset.
		if (availableAmount < displayValue)
		{
			displayValue = availableAmount;
			SetIndictor();
			return;
		}
		int targetValue = availableAmount;
		// Increases take 0.1 s per added segment, capped at 0.6 s. Going from 2 to 5 lit segments
		// takes 0.3 s.
		float duration = Mathf.Clamp(targetValue - displayValue, 0f, 6f) * 0.1f;
		DG.Tweening.DOTween.To(() => displayValue, delegate(int x)
		{
			displayValue = x;
		}, targetValue, duration).OnUpdate(SetIndictor).SetUpdate(true);
	}

	/// <summary>
	/// decoration must have at least as many entries as progressIndicator, because both are indexed
	/// by the same loop.
	/// </summary>
	private void SetIndictor()
	{
		for (int i = 0; i < progressIndicator.Length; i++)
		{
			progressIndicator[i].material = ((i >= displayValue) ? deactiveMaterial : activeMaterial);
			decoration[i].SetActive(i < displayValue);
		}
	}

	private void PlayCompleteAnimation()
	{
		isPlayingCompleteAnimation = true;
		completeTweener = DG.Tweening.DOTween.To(() => lightMaterial.color, delegate(Color x)
		{
			lightMaterial.color = x;
		}, Color.black, 0.25f).SetLoops(-1).SetUpdate(true);
		MachineManager.CurrentMachine.PlayIndicatorAudio();
		completeAnimationStartTime = Time.realtimeSinceStartup;
	}

	private void Update()
	{
		// Uses realtimeSinceStartup to match the unscaled tween, so pausing the time scale does
		// not stretch the effect.
		if (isPlayingCompleteAnimation && Time.realtimeSinceStartup - completeAnimationStartTime > 2.5f)
		{
			if (indicatorType == IndicatorType.Special)
			{
				// Only Special gauges reset the machine's spawn-special display at the end of the
				// effect.
				MachineManager.CurrentMachine.ResetSpecialSpawnIndicator();
			}
			completeTweener.Kill();
			lightMaterial.color = Color.white;
			isPlayingCompleteAnimation = false;
			// Restores the gauge from the value cached during the effect. This does not restart
			// the effect even if that value is still full.
			UpdateProgress(cachedPercent);
		}
	}
}
