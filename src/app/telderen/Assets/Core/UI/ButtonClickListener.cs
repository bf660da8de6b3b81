/*
 * Forwards a click on this object's UIButton to the assigned listener, or to UIEventManager when
 * none is set, passing the object name and buttonId. Clicks are dropped when the UIButton is
 * missing or disabled.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ButtonClickListener : MonoBehaviour {
    public OnButtonClickListener buttonClickListener;
    public int buttonId = -1;
    private UIButton button;

    void Awake()
    {
        button = GetComponent<UIButton>();
    }

	void OnClick(){
        if (button == null || !button.enabled)
        {
			return;
		}

        if (buttonClickListener != null)
        {
            buttonClickListener.OnButtonClick(gameObject.name, buttonId);
        }
        else {
			Singleton<UIEventManager>.Instance.HandleEvent(gameObject.name, buttonId);
        }
	}
}
