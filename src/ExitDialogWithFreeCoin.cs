/*
 * A quit-confirmation popup that also offers a coin reward, either directly or by watching a
 * rewarded video, chosen by Show's showVideo argument. Show must run first, because it stores the
 * reward amount and resets the collected flag that HideGUIPopup reads. The direct button only
 * marks the reward as collected and hides; the coins are credited inside the hide tween's
 * completion. The video path registers one-shot platform callbacks before requesting the ad. On
 * success it hands the reward to IncentiveRewardDialog and hides without setting the collected
 * flag, so coins are not granted twice.
 */
using UnityEngine;
using DG.Tweening;

public class ExitDialogWithFreeCoin : GUIPopup
{
    [SerializeField]
    private UIButton affirmativeButton;
    [SerializeField]
    private UIButton negativeButton;

    [SerializeField]
    private Transform window;

    [SerializeField]
    private UILabel label_freeCoinVideoAmount;
    [SerializeField]
    private UIButton btn_FreeCoinVideo;

    [SerializeField]
    private UILabel label_freeCoinAmount;
    [SerializeField]
    private UIButton btn_FreeCoin;

    /// <summary>
    /// Reward amount set by Show, shown on both labels and granted on hide or through the reward
    /// dialog.
    /// </summary>
    private int m_CoinReward;
    /// <summary>
    /// True only after the direct free-coin button is pressed; Show resets it so a reopened dialog
    /// starts unclaimed.
    /// </summary>
    private bool m_FreeCoinCollected;

    protected override void AttemptInitializeGUIPopup()
    {
        base.AttemptInitializeGUIPopup();

        EventDelegate.Add(affirmativeButton.onClick, AffirmativeButtonCliked);
        EventDelegate.Add(negativeButton.onClick, Hide);

        EventDelegate.Add(btn_FreeCoin.onClick, OnFreeCoinButtonClick);
        EventDelegate.Add(btn_FreeCoinVideo.onClick, OnFreeCoinVideoButtonClick);
    }

    public override void HideGUIPopup(System.Action onHideComplete = null)
    {
        window.DOScale(0, 0.3f).SetEase(Ease.InBack).OnComplete(() => {

            // Coins are granted only after the window has shrunk: a fly-to-widget effect from the
            // origin plus the actual balance change, tagged as an exit-dialog free coin.
            if (m_FreeCoinCollected)
            {
                MSingletonMonoBehaviour<CollectResourcesManager>.Instance.CollectResources(PlayerResourceType.PrimaryCurrency, m_CoinReward, Vector3.zero, GUIManager.MainPage.PrimaryCurrencyIconLocation, GUIManager.MainPage.WidgetPrimary);
                MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(PlayerResourceType.PrimaryCurrency, m_CoinReward, PlayerResourceChangeType.FreeCoinFromExitDialog);
            }

            base.HideGUIPopup(onHideComplete);
        });
    }

    void Hide()
    {
        HideGUIPopup(null);
    }

    public void Show(bool showVideo, int coinReward)
    {
        m_CoinReward = coinReward;
        m_FreeCoinCollected = false;

        ShowInternal(null);
        Platform.ShowAdsBanner();

        window.localScale = Vector3.zero;
        window.DOScale(1, 0.4f).SetEase(Ease.OutBack);

        // Exactly one of the two reward buttons is visible: the video button when showVideo is
        // true, otherwise the plain free-coin button.
        btn_FreeCoinVideo.gameObject.SetActive(showVideo);
        btn_FreeCoin.gameObject.SetActive(!showVideo);

        label_freeCoinVideoAmount.text = m_CoinReward.ToString();
        label_freeCoinAmount.text = m_CoinReward.ToString();

        MSingletonNormal<FlurryAnalysis>.Instance.LogFreeCoinButtonEvent(showVideo ? "FreeCoinVideo_ExitDialog_Show" : "FreeCoin_ExitDialog_Show");
    }

    public void AffirmativeButtonCliked()
    {
        if (MSingletonMonoBehaviour<PlayerStats>.Instance.RecordNoCoinAction)
        {
            MSingletonMonoBehaviour<PlayerStats>.Instance.RecordNoCoinAction = false;
            MSingletonNormal<FlurryAnalysis>.Instance.LogFirstTimeNoCoinExit();
            MSingletonNormal<FlurryAnalysis>.Instance.LogEveryTimeNoCoinExit();
        }
        Application.Quit();
    }

    // 免费金币
    private void OnFreeCoinButtonClick()
    {
        MSingletonNormal<FlurryAnalysis>.Instance.LogFreeCoinButtonEvent("FreeCoin_ExitDialog_Click");

        // Setting this before HideGUIPopup is what makes the hide completion credit m_CoinReward.
        m_FreeCoinCollected = true;

        HideGUIPopup();
    }

    private void OnFreeCoinVideoButtonClick()
    {
        // Listeners are installed before the ad request, so a result reported during
        // show_incentivized still reaches this dialog.
        RegisterVideoListener();
        MSingletonNormal<FlurryAnalysis>.Instance.LogFreeCoinButtonEvent("FreeCoinVideo_ExitDialog_Click");
        MSingletonMonoBehaviour<IncentiveManager>.Instance.show_incentivized(IncentVideoPlacement.FreePrimary, null, "Ads_Reward_Free_Coin_Exit");
    }

    private void RegisterVideoListener()
    {
        // The platform keeps one handler per slot; assigning replaces any handler left by another
        // dialog, and each outcome clears all three slots.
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
        ClearVideoListener();

        // IncentiveRewardDialog credits the coins when it is collected. m_FreeCoinCollected stays
        // false here, so this dialog's own hide does not grant them again.
        GUIManager.IncentiveRewardDialog.Show(PlayerResourceType.PrimaryCurrency, m_CoinReward, false, null);

        MSingletonNormal<FlurryAnalysis>.Instance.LogADsIncentiveSuccessEvent("Ads_Reward_Free_Coin_Exit_Success");

        HideGUIPopup();
    }

    /// <summary>
    /// A failed or skipped video leaves the dialog open with no reward, so the player can retry or
    /// quit.
    /// </summary>
    private void OnVideoFailedListener()
    {
        ClearVideoListener();
    }

    private void OnVideoSkipListener()
    {
        ClearVideoListener();
    }
}
