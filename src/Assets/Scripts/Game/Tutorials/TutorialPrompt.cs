using System;
using UnityEngine;



/// <summary>
/// This is the base class for all immediate active tutorials. Tutorials derived from this
/// class are the dialogue boxes that explain features to the player. The <see cref="TutorialManager"/>
/// controls the showing and dismissal of tutorials.
/// </summary>
public class TutorialPrompt : MonoBehaviour {
	/// <summary>
	/// Set in the inspector. TutorialManager reads these flags when it displays and dismisses the
	/// prompt.
	/// </summary>
	public string		SaveKey						= string.Empty;
	public bool			Pause						= true;
	public bool			ClearAndDisablePopups		= true;
	public bool         TurnOffAdsWhileShown		= true;
	public bool			MainScreenNoDialogsOnly;
	public bool			AllowHardwareButtonsWhenShown;
	public bool			ShowAfterMainPageAnimationDone;
	
	/// <summary>
	/// Set by TutorialManager. A queued prompt waits until this is true.
	/// </summary>
	[HideInInspector]	public bool					ShowIfReady					= false;
	[HideInInspector]	public Action       		on_dismiss_callback         = null;

	[SerializeField] protected Texture2D			texture_Mask				= null;
	[SerializeField] protected float				delayTime					= 1.0f;
	[SerializeField] private int					depth						= 18;
	[SerializeField] private Vector3				offset						= new Vector3(0f, 0f, -2000f);


	/// <summary>
	/// Every prompt writes its depth and offset to the one shared TutorialPanel, so the last prompt
	/// initialized decides both.
	/// </summary>
	public virtual void Initialize() {
		MSingletonMonoBehaviour<TutorialManager>.Instance.TutorialPanel.depth = depth;
		MSingletonMonoBehaviour<TutorialManager>.Instance.TutorialPanel.transform.localPosition = offset;
	}


	public virtual void Show() {
        gameObject.SetActive(true);
	}


	/// <summary>
	/// Destroys this instance. TutorialManager drops its reference right after calling this.
	/// </summary>
	public virtual void HideTutorial() {
        gameObject.SetActive(false);
        Destroy(gameObject);
	}
}
