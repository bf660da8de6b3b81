/*
 * Points at the main page's primary currency display. The prompt sits 20 units below it, and the
 * tutorial mask opens a 300 by 300 window centred on it. There is no button of its own.
 * HideTutorial switches off ButtonScreen and the mask at once and runs the base hide after a 0.3 s
 * shrink.
 */
using UnityEngine;
using DG.Tweening;

public class NotEnoughCoinTutorial : TutorialPrompt
{   
    [SerializeField]
    Transform dialog;

    public override void Show()
    {
        transform.localPosition = GUIManager.MainPage.PrimaryCurrencyLocation + Vector3.down * 20;
        // The dialog starts at zero scale so the OutBack tween after base.Show pops it in from
        // nothing.
        dialog.transform.localScale = Vector3.zero;
        base.Show();
        TutorialManager.Instance.ButtonScreen.gameObject.SetActive(true);
        TutorialManager.Instance.ButtonScreen.enabled = false;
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
        // The window is twice the daily quest size in each direction, 300 by 300.
        TutorialManager.Instance.Mask.baseClipRegion = new Vector4(GUIManager.MainPage.PrimaryCurrencyLocation.x, GUIManager.MainPage.PrimaryCurrencyLocation.y, 300, 300);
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
}
