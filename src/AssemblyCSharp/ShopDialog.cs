/*
 * Runs a shop popup that lists premium-currency purchase packs, coin packs bought with premium
 * currency, a free-coin bonus and a free premium-currency reward earned by watching a video ad.
 * Initialization wires the buttons and global events and binds each IAPManager shop data row to
 * its UI item. Show resets the scroll, scales the list in, optionally scrolls to a section and
 * sets the free-coin and free-cash button states. DragAmount keeps a cached vertical scroll
 * position in step with the scroll view so DOTween can animate it, and a finished scroll pulses
 * that section's items. Video reward callbacks are registered on the platform for a single ad and
 * cleared on any outcome.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class ShopDialog : GUIPopup 
{
    /// <summary>
    /// The cash button animates this scroll to a vertical drag amount of 0.4, and the coin button
    /// animates it to 1.
    /// </summary>
    [SerializeField, Header("Base")] private UIScrollView scrollView;
    /// <summary>
    /// Show asks only the free table to reposition and sets this root table's repositionNow to
    /// false.
    /// </summary>
    [SerializeField] private UITable tableRoot;
    [SerializeField] private UITable tableFree;

    [SerializeField] private Transform window;
    /// <summary>
    /// These are the local start positions for the fly-off animations of the free coin reward and
    /// the free cash reward.
    /// </summary>
    [SerializeField] private Transform freeCoinIconLocation;
    [SerializeField] private Transform freeCashIconLocation;

    [SerializeField, Header("Top")] private WidgetPlayerResource widgetPrimary;
    [SerializeField] private WidgetPlayerResource widgetPremium;
    [SerializeField] private UIButton button_Cash;
    [SerializeField] private UIButton button_Coin;

    [SerializeField, Header("Free")] private UIButton button_FreeCoin;
    [SerializeField] private UISprite sprite_VipIcon;
    [SerializeField] private UISprite sprite_FreeCoinBG;
    [SerializeField] private UILabel label_FreeCoinTimeRemaining;
    [SerializeField] private UIFlowLightCtl freeCoinFlowLightCtrl;
    [SerializeField] private GameObject gameObject_Claimable;
    [SerializeField] private UILabel label_CoinRewardAmount;
    [SerializeField] private UILabel label_CashRewardAmount;
    [SerializeField] private UISprite sprite_FreeCashBG;
    [SerializeField] private UIButton button_FreeCash;
    [SerializeField] private UISprite sprite_VideoIcon;
    [SerializeField] private UILabel label_AdNotAvailableSign;

    /// <summary>
    /// Indexed in parallel with IAPManager.shopData_CashGroup and Platform.coinSkus. Initialization
    /// binds one entry per data row, so this array needs at least as many entries as there are
    /// rows.
    /// </summary>
    [SerializeField, Header("Cash")] private ShopCashItem[] cashItem;

    [SerializeField, Header("Coin")] private ShopCoinItem[] coinItems;
    /// <summary>
    /// Holds one fly-off start position per coin pack, indexed like coinItems and
    /// shopData_CoinGroup.
    /// </summary>
    [SerializeField] private Transform[] coinLcoations;

    /// <summary>
    /// Total length of one item's pulse: half scales up to 1.1 and half scales back to 1. delay is
    /// multiplied by the item index, so with the default 0.04 the item at index 3 starts after 0.12
    /// s.
    /// </summary>
    [SerializeField, Header("Animation")] private float duration = 0.5f;
    [SerializeField] private float delay = 0.04f;
    /// <summary>
    /// Cached vertical scroll position. The setter pushes each value to the scroll view, which lets
    /// DOTween animate the scroll through this property.
    /// </summary>
    private float dragAmount;
    private float DragAmount
    {
        get
        {
            return dragAmount;
        }
        set
        {
            dragAmount = value;
            scrollView.SetDragAmount(0f, dragAmount, false);
        }
    }

    /// <summary>
    /// Show picks TimeEnd when the bonus is unclaimed and the countdown is over. Otherwise it picks
    /// Timing if network time was obtained, and Offline if it was not.
    /// </summary>
    public enum FreeCoinCountdownState
    {
        Offline,
        Timing,
        TimeEnd,
    }

    /// <summary>
    /// A single one-second wait, created during initialization and reused by every iteration of the
    /// free-cash availability poll.
    /// </summary>
    YieldInstruction yield_wait;

    /// <summary>
    /// Subscribes the button handlers and the VIP-level and video-ready events. It then binds each
    /// cash and coin data row to its item, passing an index-based click callback.
    /// </summary>
    protected override void AttemptInitializeGUIPopup()
    {   
		base.AttemptInitializeGUIPopup();
        EventDelegate.Add(button_FreeCoin.onClick,OnFreeCoinButtonClick);
        EventDelegate.Add(button_Cash.onClick, OnCashButtonClick);
        EventDelegate.Add(button_Coin.onClick, OnCoinButtonClick);
        //状态信息添加
        Progression.OnVipLevelChangeEvent += OnVipLevelChangeEvent;
        Platform.OnVideoAdsReadyEvent += OnVideoAdsReadyListener;
        EventDelegate.Add(button_FreeCash.onClick, OnFreeCashButtonClickVideo);

        for (int i = 0; i < MSingletonMonoBehaviour<IAPManager>.Instance.shopData_CashGroup.Count; i++)
        {
            cashItem[i].Initialzie(MSingletonMonoBehaviour<IAPManager>.Instance.shopData_CashGroup[i], OnCashItemButtonClick);
        }

        for (int i = 0; i < MSingletonMonoBehaviour<IAPManager>.Instance.shopData_CoinGroup.Count; i++)
        {
            coinItems[i].Initialize(MSingletonMonoBehaviour<IAPManager>.Instance.shopData_CoinGroup[i], OnCoinItemButtonClick);
        }

        // The back button starts at zero scale. GUIShowComplete_ForAnimation bounces it in, and
        // GUIHideComplete_ForAnimation zeroes it again.
        backButton.transform.localScale = Vector3.zero;

        yield_wait = new WaitForSeconds(1f);
    }

    /// <summary>
    /// Waits two fixed-update steps and then deactivates this popup's GameObject.
    /// </summary>
    IEnumerator Test()
    {
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        gameObject.SetActive(false);
    }
   
    /// <summary>
    /// 免费金币监听事件
    /// </summary>
    void OnFreeCoinButtonClick()
    {
        // Removes the FreeCoinsShop slide-in button, flies the VIP daily bonus from the free-coin
        // icon to the primary widget, and then tells IAPManager that the bonus was claimed.
        MSingletonMonoBehaviour<BonusItemSlideInButtonsManager>.Instance.hide_bonus_button_immediate("FreeCoinsShop");
        // The destination is the widget's world fly-off point converted into UI root local space,
        // matching the local-space start position.
        MSingletonMonoBehaviour<CollectResourcesManager>.Instance.CollectResources(PlayerResourceType.PrimaryCurrency, 
            MSingletonMonoBehaviour<Progression>.Instance.CurrentVIPData.daily_bonus, freeCoinIconLocation.localPosition, 
            GUIManager.UIRoot.transform.InverseTransformPoint(widgetPrimary.FlyoffDestination.position), 
            widgetPrimary, true, null, 31);
        MSingletonMonoBehaviour<IAPManager>.Instance.OnFreeCoinClaimedClick();
    }

    /// <summary>
    /// Tweens the drag amount from its current value to 0.4 over 0.4 seconds, then pulses the cash
    /// items.
    /// </summary>
    public void OnCashButtonClick()
    {
        // Syncing from the scroll view first makes the tween start where the user left the scroll,
        // not from a stale cached value.
        DragAmount = scrollView.GetDragAmountY();
        DOTween.To(() =>
        {
            return DragAmount;
        }, x =>
        {
            DragAmount = x;
        }, 0.4f, 0.4f).OnComplete(CashAnimation);
    }

    /// <summary>
    /// Works like the cash button, but tweens to drag amount 1 and pulses the coin items.
    /// </summary>
    private void OnCoinButtonClick()
    {
        DragAmount = scrollView.GetDragAmountY();
        DOTween.To(() =>
        {
            return DragAmount;
        }, x =>
        {
            DragAmount = x;
        }, 1f, 0.4f).OnComplete(CoinAnimation);
    }

	/// <summary>
	/// Hides the banner ad, shows the popup, refreshes the VIP icon and then sets up the scroll,
	/// the section jump and the free button states.
	/// </summary>
	public void Show(ShopDataType type)
	{
        Platform.HideAdsBanner();

        ShowInternal();
        sprite_VipIcon.spriteName = MSingletonMonoBehaviour<Progression>.Instance.CurrentVIPData.icon;
        panel.alpha = 1f;

        // DelayRest sets the drag amount to 0 on the next frame instead of immediately.
        StartCoroutine(DelayRest());

        // The list scales in from zero over 0.3 s, and the section scroll starts only after that.
        // Only Cash and Coin have a scroll; the other types leave the list at drag amount 0.
        scrollView.transform.localScale = Vector3.zero;
        scrollView.transform.DOScale(1f, 0.3f).OnComplete(() =>
        {
            switch (type)
            {
                case ShopDataType.Investment:
                {

                }
                break;
                case ShopDataType.Cash:
                {
                    OnCashButtonClick();
                }
                break;
                case ShopDataType.Boosts:
                {

                }
                break;
                case ShopDataType.Coin:
                {
                    OnCoinButtonClick();
                }
                break;
                case ShopDataType.Free:
                {

                }
                break;
            default:
                break;
            }
        });

        // If today's bonus is already claimed, the state falls through to Timing or Offline,
        // depending on whether network time was fetched.
        if (!SavedDataManager.playerSave.isFreeCoinClaimed && MSingletonMonoBehaviour<IAPManager>.Instance.IsFreeCoinCountdownOver)
        {
            SetFreeCoinCountdownState(FreeCoinCountdownState.TimeEnd);
        }
        else
        {
            if (MSingletonMonoBehaviour<TimeManager>.Instance.IsGetNetworkTimeSuccessfully)
            {
                SetFreeCoinCountdownState(FreeCoinCountdownState.Timing);
            }
            else
            {
                SetFreeCoinCountdownState(FreeCoinCountdownState.Offline);
            }
        }

        widgetPrimary.Actuate();
        widgetPremium.Actuate();

        UpdateFreeCashButtonDisplay();

        // Only the free table is asked to reposition on each show.
        tableFree.repositionNow = true;
        tableRoot.repositionNow = false;
	}

    /// <summary>
    /// Waits one frame, then assigns 0 through DragAmount, which also moves the scroll view.
    /// </summary>
    IEnumerator DelayRest()
    {
        yield return null;
        DragAmount = 0f;
    }

    /// <summary>
    /// Restores the banner ad only when the current page is MainPage, then refreshes both currency
    /// widgets.
    /// </summary>
    public override void HideGUIPopup(Action onHideComplete = null)
	{
		base.HideGUIPopup(onHideComplete);
        if(GUIPage.CurrentPage is MainPage)
        {
            Platform.ShowAdsBanner();
        }
        widgetPrimary.Actuate();
        widgetPremium.Actuate();
    }

    protected override void GUIShowComplete()
    {
        base.GUIShowComplete();
    }

    protected override void GUIHideComplete()
    {
        base.GUIHideComplete();
    }

    /// <summary>
    /// Replaces the "..." placeholder that the Timing state puts into the countdown label.
    /// </summary>
    public void UpdateFreeCoinTimeRemaining(string time)
    {
        label_FreeCoinTimeRemaining.text = time;
    }

    /// <summary>
    /// Reinitializes the flow light, then sets the background, flow light and button interactivity
    /// for the given state. Whatever the state, it also refreshes both reward labels from the
    /// current VIP daily bonus and the fixed free-cash amount.
    /// </summary>
    public void SetFreeCoinCountdownState(FreeCoinCountdownState state)
    {
        freeCoinFlowLightCtrl.Initialize();
        switch (state)
        {
            // Offline and Timing both disable the button, stop the flow light and use the same
            // background; their label text differs.
            case FreeCoinCountdownState.Offline:
                {
                    sprite_FreeCoinBG.spriteName = "button_g03";
                    freeCoinFlowLightCtrl.StopFlow();
                    button_FreeCoin.enabled = false;
                    label_FreeCoinTimeRemaining.text = "Offline";
                }
                break;
            case FreeCoinCountdownState.Timing:
                {
                    sprite_FreeCoinBG.spriteName = "button_g03";
                    freeCoinFlowLightCtrl.StopFlow();
                    button_FreeCoin.enabled = false;
                    label_FreeCoinTimeRemaining.text = "...";
                    label_FreeCoinTimeRemaining.gameObject.SetActive(true);
                    gameObject_Claimable.gameObject.SetActive(false);
                }
                break;
            // TimeEnd is the only state that enables the button, shows the claimable marker and
            // plays the flow light.
            case FreeCoinCountdownState.TimeEnd:
                {
                    sprite_FreeCoinBG.spriteName = "button_g02";
                    freeCoinFlowLightCtrl.PlayFlow();
                    label_FreeCoinTimeRemaining.gameObject.SetActive(false);
                    gameObject_Claimable.gameObject.SetActive(true);
                    button_FreeCoin.enabled = true;
                }
                break;
            default:
                break;
        }

        label_CoinRewardAmount.text = "+" + MSingletonMonoBehaviour<Progression>.Instance.CurrentVIPData.daily_bonus.ToString();
        int cashAmount = Constant.VideoReward.FREE_CASH_A;
        label_CashRewardAmount.text = "+" + cashAmount.ToString();
    }

    /// <summary>
    /// Buys the premium-currency pack at this index through the platform SKU at the same index.
    /// Without network access it shows a toast and returns, unless test mode is on.
    /// </summary>
    void OnCashItemButtonClick(int index)
    {
        if (!Platform.CheckNetworkAccess() && !MSingletonMonoBehaviour<AppMain>.Instance.testMode)
        {
            MSingletonMonoBehaviour<ToastHelper>.Instance.ShowToast("6");
            return;
        }
        // Real billing runs only outside test mode. In the editor or in test mode, success is
        // reported directly to OnPurchaseSuccess.
        if (!MSingletonMonoBehaviour<AppMain>.Instance.testMode)
        {
            Platform.Billing(Platform.coinSkus[index]);
        }
        if (UnityEngine.Application.isEditor || MSingletonMonoBehaviour<AppMain>.Instance.testMode)
        {
            Platform.Instance.OnPurchaseSuccess(Platform.coinSkus[index]);
        }
    }

    /// <summary>
    /// Trades premium currency for a coin pack. Here price holds the player's premium balance and
    /// consumeCash holds the pack's price. The trade runs only if the balance covers the price;
    /// otherwise the not-enough-cash dialog opens.
    /// </summary>
    void OnCoinItemButtonClick(int index)
    {
        int price = MSingletonMonoBehaviour<PlayerStats>.Instance.GetAmount(PlayerResourceType.PremiumCurrency);
        int consumeCash = MSingletonMonoBehaviour<IAPManager>.Instance.shopData_CoinGroup[index].coinData.price;
        if (price >= consumeCash)
        {
            int propCount = MSingletonMonoBehaviour<IAPManager>.Instance.shopData_CoinGroup[index].coinData.coinAmount;
            // The pack's coins are scaled by the VIP coin_packages multiplier and rounded, so 300
            // coins with a 1.2 multiplier become 360.
            propCount = Mathf.RoundToInt(MSingletonMonoBehaviour<Progression>.Instance.CurrentVIPData.coin_packages * propCount);
            // Both balance changes are recorded as TradeIn and are applied before the fly-off
            // animation starts.
            MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(PlayerResourceType.PremiumCurrency, -consumeCash, PlayerResourceChangeType.TradeIn);
            MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(PlayerResourceType.PrimaryCurrency, propCount, PlayerResourceChangeType.TradeIn);
            MSingletonMonoBehaviour<CollectResourcesManager>.Instance.CollectResources(PlayerResourceType.PrimaryCurrency,propCount, coinLcoations[index].localPosition,
                GUIManager.UIRoot.transform.InverseTransformPoint(widgetPrimary.FlyoffDestination.position),widgetPrimary,true,null,31);
            GUIManager.PlayGUISound(GUIManager.PurchaseSuccessClip);
            // The analytics event is chosen by the price paid; any other price logs nothing.
            if (consumeCash == 10)// 50金币
            {
                FlurryAnalysis.Instance.LogCashEvent("Cash_Shop_50");
            }
            else if (consumeCash == 50)// 300
            {
                FlurryAnalysis.Instance.LogCashEvent("Cash_Shop_300");
            }
            else if (consumeCash == 200)//1500
            {
                FlurryAnalysis.Instance.LogCashEvent("Cash_Shop_1500");
            }
        }
        else
        {
            GUIManager.NotEnoughCashDialog.Show(true);
        }
    }

    /// <summary>
    /// Keeps the free-coin reward label and the VIP icon current when the VIP level changes after
    /// initialization.
    /// </summary>
    void OnVipLevelChangeEvent()
    {
        label_CoinRewardAmount.text = "+" + MSingletonMonoBehaviour<Progression>.Instance.CurrentVIPData.daily_bonus.ToString();
        sprite_VipIcon.spriteName = MSingletonMonoBehaviour<Progression>.Instance.CurrentVIPData.icon;
    }

    void OnVideoAdsReadyListener()
    {
        UpdateFreeCashButtonDisplay();
    }

    /// <summary>
    /// 免费增钻-------视频
    /// </summary>
    public void OnFreeCashButtonClickVideo()
    {
        // Requires both a loaded video ad and an available FreePremium placement. If either is
        // missing, a toast is shown and no listener is registered.
        if (!Platform.IsVideoAdsReady() || !MSingletonMonoBehaviour<IncentivizedInfo>.Instance.placement_available(IncentVideoPlacement.FreePremium))
        {
            MSingletonMonoBehaviour<ToastHelper>.Instance.ShowToast("8");
            return;
        }
        // Listeners are registered just before the ad is shown, so the one-shot success, fail and
        // skip callbacks reach this dialog.
        RegisterVideoListener();
        MSingletonMonoBehaviour<IncentiveManager>.Instance.show_incentivized(IncentVideoPlacement.FreePremium, flurryEventName: "Ads_Reward_ShopCash");
    }

    /// <summary>
    /// 为视频免费功能动态添加监听
    /// </summary>
    private void RegisterVideoListener()
    {
        // Uses assignment, which replaces any one-shot handlers set before.
        Platform.OnVideoAdsFailEventOnce = OnVideoFailedListener;
        Platform.OnVideoAdsSuccessEventOnce = OnVideoSuccessListener;
        Platform.OnVideoAdsSkippedEventOnce = OnVideoSkipListener;
    }

    /// <summary>
    /// 视频免费功能监听的动态清除
    /// </summary>
    private void ClearVideoListener()
    {
        // Each outcome handler calls this, so these callbacks stop pointing at this dialog once
        // the ad finishes.
        Platform.OnVideoAdsFailEventOnce = null;
        Platform.OnVideoAdsSuccessEventOnce = null;
        Platform.OnVideoAdsSkippedEventOnce = null;
    }

    /// <summary>
    /// 视频播放成功回调处理逻辑
    /// </summary>
    private void OnVideoSuccessListener()
    {
        FlurryAnalysis.Instance.LogADsIncentiveSuccessEvent("Ads_Reward_ShopCashSuccess");
        ClearVideoListener();

        // Flies the fixed free-cash amount from the free-cash icon to the premium widget and adds
        // it as an IncentiveAd change. It then refreshes the button display.
        int cashAmount = Constant.VideoReward.FREE_CASH_A;
        MSingletonMonoBehaviour<CollectResourcesManager>.Instance.CollectResources(PlayerResourceType.PremiumCurrency, cashAmount,
                freeCashIconLocation.localPosition, GUIManager.UIRoot.transform.InverseTransformPoint(widgetPremium.FlyoffDestination.position),
                widgetPremium, flyoffTextDepth: 31);
        MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(PlayerResourceType.PremiumCurrency, cashAmount, PlayerResourceChangeType.IncentiveAd);
        UpdateFreeCashButtonDisplay();
    }
    /// <summary>
    /// 视频播放失败处理逻辑
    /// </summary>
    private void OnVideoFailedListener()
    {
        ClearVideoListener();
    }
    /// <summary>
    /// 视频播放中断处理逻辑
    /// </summary>
    private void OnVideoSkipListener()
    {
        ClearVideoListener();
    }

    /// <summary>
    /// 钻石动画
    /// </summary>
    void CashAnimation()
    {
        // Gives each item its own sequence that scales to 1.1 and back over duration, started
        // delay times the index later, which makes the items pulse in a cascade.
        for (int i = 0; i < cashItem.Length; i++)
        {
            Sequence s = DOTween.Sequence();
            s.Append(cashItem[i].transform.DOScale(1.1f, duration / 2));
            s.Append(cashItem[i].transform.DOScale(1f, duration / 2));
            s.SetDelay(delay * i);
        }
    }

    /// <summary>
    /// 金币动画
    /// </summary>
    void CoinAnimation()
    {
        // Applies the same staggered pulse as CashAnimation to the coin items.
        for (int i = 0; i < coinItems.Length; i++)
        {
            Sequence s = DOTween.Sequence();
            s.Append(coinItems[i].transform.DOScale(1.1f, duration / 2));
            s.Append(coinItems[i].transform.DOScale(1f, duration / 2));
            s.SetDelay(delay * i);
        }
    }

    /// <summary>
    /// Runs the normal show completion, then bounces the back button up from the zero scale set
    /// during initialization.
    /// </summary>
    void GUIShowComplete_ForAnimation()
    {
        GUIShowComplete();
        backButton.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBounce);
    }

    void GUIHideComplete_ForAnimation()
    {
        GUIHideComplete();
        backButton.transform.localScale = Vector3.zero;
    }

    #region FreeCash Video
    /// <summary>
    /// 更新视频免费按钮显示状态
    /// </summary>
    private void UpdateFreeCashButtonDisplay()
    {
        // When the placement is available, the video icon shows, its tint and the background
        // follow whether an ad is loaded, and any running poll is stopped. Otherwise the
        // not-available sign shows and the poll starts.
        bool available = MSingletonMonoBehaviour<IncentivizedInfo>.Instance.placement_available(IncentVideoPlacement.FreePremium);
        sprite_VideoIcon.gameObject.SetActive(available);
        label_AdNotAvailableSign.gameObject.SetActive(!available);
        if (available)
        {
            bool ready = Platform.IsVideoAdsReady();
            sprite_FreeCashBG.spriteName = ready ? "button_g02" : "button_g03";
            sprite_VideoIcon.color = ready ? Color.white : Color.gray;
            // The poll is started and stopped by its name string, so this StopCoroutine call
            // matches the coroutine started by name below.
            StopCoroutine("CheckFreeCashIncentVideoAvailable");
        }
        else
        {
            sprite_FreeCashBG.spriteName = "button_g03";
            StartCoroutine("CheckFreeCashIncentVideoAvailable");
        }
    }

    /// <summary>
    /// Checks the placement once per second and refreshes the display as soon as the placement
    /// becomes available.
    /// </summary>
    IEnumerator CheckFreeCashIncentVideoAvailable()
    {
        while (!MSingletonMonoBehaviour<IncentivizedInfo>.Instance.placement_available(IncentVideoPlacement.FreePremium))
        {
            yield return yield_wait;
        }
        UpdateFreeCashButtonDisplay();
    }
    #endregion
}
