/*
 * Runs the badge collection screen. On initialization it wires the currency and purchase buttons,
 * builds one GUIBadgeTheme per BadgeManager theme by reusing the template as the first entry and
 * cloning it for the rest, and lays out the grid. Show refreshes the star item and every theme and
 * starts the resource widgets. While badges are unlocked it also starts a once-per-second timer
 * that updates the countdown and purchase price; the hide-complete path stops widgets and timer. A
 * coroutine delayed by one frame reapplies model clipping and the scroll position after the grid
 * has been flagged for repositioning.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class BadgeCollectionPage : GUIPage 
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
    [SerializeField]
    private WidgetPlayerResource widgetBadgeStars;
    [Header("Spawn Timer")]
    [SerializeField]
    private UILabel label_Countdown;
    [SerializeField]
    private UIButton button_Purchase;
    [SerializeField]
    private UILabel label_PurchasePrice;
    [Header("Body")]
    [SerializeField]
    private UIScrollView scrollView;
    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private GUIBadgeTheme badgeThemeTemplate;
    [SerializeField]
    private Transform comingSoonIcon;
    [SerializeField]
    private ModelClip modleClip;
    [SerializeField]
    private GUIStarCollectItem startCollectItem;
    public GUIStarCollectItem StartCollectItem {
        get {
            return startCollectItem;
        }
    }

    /// <summary>
    /// Holds the template at index 0, followed by its clones in theme order.
    /// </summary>
    private List<GUIBadgeTheme> badgeThemeList;
    /// <summary>
    /// A looping one-second timer registered in ActuateWidget and cancelled in DeactuateWidhet.
    /// </summary>
    private AK.Timer purchaseButtonUpdateTimer;

    protected override void AttemptInitializeGUIPopup() 
    {
        EventDelegate.Add(button_PrimaryCurrency.onClick, MSingletonMonoBehaviour<GUIManager>.Instance.OnPrimaryCurrencyClick );
        EventDelegate.Add(button_PremiumCurrency.onClick, MSingletonMonoBehaviour<GUIManager>.Instance.OnPremiumCurrencyClick );

        badgeThemeList = new List<GUIBadgeTheme>();
        
        startCollectItem.Initialize();

        button_Purchase.gameObject.SetActive( true );
        EventDelegate.Add(button_Purchase.onClick, OnPurchaseButtonClick);

        // update all items.
        List<BadgeTheme> list = MSingletonMonoBehaviour<BadgeManager>.Instance.ThemeSet.AllBadgeThemes;
        // The template is reused as the entry for theme 0, so the theme set needs at least one
        // theme. Clone i is initialized with theme i and its index.
        badgeThemeList.Add( badgeThemeTemplate );
        for( int i = 1; i < list.Count; i++ )
        {
            GUIBadgeTheme theme = NGUITools.AddChild( grid.gameObject, badgeThemeTemplate.gameObject ).GetComponent<GUIBadgeTheme>();
            badgeThemeList.Add( theme );
            theme.Initialize( list[i], i );
        }
        // The template is initialized only after cloning, so clones copy it as it was before its
        // own Initialize call.
        badgeThemeTemplate.Initialize( list[0], 0 );
        
        // AddChild appends clones after the coming-soon icon, so the icon is moved back to the end
        // of the grid's children.
        comingSoonIcon.SetAsLastSibling();
        
        grid.repositionNow = true;
        scrollView.ResetPosition();
        
        base.AttemptInitializeGUIPopup();
    }
    public void ResetClipRange()
    {
        modleClip.Clip( ModelClipType.BadgeCollectionPage );
    }
    public void Show(Action onHide)
    {
        Platform.HideAdsBanner();
        ActuateWidget();
        ShowInternal(onHide);
        startCollectItem.UpdateDisplay();
        for (int i = 0; i < badgeThemeList.Count; i++) 
        {
            badgeThemeList[i].UpdateChestAnimation();
            badgeThemeList[i].UpdateDisplay();
        }
        // Reposition is only flagged here. DelayReset waits one frame before clipping and
        // resetting the scroll so that the layout pass has a chance to run first.
        grid.repositionNow = true;
        StartCoroutine( DelayReset() );
    }
    private IEnumerator DelayReset()
    {
        yield return null;
        modleClip.Clip( ModelClipType.BadgeCollectionPage );
        scrollView.SetDragAmount (0f, 0f, false);
    }
    private void GUIShowComplete_ForAnimation() 
    {
        GUIShowComplete();
        // The back button grows from the zero scale set on hide, with a bounce.
        backButton.transform.DOScale( 1f, 0.5f ).SetEase( Ease.OutBounce );
    }
    private void GUIHideComplete_ForAnimation() 
    {
        GUIHideComplete();
        backButton.transform.localScale = Vector3.zero;
        DeactuateWidhet();
    }

    #region Purchase button.
    private void OnPurchaseButtonClick()
    {
        BadgePurchaseConfirmDialog dialog = GUIManager.BadgePurchaseConfirmDialog;
        // Confirming in the dialog also closes this page, with no hide callback.
        Action CloseBadgeCollectionDialog = ()=>{
            HideGUIPopup(null);
        };
        dialog.Show(null,CloseBadgeCollectionDialog); 
    }
    #endregion
    #region PlayerResourceWidget.

    private void ActuateWidget() 
    {
        widgetPrimary.Actuate();
        widgetPremium.Actuate();
        widgetBadgeStars.Actuate();

        // The timer runs only while badges are unlocked. The first update is immediate so the
        // labels are current before the first tick.
        if( !MSingletonMonoBehaviour<BadgeManager>.Instance.IsLocked ) 
        {
            UpdatePurchaseButtonDisplay();
            
            purchaseButtonUpdateTimer = AK.Timer.Register( 1f, UpdatePurchaseButtonDisplay, null, loop: true );
        }
    }

    private void DeactuateWidhet() 
    {
        widgetPrimary.Deactuate();
        widgetPremium.Deactuate();
        widgetBadgeStars.Deactuate();
        AK.Timer.Cancel( purchaseButtonUpdateTimer );
    }

    private void UpdatePurchaseButtonDisplay()
    {
        // Remaining time is floored to whole seconds and shown as minutes and seconds. For
        // example, 125.7 s becomes 125 s and shows 02:05, and a zero or negative span shows 00:00.
        TimeSpan time = TimeSpan.FromSeconds( Mathf.FloorToInt(MSingletonMonoBehaviour<BadgeManager>.Instance.BadgeSpawnTimer.SpawnTimer.get_remaining_time()));
        System.DateTime date = new System.DateTime(time.Ticks <= 0 ? 0 : time.Ticks);
        string currentTimer = date.ToString("mm:ss");
        if( label_Countdown != null )
        {
            label_Countdown.text = currentTimer;
        }
        label_PurchasePrice.text = MSingletonMonoBehaviour<BadgeManager>.Instance.GetCurrentPurchasePrice().ToString();
    }
    #endregion
}
