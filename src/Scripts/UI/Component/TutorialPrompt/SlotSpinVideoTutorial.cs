/*
 * Uses the same layout as the plain slot spin prompt. The prompt sits 150 above the spin button
 * and its own button 150 below it, so the button overlaps the spin button. A 1200 by 300 mask
 * window is centred on the spin button. A click runs the spin button's handlers and then reports
 * to TutorialManager. Hiding removes ButtonScreen and the mask, then shrinks the dialog before the
 * base hide.
 */
using UnityEngine;
using DG.Tweening;

public class SlotSpinVideoTutorial : TutorialPrompt
{
    [SerializeField]
    Transform dialog;
    [SerializeField]
    UIButton button;

    public override void Show()
    {
        // The offset of -150 cancels the +150 on the prompt, so the button sits on the spin
        // button.
        button.transform.localPosition = -Vector3.up * 150;
        EventDelegate.Add(button.onClick, OnButtonClickListener);
        transform.localPosition = GUIManager.SlotMachinePage.SpinButtonLocation + Vector3.up * 150;
        dialog.transform.localScale = Vector3.zero;
        base.Show();
        TutorialManager.Instance.ButtonScreen.gameObject.SetActive(true);
        TutorialManager.Instance.ButtonScreen.enabled = false;
        // Input on ButtonScreen is re-enabled after delayTime.
        this.ExecuteAfterDelay_Extend(delayTime, () =>
        {
            TutorialManager.Instance.ButtonScreen.enabled = true;
        });
        dialog.transform.DOScale(1f, 0.4f).
            SetEase(Ease.OutBack).SetUpdate(true);
        TutorialManager.Instance.Mask.clipTexture = texture_Mask;
        TutorialManager.Instance.Mask.gameObject.SetActive(true);
        // Action bar is higher than normal sprite square
        TutorialManager.Instance.Mask.depth = 6;
        // The clip region is the spin button's position with width 1200 and height 300.
        TutorialManager.Instance.Mask.baseClipRegion = new Vector4(GUIManager.SlotMachinePage.SpinButtonLocation.x, GUIManager.SlotMachinePage.SpinButtonLocation.y, 1200, 300);
    }

    public override void HideTutorial()
    {
        TutorialManager.Instance.ButtonScreen.gameObject.SetActive(false);
        //if Tutorial is hide without clicked on the button, the mask is still there.
        //close mask
        TutorialManager.Instance.Mask.gameObject.SetActive(false);
        dialog.transform.DOScale(0f, 0.3f).
            SetEase(Ease.InBack).SetUpdate(true).OnComplete(
            () =>
            {
                base.HideTutorial();
            });
    }
    void OnButtonClickListener()
    {
        // The spin handlers run before TutorialManager is told of the click.
        EventDelegate.Execute(GUIManager.SlotMachinePage.ButtonSpin.onClick);
        TutorialManager.Instance.button_clicked();
    }
}
