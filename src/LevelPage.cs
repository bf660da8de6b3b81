/*
 * The player level screen. It lays out the level title, the XP progress, the VIP icon, the rewards
 * for the next level and a preview of the next machine theme to unlock. Level and VIP changes are
 * subscribed once at initialization. The XP progress listener is added in Show and removed in
 * HideGUIPopup, so the two calls must be paired or the handler is added more than once. The
 * currency widgets are activated when the show completes and deactivated on hide. Reward badges
 * are centred horizontally in rows by SortHorizontalList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class LevelPage : GUIPage
{
    [SerializeField]
    private UIButton button_PrimaryCurrency;
    [SerializeField]
    private UIButton button_PremiumCurrency;
    [SerializeField]
    private UILabel label_Level;
    [SerializeField]
    private UISprite sprite_IconLevel;
    [SerializeField]
    private UISprite sprite_TitleLevel;
    [SerializeField]
    private UILabel label_NextLevelXP;
    [SerializeField]
    private UIProgressBar levelProgress;
    [SerializeField]
    private UISprite sprite_vipIcon;

    [Header("Next Level Reward")]
    [SerializeField]
    private UILabel label_CoinAmount;
    [SerializeField]
    private UILabel label_Cash;
    [SerializeField]
    private UILabel label_VipPointAmount;

    [SerializeField]
    private UILabel label_ExtraCoinAmount;
    [SerializeField]
    private UILabel label_ExtraCash;

    [Header("Player Resources Widget")]
    [SerializeField]
    private WidgetPlayerResource widgetCoin;
    [SerializeField]
    private WidgetPlayerResource widgetCash;

    [SerializeField, Header("Machine Theme")]
    private GameObject themeDisplayObject;

    [SerializeField, Header("AB Test Config")]
    private Transform rewardContainer;
    [SerializeField]
    private Vector3 rewardPositionNoNewMachine;
    [SerializeField]
    private Vector3 rewardPositionHasNewMachine;

    private GUIMachineThemeDisplay machineThemeDisplay;

    /// <summary>
    /// A reusable buffer of the visible reward badges for one row, refilled for each row in
    /// UpdateTitle.
    /// </summary>
    private List<Transform> temp;

    protected override void AttemptInitializeGUIPopup()
    {
        base.AttemptInitializeGUIPopup();

        Progression.on_level_change_event += OnLevelChangeListener;

        EventDelegate.Add(button_PrimaryCurrency.onClick, MSingletonMonoBehaviour<GUIManager>.Instance.OnPrimaryCurrencyClick);
        EventDelegate.Add(button_PremiumCurrency.onClick, MSingletonMonoBehaviour<GUIManager>.Instance.OnPremiumCurrencyClick);

        // The back button starts hidden and pops in with a bounce after the show completes.
        backButton.transform.localScale = Vector3.zero;

        Progression.OnVipLevelChangeEvent += UpdateVipIcon;
    }

    void OnPlayerResourceChangeListener(PlayerResourceType resource_type, int delta, PlayerResourceChangeType change_type)
    {
        
        if (resource_type != PlayerResourceType.PremiumCurrency && resource_type != PlayerResourceType.UpgradePoint && delta < 0)
        {
            return;
        }
            
		
    }

    void OnLevelChangeListener(int currentlevel, int previousLevel)
    {
        // Updates are skipped while the page is inactive; Show calls UpdateTitle anyway when the
        // page reopens.
        if (!gameObject.activeInHierarchy)
            return;
        UpdateTitle();
    }

    public void Show(System.Action onHide)
    {
        Platform.ShowAdsBanner();

        ShowInternal(onHide);

        panel.alpha = 1;

        UpdateTitle();
        UpdateVipIcon();

        // The listener is called once directly, so the bar is correct before any progress event
        // arrives.
        OnLevelProgressChangeListener(MSingletonMonoBehaviour<Progression>.Instance.LevelProgress);
        MSingletonMonoBehaviour<Progression>.Instance.onLevelProgressChangeEvent += OnLevelProgressChangeListener;

        MachineThemeData machineThemeData = null;
        int level = MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel;
        // Picks the first theme in list order whose unlock level is still above the current level.
        // For example, at level 7 with unlock levels 5, 10 and 15, the theme at 10 is chosen.
        for(int i=0; i<DataManager.machineThemeDataList.Count; ++i)
        {
            if (level < DataManager.machineThemeDataList[i].unlock_level)
            {
                machineThemeData = DataManager.machineThemeDataList[i];
                break;
            }
        }

        if (machineThemeData != null)
        {
            if(machineThemeDisplay == null)
            {
                // The theme display is created lazily on the first Show that has a theme, and
                // reused afterwards.
                machineThemeDisplay = new GUIMachineThemeDisplay();
                machineThemeDisplay.Initialize(themeDisplayObject);
            }

            machineThemeDisplay.UpdateDisplay(machineThemeData, true);
            // The reward block moves to one of two inspector positions, depending on whether a
            // theme preview takes up space.
            rewardContainer.localPosition = rewardPositionHasNewMachine;
        }
        else
        {
            rewardContainer.localPosition = rewardPositionNoNewMachine;
            themeDisplayObject.SetActive(false);
        }
    }

    void UpdateTitle()
    {
        label_Level.text = MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel.ToString();
        // The icon, title and number are centred as one group: data is minus half their total
        // width. With widths 40, 100 and 30, data is -85, so the centres land at -75, 5 and 80,
        // including the ±10 padding.
        float data = -(sprite_IconLevel.width + sprite_TitleLevel.width + label_Level.width) / 2f;
        sprite_IconLevel.transform.SetLocalPosX(data + sprite_IconLevel.width/2f - 10);
        sprite_TitleLevel.transform.SetLocalPosX(data + sprite_IconLevel.width+sprite_TitleLevel.width/2f);
        label_Level.transform.SetLocalPosX(data + sprite_IconLevel.width + sprite_TitleLevel.width + label_Level.width / 2f + 10);

        LevelData currentLevelData = MSingletonMonoBehaviour<Progression>.Instance.CurrentLevelData;

        if(temp == null)
        {
            temp = new List<Transform>();
        }
        else
        {
            temp.Clear();
        }

        // Rewards with an amount of 0 or less are hidden and left out of the row, so the remaining
        // badges close up when sorted.
        CheckDisplayState(label_CoinAmount, currentLevelData.reward_gold, temp);
        CheckDisplayState(label_Cash, currentLevelData.reward_cash, temp);
        CheckDisplayState(label_VipPointAmount, currentLevelData.reward_vippoint, temp);

        SortHorizontalList(temp);

        // The second row, for extra rewards, is laid out independently of the first.
        temp.Clear();

        CheckDisplayState(label_ExtraCoinAmount, currentLevelData.ExtraCoin, temp);
        CheckDisplayState(label_ExtraCash, currentLevelData.ExtraCash, temp);

        SortHorizontalList(temp);
    }

    void CheckDisplayState(UILabel label, int amount, List<Transform> container)
    {
        label.text = amount.ToString();

        GameObject gameObj = label.transform.parent.gameObject;
        // The label's parent is the badge as a whole, so the entire badge is shown or hidden, not
        // just the text.
        gameObj.SetActive(amount > 0);

        if (amount > 0)
            container.Add(gameObj.transform);
    }

    void SortHorizontalList(List<Transform> list)
    {
        // Items are 138 units apart and centred on zero. Three items sit at -138, 0 and 138, two
        // at -69 and 69, one at 0, and an empty list places nothing.
        float initLocalPosX = 69f * (1 - list.Count);

        for(int i=0; i<list.Count; ++i)
        {
            list[i].SetLocalPosX(initLocalPosX + i * 138f);
        }
    }

    void UpdateVipIcon()
    {
        sprite_vipIcon.spriteName = MSingletonMonoBehaviour<Progression>.Instance.CurrentVIPData.icon;
    }

    void OnLevelProgressChangeListener(float expPercentage)
    {
        // The event argument is ignored and both values are read again. Argument 1 is current XP
        // and argument 0 is the requirement, so the text reads like " 1,500/3,000" with grouped
        // digits.
        label_NextLevelXP.text = string.Format(" {1:N0}/{0:N0}", MSingletonMonoBehaviour<Progression>.Instance.NextLevelXPRequirement, MSingletonMonoBehaviour<Progression>.Instance.CurrentXP);
        levelProgress.value = MSingletonMonoBehaviour<Progression>.Instance.LevelProgress;
    }

    protected override void GUIShowComplete()
    {
        base.GUIShowComplete();

        widgetCoin.Actuate();
        widgetCash.Actuate();
    }

	public override void HideGUIPopup(Action onHideComplete = null)
	{
        base.HideGUIPopup(onHideComplete);

        widgetCoin.Deactuate();
        widgetCash.Deactuate();

        // This pairs with the subscription in Show, so a hidden page stops updating its progress
        // bar.
        MSingletonMonoBehaviour<Progression>.Instance.onLevelProgressChangeEvent -= OnLevelProgressChangeListener;
    }

    void GUIShowComplete_ForAnimation()
    {
        GUIShowComplete();

        backButton.transform.DOScale(1, 0.5f).SetEase(Ease.OutBounce);
    }

    void GUIHideComplete_ForAnimation()
    {
        GUIHideComplete();

        // The back button is reset to zero scale so the next show starts it hidden again.
        backButton.transform.localScale = Vector3.zero;
    }
}
