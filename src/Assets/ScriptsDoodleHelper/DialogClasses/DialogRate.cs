/*
 * Rating prompt dialog that destroys itself when hidden. Its close and rate buttons report to
 * OnButtonClick by id. That method plays the button sound and dismisses the dialog, and for the
 * rate button it also calls Platform.Rating.
 */
using UnityEngine;
using Doodle;

public class DialogRate : Dialog, OnButtonClickListener
{
	private const int BUTTON_CLOSE = 10001;
	private const int BUTTON_RATE = 10002;
	public UIButton buttonClose;
	public UIButton buttonRate;
	public UIAtlas atlas;
	public string darkSpriteName = "Mask02";

	public override int Key()
	{
		return 8;
	}

	public override void OnAwakeInit()
	{
		windowData.destroyAfterHide = true;

		GameHelper.InitButtonClickListener(buttonClose, BUTTON_CLOSE, this);
		GameHelper.InitButtonClickListener(buttonRate, BUTTON_RATE, this);
	}

	public override void OnAddColliderBg(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		UISprite us = obj.GetComponent<UISprite>();
		if (us == null)
		{
			return;
		}
		// Restyles the background object with the configured atlas and darkSpriteName; objects
		// without a UISprite are left unchanged.
		us.atlas = atlas;
		us.spriteName = darkSpriteName;
	}

	public void OnButtonClick(string buttonName, int buttonId)
	{
		SoundManager.PlaySound(SoundManager.SOUND_BUTTON, true, false);
		// Any other id plays the sound and does nothing else.
		switch (buttonId)
		{
			case BUTTON_CLOSE:
				{
					Dismiss();
					break;
				}
			case BUTTON_RATE:
				{
					Dismiss();
					Platform.Rating();
					break;
				}
		}
	}
}
