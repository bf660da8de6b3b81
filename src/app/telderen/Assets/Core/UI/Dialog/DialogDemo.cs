/*
 * Sample dialog with key 1. Its close button is registered with id 10001 and this object as
 * listener, and it dismisses the dialog; a click on the background collider only logs.
 */
using UnityEngine;
using Doodle;
public class DialogDemo : Dialog, OnButtonClickListener {
	public UIButton buttonClose;
	
	public override int Key (){
		return 1;
	}
	
	public override void OnAwakeInit (){
		GameHelper.InitButtonClickListener(buttonClose, 10001, this);
	}
	
	public override void OnShowWindow(WindowCoreData data = null){
		base.OnShowWindow(data);
	}
	
	public override void OnAddColliderBg (GameObject obj){
		UIEventListener.Get(obj).onClick = OnBackgroundClick;
	}
	
	public void OnBackgroundClick(GameObject go){
		Debug.Log("on background clicked" + go);
	}

	public void OnButtonClick(string buttonName, int buttonId) {
		// Ids other than 10001 are ignored.
		switch(buttonId){
			case 10001:
				Dismiss();
				break;
		}
	}
}
