/*
 * Asks whether to go on to rating. Yes closes this popup and then opens RateDialog; no just closes
 * it. Both show the ad banner and scale the window in.
 */
using UnityEngine;
using DG.Tweening;

public class RatePrerequisiteDialog : GUIPopup 
{
	[SerializeField]
	private UIButton affirmativeButton;
	[SerializeField]
	private UIButton negativeButton;
	[SerializeField]
	private Transform window;

	protected override void AttemptInitializeGUIPopup ()
	{
		base.AttemptInitializeGUIPopup ();

		EventDelegate.Add (affirmativeButton.onClick, AffirmativeButtonCliked);
		EventDelegate.Add (negativeButton.onClick, Hide);
	}

	public override void HideGUIPopup (System.Action onHideComplete = null)
	{
		// The base hide and its callback run only after the shrink tween finishes.
		window.DOScale (0f, 0.3f).SetEase (Ease.InBack).OnComplete (() => {
			base.HideGUIPopup (onHideComplete);
		});
	}

	void Hide ()
	{
		HideGUIPopup ();
	}

	public void Show ()
	{
		ShowInternal ();
		Platform.ShowAdsBanner ();

		window.localScale = Vector3.zero;
		window.DOScale (1f, 0.4f).SetEase (Ease.OutBack);
	}

	void AffirmativeButtonCliked ()
	{
		// RateDialog.Show is the hide-complete callback, so the rate dialog opens only after this
		// window has shrunk away and hidden.
		HideGUIPopup (GUIManager.RateDialog.Show);
	}
}
