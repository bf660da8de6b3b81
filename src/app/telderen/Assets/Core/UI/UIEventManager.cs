using Doodle;

// Takes the clicks of buttons that have no listener of their own and gives them to the top shown window that listens.
public class UIEventManager : Singleton<UIEventManager>
{
	protected override void InitOnAwake()
	{
	}

	public void HandleEvent(string objectName, int buttonId)
	{
		for (int i = UIWindowBase.shownWindows.Count - 1; i >= 0; i--)
		{
			UIWindowBase window = UIWindowBase.shownWindows[i];
			OnButtonClickListener listener = window as OnButtonClickListener;
			if (listener != null && window.Enable)
			{
				listener.OnButtonClick(objectName, buttonId);
				return;
			}
		}
	}
}
