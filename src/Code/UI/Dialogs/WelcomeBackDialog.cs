/*
 * Shows the offline-earnings popup. Show records how many primary-currency coins regenerated while
 * the player was away, lays out the reward buttons for that amount and subscribes to the
 * welcome-pack purchase event. The player can leave with the base amount, watch a video for the
 * base plus a bonus or for double, or spend premium currency for triple. The alreadyClaimedReward
 * flag ties these paths together: HideGUIPopup grants the base amount only when no other path has
 * claimed, so each claiming path sets the flag before hiding. After hiding, GUIHideComplete runs
 * crafting compensation, shrinks the window and resumes queued commands.
 */
using UnityEngine;
using DG.Tweening;

public class WelcomeBackDialog : GUIPopup
{
    [SerializeField]
    [Header("Base Info")]
    private Transform window;
    [SerializeField]
    private GameObject maxRegen;
    [SerializeField]
    private GameObject coinRegenAmount;
    [SerializeField]
    private UILabel label_RegAmount;
    [SerializeField]
    private UIButton button_FreeCoin;
    [SerializeField]
    private UIButton button_Shop;
    [SerializeField]
    private UIButton button_WelcomePack;

    [SerializeField]
    private UIButton button_DoubleCoin;
    [SerializeField]
    private UIButton button_TriplePurchase;
    [SerializeField]
    private UILabel label_ExtraCoinReward;
    [SerializeField]
    private UILabel label_purchasePirce;
    [SerializeField]
    private UISprite mask;

    [SerializeField]
    [Header("Regeneration Hint")]
    private UITexture helperWindow;
    [SerializeField]
    private UIButton button_Helper;
    [SerializeField]
    private UIButton button_CloseHelperWindow;
    [SerializeField]
    private UILabel label_offline_regen_rate;
    [SerializeField]
    private UILabel label_online_regen_rate;
    [SerializeField]
    private UILabel label_regen_limit;


    /// <summary>
    /// First argument = what content is currently activate in Prizeline (used to determine what buff icon to use)
    /// Second argument = active item to focus on for view stack.
    /// </summary>
    public static System.Action<string, ActiveItem> on_welcome_back_displayed_event;
    /// <summary>
    /// Tracks whether the helper window (explains the regenaerting system) is showing.
    /// </summary>
    private bool isHelperWindowShowing;

    /// <summary>
    /// Bonus coins added to the offline amount when the free video finishes; with 8 coins
    /// regenerated the reward dialog shows 20 + 8 = 28.
    /// </summary>
    private int extraCoinReawrdAmount = 20;
    /// <summary>
    /// Cost in premium currency of the triple reward, also shown on label_purchasePirce; the saved
    /// premium balance is checked against it before anything is deducted.
    /// </summary>
    private int tripleReawrdPurchasePrice = 10;
    /// <summary>
    /// Set just before a video is requested so OnVideoSuccessListener knows whether the free-bonus
    /// or the double reward was chosen.
    /// </summary>
    private bool doubleCoinMode;
    /// <summary>
    /// Coins regenerated offline, stored by Show and used by every reward path as the base amount.
    /// </summary>
    private int offlineRegenAmount;


    /// <summary>
    /// Reset to false on each Show; the triple purchase and video success paths set it true before
    /// hiding, so HideGUIPopup does not also grant the base amount.
    /// </summary>
    private bool alreadyClaimedReward;

    /// <summary>
    /// Values are set explicitly and are not contiguous; Show passes Invalid as the item to focus
    /// on.
    /// </summary>
    public enum ActiveItem
    {
        Invalid = 0,
        SeasonalContent = 1,
        NewPrizelineContent = 2,
        SpecialPacks = 3,

        FortuneWheelVideo = 4,
        PrimaryCurrencyVideo = 5,

        PrimaryCurrencyOfferwall = 7,
        PremiumCurrencyOfferwall = 8,

        CraftingEvent = 11,
        SweepstakesOffer = 12,
    }

    /// <summary>
    /// Wires each button click to its handler once during popup initialization; Show does not add
    /// them again, so a click fires its handler once.
    /// </summary>
    protected override void AttemptInitializeGUIPopup()
    {
        base.AttemptInitializeGUIPopup();

        EventDelegate.Add(button_Helper.onClick, OnHelperButtonClick);
        EventDelegate.Add(button_CloseHelperWindow.onClick, OnHelperBackButtonClick);

        doubleCoinMode = false;

        EventDelegate.Add(button_FreeCoin.onClick, OnWatchVideoForFreeCoinButtonClick);
        EventDelegate.Add(button_DoubleCoin.onClick, OnWatchVideoForDoubleRewardButtonClick);
        EventDelegate.Add(button_TriplePurchase.onClick, OnPurchaseTripleReawrdButtonClick);
        EventDelegate.Add(button_Shop.onClick, OnShopButtonClick);
        EventDelegate.Add(button_WelcomePack.onClick, OnWelcomePackButtonClick);

    }

