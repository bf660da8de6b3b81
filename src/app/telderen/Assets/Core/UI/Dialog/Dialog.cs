/*
 * Base for modal dialogs. Awake sets the window up as a dialog with a background collider and
 * hands subclass setup to OnAwakeInit. Show and pre-hide run zoom animations when isZoomInZoomOut
 * is set, and Escape or Backspace calls Dismiss.
 */
using UnityEngine;
using Doodle;

public abstract class Dialog : UICoroutineWindow {
	
	protected UIPanel uiPanel;
	
	public bool isCancellable = true;
	public  bool isZoomInZoomOut = true;
	
	protected override void Awake ()
	{
		uiPanel = GetComponent<UIPanel>();
		// The show and hide animations take this panel, so one is added when the object has none.
		if (uiPanel == null)
			uiPanel = gameObject.AddComponent<UIPanel>();
		
		windowData.showMode = UIWindowShowMode.DoNothing;
		windowData.windowType = UIWindowType.Dialog;
		windowData.colliderMode = UIWindowColliderMode.WithBg;
		OnAwakeInit();
    }
	
	public override void OnShowWindow(WindowCoreData data = null){
        if(isZoomInZoomOut){
            UIAnimations.DoDialogShow(this.transform, uiPanel);
		}
    }
	
    public override float OnPreHideWindow(){
        if( isZoomInZoomOut ){
            return UIAnimations.DoDialogHide(this.transform, uiPanel);
		}
		return 0;
    }
	
	public override void HandleKeyUp (KeyCode keyCode)
	{
		if (keyCode == KeyCode.Escape || keyCode == KeyCode.Backspace){
			Dismiss();
            return;
        }
    }
	
    public virtual void Dismiss(){
		if (!Enable) {
			return;
		}
        // With a manager present, the dialog is closed by its Key(); otherwise it runs its own
        // hide coroutine.
        if (Singleton<UIManagerBase>.Instance != null){
			Singleton<UIManagerBase>.Instance.DismissDialog(Key());
		} else {
			StartCoroutine(HideDirectlyCoroutine(null));
		}
    }
}
