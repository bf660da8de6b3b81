using UnityEngine;
using Doodle;

// Keeps the shown windows: dismisses a dialog by its key and passes the back keys to the top window.
public class UIManagerBase : Singleton<UIManagerBase>
{
	protected override void InitOnAwake()
	{
	}

	public void DismissDialog(int key)
	{
		for (int i = UIWindowBase.shownWindows.Count - 1; i >= 0; i--)
		{
			UIWindowBase window = UIWindowBase.shownWindows[i];
			if (window.Key() == key && window.Enable)
			{
				window.HideWindow();
				return;
			}
		}
	}

	void Update()
	{
		int count = UIWindowBase.shownWindows.Count;
		if (count == 0)
		{
			return;
		}
		UIWindowBase top = UIWindowBase.shownWindows[count - 1];
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			top.HandleKeyUp(KeyCode.Escape);
		}
		else if (Input.GetKeyUp(KeyCode.Backspace))
		{
			top.HandleKeyUp(KeyCode.Backspace);
		}
	}
}
