using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Base for dialogs. It tracks the stack of open popups, the current popup and a shared screen-lock
/// counter.
/// </summary>
public class GUIPopup : MonoBehaviour {

	[SerializeField]
	protected UIPanel panel;

	[SerializeField]
	protected UIButton backButton;

	[SerializeField]
	private bool doCullingWhenShowing;

	protected Action onHideCallback;
	protected Action onHideCompleteCallback;

	protected Animator animator;
	protected Animation popupAnimation;

	bool isInitialized;

	public static Stack<GUIPopup> PopupStack = new Stack<GUIPopup>();
	public static event Action OnPopupChangeEvent;
	static GUIPopup m_currentPopup;
	public static GUIPopup CurrentPopup {
		get {
			return m_currentPopup;
		}
		protected set {
			m_currentPopup = value;
			if(OnPopupChangeEvent != null)
				OnPopupChangeEvent();
		}
	}
	public static int ActivatedPopupCount;
	//check if popup has been active, and lock screen from multiple tapping
	static int m_screen_locked_counter;
	/// <summary>
	/// A counter, not a flag. Each true adds one; each false takes one away but never goes below
	/// zero. Two popups shown make it 2; after one hides it is 1 and the screen stays locked.
	/// </summary>
	public static bool IsScreenLocked {
		get {
			return m_screen_locked_counter > 0;
		} set {
			if(value) {
				m_screen_locked_counter++;
			} else if(m_screen_locked_counter > 0) {
				m_screen_locked_counter--;
			}
		}
	}
	
	/// <summary>
	/// Starts disabled. enabled serves as the "shown" flag that HideGUIPopup checks.
	/// </summary>
	void OnValidate() {
		enabled = false;
	}
	void Reset() {
		OnValidate();
	}
	
	protected virtual void ShowInternal(Action onHide = null) {
		enabled = true;
		// Showing the popup that is already current only re-enables it.
		if(CurrentPopup == this)return;
		
		onHideCallback = onHide;
		if(!(this is MainPage))
			IsScreenLocked = true;

		// GUIPage instances are neither stacked nor counted, and never become CurrentPopup.
		if(!(this is GUIPage)) {
			PopupStack.Push(this);
			ActivatedPopupCount++;
			CurrentPopup = this;
		}
		ActivePopup();
		if(animator != null) {
			animator.Play("Show");
		} else if(popupAnimation != null) {
			popupAnimation.Play("Show");
		} else {
			//no animation
			GUIShowComplete();
		}
	}
	
	public virtual void HideGUIPopup(Action onHideComplete = null) {
		// A second hide call does nothing because enabled is already cleared.
		if(!enabled) return;
		
		//restore culling only if it has been changed
		if(doCullingWhenShowing)
			GUIManager.Instance.ResetCulling();
		
		enabled = false;
		
		if(!(this is GUIPage)) {
			ActivatedPopupCount--;
			// Stack enumerates from the top and the constructor pushes in that order, so Reverse
			// keeps the top on top. For A,B,C with C on top, removing B enumerates C,A; reversed
			// it pushes A then C.
			PopupStack = new Stack<GUIPopup>(PopupStack.Where(p => p != this).Reverse());	// this one, also when a later popup is still open
			if(CurrentPopup == this || CurrentPopup == null)	// if CurrentPopup is null, force it to be null. otherwise NPGs will lose their outline due to ignorant to main menu's light map changing
				CurrentPopup = null;
		}

		// Runs in GUIHideComplete, after the hide animation.
		onHideCompleteCallback = onHideComplete;
		if(onHideCallback != null) {
			// Cleared before invoking, so a callback that shows or hides again can't run this one
			// twice or wipe a new one.
			Action cashedCallback = onHideCallback;
			onHideCallback = null;
			cashedCallback();
		}

		if(animator != null) {
			animator.Play("Hide");
		} else if(popupAnimation != null) {
			popupAnimation.Play("Hide");
		} else {
			//no animation
			GUIHideComplete();
		}
	}
	
	//called once we are fully shown
	protected virtual void GUIShowComplete() {
		// check cull
		if(doCullingWhenShowing)
			GUIManager.Instance.CullingExpensiveRendering();
		
	}
	
	//called when we just about completely hide
	protected virtual void GUIHideComplete() {
		if(onHideCompleteCallback != null) {
			Action cashedCallback = onHideCompleteCallback;
			onHideCompleteCallback = null;
			cashedCallback();
		}
		DeactuatePopup();

		//unlock screen
		if(!(this is MainPage))
			IsScreenLocked = false;
	}
	
	/// <summary>
	/// Runs setup once per instance.
	/// </summary>
	public void InitializeGUIPopup() {
		if(isInitialized) return;
		
		AttemptInitializeGUIPopup();
		
		isInitialized = true;
	}
	
	//setup all triggers, initial states, etc for the menu
	protected virtual void AttemptInitializeGUIPopup() {
		// Popups begin hidden until shown.
		DeactuatePopup();
		
		//setup standard back button
		if(backButton != null)
			EventDelegate.Add(backButton.onClick, OnBackButtonClickBase);
		
		// Animator wins over Animation. With neither, show and hide complete immediately.
		animator = GetComponent<Animator>();
		popupAnimation = GetComponent<Animation>();	
	}
	
	void OnBackButtonClickBase() {
		HideGUIPopup();
	}
	
	protected virtual void ActivePopup() {
		gameObject.SetActive(true);
	}

	protected virtual void DeactuatePopup() {
		gameObject.SetActive(false);
	}
}
