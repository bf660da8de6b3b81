/*
 * Drives one shop row for a timed boost. Initialize fills the static labels from the boost and
 * wires the purchase button. UpdateDisplay reflects the active state and the time left. A purchase
 * spends premium currency to extend a boost that is already active, and a flow light and a scale
 * pulse on the time label give feedback.
 */
using UnityEngine;
using DG.Tweening;
using AK;

public class GUITimedBoostItem : MonoBehaviour
{
    [SerializeField]
    private UILabel label_DisplayName;
    [SerializeField]
    private UISprite sprite_BoostIcon;
    [SerializeField]
    private UILabel label_DisplayAddDuration;
    [SerializeField]
    private UILabel label_Cost;
    [SerializeField]
    private UILabel label_Info;
    [SerializeField]
    private UIButton button_Purchase;
    [SerializeField]
    private UISprite sprite_ButtonBG;
    [SerializeField]
    private UISprite sprite_Cash;


    [SerializeField]
    private UILabel label_TimeRemaining;
    [SerializeField]
    private GameObject activeFX;
    [SerializeField]
    private UITweener activeTweener;

    [SerializeField]
    private UIFlowLightCtl flowLight;

    /// <summary>
    /// Set by Initialize; every other method reads it, so Initialize must run first.
    /// </summary>
    private TimedBoostBase currentTimedBoost;
    /// <summary>
    /// Stops the flow light half a second after the latest purchase.
    /// </summary>
    private AK.Timer timer;

    public void Initialize(TimedBoostBase timedBoost)
    {
        currentTimedBoost = timedBoost;

        label_DisplayName.text = currentTimedBoost.DisplayName;
        sprite_BoostIcon.spriteName = currentTimedBoost.IconName;
        label_DisplayAddDuration.text = currentTimedBoost.DisplayAddDuration;
        label_Cost.text = currentTimedBoost.CostPremium.ToString();
        label_Info.text = currentTimedBoost.InfoText;

        EventDelegate.Add(button_Purchase.onClick, OnPurchaseButtonClick);

        flowLight.Initialize();
        flowLight.StopFlow();
    }

    /// <summary>
    /// The active state drives the time label colour, the button and cash sprites, the glow object
    /// and the looping tweener. activeFX is switched only when its current state differs from the
    /// wanted one.
    /// </summary>
    public void UpdateDisplay()
    {
        bool isActive = currentTimedBoost.IsActive;
        bool isExtendLegal = currentTimedBoost.IsActive && currentTimedBoost.UserExtendable;
        label_TimeRemaining.text = DateTimeUtilities.get_formatted_time_span(currentTimedBoost.SecondsRemaining);
        label_TimeRemaining.color = isActive ? Color.white : Color.black;
        sprite_ButtonBG.spriteName = isActive ? "button_g02" : "button_g03";
        sprite_Cash.spriteName = isActive ? "cash" : "cash_hui";

        if (isActive != activeFX.activeInHierarchy)
        {
            activeFX.SetActive(isActive);
        }
        if (activeTweener.enabled)
        {
            // Disabling the tweener leaves the transform at whatever scale it had reached, so the
            // scale is put back to one.
            if (!isActive)
            {
                activeTweener.enabled = false;
                activeTweener.transform.localScale = Vector3.one;
            }
        }
        else
        {
            if (isActive)
            {
                activeTweener.enabled = true;
            }
        }
    }

    public void Actuate()
    {
        label_TimeRemaining.transform.localScale = Vector3.one;
        sprite_BoostIcon.transform.localScale = Vector3.one;
    }


    /// <summary>
    /// Purchases only extend a boost that is already active. With too little premium currency, the
    /// cash shop opens and nothing is spent.
    /// </summary>
    private void OnPurchaseButtonClick()
    {
        if (!currentTimedBoost.IsActive)
        {
            return;
        }

        // 消费
        int costPremium = currentTimedBoost.CostPremium;
        if (SavedDataManager.playerCoreData.premiumCurrencyAmount < costPremium)
        {
            GUIManager.ShopDialog.Show(ShopDataType.Cash);
            return;
        }
        // The cost is deducted as a negative amount tagged as a boost purchase, and then the boost
        // is triggered.
        PlayerStats.Instance.AddAmount(PlayerResourceType.PremiumCurrency, -costPremium, PlayerResourceChangeType.BoostPurchase);
        currentTimedBoost.trigger(1f);

        flowLight.PlayFlow();

        label_TimeRemaining.transform.localScale = Vector3.one;
        // DOComplete finishes any earlier pulse first. The new pulse grows the label to 1.5 over
        // 0.5 s and yoyos back, ending at scale one after 1 s.
        label_TimeRemaining.transform.DOComplete();
        label_TimeRemaining.transform.DOScale(1.5f, 0.5f).SetLoops(2, LoopType.Yoyo);

        // Cancelling the previous timer keeps an earlier purchase's timer from stopping the light
        // that a later purchase has just started.
        if (timer != null)
        {
            timer.Cancel();
        }
        timer = AK.Timer.Register( 0.5f, () => { flowLight.StopFlow(); } );
        FlurryAnalysis.Instance.LogExtendBoost(currentTimedBoost.DataID);
    }


    /// <summary>
    /// Toggles the tweener the same way UpdateDisplay does, but always sets activeFX. It is reached
    /// only through the two context menu entries below.
    /// </summary>
    private void OnActiveChange(bool isActive)
    {
        Debug.Log(isActive);
        activeFX.SetActive(isActive);
        if (activeTweener.enabled)
        {
            if (!isActive)
            {
                activeTweener.enabled = false;
                activeTweener.transform.localScale = Vector3.one;
            }
        }
        else
        {
            if (isActive)
            {
                activeTweener.enabled = true;
            }
        }
    }

    [ContextMenu("Debug Trigger")]
    private void DebugTrigger()
    {
        OnActiveChange(true);
    }

    [ContextMenu("Debug Deactuate")]
    private void DebugDeactuate()
    {
        OnActiveChange(false);
    }
}
