/*
 * Shows a titled message popup with an affirmative button and an optional negative button; each
 * button hides the popup and then runs the callback the caller gave for it. Show stores the
 * callbacks on every call, so each call replaces the last ones. The window scales in on show, and
 * hiding plays a shrink tween that hands over to the base hide only when it finishes.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class MessageDialog : GUIPopup
{
	#region Component
	[SerializeField] private UILabel label_Title;
	[SerializeField] private UILabel label_Description;

	[SerializeField] private Transform window;

	[SerializeField] private UIButton affirmativeButton;
	[SerializeField] private UIButton negativeButton;
	#endregion

	/// <summary>
	/// Callbacks for the latest Show call. When one is null, its button only hides the popup.
	/// </summary>
	private Action onAffirmativeButtonClickEvent;
	private Action onNegativeButtonClickEvent;

	#region Override
	protected override void AttemptInitializeGUIPopup()
	{
		base.AttemptInitializeGUIPopup();

		EventDelegate.Add(affirmativeButton.onClick, OnAffirmativeButtonClick);
		EventDelegate.Add(negativeButton.onClick, OnNegativeButtonClick);
	}
	#endregion

	#region public
	public void Show(string title, string description, Action onHide = null, Action onAffirmativeButtonClickEvent = null, bool showNegativeButton = false, Action onNegativeButtonClickEvent = null)
	{
		// DOComplete(true) jumps any running window tween to its end and fires its callbacks. A
		// pending hide tween therefore finishes its base hide before the new scale-in starts from
		// zero.
		window.DOComplete(true);
		negativeButton.gameObject.SetActive(showNegativeButton);
		this.onAffirmativeButtonClickEvent = onAffirmativeButtonClickEvent;
		this.onNegativeButtonClickEvent = onNegativeButtonClickEvent;
		ShowInternal(onHide);
		label_Title.text = title;
		label_Description.text = description;
		window.localScale = Vector3.zero;
		window.DOScale(1f, .4f).SetEase(Ease.OutBack);
	}

	public override void HideGUIPopup(Action onHideComplete = null)
	{
		window.DOScale(0f, .3f).SetEase(Ease.InBack).OnComplete(() =>
		{
			base.HideGUIPopup(onHideComplete);
		});
	}

	private void OnAffirmativeButtonClick()
	{
		// Hiding starts before the callback runs, so a callback that opens another dialog does so
		// while this one is still shrinking.
		HideGUIPopup();
		if(onAffirmativeButtonClickEvent != null)
			onAffirmativeButtonClickEvent();
	}

	private void OnNegativeButtonClick()
	{
		HideGUIPopup();
		if(onNegativeButtonClickEvent != null)
			onNegativeButtonClickEvent();
	}
	#endregion
}
