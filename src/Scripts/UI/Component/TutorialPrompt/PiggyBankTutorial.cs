/*
 * Points at the main page's piggy bank button. The prompt sits on that button, its own button 40
 * units below, and a 300 by 300 mask window is centred there. A click forwards to the real piggy
 * bank button's handlers and then reports to TutorialManager. Hiding removes ButtonScreen and the
 * mask immediately, then shrinks the dialog before the base hide.
 */
using UnityEngine;
using DG.Tweening;

public class PiggyBankTutorial : TutorialPrompt
{
    [SerializeField]
    Transform dialog;
    [SerializeField]
    UIButton button;

    public override void Show()
    {
        // The button is placed and its listener added before the prompt is moved and shown.
        button.transform.localPosition = -Vector3.up * 40;
        EventDelegate.Add(button.onClick, OnButtonClickListener);
        transform.localPosition = GUIManager.MainPage.PiggyBankButtonLocation;
        dialog.transform.localScale = Vector3.zero;  
        base.Show();
        TutorialManager.Instance.ButtonScreen.gameObject.SetActive(true);
        TutorialManager.Instance.ButtonScreen.enabled = false;
        // ButtonScreen ignores input until delayTime has passed.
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
        // The mask is centred on the piggy bank button's position, 300 units wide and high.
        TutorialManager.Instance.Mask.baseClipRegion = new Vector4(GUIManager.MainPage.PiggyBankButtonLocation.x, GUIManager.MainPage.PiggyBankButtonLocation.y, 300, 300);
    }

    public override void HideTutorial()
    {
        TutorialManager.Instance.ButtonScreen.gameObject.SetActive(false);
        //if Tutorial is hide without clicked on the button, the mask is still there.
        //close mask
        TutorialManager.Instance.Mask.gameObject.SetActive(false);
        // base.HideTutorial is deferred to OnComplete, so the prompt is hidden only after the 0.3
        // s InBack shrink.
        dialog.transform.DOScale(0f, 0.3f).
            SetEase(Ease.InBack).SetUpdate(true).OnComplete(
            () =>
            {
                base.HideTutorial();
            });
    }
    void OnButtonClickListener()
    {
        // The real button's handlers run before the click is reported.
        EventDelegate.Execute(GUIManager.MainPage.ButtonPiggyBank.onClick);
        TutorialManager.Instance.button_clicked();
    }
}
