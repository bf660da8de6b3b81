/*
 * A quit-confirmation popup. Show opens it with a pop-in scale tween and a banner ad. The negative
 * button shrinks the window away before the base hide runs. The affirmative button logs a no-coin
 * exit once, if PlayerStats has that flag set, and then quits the application.
 */
using UnityEngine;
using DG.Tweening;

public class ExitDialog : GUIPopup
{
    [SerializeField]
    private UIButton affirmativeButton;
    [SerializeField]
    private UIButton negativeButton;

    [SerializeField]
    private Transform window;

    protected override void AttemptInitializeGUIPopup()
    {
        base.AttemptInitializeGUIPopup();

        EventDelegate.Add(affirmativeButton.onClick, AffirmativeButtonCliked);
        EventDelegate.Add(negativeButton.onClick, Hide);
    }

    public override void HideGUIPopup(System.Action onHideComplete = null)
    {
        // The base hide is deferred to the tween's OnComplete, so the window visibly shrinks over
        // 0.3 s before the popup is actually hidden and onHideComplete fires.
        window.DOScale(0, 0.3f).SetEase(Ease.InBack).OnComplete(() => base.HideGUIPopup(onHideComplete));
    }

    void Hide()
    {
        HideGUIPopup(null);
    }

    public void Show()
    {
        ShowInternal(null);
        Platform.ShowAdsBanner();

        window.localScale = Vector3.zero;
        window.DOScale(1, 0.4f).SetEase(Ease.OutBack);
    }

    public void AffirmativeButtonCliked()
    {
        // The flag is cleared before logging, so the first-time and every-time no-coin events are
        // sent at most once per setting of the flag.
        if(MSingletonMonoBehaviour<PlayerStats>.Instance.RecordNoCoinAction)
        {
            MSingletonMonoBehaviour<PlayerStats>.Instance.RecordNoCoinAction = false;
            MSingletonNormal<FlurryAnalysis>.Instance.LogFirstTimeNoCoinExit();
            MSingletonNormal<FlurryAnalysis>.Instance.LogEveryTimeNoCoinExit();
        }

        Application.Quit();
    }
}
