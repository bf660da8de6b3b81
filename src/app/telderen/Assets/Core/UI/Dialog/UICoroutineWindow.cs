using System;
using System.Collections;
using UnityEngine;
using Doodle;

// A window that waits for its hide animation in a coroutine before it goes away.
public class UICoroutineWindow : UIWindowBase
{
	public override void HideWindow()
	{
		StartCoroutine(HideDirectlyCoroutine(null));
	}

	public IEnumerator HideDirectlyCoroutine(Action onHidden)
	{
		Enable = false;
		float duration = OnPreHideWindow();
		if (duration > 0)
		{
			yield return new WaitForSecondsRealtime(duration);
		}
		OnHidden();
		if (onHidden != null)
		{
			onHidden();
		}
	}
}
