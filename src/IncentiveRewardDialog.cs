/*
 * A popup that shows and grants rewards, in one of two modes. Show with a resource type and amount
 * uses the normal-reward grid and credits the currency on hide. The chest overloads use the
 * chest-reward grid and grant nothing here. Each mode uses two display items: the second is moved
 * into the grid only for a double reward, otherwise it is parked under a hidden container.
 * HideGUIPopup shrinks the window and grants any pending normal reward. It then sets skipReward,
 * so repeated hides before the next normal Show do not grant it again.
 */
using UnityEngine;
using DG.Tweening;

public class IncentiveRewardDialog : GUIPopup
{
    [SerializeField]
    private UIButton button_Collect;
    [SerializeField, Header("Normal Reward")]
    private RewardItemNormal[] rewardItemNormal;
    [SerializeField]
    private UIGrid grid_NormalReward;
    [SerializeField]
    private Transform unusedNormalRewardContainer;

    [SerializeField, Header("Chest Reward")]
    private RewardItem[] rewardItem;
    [SerializeField]
    private UIGrid grid_ChestReward;
    [SerializeField]
    private Transform unusedChestRewardContainer;

    [SerializeField, Header("Animation")]
    private Transform window;

    /// <summary>
    /// Chosen by the last Show call; true suppresses the currency grant in HideGUIPopup.
    /// </summary>
    private bool isChestReward;
    private PlayerResourceType resourcesTyep;
    private int amount;

    /// <summary>
    /// True means this dialog only displays the reward. HideGUIPopup also sets it after granting,
    /// so the grant happens at most once.
    /// </summary>
    private bool skipReward;

    protected override void AttemptInitializeGUIPopup()
    {
        base.AttemptInitializeGUIPopup();

        EventDelegate.Add(button_Collect.onClick, OnCollectButtonClick);
    }

    private void ShowBase(System.Action onHide)
    {
        ShowInternal(onHide);

        window.localScale = Vector3.zero;
        // SetUpdate(true) makes the tween ignore the time scale, so the popup still animates while
        // gameplay is paused.
        window.DOScale(1, 0.4f).SetEase(Ease.OutBack).SetUpdate(true);
    }

    public void Show(PlayerResourceType resourcesTyep, int amount,bool isDoubleReward = false, System.Action onHide = null , bool skipReward = false)
    {
        this.skipReward = skipReward;

        isChestReward = false;

        grid_ChestReward.gameObject.SetActive(false);
        grid_NormalReward.gameObject.SetActive(true);
        unusedChestRewardContainer.gameObject.SetActive(false);

        this.resourcesTyep = resourcesTyep;
        this.amount = amount;

        rewardItemNormal[0].transform.SetParent(grid_NormalReward.transform);
        // For a double reward the amount is split across two items: for example, 200 shows as 100
        // on each, while the full 200 is credited on hide.
        rewardItemNormal[0].UpdateDisplay(resourcesTyep, isDoubleReward?amount/2:amount);
        rewardItemNormal[0].transform.transform.localScale = Vector3.one;

        // The second item is reparented rather than deactivated. The unused container is then
        // hidden, and Reposition lays out only the items left in the grid.
        rewardItemNormal[1].transform.SetParent(isDoubleReward ? grid_NormalReward.transform : unusedNormalRewardContainer);

        if(isDoubleReward)
        {
            rewardItemNormal[1].UpdateDisplay(resourcesTyep, isDoubleReward ? amount / 2 : amount);
            rewardItemNormal[1].transform.localScale = Vector3.one;
        }

        unusedNormalRewardContainer.gameObject.SetActive(false);

        grid_NormalReward.Reposition();

        ShowBase(onHide);
    }