    #region Show/Hide

    /// <summary>
    /// Each Show must be followed by HideGUIPopup before the next Show, because Show subscribes
    /// OnWelcomePackPurchaseSuccessListener again and only HideGUIPopup removes it.
    /// </summary>
    public void Show(int regenAmount)
    {
        ShowInternal();

        offlineRegenAmount = regenAmount;
        alreadyClaimedReward = false;

        // The helper window is activated but scaled to zero, so it stays invisible until
        // OnHelperButtonClick tweens it to full size.
        helperWindow.gameObject.SetActive(true);
        helperWindow.transform.localScale = Vector3.zero;
        isHelperWindowShowing = false;

        window.localScale = Vector3.one;
        window.DOScale(1, 0.4f).SetEase(Ease.OutBack);

        UpdateRegenWhileOfflineInfo(regenAmount);

        // Raised only when something has subscribed.
        if (on_welcome_back_displayed_event != null)
        {
            on_welcome_back_displayed_event("Welcomback", ActiveItem.Invalid);
        }

        // Update Widget
        label_purchasePirce.text = tripleReawrdPurchasePrice.ToString();
        label_ExtraCoinReward.text = extraCoinReawrdAmount.ToString();

        // Event
        OfferPackManager.WelcomePack.OnPurchaseSuccessEvent += OnWelcomePackPurchaseSuccessListener;
    }


    /// <summary>
    /// Grants the base offline coins, as a fly-in animation from the screen origin plus the stat
    /// change, unless a video or the triple purchase already claimed a reward. It then drops the
    /// welcome-pack subscription added in Show. Every shown path that closes the popup, including a
    /// welcome-pack purchase, passes through here.
    /// </summary>
    public override void HideGUIPopup(System.Action onHideComplete = null)
    {
        base.HideGUIPopup(onHideComplete);

        if (!alreadyClaimedReward)
        {
            CollectResourcesManager.Instance.CollectResources(
                PlayerResourceType.PrimaryCurrency, offlineRegenAmount,
                Vector3.zero, GUIManager.MainPage.PrimaryCurrencyIconLocation, GUIManager.MainPage.WidgetPrimary);

            PlayerStats.Instance.AddAmount(PlayerResourceType.PrimaryCurrency, offlineRegenAmount, PlayerResourceChangeType.RegenOffline);
        }


        OfferPackManager.WelcomePack.OnPurchaseSuccessEvent -= OnWelcomePackPurchaseSuccessListener;
    }


    /// <summary>
    /// Order matters: crafting compensation is handled first, then the window shrinks over 0.4 s.
    /// Only when that tween ends does the base completion run, pending sequence commands load and
    /// the prizeline effect hear that the dialog is gone.
    /// </summary>
    protected override void GUIHideComplete()
    {
        PrizeManager.Instance.HandleCompensation(HandleCraftingSystemCompensation);

        window.DOScale(0, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
            {
                base.GUIHideComplete();
                OnHideCompleteEvent();
                PrizelineSpawnEffect.Instance.on_welcome_back_dimissed_listener(); 
            });
    }

    /// <summary>
    /// Also called directly after a successful video, so pending commands load at that point as
    /// well as after the hide animation.
    /// </summary>
    void OnHideCompleteEvent()
    {
        ServiceLocator.Instance.SequenceCommandInvoker.LoadPendingCommand();
    }

    /// <summary>
    /// Passed as a callback to PrizeManager.HandleCompensation. Leftover crafting items are worth
    /// 1, 10 and 100 points each, so 3 uncommon, 2 rare and 1 super rare give 3 + 20 + 100 = 123.
    /// The counts are zeroed before the compensation dialog opens, so a second call finds 0 and
    /// shows nothing.
    /// </summary>
    void HandleCraftingSystemCompensation()
    {
        int points = SavedDataManager.playerCoreData.craftingItemUncommon +
            SavedDataManager.playerCoreData.craftingItemRare * 10 +
            SavedDataManager.playerCoreData.craftingItemSuperRare * 100;


        if (points != 0)
        {
            SavedDataManager.playerCoreData.craftingItemUncommon = 0;
            SavedDataManager.playerCoreData.craftingItemRare = 0;
            SavedDataManager.playerCoreData.craftingItemSuperRare = 0;

            GUIManager.UpdateCompensationDialog.Show(points, 0, "Sorry, after a period of testing we removed the key system, this is to compensate you.");
        }
    }

    #endregion

