/*
 * Shows a coin-attack prompt in the bottom-right popup slot. It frames a region of the current
 * machine with an indicator sprite and stretches an arrow between the dialog and that region. Show
 * maps the machine's two corner points into this prompt's local space, pops the dialog in and
 * holds ButtonScreen disabled for delayTime. HideTutorial shrinks the dialog and runs the base
 * hide only once that tween ends.
 */
using UnityEngine;
using DG.Tweening;

public class CoinAttackTutorial : TutorialPrompt
{
    [SerializeField]
    UISprite dialog;
    [SerializeField]
    UISprite IndicatorBackground;
    [SerializeField]
    UISprite upperArrow;

    public override void Show()
    {
        transform.localPosition = PopupManager.Instance.GetPopupLocation(PopupManager.PopupLocations.BottomRight);
        // The dialog is zeroed before base.Show so the 0.4 s OutBack tween grows it from nothing.
        dialog.transform.localScale = Vector3.zero;
        base.Show();
        TutorialManager.Instance.ButtonScreen.gameObject.SetActive(true);
        // Each corner goes world to screen through the main camera, then screen to world through
        // the NGUI camera, then into this transform's local space, so the indicator lines up with
        // the 3D machine.
        Vector3 topRightScreen = GUIManager.MainCamera.WorldToScreenPoint(MachineManager.CurrentMachine.IndicatorTutorialPostionTopRight);
        Vector3 buttomLeftScreen = GUIManager.MainCamera.WorldToScreenPoint(MachineManager.CurrentMachine.IndicatorTutorialPostionBottomLeft);
        Vector3 topRightUI = GUIManager.NGUICamera.ScreenToWorldPoint(topRightScreen);
        Vector3 buttomLeftUI = GUIManager.NGUICamera.ScreenToWorldPoint(buttomLeftScreen);
        Vector3 topRightLocal = transform.InverseTransformPoint(topRightUI);
        Vector3 buttomLeftLocal = transform.InverseTransformPoint(buttomLeftUI);

        IndicatorBackground.gameObject.SetActive(true);
        // The centre is the midpoint and the size is the absolute corner difference. Corners (200,
        // 100) and (-100, -50) give centre (50, 25), width 300 and height 150. Z is reset because
        // the screen-to-world step keeps the main camera's depth.
        IndicatorBackground.transform.localPosition = (topRightLocal + buttomLeftLocal) / 2;
        IndicatorBackground.transform.SetLocalPosZ(0);
        IndicatorBackground.width = Mathf.RoundToInt(Mathf.Abs(topRightLocal.x - buttomLeftLocal.x));
        IndicatorBackground.height = Mathf.RoundToInt(Mathf.Abs(topRightLocal.y - buttomLeftLocal.y));

       
        // ButtonScreen is active but disabled until delayTime has elapsed, then the delayed
        // callback enables it again.
        TutorialManager.Instance.ButtonScreen.enabled = false;
        this.ExecuteAfterDelay_Extend(delayTime, () =>
        {
            TutorialManager.Instance.ButtonScreen.enabled = true;
        });

        dialog.transform.DOScale(1f, 0.4f).SetEase(Ease.OutBack).SetUpdate(true);
        upperArrow.gameObject.SetActive(true);
        //  set upper arrow position
        float height = (IndicatorBackground.transform.localPosition.y - IndicatorBackground.height / 2f) - (dialog.transform.localPosition.y + (dialog.height / 2f));
        upperArrow.height = Mathf.Abs((int)height);
    }

    public override void HideTutorial()
    {

        TutorialManager.Instance.ButtonScreen.gameObject.SetActive(false);

        // SetUpdate(true) makes the tween ignore Time.timeScale, so the shrink and the deferred
        // base hide still run while the game is paused.
        dialog.transform.DOScale(0f, 0.3f).SetEase(Ease.InBack).SetUpdate(true).
            OnComplete(() =>
            {
                base.HideTutorial();
            });
    }
}
