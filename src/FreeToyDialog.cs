/*
 * A popup offering a prize for watching a rewarded video. Show stores the prize id, pops the
 * window in and fills the reward item. A successful video adds one to that prize's pending count
 * in the save data and closes the dialog. Failure shows a toast, while skipping just clears the
 * one-shot callbacks.
 */
using UnityEngine;
using DG.Tweening;

public class FreeToyDialog : GUIPopup
{
    [SerializeField]
    private Transform window;
    [SerializeField]
    private GUIPrizeRewardItem prizeRewardItem;

    [SerializeField]
    private UIButton watchVideoButton;

    private string prizeID;

    protected override void AttemptInitializeGUIPopup()
    {
        base.AttemptInitializeGUIPopup();

        EventDelegate.Add(watchVideoButton.onClick, OnWatchVideoButtonClick);
    }

    public void Show(string prizeID, System.Action onHide)
    {
        // Kept because the video success callback runs later and needs to know which prize to
        // credit.
        this.prizeID = prizeID;

        ShowInternal(onHide);

        window.localScale = Vector3.zero;
        window.DOScale(1, 0.4f).SetEase(Ease.OutBack);

        prizeRewardItem.Actuate(prizeID);
    }

    protected override void GUIHideComplete()
    {
        base.GUIHideComplete();

        // The reward item is released only after the hide completes, so it stays filled while the
        // window is closing.
        prizeRewardItem.Deactuate();
    }

    void OnWatchVideoButtonClick()
    {
        RegisterVideoListener();
        MSingletonMonoBehaviour<IncentiveManager>.Instance.show_incentivized(IncentVideoPlacement.Debug, null, "Ads_Reward_Toys");
    }

    private void RegisterVideoListener()
    {
        Platform.OnVideoAdsFailEventOnce = OnVideoFailedListener;
        Platform.OnVideoAdsSuccessEventOnce = OnVideoSuccessListener;
        Platform.OnVideoAdsSkippedEventOnce = OnVideoSkipListener;
    }

    private void ClearVideoListener()
    {
        Platform.OnVideoAdsFailEventOnce = null;
        Platform.OnVideoAdsSuccessEventOnce = null;
        Platform.OnVideoAdsSkippedEventOnce = null;
    }

    private void OnVideoSuccessListener()
    {
        MSingletonNormal<FlurryAnalysis>.Instance.LogADsIncentiveSuccessEvent("Ads_Reward_ToysSuccess");

        // Pending count per prize id: an absent id starts at 1, and an existing one is
        // incremented, e.g. 2 becomes 3.
        if (SavedDataManager.playerSave.pendingRewardPrize.ContainsKey(prizeID))
        {
            SavedDataManager.playerSave.pendingRewardPrize[prizeID]++;
        }
        else
        {
            SavedDataManager.playerSave.pendingRewardPrize.Add(prizeID, 1);
        }

        // Callbacks are cleared before hiding, so a later ad from another screen cannot reach this
        // closed dialog.
        ClearVideoListener();

        HideGUIPopup(null);
    }

    private void OnVideoFailedListener()
    {
        ClearVideoListener();

        MSingletonMonoBehaviour<ToastHelper>.Instance.ShowToast("8");
    }

    private void OnVideoSkipListener()
    {
        ClearVideoListener();
    }
}
