/*
 * Shows a text label that drifts upward while a tween fades its alpha to zero over one second,
 * then hands itself back to the manager's pool. Reset restores full alpha and unit scale, parks
 * the label far above, and disables the component so that Update stops.
 */
using UnityEngine;

public class PopupNumber : MonoBehaviour, IResetable
{
	[SerializeField]
	private UILabel label;
	[SerializeField]
	private float FloatUpwardSpeed = 0.1f;
	private float momentFadeOutStarted;
	private const float FadeOutDuration = 1f;

	public void Actuate(string textToDisplay, Color textColor)
    {
        this.label.text = textToDisplay;
        this.label.color = textColor;
		DG.Tweening.DOTween.To(()=>label.alpha, x=> label.alpha = x, 0, FadeOutDuration);
		momentFadeOutStarted = Time.time;
	}

    void Update()
    {
        if (Time.time > momentFadeOutStarted + FadeOutDuration)
        {
			GUIManager.PopupNumberManager.Recycle(this);
			return;
		}
		// The step is fixed per frame, not scaled by frame time, so the drift speed depends on the
		// frame rate.
		this.transform.localPosition += FloatUpwardSpeed * Vector3.up;
	}

    public void Reset()
    {
        this.label.alpha = 1f;
        this.transform.localScale = Vector3.one;
        this.transform.position = Vector3.up * 1000f;
        this.enabled = false;
    }
}