    #region Regenerate While Offline
    /// <summary>
    /// Fills the helper texts and the coin count, then picks which buttons show. Rates above 60 are
    /// shown in minutes, so 90 becomes 1.5 Minutes, while exactly 60 stays 60 Seconds. The limit
    /// uses the singular only for exactly 1.
    /// </summary>
    void UpdateRegenWhileOfflineInfo(int regenedCoins)
    {
        if(RegenManager.Instance.OfflineRegenRate > 60f)
        {
            label_offline_regen_rate.text = (RegenManager.Instance.OfflineRegenRate / 60f).ToString() + " Minutes";
        }
        else
        {
            label_offline_regen_rate.text = RegenManager.Instance.OfflineRegenRate.ToString() + " Seconds";
        }

        label_online_regen_rate.text = RegenManager.Instance.OnlineRegenRate.ToString() + " Seconds";

        label_regen_limit.text = RegenManager.Instance.RegenLimit.ToString() +
            ((RegenManager.Instance.RegenLimit != 1) ? " Coins" : " Coin");


        // The max-regen banner replaces the count only when nothing regenerated and the balance is
        // already at or above the limit; 0 coins with a balance below the limit still shows 0.
        if (regenedCoins == 0 && PlayerStats.Instance.GetAmount(PlayerResourceType.PrimaryCurrency) >= RegenManager.Instance.RegenLimit)
        {
            maxRegen.SetActive(true);
            coinRegenAmount.SetActive(false);
        }
        else
        {
            maxRegen.SetActive(false);
            coinRegenAmount.SetActive(true);

            label_RegAmount.text = regenedCoins.ToString();
        }

        // Ends true unless the double-coin button is shown. That happens only with more than 10
        // coins, the FreePrimary placement available and a video ready, and it moves the coin
        // display from 77 up to 117.
        bool isWelcomeBackActive = false;
        // 11 or more coins offer the triple purchase and, if a video is ready, the double reward;
        // 10 or fewer offer the free video, the welcome pack or the shop instead.
        if(regenedCoins > 10)
        {
            button_FreeCoin.gameObject.SetActive(false);
            button_Shop.gameObject.SetActive(false);
            button_WelcomePack.gameObject.SetActive(false);
            button_TriplePurchase.gameObject.SetActive(true);

            if (IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.FreePrimary))
            {
                bool hasVideo = Platform.IsVideoAdsReady();

                // video
                button_DoubleCoin.gameObject.SetActive(hasVideo);
                // With the double-coin button visible, the triple button moves down to -195 to
                // make room; otherwise it sits at -140.
                button_TriplePurchase.transform.SetLocalPosY(hasVideo? -195 : -140);

                isWelcomeBackActive = !hasVideo;

            }
            else
            {
                isWelcomeBackActive = true;
                button_DoubleCoin.gameObject.SetActive(false);
                button_TriplePurchase.transform.SetLocalPosY( -140);
            }
        }
        else
        {
            isWelcomeBackActive = true;
            button_DoubleCoin.gameObject.SetActive(false);

            button_TriplePurchase.gameObject.SetActive(false);

            bool hasVideo = Platform.IsVideoAdsReady();
            // The free video needs both the placement and a ready video. Otherwise the welcome
            // pack shows when it is available and the shop button shows when it is not, so exactly
            // one of the two is visible.
            if (IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.FreePrimary) && hasVideo)
            {
                button_FreeCoin.gameObject.SetActive(true);

                

                button_Shop.gameObject.SetActive(false);
                button_WelcomePack.gameObject.SetActive(false);
            }
            else
            {
                bool isWelcomePackActive = OfferPackManager.WelcomePack.IsAvailable();

                button_FreeCoin.gameObject.SetActive(false);
                button_WelcomePack.gameObject.SetActive(isWelcomePackActive);
                button_Shop.gameObject.SetActive(!isWelcomePackActive);
            }
        }

        maxRegen.transform.SetLocalPosY(isWelcomeBackActive? 77 : 117);
        coinRegenAmount.transform.SetLocalPosY(isWelcomeBackActive ? 77 : 117);
    }

    public void OnHelperButtonClick()
    {
        helperWindow.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack);
    }

    public void OnHelperBackButtonClick()
    {
        helperWindow.transform.DOScale(0, 0.3f).SetEase(Ease.InBack);
    }
    #endregion

    /// <summary>
    /// Both video handlers register the one-shot listeners before requesting the ad, so the result
    /// lands in this dialog's handlers.
    /// </summary>
    void OnWatchVideoForFreeCoinButtonClick()
    {
        doubleCoinMode = false;
        RegisterVideoListener();
        IncentiveManager.Instance.show_incentivized(IncentVideoPlacement.FreePrimary, null, "Ads_Reward_WelcomeBack_Free");
    }

    void OnWatchVideoForDoubleRewardButtonClick()
    {
        doubleCoinMode = true;
        RegisterVideoListener();
        IncentiveManager.Instance.show_incentivized(IncentVideoPlacement.FreePrimary, null, "Ads_Reward_WelcomeBack_X2");
    }

    /// <summary>
    /// Checks the saved premium balance, then deducts the price and adds three times the offline
    /// coins, flown in from the button; 15 regenerated coins give 45. alreadyClaimedReward is set
    /// before HideGUIPopup so the base 15 are not added on top. With too little premium currency
    /// only a toast shows and the popup stays open.
    /// </summary>
    void OnPurchaseTripleReawrdButtonClick()
    {
        if (SavedDataManager.playerCoreData.premiumCurrencyAmount >= tripleReawrdPurchasePrice)
        {
            alreadyClaimedReward = true;

            PlayerStats.Instance.AddAmount(PlayerResourceType.PremiumCurrency, -tripleReawrdPurchasePrice, PlayerResourceChangeType.TradeIn);
            PlayerStats.Instance.AddAmount(PlayerResourceType.PrimaryCurrency, 3 * offlineRegenAmount, PlayerResourceChangeType.RegenOffline);

            CollectResourcesManager.Instance.CollectResources(
                PlayerResourceType.PrimaryCurrency, offlineRegenAmount * 3,
                this.button_TriplePurchase.transform.localPosition, GUIManager.MainPage.PrimaryCurrencyIconLocation, GUIManager.MainPage.WidgetPrimary);

            HideGUIPopup();

            FlurryAnalysis.Instance.LogCashEvent("Cash_Welcomeback*3");
        }
        else
        {
            ToastHelper.Instance.ShowToast("2");
        }

    }

    #region Video Ad Listeners
    /// <summary>
    /// The Once slots are assigned rather than added to, so registering replaces any handlers
    /// already there; each listener clears all three when it fires.
    /// </summary>
    void RegisterVideoListener()
    {
        Platform.OnVideoAdsFailEventOnce = OnVideoFailedListener;
        Platform.OnVideoAdsSuccessEventOnce = OnVideoSuccessListener;
        Platform.OnVideoAdsSkippedEventOnce = OnVideoSkipListener;
    }

    void ClearVideoListener()
    {
        Platform.OnVideoAdsFailEventOnce = null;
        Platform.OnVideoAdsSuccessEventOnce = null;
        Platform.OnVideoAdsSkippedEventOnce = null;
    }

    /// <summary>
    /// Marks the reward claimed before hiding so HideGUIPopup does not grant the base amount. It
    /// then opens the reward dialog with 2 × offline in double mode (10 coins give 20), or offline
    /// + 20 otherwise (10 coins give 30).
    /// </summary>
    void OnVideoSuccessListener()
    {
        ClearVideoListener();

        alreadyClaimedReward = true;
        HideGUIPopup();

        if(doubleCoinMode)
        {
            GUIManager.IncentiveRewardDialog.Show(PlayerResourceType.PrimaryCurrency, 2 * offlineRegenAmount, true);
            FlurryAnalysis.Instance.LogADsIncentiveSuccessEvent("Ads_Reward_WelcomeBack_X2Success");
        }
        else
        {
            GUIManager.IncentiveRewardDialog.Show(PlayerResourceType.PrimaryCurrency, extraCoinReawrdAmount + offlineRegenAmount);
            FlurryAnalysis.Instance.LogADsIncentiveSuccessEvent("Ads_Reward_WelcomeBack_FreeSuccess");
        }

        OnHideCompleteEvent();
    }

    /// <summary>
    /// A failed or skipped video only drops the listeners; the dialog stays open and the base
    /// amount is still granted when it is later hidden.
    /// </summary>
    void OnVideoFailedListener()
    {
        ClearVideoListener();
    }

    void OnVideoSkipListener()
    {
        ClearVideoListener();
    }
    #endregion

    #region Shop Button

    void OnShopButtonClick()
    {
        GUIManager.ShopDialog.Show(ShopDataType.Coin);
    }

    /// <summary>
    /// The mask is hidden while the offer dialog shows and is turned back on by the callback handed
    /// to OfferPackDialog.Show.
    /// </summary>
    void OnWelcomePackButtonClick()
    {
        mask.gameObject.SetActive(false);
        GUIManager.OfferPackDialog.Show(OfferPackManager.WelcomePack, () =>
        {
            mask.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Hiding here leaves alreadyClaimedReward false, so the base offline coins are granted along
    /// with the purchase.
    /// </summary>
    void OnWelcomePackPurchaseSuccessListener()
    {
        HideGUIPopup();
    }
    #endregion

}
