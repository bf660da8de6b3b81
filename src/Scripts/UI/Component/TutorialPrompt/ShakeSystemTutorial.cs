/*
 * Shows a dialog 50 units left of the main page's shake button and pops it in with a 0.4 s OutBack
 * tween. ButtonScreen is disabled until delayTime elapses. It uses no mask and no button;
 * HideTutorial shrinks the dialog and then runs the base hide.
 */
using UnityEngine;
using DG.Tweening;

public class ShakeSystemTutorial : TutorialPrompt
{
    [SerializeField]
    Transform dialog;
    
    public override void Show()
    {
        transform.localPosition = GUIManager.MainPage.ShakeButtonLocation + Vector3.left * 50;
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
    }

    public override void HideTutorial()
    {
        TutorialManager.Instance.ButtonScreen.gameObject.SetActive(false);
        dialog.transform.DOScale(0f, 0.3f).
            SetEase(Ease.InBack).SetUpdate(true).OnComplete(
            () =>
            {
                base.HideTutorial();
            });
    }
}
