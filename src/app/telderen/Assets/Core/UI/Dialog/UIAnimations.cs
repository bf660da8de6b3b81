using DG.Tweening;
using UnityEngine;

// Zoom-in / zoom-out of a dialog with a fade of its panel; each returns how long it takes.
public static class UIAnimations
{
	private const float SHOW_DURATION = 0.3f;
	private const float HIDE_DURATION = 0.2f;

	public static float DoDialogShow(Transform transform, UIPanel panel)
	{
		transform.localScale = Vector3.one * 0.5f;
		transform.DOScale(1f, SHOW_DURATION).SetEase(Ease.OutBack).SetUpdate(true);
		if (panel != null)
		{
			panel.alpha = 0f;
			DOTween.To(() => panel.alpha, x => panel.alpha = x, 1f, SHOW_DURATION).SetUpdate(true);
		}
		return SHOW_DURATION;
	}

	public static float DoDialogHide(Transform transform, UIPanel panel)
	{
		transform.DOScale(0.5f, HIDE_DURATION).SetEase(Ease.InBack).SetUpdate(true);
		if (panel != null)
		{
			DOTween.To(() => panel.alpha, x => panel.alpha = x, 0f, HIDE_DURATION).SetUpdate(true);
		}
		return HIDE_DURATION;
	}
}
