using UnityEngine;
using System;
using System.Collections.Generic;

// Lists one GUIPrizeCollectionItem per prize collection of PrizeManager, unlocked and highest sort weight first.
public class PrizeCollectionPage : GUIPage
{
    [SerializeField]
    private UIButton button_PrimaryCurrency;
    [SerializeField]
    private UIButton button_PremiumCurrency;
    [Header("Player Resource Widget")]
    [SerializeField]
    private WidgetPlayerResource widgetPrimary;
    [SerializeField]
    private WidgetPlayerResource widgetPremium;
    [Header("Body")]
    [SerializeField]
    private UIScrollView scrollView;
    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private GUIPrizeCollectionItem collectionItemTemplate;

    private List<GUIPrizeCollectionItem> collectionItems;

    protected override void AttemptInitializeGUIPopup()
    {
        EventDelegate.Add(button_PrimaryCurrency.onClick, MSingletonMonoBehaviour<GUIManager>.Instance.OnPrimaryCurrencyClick);
        EventDelegate.Add(button_PremiumCurrency.onClick, MSingletonMonoBehaviour<GUIManager>.Instance.OnPremiumCurrencyClick);

        List<Collection> collections = new List<Collection>(PrizeManager.Instance.Collections);
        collections.Sort((Collection a, Collection b) => b.SortWeight.CompareTo(a.SortWeight));

        collectionItems = new List<GUIPrizeCollectionItem>();
        collectionItems.Add(collectionItemTemplate);
        for (int i = 1; i < collections.Count; i++)
        {
            collectionItems.Add(NGUITools.AddChild(grid.gameObject, collectionItemTemplate.gameObject).GetComponent<GUIPrizeCollectionItem>());
        }
        for (int i = 0; i < collections.Count; i++)
        {
            collectionItems[i].Initialize(collections[i]);
        }

        grid.repositionNow = true;
        scrollView.ResetPosition();

        base.AttemptInitializeGUIPopup();
    }

    public void Show(Action onHide)
    {
        Platform.HideAdsBanner();
        widgetPrimary.Actuate();
        widgetPremium.Actuate();
        ShowInternal(onHide);

        for (int i = 0; i < collectionItems.Count; i++)
        {
            collectionItems[i].UpdateDisplay();
            collectionItems[i].UpdateStars(false);
        }
        grid.repositionNow = true;
        scrollView.SetDragAmount(0f, 0f, false);
    }

    public override void HideGUIPopup(Action onHideCompleteCallback = null)
    {
        base.HideGUIPopup(onHideCompleteCallback);

        for (int i = 0; i < collectionItems.Count; i++)
        {
            collectionItems[i].OnPrizeCollectionPageCloseListener();
        }
    }

    protected override void GUIHideComplete()
    {
        base.GUIHideComplete();

        widgetPrimary.Deactuate();
        widgetPremium.Deactuate();
        PrizelineSpawnEffect.Instance.on_prizeline_screen_closed_listener();
    }
}
