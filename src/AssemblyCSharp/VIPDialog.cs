/*
 * Shows the VIP levels popup, with a title for the current VIP icon, name and point progress, and
 * a centered list holding one item per VIP data entry plus a position indicator. Initialization
 * builds the list once by cloning the template and subscribes Show to VIP level changes, so a
 * level change reopens the popup. Show selects the saved VIP level, scales the window in and,
 * after the scale finishes, centers the list on that item. Setting CurrentIndex and each recenter
 * event move the indicator to the matching slot.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class VIPDialog : GUIPopup 
{
    [SerializeField] private Transform window;

    [SerializeField,Header("Title")] private UISprite sprite_icon;
    [SerializeField] private UILabel label_vipName;
    [SerializeField] private UIProgressBar progressBar;
    [SerializeField] private UILabel label_vipPoints;

    [SerializeField, Header("Body")] private VIPListItem vipItemTemplate;
    [SerializeField] private UIGrid grid;
    [SerializeField] private UICenterOnChild centerOnChild;

    /// <summary>
    /// Holds one slot per list item, indexed like items; the indicator is placed on the slot of the
    /// centered item.
    /// </summary>
    [SerializeField] private Transform[] indicators;
    [SerializeField] private Transform currentIndicator;

    private List<VIPListItem> items;

    private int currentIdenx;
    /// <summary>
    /// Setting the index also moves the indicator immediately, so the index must be within
    /// indicators.
    /// </summary>
    public int CurrentIndex
    {
        get
        {
            return currentIdenx;
        }
        set
        {
            currentIdenx = value;
            OnRecenterListener(CurrentIndex);
        }
    }

    public int TotalItemCount
    {
        get
        {
            return items.Count;
        }
    }

    protected override void AttemptInitializeGUIPopup()
    {   
		base.AttemptInitializeGUIPopup();
        centerOnChild.OnRecenterEvent += OnRecenterListener;
        UpdateBody();

        Progression.OnVipLevelChangeEvent += Show;
    }
   

    public void Show()
    {
        ShowInternal();
        Platform.ShowAdsBanner();
        
        CurrentIndex = SavedDataManager.playerCoreData.vipLevel;
        window.localScale = Vector3.zero;
        window.DOScale(1f, 0.4f).SetEase(Ease.OutBack).OnComplete(OnAnimationCompleteListener);
        UpdateTitle();
    }

    /// <summary>
    /// Centering waits for the scale-in, and then the indicator is set explicitly as well.
    /// </summary>
    private void OnAnimationCompleteListener()
    {
        centerOnChild.CenterOn(items[CurrentIndex].transform);
        OnRecenterListener(CurrentIndex);
    }

    /// <summary>
    /// The window scales out before the base completion runs.
    /// </summary>
    protected override void GUIHideComplete()
    {
        window.DOScale(0f, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            base.GUIHideComplete();
        });
    }

    /// <summary>
    /// At the max VIP level the points read current/current and the bar is full. Otherwise, 150 of
    /// 300 points shows "150/300" and a bar value of 0.5.
    /// </summary>
    void UpdateTitle()
    {
        VIPData data = MSingletonMonoBehaviour<Progression>.Instance.CurrentVIPData;
        sprite_icon.spriteName = data.icon;
        label_vipName.text = data.name;
        label_vipPoints.text = MSingletonMonoBehaviour<Progression>.Instance.CurrentVIPPoints + "/" 
            + (MSingletonMonoBehaviour<Progression>.Instance.IsMaxVipLevel ? 
            MSingletonMonoBehaviour<Progression>.Instance.CurrentVIPPoints : data.vip_points);
        progressBar.value = MSingletonMonoBehaviour<Progression>.Instance.IsMaxVipLevel ? 1f :
            (float)MSingletonMonoBehaviour<Progression>.Instance.CurrentVIPPoints / (float)data.vip_points;
    }

    /// <summary>
    /// The template itself becomes item 0 and gets the first VIP entry after the clones are made.
    /// Items 1 onward are clones parented under the grid and reset to unit scale and zero position
    /// before Reposition lays them out. Each item is named by its index.
    /// </summary>
    void UpdateBody()
    {
        items = new List<VIPListItem>();
        items.Add(vipItemTemplate);
        items[0].name = 0.ToString();
        for (int i = 1; i < DataManager.vipDataList.Count; i++)
        {
            VIPListItem item = Instantiate(vipItemTemplate) as VIPListItem;
            item.SetDisplay(DataManager.vipDataList[i]);
            item.transform.parent = grid.transform;
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            items.Add(item);
            items[i].name = i.ToString();
        }
        vipItemTemplate.SetDisplay(DataManager.vipDataList[0]);
       
        grid.Reposition();
    }

    private void OnRecenterListener(int index)
    {
        currentIndicator.transform.localPosition = indicators[index].transform.localPosition;
    }
}
