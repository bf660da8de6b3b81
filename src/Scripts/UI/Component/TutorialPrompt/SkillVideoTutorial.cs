/*
 * Prompts use of one skill button, chosen by the serialized skillTutorialType. Show places the
 * prompt 50 units left of that skill's main page button, with its own button 50 below the prompt.
 * It pops the dialog in and opens a 250 by 250 mask window on the skill button. A click forwards
 * to the matching skill button's onClick and then reports to TutorialManager. Hiding removes
 * ButtonScreen and the mask, then shrinks the dialog before the base hide.
 */
using UnityEngine;
using DG.Tweening;

public class SkillVideoTutorial : TutorialPrompt
{
    /// <summary>
    /// The serialized value picks the target in both Show and OnButtonClickListener.
    /// </summary>
    public enum SkillTutorialType
    {
        DropGiant,
        RaiseWall,
        CoinShower
    }
    [SerializeField]
    Transform dialog;
    [SerializeField]
    SkillTutorialType skillTutorialType;
    [SerializeField]
    UIButton button;

    public override void Show()
    {
        EventDelegate.Add(button.onClick, OnButtonClickListener);
        // If the type matches no case, the prompt keeps its current position and buttonLocation
        // stays zero, so the mask centres on the origin.
        Vector3 buttonLocation = Vector3.zero;
        switch (skillTutorialType)
        {
            case SkillTutorialType.DropGiant:
                transform.localPosition = GUIManager.MainPage.GiantCoinButtonLocation + Vector3.left * 50;
                buttonLocation = GUIManager.MainPage.GiantCoinButtonLocation;
                break;
            case SkillTutorialType.RaiseWall:
                transform.localPosition = GUIManager.MainPage.CoinWallButtonLocation + Vector3.left * 50;
                buttonLocation = GUIManager.MainPage.CoinWallButtonLocation;
                break;
            case SkillTutorialType.CoinShower:
                transform.localPosition = GUIManager.MainPage.CoinShowerButtonLocation + Vector3.left * 50;
                buttonLocation = GUIManager.MainPage.CoinShowerButtonLocation;
                break;
            default:
                break;
        }
        // The button offset is the same for every skill type.
        button.transform.localPosition = -Vector3.up * 50;
        dialog.transform.localScale = Vector3.zero;
        base.Show();
        TutorialManager.Instance.ButtonScreen.gameObject.SetActive(true);
        TutorialManager.Instance.ButtonScreen.enabled = false;
        // ButtonScreen input resumes only after delayTime.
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
        // The window is centred on the chosen skill button, 250 by 250.
        TutorialManager.Instance.Mask.baseClipRegion = new Vector4(buttonLocation.x, buttonLocation.y, 250, 250);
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
        // An unmatched type forwards nothing but still reports the click.
        switch (skillTutorialType)
        {
            case SkillTutorialType.DropGiant:
                EventDelegate.Execute(GUIManager.MainPage.SkillButtonManager.SkillDropGiant.Button.onClick);
                break;
            case SkillTutorialType.RaiseWall:
                EventDelegate.Execute(GUIManager.MainPage.SkillButtonManager.SkillRaiseWall.Button.onClick);
                break;
            case SkillTutorialType.CoinShower:
                EventDelegate.Execute(GUIManager.MainPage.SkillButtonManager.SkillCoinShower.Button.onClick);
                break;
            default:
                break;
        }
        TutorialManager.Instance.button_clicked();
    }
}
