/*
 * Displays one offer pack with a purchase button, activating the template that matches the pack
 * type and handing it the purchase widget, back button and button scale. Show stores the pack,
 * subscribes to its purchase success, hides the ads banner and keeps the back button and escape
 * key locked for two seconds. A successful purchase calls HideGUIPopup, which unsubscribes and
 * restores the banner on the main page. The scale-out runs in GUIHideComplete before the base hide
 * completes and the templates are reset.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class OfferPackDialog : GUIPopup
{
    [SerializeField]
    private Transform window;

    [SerializeField]
    private UIButton button_Purchase;

    [SerializeField]
    private GUIOfferPackTemplate skillPack;

    [SerializeField]
    private GUIOfferPackTemplate welcomePack;
 
    [SerializeField]
    private UISprite sprite_BackButton;

    OfferPack           currentOfferPack;
    UIWidget            widget_Purchase;
    UIButtonScale       buttonScale_Purchase;

    protected override void AttemptInitializeGUIPopup()
    {
        widget_Purchase     = button_Purchase.GetComponent<UIWidget>();
        buttonScale_Purchase = button_Purchase.GetComponent<UIButtonScale>();
        EventDelegate.Add(button_Purchase.onClick, OnPurchaseButtonClick);

        base.AttemptInitializeGUIPopup();

        skillPack.gameObject.SetActive(false);
        welcomePack.gameObject.SetActive(false);
    }

    IEnumerator Test()
    {
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();

        this.gameObject.SetActive(false);

        skillPack.gameObject.SetActive(false);
        welcomePack.gameObject.SetActive(false);
    }

    public void Show(OfferPack offerPack, System.Action onHide = null)
    {
        // Recharge packs get panel depth 30 and other packs 25, so a recharge pack's panel sorts
        // above a depth-25 one.
        panel.depth = offerPack is RechargePack ? 30 : 25;

        Platform.HideAdsBanner();

        ShowInternal(onHide);

        this.currentOfferPack = offerPack;
        // None activates no template, since both are deactivated at initialization and after every
        // hide.
        switch (offerPack.Type)
        {
            case OfferPackType.None: break;
            case OfferPackType.SkillPack:
                {
                    skillPack.gameObject.SetActive(true);
                    skillPack.Actuate(widget_Purchase, backButton, buttonScale_Purchase);
                } break;

            case OfferPackType.WelcomePack:
                {
                    welcomePack.gameObject.SetActive(true);
                    welcomePack.Actuate(widget_Purchase, backButton, buttonScale_Purchase);
                } break;
        }

        window.localScale = Vector3.zero;
        window.DOScale(1, 0.4f).SetEase(Ease.OutBack);

        currentOfferPack.OnPurchaseSuccessEvent += OnPurchaseSuccessListener;

        GUIManager.LockEscapeButton = true;
        backButton.gameObject.SetActive(false);

        // Escape stays locked and the back button hidden until DelayQuitButton runs two seconds
        // later.
        MonoBehaviourProxy.ExecuteAfterDelay(2.0f, DelayQuitButton);
    }

    void DelayQuitButton()
    {
        GUIManager.LockEscapeButton = false;
        backButton.gameObject.SetActive(true);
        sprite_BackButton.transform.localScale = Vector3.zero;
        // SetUpdate(true) makes the back button's pop-in tween run independently of
        // Time.timeScale.
        sprite_BackButton.transform.DOScale(Vector3.one, 0.5f)
            .SetEase(Ease.OutBack)
            .SetUpdate(true)
            ;
    }

    public override void HideGUIPopup(System.Action onHideComplete = null)
    {
        base.HideGUIPopup(onHideComplete);

        if (GUIPage.CurrentPage is MainPage)
            Platform.ShowAdsBanner();

        // Pairs with the subscription in Show; currentOfferPack is assigned there, so this relies
        // on Show having run first.
        currentOfferPack.OnPurchaseSuccessEvent -= OnPurchaseSuccessListener;
    }

    protected override void GUIHideComplete()
    {
        window.DOScale(0, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            base.GUIHideComplete();

            // Scale and template activation are reset so the next Show starts from a neutral
            // window and activates only the template for its pack.
            window.localScale = Vector3.one;
            skillPack.gameObject.SetActive(false);
            welcomePack.gameObject.SetActive(false);
        });
    }

    private void OnPurchaseButtonClick()
    {
        currentOfferPack.LaunchPurchase();
    }

    private void OnPurchaseSuccessListener()
    {
        HideGUIPopup();
    }
}
