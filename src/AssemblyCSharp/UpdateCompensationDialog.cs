/*
 * Shows a popup that grants a compensation of coins and premium currency. Show stores the amounts,
 * hides the origin of any zero amount, centers the other one and scales the window in. Any hide,
 * including the Collect button, flies both amounts to the main page widgets, adds them to the
 * balances, and scales the window out before running the base hide. The onHideComplete action
 * given to Show is kept and invoked after base completion.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class UpdateCompensationDialog : GUIPopup
{
	
    [SerializeField] private UILabel label_Desc;
    [SerializeField] private UILabel label_Cash;
    [SerializeField] private Transform location_CashOrigin;
    [SerializeField] private UILabel label_Coin;
    [SerializeField] private Transform location_CoinOrigin;
    [SerializeField] private UIButton button_Collect;
    [SerializeField] private Transform window;

    private int coinAmount;
    private int cashAmount;
    private Action onHideCompleteAction;

    protected override void AttemptInitializeGUIPopup()
    {   
		base.AttemptInitializeGUIPopup();
        EventDelegate.Add(button_Collect.onClick, OnCollectButtonClick);
    }

    /// <summary>
    /// A zero amount hides its origin and moves the other origin to x 0: coinAmount 100 with
    /// cashAmount 0 leaves only the coin origin, centered. A null desc keeps the label's existing
    /// text.
    /// </summary>
    public void Show(int coinAmount, int cashAmount, string desc = null,Action onHide = null, Action onHideComplete = null)
    {
        ShowInternal(onHide);
        if (cashAmount == 0)
        {
            location_CashOrigin.gameObject.SetActive(false);
            location_CoinOrigin.SetLocalPosX(0f);
        }
        if (coinAmount == 0)
        {
            location_CoinOrigin.gameObject.SetActive(false);
            location_CashOrigin.SetLocalPosX(0f);
        }
        if (desc != null)
        {
            label_Desc.text = desc;
        }

        // HideGUIPopup grants these stored amounts.
        this.coinAmount = coinAmount;
        this.cashAmount = cashAmount;

        label_Coin.text = coinAmount.ToString();
        label_Cash.text = cashAmount.ToString();
        window.localScale = Vector3.zero;
        window.DOScale(1f, 0.4f).SetEase(Ease.OutBack);

        onHideCompleteAction = onHideComplete;
    }

    /// <summary>
    /// Grants happen on every hide, not only on Collect. The base hide runs only when the 0.3 s
    /// scale-out tween completes.
    /// </summary>
    public override void HideGUIPopup(Action onHideComplete = null)
    {
        MSingletonMonoBehaviour<CollectResourcesManager>.Instance.CollectResources(PlayerResourceType.PrimaryCurrency, 
            coinAmount, location_CoinOrigin.localPosition, GUIManager.MainPage.PrimaryCurrencyIconLocation, 
            GUIManager.MainPage.WidgetPrimary, flyoffTextDepth: 31);
        MSingletonMonoBehaviour<CollectResourcesManager>.Instance.CollectResources(PlayerResourceType.PremiumCurrency, 
            cashAmount, location_CashOrigin.localPosition, GUIManager.MainPage.PremiumCurrencyIconLocation, 
            GUIManager.MainPage.WidgetPremium, flyoffTextDepth: 31);
        MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(PlayerResourceType.PrimaryCurrency, coinAmount, PlayerResourceChangeType.Compensation);
        MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(PlayerResourceType.PremiumCurrency, cashAmount, PlayerResourceChangeType.Compensation);

        window.DOScale(0f, 0.3f).SetEase(Ease.InBack).OnComplete(()=>
        {
            base.HideGUIPopup(onHideComplete);
        });
    }

    /// <summary>
    /// Invokes the action stored by Show, after the base completion.
    /// </summary>
    protected override void GUIHideComplete()
    {

        base.GUIHideComplete();
        if (onHideCompleteAction != null)
        {
            onHideCompleteAction();
        }
    }


    void OnCollectButtonClick()
    {
        HideGUIPopup();
    }


}
