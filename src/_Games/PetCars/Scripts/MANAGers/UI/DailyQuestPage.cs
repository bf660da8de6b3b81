/*
 * Drives the daily quest screen. It builds ten QuestItem rows from one template, keeps them sorted
 * by SortPriority in the grid, and exposes index-based calls that update a row, its chest or its
 * upgrade effect. Show starts six resource widgets and the dash-point display; one frame later it
 * reapplies model clipping, resets the scroll and plays pending upgrade effects. HideGUIPopup
 * stops the rows at once, while the widgets stop only when the hide completes. It also credits a
 * primary-currency bonus from upgrade progression and can play reward flyoffs that add pending
 * rewards to the player's stats.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class DailyQuestPage : GUIPage 
{
    [Header("Title")]
    [SerializeField]
    private UILabel label_CountDown;
    [SerializeField]
    private UIButton button_PrimaryCurrency;
    [SerializeField]
    private UIButton button_PremiumCurrency;
    [SerializeField][Header("Player Resource Widget")]
    private WidgetPlayerResource widgetPrimary;
    [SerializeField]
    private WidgetPlayerResource widgetPremium;
    [SerializeField]
    private WidgetPlayerResource widgetGiantCoin;
    [SerializeField]
    private WidgetPlayerResource widgetCoinWall;
    [SerializeField]
    private WidgetPlayerResource widgetCoinShower;
    [SerializeField]
    private WidgetPlayerResource widgetDashPoint;
    [SerializeField][Header("Body")]
    private UIScrollView scrollView;
    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private QuestItem questItemTemplate;
    [SerializeField]
    private DashPointItem dashPointItem;
	[SerializeField]
	private ModelClip modleClip;
	public DashPointItem DashPointItem {
		get {
			return dashPointItem;
		}
	}
	/// <summary>
	/// Ten rows, with index 0 being the template. Indexes passed to UpdateQuest and the other row
	/// calls must be 0 to 9.
	/// </summary>
	private QuestItem[] questItems;
    /// <summary>
    /// Amount credited by the Debug Add Dash Points context-menu action.
    /// </summary>
    [SerializeField]
    private int debugDashPointAmount;
    [Header("Animation")]
    [SerializeField]
    private float delay = 0.04f;
	[SerializeField]
	private float duration = 0.5f;

	protected override void AttemptInitializeGUIPopup()
    {
        InitializeQuestItems();
        EventDelegate.Add(button_PrimaryCurrency.onClick, MSingletonMonoBehaviour<GUIManager>.Instance.OnPrimaryCurrencyClick);
        EventDelegate.Add(button_PremiumCurrency.onClick, MSingletonMonoBehaviour<GUIManager>.Instance.OnPremiumCurrencyClick);
        // The back button starts at zero scale and is bounced in by GUIShowComplete_ForAnimation.
        backButton.transform.localScale = Vector3.zero;
        base.AttemptInitializeGUIPopup();
    }

    private void InitializeQuestItems()
    {
        // Ten rows are created whatever the number of quests. The template fills slot 0 and slots
        // 1 to 9 are clones under the grid.
        questItems = new QuestItem[10];
        questItems[0] = questItemTemplate;
        questItems[0].Initialize();
        for (int i = 1; i < questItems.Length; i++) 
        {
            questItems[i] = NGUITools.AddChild(grid.gameObject, questItemTemplate.gameObject).GetComponent<QuestItem>();
            questItems[i].Initialize();
        }
        // Rows are laid out in ascending SortPriority whenever the grid repositions, for example
        // on each Show.
        grid.onCustomSort = CustomSort;
        grid.repositionNow = true;
        scrollView.ResetPosition();
        List<Transform> list = grid.GetChildList();
    }

    /// <summary>
    /// Compares two grid children by their QuestItem priority, so every child the grid sorts must
    /// carry a QuestItem.
    /// </summary>
    private int CustomSort(Transform t1, Transform t2)
	{
		return t1.GetComponent<QuestItem> ().SortPriority.CompareTo (t2.GetComponent<QuestItem> ().SortPriority);
	}
	
    public void Show(Action onHide)
	{
        Platform.HideAdsBanner();
        ActuateWidget();
		ShowInternal( onHide );
		panel.alpha = 1f;
        MSingletonMonoBehaviour<DailyQuestManager>.Instance.UpdateAllQuestChestAnimation();
        dashPointItem.UpdateDisplay();
        grid.repositionNow = true;
        StartCoroutine( DelayReset() );
    }
    private IEnumerator DelayReset()
    {
        // Waiting one frame lets the flagged grid reposition happen before clipping and the scroll
        // reset. Pending upgrade effects play only after the list is in place.
        yield return null;
        modleClip.Clip( ModelClipType.DialyQuestPage );
        scrollView.SetDragAmount (0f, 0f, false);
        MSingletonMonoBehaviour<DailyQuestManager>.Instance.ShowAllPendingUpgradeEffect();
    }
	
	public override void HideGUIPopup(System.Action onHideCompleteCallback = null)
	{
		// Rows and the dash-point item stop right away, while the resource widgets keep listening
		// until GUIHideComplete runs at the end of the hide.
		base.HideGUIPopup( onHideCompleteCallback );
		for (int i = 0; i < questItems.Length; i++) 
        {
            questItems[i].Deactuate();
        }
		dashPointItem.Deactuate ();
	}

	protected override void GUIShowComplete()
	{
		base.GUIShowComplete();
	}
	
	protected override void GUIHideComplete()
	{
		base.GUIHideComplete();

		// Chest animations are reset only after the hide finishes, so they are not cut off while
		// the page is still visible.
		MSingletonMonoBehaviour<DailyQuestManager>.Instance.RestChestAnimation();
        dashPointItem.ResetChestAnimation();
        DeactuateWidget();
	}
    
    public void UpdateQuest(int index, QuestBase quest)
    {
        questItems[index].UpdateDisplay(quest);
    }
    public void ShowQuestUpgradeEffect(int index, Action onComplate)
    {
        questItems[index].ShowQuestUpgradeEffect(onComplate);
    }
    public void UpdateChestAnimation(int index, QuestBase quest)
    {
        questItems[index].UpdateChestAnimation(quest);
    }
    public void UpdateTimeRemaining(string timeRemaining)
    {
        label_CountDown.text = timeRemaining + " Left";
    }

	public void GiveExtraReward()
	{
		// The upgrade property is truncated to an int and credited as primary currency, tagged as
		// a daily quest change.
		int giveStarAmount = (int)MSingletonMonoBehaviour<Progression>.Instance.GetUpgradePropertyByType( UpgradeType.DailyQuestExtraCoin );
		MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount( PlayerResourceType.PrimaryCurrency, giveStarAmount, PlayerResourceChangeType.DailyQuest );
	}

	#region Reward Flyoff Animation.
	
	/// <summary>
	/// Credits each pending reward and starts its flyoff from the matching slot of the chest reward
	/// dialog. That dialog therefore needs at least as many locations as there are pending rewards.
	/// The pending set is cleared afterwards so the rewards are not granted again.
	/// </summary>
	private IEnumerator DelayFlyoff(float delay) 
	{
		yield return new WaitForSeconds( delay );
		int i = 0;
		foreach(var reward in SavedDataManager.playerSave.pendingRewardPlayerResource) {
			MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount( reward.Key, reward.Value, PlayerResourceChangeType.DailyQuest );
			DoFlyoffAnimation( reward, GUIManager.ChestRewardDialog.playerResourceLocation[i]);
			i++;
		}
		SavedDataManager.playerSave.pendingRewardPlayerResource.Clear();
	}
	
	private void DoFlyoffAnimation( KeyValuePair<PlayerResourceType, int> reward, Transform startLocation )
	{
		WidgetPlayerResource wpr = null;
		// Resource types other than these six get no widget, so they get no flyoff.
		if( reward.Key == PlayerResourceType.PrimaryCurrency ){ wpr = widgetPrimary; }
		else if( reward.Key == PlayerResourceType.PremiumCurrency ){ wpr = widgetPremium; }
        else if (reward.Key == PlayerResourceType.DashPoint) { wpr = widgetDashPoint; }
		else if( reward.Key == PlayerResourceType.RaiseWallCount ){ wpr = widgetCoinWall; }
		else if( reward.Key == PlayerResourceType.DropGiantCount ){ wpr = widgetGiantCoin; }
		else if( reward.Key == PlayerResourceType.CoinShowerCount ){ wpr = widgetCoinShower; }
		
		int amount = reward.Value;
        FlyoffManager flyoffManager = MSingletonMonoBehaviour<FlyoffManager>.Instance;
		
		int splitAmount = amount;
		var fm_widget = wpr;
		var fm_start_position_tf = startLocation;
		var fm_delay = 0f;
		bool use_large_TextFlyoff = true;
		// Item-type rewards and dash points fly off as a single small unit whatever their amount.
		// For example, 3 coin showers give splitAmount 1, while 50 primary coins keep splitAmount
		// 50 with large text.
		if( reward.Key == PlayerResourceType.RaiseWallCount ||
		    reward.Key == PlayerResourceType.CoinShowerCount ||
		    reward.Key == PlayerResourceType.DropGiantCount || 
            reward.Key == PlayerResourceType.DashPoint)
		{
            use_large_TextFlyoff = false;
			splitAmount = 1;

		}
		
		bool force_icon_sprite = false;
		if( reward.Key == PlayerResourceType.RaiseWallCount ||
		    reward.Key == PlayerResourceType.CoinShowerCount ||
			reward.Key == PlayerResourceType.DropGiantCount )
		{
			force_icon_sprite = true;
		}
		// fm_delay stays 0 when there is no widget, so the slide-out below then starts after 0.5
		// s.
		if( fm_widget != null )
		{
			fm_delay = flyoffManager.ShowResourceFlyOffs( reward.Key, splitAmount, fm_widget, 0f, fm_start_position_tf, use_large_TextFlyoff, is_premium_currency: reward.Key == PlayerResourceType.PremiumCurrency, justLinear: force_icon_sprite );
		}
		
		// After the flyoff delay plus half a second, the matching item widget slides to local x
		// 200 over 0.5 s with an overshoot.
		if( reward.Key == PlayerResourceType.CoinShowerCount  )
		{
			GameHelperCD.wait_to_call( this, () => {
				widgetCoinShower.transform.DOLocalMoveX(200f, 0.5f).SetEase(Ease.OutBack);
			}, fm_delay + 0.5f );
		}
		else if( reward.Key == PlayerResourceType.RaiseWallCount  )
		{
			GameHelperCD.wait_to_call( this, () => {
				widgetCoinWall.transform.DOLocalMoveX(200f, 0.5f).SetEase(Ease.OutBack);
			}, fm_delay + 0.5f );
		}
		else if( reward.Key == PlayerResourceType.DropGiantCount  )
		{
			GameHelperCD.wait_to_call( this, () => {
				widgetGiantCoin.transform.DOLocalMoveX(200f, 0.5f).SetEase(Ease.OutBack);
			}, fm_delay + 0.5f );
		}
	}
	
	#endregion
	#region PlayerResourceWidget.

	/// <summary>
	/// Must stay paired with DeactuateWidget, which runs from GUIHideComplete, so that each widget
	/// unsubscribes from PlayerStats once per show.
	/// </summary>
	private void ActuateWidget()
	{
        widgetPrimary.Actuate();
        widgetPremium.Actuate();
		widgetGiantCoin.Actuate();
		widgetCoinWall.Actuate();
		widgetCoinShower.Actuate();
        widgetDashPoint.Actuate();
	}
	
	private void DeactuateWidget()
	{
		widgetPrimary.Deactuate();
		widgetPremium.Deactuate();
		widgetGiantCoin.Deactuate();
		widgetCoinWall.Deactuate();
		widgetCoinShower.Deactuate();
        widgetDashPoint.Deactuate();
	}
	
	private void GUIShowComplete_ForAnimation()
	{
		GUIShowComplete();
		backButton.transform.DOScale( 1f, 0.5f ).SetEase( Ease.OutBounce );
	}

	private void GUIHideComplete_ForAnimation()
	{
		GUIHideComplete();
		backButton.transform.localScale = Vector3.zero;
    }
    
    private void QuestItemAnimation()
    {

    }
    #endregion

    /// <summary>
    /// Inspector context-menu action that credits debugDashPointAmount dash points, tagged as a
    /// debug change.
    /// </summary>
    [ContextMenu( "Debug Add Dash Points" )]
    private void DebugAddDashPoint()
    {
        MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(PlayerResourceType.DashPoint, debugDashPointAmount, PlayerResourceChangeType.Debug);
    }

    protected override void ActivePopup()
    {
        base.ActivePopup ();
    }
    
    protected override void DeactuatePopup()
    {
        base.DeactuatePopup ();
    }
}