    public void ShowMysteryBoxReward(bool isDoubleReward , System.Action onHide)
    {
        isChestReward = true;

        grid_ChestReward.gameObject.SetActive(true);
        grid_NormalReward.gameObject.SetActive(false);
        unusedNormalRewardContainer.gameObject.SetActive(false);
        // Every chest item is cleared first, so nothing from a previous reward stays visible in
        // either slot.
        for(int i=0; i<rewardItem.Length; ++i)
        {
            rewardItem[i].Deactuate();
        }

        rewardItem[0].transform.SetParent(grid_ChestReward.transform);
        // The reward displayed is whatever MysteryBoxManager currently holds, read at show time.
        rewardItem[0].Actuate(MSingletonMonoBehaviour<MysteryBoxManager>.Instance.CurrentReward);
        rewardItem[0].transform.localScale = Vector3.one;

        rewardItem[1].transform.SetParent(isDoubleReward ? grid_ChestReward.transform : unusedChestRewardContainer);

        if (isDoubleReward)
        {
            rewardItem[1].Actuate(MSingletonMonoBehaviour<MysteryBoxManager>.Instance.CurrentReward);
            rewardItem[1].transform.localScale = Vector3.one;
        }
            
        grid_ChestReward.Reposition();
        unusedChestRewardContainer.gameObject.SetActive(false);

        ShowBase(onHide);
    }

    public void Show(ChestRewardData chestRewardData, bool isDoubleReward, System.Action onHide)
    {
        isChestReward = true;

        grid_ChestReward.gameObject.SetActive(true);
        grid_NormalReward.gameObject.SetActive(false);
        unusedNormalRewardContainer.gameObject.SetActive(false);
        for(int i=0; i<rewardItem.Length; ++i)
        {
            rewardItem[i].Deactuate();
        }

        rewardItem[0].transform.SetParent(grid_ChestReward.transform);
        rewardItem[0].Actuate(chestRewardData);
        rewardItem[0].transform.localScale = Vector3.one;

        rewardItem[1].transform.SetParent(isDoubleReward ? grid_ChestReward.transform : unusedChestRewardContainer);

        if (isDoubleReward)
        {
            rewardItem[1].Actuate(chestRewardData);
            rewardItem[1].transform.localScale = Vector3.one;
        }

        grid_ChestReward.Reposition();
        unusedChestRewardContainer.gameObject.SetActive(false);

        ShowBase(onHide);
    }

    public override void HideGUIPopup(System.Action onHideComplete = null)
    {
        // The shrink tween and the delayed base hide both last 0.3 s and ignore the time scale, so
        // the hide completes when the window reaches zero scale.
        window.DOScale(0, 0.3f).SetEase(Ease.InBack).SetUpdate(true);

        MonoBehaviourProxy.ExecuteAfterDelay(0.3f, () => base.HideGUIPopup(onHideComplete));

        // The currency is credited immediately, not after the animation, and only for the
        // normal-reward mode when skipReward is false.
        if(!isChestReward && !skipReward)
        {
            WidgetPlayerResource uiTagetWidget = null;
            Vector3 targetWorldPos = Vector3.zero;

            // Only the primary and premium currencies have a fly target. Any other type flies with
            // a null widget toward the world origin, but is still added to PlayerStats.
            if(resourcesTyep == PlayerResourceType.PrimaryCurrency)
            {
                uiTagetWidget = GUIManager.MainPage.WidgetPrimary;
                targetWorldPos = GUIManager.MainPage.PrimaryCurrencyIconLocation;
            }
            else if(resourcesTyep == PlayerResourceType.PremiumCurrency)
            {
                uiTagetWidget = GUIManager.MainPage.WidgetPremium;
                targetWorldPos = GUIManager.MainPage.PremiumCurrencyIconLocation;
            }

            MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(resourcesTyep, amount, PlayerResourceChangeType.IncentiveAd);
            MSingletonMonoBehaviour<CollectResourcesManager>.Instance.CollectResources(resourcesTyep, amount, button_Collect.transform.localPosition, targetWorldPos, uiTagetWidget);
            skipReward = true;
        }
    }

    void OnCollectButtonClick()
    {
        HideGUIPopup();
    }
}
