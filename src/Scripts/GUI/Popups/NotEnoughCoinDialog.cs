/*
 * Shows the out-of-coin popup and offers ways to get coins: a rewarded video, a free coin grant
 * taken from detainment data for the current level, the welcome pack, and the coin shop. Show
 * resets the free-coin flag, scales the window in, picks which buttons are visible, and once the
 * scale finishes may run a one-time tutorial and subscribes to welcome pack purchases.
 * GUIShowComplete starts listening to the regen timer. HideGUIPopup scales the window out, then
 * unsubscribes and grants the free coins if that button was pressed. m_DetainmentData is refreshed
 * by UpdateButtonsDisplay and read by the hide and video-success paths.
 */
using UnityEngine;
using DG.Tweening;

public class NotEnoughCoinDialog : GUIPopup
{
    /// <summary>
    /// Video reward used when no detainment data exists for the current level, both for the amount
    /// label and for the reward dialog.
    /// </summary>
    private const int CoinReward = 20;

    [SerializeField]
    UILabel label_OnlineRegenSecondsRemaining;

    [SerializeField]
    UILabel label_FreeCoinVideoAmount;

    [SerializeField]
    UIButton button_FreeCoinVideo;

    [SerializeField]
    UILabel label_FreeCoinAmount;

    [SerializeField]
    UIButton button_FreeCoin;

    [SerializeField]
    UIButton button_Shop;

    [SerializeField]
    UIButton button_WelcomePack;

    [SerializeField]
    GameObject mask;

    [SerializeField, Header("Animation")]
    Transform window;

    /// <summary>
    /// Set by the free coin button and read in the hide callback, so the coins are granted only
    /// after the window has scaled out; reset on every Show.
    /// </summary>
    bool m_FreeCoinCollected;
    /// <summary>
    /// Detainment entry for the current level, looked up only when the video placement is
    /// available; otherwise it keeps the result of the previous lookup.
    /// </summary>
    DetainmentData m_DetainmentData;

    protected override void AttemptInitializeGUIPopup()
    {
        base.AttemptInitializeGUIPopup();
        EventDelegate.Add(button_FreeCoinVideo.onClick, OnWatchVideoForFreeCoinButtonClick);
        EventDelegate.Add(button_Shop.onClick, OnShopButtonClick);
        EventDelegate.Add(button_WelcomePack.onClick, OnWelcomePackButtonClick);
        EventDelegate.Add(button_FreeCoin.onClick, OnFreeCoinButtonClick);
    }

    public void Show()
    {
        m_FreeCoinCollected = false;

        ShowInternal();

        Platform.ShowAdsBanner();

        //prevent clicking when popup turning on.
        if (!mask.activeInHierarchy)
            mask.SetActive(true);

        GUIManager.PlayGUISound(GUIManager.OutOfCoinClip);
        // Starting from zero scale makes the 0.4 s OutBack tween grow the window with a slight
        // overshoot; ShowTutorial runs only after it finishes.
        window.localScale = Vector3.zero;
        window.DOScale(1, 0.4f)
            .SetEase(Ease.OutBack)
            .OnComplete(ShowTutorial);

        UpdateButtonsDisplay();
    }

    protected override void GUIShowComplete()
    {
        base.GUIShowComplete();
        // Subscribing here rather than in Show means timer updates start only after the base show
        // completes; the matching unsubscribe is in the hide callback.
        RegenManager.on_regen_timer_update_event += UpdateRegenTimer;
    }

