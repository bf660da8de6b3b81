/*
 * Popup that, on start, binds every particle depth binder to the mystery-box collect dialog's
 * dummy widget.
 */
using UnityEngine;
using DG.Tweening;

public class MysteryBoxPopup : Popup {

	[SerializeField]
	BindRenderQueueToWidget[] particleDepths;

	protected override void OnPopupStart() {
		base.OnPopupStart();
		for(int i = 0; i < particleDepths.Length; i ++)
			particleDepths[i].bindTarget = GUIManager.MysteryBoxCollectDialog.DummyWidget;
	}
}
