/*
 * Rate prompt that pops its window in, calls Platform.Rating on confirm and closes, and shrinks
 * the window before base hide completion runs.
 */
using UnityEngine;
using DG.Tweening;

public class RateDialog : GUIPopup 
{
	[SerializeField]
	private UIButton button_Confirm;
	[SerializeField]
	private Transform window;

	protected override void AttemptInitializeGUIPopup ()
	{
		base.AttemptInitializeGUIPopup ();

		EventDelegate.Add (button_Confirm.onClick, OnRateButtonClick);
	}

	public void Show ()
	{
		Platform.ShowAdsBanner ();
		ShowInternal ();

		window.localScale = Vector3.zero;

		window.DOScale (1f, 0.4f).SetEase (Ease.OutBack);
	}

	protected override void GUIHideComplete ()
	{
		// Base completion is deferred until the 0.3 s shrink ends, so the base hide steps happen
		// after the window is gone.
		window.DOScale (0f, 0.3f).SetEase (Ease.InBack).OnComplete (() => {
			base.GUIHideComplete ();
		});
	}

	void OnRateButtonClick ()
	{
		Platform.Rating ();
		HideGUIPopup ();
	}
}