    private void ShowTutorial()
    {
        // The tutorial runs once: it is skipped if tutorials are off or it has already been shown,
        // and the first-no-coin analytics fire only on that first showing.
        if (TutorialManager.TutorialsEnabled && !TutorialManager.Instance.get_has_been_shown(TutorialManager.NotEnoughCoinTutorial))
        {
            if (Progression.Instance.CurrentLevel <= 49)
                FlurryAnalysis.Instance.LogPlayerEvent("Player_FirstNoCoin", Progression.Instance.CurrentLevel);

            if (Progression.Instance.CurrentLevel == 1)
            {
                // XP still needed to level up is clamped to 0..49 before logging; e.g. 120 XP
                // needed is logged as 49, and a negative gap as 0.
                int xpRequiredForLevelup = Progression.Instance.NextLevelXPRequirement - Progression.Instance.CurrentXP;
                xpRequiredForLevelup = Mathf.Clamp(xpRequiredForLevelup, 0, 49);
                Platform.FlurryLogEventMap("Player", "Player_FirstNoCoin_XPRequiredForLevelup", xpRequiredForLevelup.ToString());
            }

            // The mask is lowered so the tutorial can take input, and the tutorial's completion
            // callback raises it again.
            mask.SetActive(false);
            TutorialManager.Instance.show_tutorial(TutorialManager.NotEnoughCoinTutorial, delegate
            {
                mask.SetActive(true);
            });
        }

        // Added each time the show animation completes and removed in HideGUIPopup, so a welcome
        // pack purchase closes this popup while it is open.
        OfferPackManager.WelcomePack.OnPurchaseSuccessEvent += OnWelcomePackPurchaseSuccessListener;
    }

    //Hide this popup with animation
    public override void HideGUIPopup(System.Action onHideComplete = null)
    {
        // The base hide runs only after the 0.3 s scale-out, so the regen unsubscribe and the free
        // coin grant happen once the window is gone; the welcome pack listener is removed right
        // away.
        window.DOScale(0, 0.3f)
            .SetEase(Ease.InBack)
            .OnComplete(() =>
        {
            base.HideGUIPopup(onHideComplete);
            RegenManager.on_regen_timer_update_event -= UpdateRegenTimer;

            if (m_FreeCoinCollected)
            {
                // get free coin now
                CollectResourcesManager.Instance.CollectResources(PlayerResourceType.PrimaryCurrency, m_DetainmentData.free_reward, Vector3.zero
                                                                  , GUIManager.MainPage.PrimaryCurrencyIconLocation, GUIManager.MainPage.WidgetPrimary, true);
                PlayerStats.Instance.AddAmount(PlayerResourceType.PrimaryCurrency, m_DetainmentData.free_reward, PlayerResourceChangeType.FreeCoinFromNotEnoughCoinDialog);
            }
        });

        OfferPackManager.WelcomePack.OnPurchaseSuccessEvent -= OnWelcomePackPurchaseSuccessListener;
    }

    /// <param name="time">-1, hide, non -1, update text</param>
    private void UpdateRegenTimer(int time)
    {
        // Per the tag, -1 hides the label; any other value is zero-padded to two digits, so 5
        // shows as "05" after the coloured "Next in :" prefix.
        if (time == -1)
            label_OnlineRegenSecondsRemaining.gameObject.SetActive(false);
        else
        {
            label_OnlineRegenSecondsRemaining.gameObject.SetActive(true);
            label_OnlineRegenSecondsRemaining.text = string.Format("[b7deff]Next in :[-] [FF0000]{0:D2}", time);
        }
    }

    private void OnFreeCoinButtonClick()
    {
        FlurryAnalysis.Instance.LogFreeCoinButtonEvent("FreeCoin_NotEnoughCoinDialog_Click");
        // The reward is not granted here; the hide callback checks this flag after the scale-out.
        m_FreeCoinCollected = true;
        HideGUIPopup();
    }

    private void OnWatchVideoForFreeCoinButtonClick()
    {
        FlurryAnalysis.Instance.LogFreeCoinButtonEvent("FreeCoinVideo_NotEnoughCoinDialog_Click");
        // Listeners are set before the video is requested so that its outcome is routed back to
        // this dialog.
        RegisterVideoListener();
        IncentiveManager.Instance.show_incentivized(IncentVideoPlacement.FreePrimary, null, "Ads_Reward_NoCoin");
    }

    private void OnShopButtonClick()
    {
        GUIManager.ShopDialog.Show(ShopDataType.Coin);
    }

