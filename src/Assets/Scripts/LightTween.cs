/*
 * Restarts this object's alpha and position tweens from the beginning 0.2 seconds after each
 * OnFinish call, so repeated calls loop them with a short pause.
 */
using UnityEngine;
public class LightTween : MonoBehaviour
{
	private TweenAlpha alphaTweener;
	private TweenPosition positionTweener;
	void Awake()
	{
		alphaTweener = GetComponent<TweenAlpha>();
		positionTweener = GetComponent<TweenPosition>();
	}

	public void OnFinish()
	{
		// Invoke finds the method by its name, so this string must match RestartTweens.
		Invoke("RestartTweens", 0.2f);
	}
	private void RestartTweens()
	{
		alphaTweener.ResetToBeginning();
		alphaTweener.PlayForward();
		positionTweener.ResetToBeginning();
		positionTweener.PlayForward();
	}
}