    // ads listener
    private void RegisterVideoListener()
    {
        // Each slot holds a single handler, so assigning replaces whatever was there; each of the
        // three outcomes calls ClearVideoListener.
        Platform.OnVideoAdsFailEventOnce    = OnVideoFailedListener;
        Platform.OnVideoAdsSuccessEventOnce = OnVideoSuccessListener;
        Platform.OnVideoAdsSkippedEventOnce = OnVideoSkipListener;
    }

    private void ClearVideoListener()
    {
        Platform.OnVideoAdsFailEventOnce    = null;
        Platform.OnVideoAdsSuccessEventOnce = null;
        Platform.OnVideoAdsSkippedEventOnce = null;
    }

    private void OnVideoSuccessListener()
    {
        FlurryAnalysis.Instance.LogADsIncentiveSuccessEvent("Ads_Reward_NoCoinSuccess");
        HideGUIPopup();

        // Falls back to CoinReward when no detainment entry was found for the level.
        GUIManager.IncentiveRewardDialog.Show(PlayerResourceType.PrimaryCurrency,
                                            m_DetainmentData == null ? CoinReward : m_DetainmentData.video_reward);
        ClearVideoListener();
    }

    private void OnVideoFailedListener()
    {
        ClearVideoListener();
    }

    private void OnVideoSkipListener()
    {
        ClearVideoListener();
    }

    // buttons show/hide
    private void UpdateButtonsDisplay()
    {
        // show buttons or welcome pack section
        if (IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.FreePrimary))
        {
            // With the video placement available, exactly one of three buttons shows: the video
            // button when an ad is ready, otherwise the free coin button when detainment data
            // exists, otherwise the welcome pack button, whose availability is not checked in this
            // branch.
            bool show_free_coin_video = Platform.IsVideoAdsReady();
            m_DetainmentData = DataManager.GetDetainmentDataByTypeAndLevel(DetainmentType.NotEnoughCoin, Progression.Instance.CurrentLevel);
            bool has_detainment_data = m_DetainmentData != null;
            bool show_free_coin = !show_free_coin_video && has_detainment_data;


            button_FreeCoin.gameObject.SetActive(show_free_coin);
            button_WelcomePack.gameObject.SetActive(!show_free_coin_video && !has_detainment_data);

            if (show_free_coin)
                FlurryAnalysis.Instance.LogFreeCoinButtonEvent("FreeCoin_NotEnoughCoinDialog_Show");

            button_FreeCoinVideo.gameObject.SetActive(show_free_coin_video);

            if (show_free_coin_video)
                FlurryAnalysis.Instance.LogFreeCoinButtonEvent("FreeCoinVideo_NotEnoughCoinDialog_Show");

            // The shop goes to -106 here because one of the three buttons always shares the panel
            // with it.
            button_Shop.transform.SetLocalPosY(-106);

            if (has_detainment_data)
            {
                label_FreeCoinVideoAmount.text = m_DetainmentData.video_reward.ToString();
                label_FreeCoinAmount.text = m_DetainmentData.free_reward.ToString();
            }
            else
                label_FreeCoinVideoAmount.text = CoinReward.ToString();
        }
        else
        {
            // Without the placement only the welcome pack can appear; when it is unavailable the
            // shop moves up to -43.5 to fill the space.
            bool show_welcome_pack = OfferPackManager.WelcomePack.IsAvailable();

            button_WelcomePack.gameObject.SetActive(show_welcome_pack);

            button_FreeCoinVideo.gameObject.SetActive(false);
            button_FreeCoin.gameObject.SetActive(false);
            button_Shop.transform.SetLocalPosY(show_welcome_pack ? -106 : -43.5f);
        }
    }

    // welcome pack
    private void OnWelcomePackButtonClick()
    {
        // The mask drops while the offer dialog is open and comes back through that dialog's
        // onHide callback.
        mask.gameObject.SetActive(false);
        GUIManager.OfferPackDialog.Show(OfferPackManager.WelcomePack, delegate
        {
            mask.gameObject.SetActive(true);
        });
    }

    private void OnWelcomePackPurchaseSuccessListener()
    {
        // A welcome pack purchase closes this popup through the animated hide.
        HideGUIPopup();
    }    
}
