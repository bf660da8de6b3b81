/*
 * Runs a chest-opening popup. It spawns a chest display, animates it in, and then hands out one
 * reward per screen tap. Show must run first: it moves PlayerResource entries to the front of the
 * list, resets the reward index and sets a timer that enables tapping. OnScreenTapped is the only
 * driver after that. It is gated by tapCollectAvaliable, and GiveReward turns that flag back on
 * through a tween callback or a timer. After the last reward, a safe chest shows a summary grid
 * and closes on the next tap; a suitcase chest is hidden by PerspectiveChestManager and then
 * closes. HideGUIPopup despawns the chest and can process pending rewards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using AK;

public class ChestRewardDialog : GUIPopup
{
    // ========================================================================
    #region --- Assignable in Inspector
    // --------------------------------------------------------
    #region --- -000-] Object reference start
    [SerializeField]
    [Header("Reference")]
    private UILabel label_YouGot;
    /// <summary>
    /// Pooled slots for the summary grid. ShowFinalReward fills one slot per reward in order, so
    /// rewards past this array's length get no summary slot.
    /// </summary>
    [SerializeField]
    private RewardItem[] finalRewardItems;
    [SerializeField]
    private UIGrid finalGrid;
    /// <summary>
    /// Summary slots are moved back here on hide, so the grid holds only the slots filled by the
    /// next summary.
    /// </summary>
    [SerializeField]
    private Transform unusedContainer;
    [SerializeField]
    private UILabel label_Hint_Safe;
    [SerializeField]
    private UILabel label_Hint_Suitcase;
    [SerializeField]
    private Transform chestLocation_Safe;
    /// <summary>
    /// For safe chests, the single rewardItem starts at this point and tweens to rewardLocation.
    /// </summary>
    [SerializeField]
    private Transform rewardStartPoint;
    /// <summary>
    /// Full-screen button; its click is the only path into OnScreenTapped.
    /// </summary>
    [SerializeField]
    private UIButton button_Anywhere;
    [SerializeField]
    private UILabel label_RemainRewardsCount;
    /// <summary>
    /// Parent for the remaining-count label on suitcase chests; safe chests use the chest's own
    /// RewardCountLocation instead.
    /// </summary>
    [SerializeField]
    private Transform rewardCountLocationForSuitcase;

    /// <summary>
    /// Also supplies the local start position for safe-chest resource fly-offs and the start
    /// transform in DoFlyoffAnimation.
    /// </summary>
    [SerializeField]
    private Transform rewardLocation;
    [SerializeField]
    private RewardItem rewardItem;

    [SerializeField]
    private ParticleSystem fx_ChestAppear_Safe;
    [SerializeField]
    private ParticleSystem fx_ChestOepn_Safe;
    [SerializeField]
    private ParticleSystem fx_ChestDecoration_Safe;
    [SerializeField]
    [Header("Player Resource Widget")]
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
    [SerializeField]
    private WidgetPlayerResource widgetSpin;
    [SerializeField]
    private GUILevelProgressBar levelProgressBar;
    /// <summary>
    /// Dash points have no sliding widget tween of their own; this transform slides to Y 0 to
    /// appear and to Y -250 to hide.
    /// </summary>
    [SerializeField]
    private Transform dashPointTarget;
    #endregion --- Object reference end

    /// <summary>
    /// Taken from the spawn pool in Show and returned in HideGUIPopup; both hide paths reference
    /// it, so Show must have run.
    /// </summary>
    private ChestDisplay tempChest;

    // --------------------------------------------------------
    #region --- -008-] Mutable variables
    [HideInInspector]
    public Transform[] playerResourceLocation;
    #endregion --- Mutable variables

    #endregion --- Assignable in Inspector

    // ========================================================================
    #region --- Variables
    private bool tapCollectAvaliable = false;

    /// <summary>
    /// Index of the next reward to give; it equals rewards.Count once every reward has been handed
    /// out.
    /// </summary>
    private int currentRewardIndex;
    /// <summary>
    /// Same list instance the caller passed to Show, so the reordering in Show is visible to the
    /// caller too.
    /// </summary>
    private List<ChestRewardData> rewards;
    /// <summary>
    /// Makes the safe-chest summary appear only once, so the tap after it falls through to closing.
    /// </summary>
    private bool finalListShowed;

    /// <summary>
    /// Decides whether HideGUIPopup asks PendingRewardManager to handle pending rewards.
    /// </summary>
    private bool processRewardWhenHide = true;

    /// <summary>
    /// GiveReward rewrites these two timings for every reward before GiveRewardInternal and
    /// DelayCollectPlayerResources read them, so they describe only the reward being given.
    /// </summary>
    private float giveRewardDelay = 0.3f;
    private float preparDuration = 0.5f;
    /// <summary>
    /// Seconds the resource widget stays in before sliding out; GiveRewardInternal sets 3 for
    /// suitcase chests and 2 for safe chests.
    /// </summary>
    private float fadeoutWidgetPlayerResourcesDelay = 2;

    // Does this chest use the suitcase animation and display the next step.
    private bool IsCurrentChestSuitcase = false;

    /// <summary>
    /// Suitcase effects are not assigned in the Inspector; they are fetched from
    /// PerspectiveChestManager during initialization.
    /// </summary>
    private ParticleSystem fx_ChestAppear_Suitcase;
    private ParticleSystem fx_ChestOepn_Suitcase;
    private ParticleSystem fx_ChestDecoration_Suitcase;
    #endregion --- Variables

    // ========================================================================
    #region --- Methods
    // --------------------------------------------------------
    #region --- GUI methods

    protected override void AttemptInitializeGUIPopup()
    {
        base.AttemptInitializeGUIPopup();

        // Registered once at initialization, so repeated Show calls do not stack tap handlers.
        EventDelegate.Add(button_Anywhere.onClick, new EventDelegate.Callback(OnScreenTapped));

        for (int i = 0; i < finalRewardItems.Length; i++)
        {
            finalRewardItems[i].gameObject.SetActive(false);
        }

        fx_ChestAppear_Safe.gameObject.SetActive(false);
        fx_ChestOepn_Safe.gameObject.SetActive(false);
        fx_ChestDecoration_Safe.gameObject.SetActive(false);

        // These particle systems belong to PerspectiveChestManager; this dialog only toggles,
        // clears and plays them.
        fx_ChestAppear_Suitcase = PerspectiveChestManager.Instance.FX_ChestAppear_Suitcase;
        fx_ChestOepn_Suitcase = PerspectiveChestManager.Instance.FX_ChestOepn_Suitcase;
        fx_ChestDecoration_Suitcase = PerspectiveChestManager.Instance.FX_ChestDecoration_Suitcase;


        rewardItem.gameObject.SetActive(false);
        label_YouGot.gameObject.SetActive(false);
        finalListShowed = false;

        levelProgressBar.Initialize();
    }
    public void Show(Chest chest, List<ChestRewardData> rewards, System.Action onHide, bool processRewardWhenHide = true)
    {
        // Stored for HideGUIPopup, which reads it after the whole reward sequence has finished.
        this.processRewardWhenHide = processRewardWhenHide;

        Platform.HideAdsBanner();
        ShowInternal(onHide);
        levelProgressBar.Show();
        ActuateWidget();

        label_RemainRewardsCount.gameObject.SetActive(false);

        tempChest = MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Spawn(chest.ChestObject,true) as ChestDisplay;

        tempChest.gameObject.SetActive(true);
        tempChest.SetChestState(ChestState.NormalClose);
        // This flag picks the suitcase or safe branch in nearly every later method, including the
        // timings and effects.
        IsCurrentChestSuitcase = tempChest.IsSuitCase;

        // Suitcase chests are handed to PerspectiveChestManager to display; safe chests are
        // parented under chestLocation_Safe in this dialog.
        if (IsCurrentChestSuitcase)
        {
            PerspectiveChestManager.Instance.ShowChest(tempChest);
        }
        else
        {
            tempChest.transform.SetParent(chestLocation_Safe);
        }
        GameHelperCD.reset_locals(tempChest.transform);

        tempChest.PlayChestAppearAnimation();

        label_Hint_Safe.gameObject.SetActive(false);
        label_Hint_Suitcase.gameObject.SetActive(false);


        // The hint appears and tapping is enabled 0.8 s after a suitcase appears, or 1.25 s after
        // a safe appears. Until then the flag stays false from the previous session, so taps
        // during the appear animation are dropped.
        AK.Timer.Register(IsCurrentChestSuitcase ? 0.8f : 1.25f, () =>
            {
                UpdateHintDiaplay();
            }
        );
        fx_ChestAppear_Suitcase.gameObject.SetActive(IsCurrentChestSuitcase);
        fx_ChestAppear_Safe.gameObject.SetActive(!IsCurrentChestSuitcase);

        if (IsCurrentChestSuitcase)
        {
            fx_ChestAppear_Suitcase.Play();
        }
        else
        {
            fx_ChestAppear_Safe.Play();
        }

        // The decoration effect starts 1.2 s after opening, and only for safe chests.
        StartCoroutine(DelayChestFXDecoration());


        // Swap partition that moves PlayerResource entries to the front and keeps their order,
        // though other entries may be reordered. Example [A, r1, C, r2]: r1 swaps with index 0,
        // giving [r1, A, C, r2]; then r2 swaps with index 1, giving [r1, r2, C, A].
        int moveFrontIndex = -1;
        for (int i = 0; i < rewards.Count; i++)
        {
            // Basically, we need to move all the Player resources to the front and give them to 
            // player first.
            if (rewards[i].reward_type == ChestRewardType.PlayerResource)
            {
                moveFrontIndex++;
                ChestRewardData temp = rewards[i];

                rewards[i] = rewards[moveFrontIndex];
                rewards[moveFrontIndex] = temp;
            }
        }


        this.rewards = rewards;
        currentRewardIndex = 0;

        // Escape stays locked for the whole sequence; only HideGUIPopup unlocks it.
        GUIManager.LockEscapeButton = true;
    }

    void UpdateHintDiaplay()
    {
        // First point at which taps are accepted for this chest.
        tapCollectAvaliable = true;

        label_Hint_Suitcase.gameObject.SetActive(IsCurrentChestSuitcase);
        if (IsCurrentChestSuitcase)
        {
            // The hint pops in from zero scale with an OutBack ease over 0.3 s.
            label_Hint_Suitcase.transform.localScale = Vector3.zero;
            label_Hint_Suitcase.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        }

        label_Hint_Safe.gameObject.SetActive(!IsCurrentChestSuitcase);

        if (!IsCurrentChestSuitcase)
        {
            label_Hint_Safe.text = "Tap to Continue";
        }

        {//Reward count display

            label_RemainRewardsCount.gameObject.SetActive(true);
            // Starts at the full reward count; GiveReward lowers it after each reward and hides it
            // at zero.
            label_RemainRewardsCount.text = rewards.Count.ToString();

            // The label is reparented each time a chest is shown. For safe chests it sits under
            // the chest's own anchor, so it follows the chest.
            label_RemainRewardsCount.transform.SetParent(IsCurrentChestSuitcase ? rewardCountLocationForSuitcase : tempChest.RewardCountLocation);
            label_RemainRewardsCount.transform.localPosition = Vector3.zero;
            label_RemainRewardsCount.transform.rotation = Quaternion.identity;

            label_RemainRewardsCount.transform.localScale = Vector3.zero;
            label_RemainRewardsCount.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        }

    }
    /// <summary>
    /// Waits 1.2 s, then turns the safe decoration effect on and plays it; for suitcase chests it
    /// only keeps that effect off.
    /// </summary>
    IEnumerator DelayChestFXDecoration()
    {
        yield return new WaitForSeconds(1.2f);
        fx_ChestDecoration_Safe.gameObject.SetActive(!IsCurrentChestSuitcase);
        if (!IsCurrentChestSuitcase)
        {
            fx_ChestDecoration_Safe.Play();
        }
    }



    public override void HideGUIPopup(System.Action onHideComplete = null)
    {
        // Unlocks escape first, matching the lock set in Show.
        GUIManager.LockEscapeButton = false;

        base.HideGUIPopup(onHideComplete);
        // The ad banner hidden in Show is restored only when the main page is current.
        if (GUIPage.CurrentPage is MainPage)
        {
            Platform.ShowAdsBanner();
        }

        // The count label may be a child of the chest's anchor, so it is moved back under this
        // dialog before the chest is reset and despawned; otherwise it would go into the pool with
        // the chest.
        label_RemainRewardsCount.transform.SetParent(transform);
        tempChest.Reset();
        MSingletonMonoBehaviour<SpawnPoolManager>.Instance
            .Despawn(tempChest.gameObject);

        GUIManager.MainPage.UpdateDailyQuestButtonState();



        if (processRewardWhenHide)
        {
            PendingRewardManager.Instance.HandlePendingRewards();
        }
    }

    protected override void GUIShowComplete()
    {
        base.GUIShowComplete();

        // The main camera stays off while the popup is fully shown; GUIHideComplete turns it back
        // on.
        GUIManager.MainCamera.enabled = false;
    }

    protected override void GUIHideComplete()
    {
        base.GUIHideComplete();
        label_YouGot.gameObject.SetActive(false);
        finalListShowed = false;
        // Undoes ActuateWidget from Show, and resets the summary slots and the single reward item
        // so the next Show starts clean.
        DeactuateWidget();

        for (int i = 0; i < finalRewardItems.Length; i++)
        {
            finalRewardItems[i].Deactuate();
        }
        for (int i = 0; i < finalRewardItems.Length; i++)
        {
            finalRewardItems[i].gameObject.SetActive(false);
            finalRewardItems[i].transform.SetParent(unusedContainer);
        }

        rewardItem.Deactuate();

        GUIManager.MainCamera.enabled = true;
    }

    /// <summary>
    /// Parameterless private forwarders to the show and hide completion hooks.
    /// </summary>
    private void GUIShowComplete_ForAnimation()
    {
        GUIShowComplete();
    }

    private void GUIHideComplete_ForAnimation()
    {
        GUIHideComplete();
    }
    /// <summary>
    /// Activates every resource widget and the level bar when the popup opens; DeactuateWidget is
    /// the matching teardown.
    /// </summary>
    private void ActuateWidget()
    {
        widgetPrimary.Actuate();
        widgetPremium.Actuate();
        widgetGiantCoin.Actuate();
        widgetCoinWall.Actuate();
        widgetCoinShower.Actuate();
        widgetDashPoint.Actuate();
        widgetSpin.Actuate();
        levelProgressBar.Actuate();
    }
    private void DeactuateWidget()
    {
        widgetPrimary.Deactuate();
        widgetPremium.Deactuate();
        widgetGiantCoin.Deactuate();
        widgetCoinWall.Deactuate();
        widgetCoinShower.Deactuate();
        widgetDashPoint.Deactuate();
        widgetSpin.Deactuate();
        levelProgressBar.Deactuate();
    }
    #endregion

    void OnScreenTapped()
    {
        // Clearing the flag right after this check drops any tap made before the current reward
        // finishes arriving.
        if (!tapCollectAvaliable)
        { //Can only be called once every time interval
            return;
        }

        tapCollectAvaliable = false;

        // Hide first hint.
        if (IsCurrentChestSuitcase && label_Hint_Suitcase.gameObject.activeInHierarchy)
        {
            label_Hint_Suitcase.transform.DOScale(0, 0.3f).SetEase(Ease.InBack)
                .OnComplete(() =>
                {
                    label_Hint_Suitcase.gameObject.SetActive(false);
                    if (IsCurrentChestSuitcase)
                    {
                        fx_ChestDecoration_Suitcase.gameObject.SetActive(true);

                        fx_ChestDecoration_Suitcase.Play();
                    }
                });
        }

        // Players Still has Rewards
        if (currentRewardIndex < rewards.Count)
        {

            // With a single reward, both flags are true on the same tap; GiveReward uses them to
            // choose the opening animation.
            bool isFirstReward = currentRewardIndex == 0;
            bool isLastReward = currentRewardIndex == rewards.Count - 1;

            GiveReward(isFirstReward, isLastReward);

            fx_ChestOepn_Suitcase.gameObject.SetActive(IsCurrentChestSuitcase);
            fx_ChestOepn_Safe.gameObject.SetActive(!IsCurrentChestSuitcase);

            if (IsCurrentChestSuitcase)
            {
                // On a suitcase, the open effect starts 1.0 s later for the first reward and at
                // once for later ones. Clear before Play restarts the effect from empty.
                if (isFirstReward)
                {
                    AK.Timer.Register(1.0f, () =>
                        {
                            fx_ChestOepn_Suitcase.Clear();
                            fx_ChestOepn_Suitcase.Play();
                        }
                    );
                }
                else
                {
                    fx_ChestOepn_Suitcase.Clear();
                    fx_ChestOepn_Suitcase.Play();
                }
            }
            else
            {
                fx_ChestOepn_Safe.Clear();
                fx_ChestOepn_Safe.Play();
            }

            // This sound plays once per reward given, not when the summary is shown or the popup
            // closes.
            GUIManager.PlayGUISound(GUIManager.OpenChestClip, 1, 1);
        }
        // Player Finish All of the Rewards and need to figure out the next step
        else if (!IsCurrentChestSuitcase && !finalListShowed)
        {
            tempChest.gameObject.SetActive(false);
            fx_ChestDecoration_Safe.gameObject.SetActive(false);
            finalListShowed = true;
            label_Hint_Safe.text = "Tap to Finish!";
            rewardItem.gameObject.SetActive(false);
            label_YouGot.gameObject.SetActive(true);
            StartCoroutine(ShowFinalReward());
        }
        else
        {
            if (IsCurrentChestSuitcase)
            {
                fx_ChestDecoration_Suitcase.gameObject.SetActive(false);
                fx_ChestAppear_Suitcase.gameObject.SetActive(false);

                // For suitcases, the popup hides only after PerspectiveChestManager has finished
                // hiding the chest.
                PerspectiveChestManager.Instance.HideChest(tempChest, () =>
                {
                    HideGUIPopup();
                });


            }
            else
            {
                HideGUIPopup();
            }
        }
    }

    /// <summary>
    /// Walks every slot, not just the filled ones, and waits 0.3 s after each. Example: 3 rewards
    /// and 5 slots means slots 0 to 2 pop in, slots 3 and 4 are hidden, and tapping returns after
    /// 1.5 s.
    /// </summary>
    IEnumerator ShowFinalReward()
    {
        int rewardsCount = rewards.Count;

        int i = 0;
        for (; i < finalRewardItems.Length; i++)
        {
            if (i < rewardsCount)
            {
                finalRewardItems[i].transform.SetParent(finalGrid.transform);
                finalRewardItems[i].gameObject.SetActive(true);
                finalRewardItems[i].Actuate(rewards[i]);
                finalRewardItems[i].transform.localScale = Vector3.zero;
                // The grid is asked to lay out again after each slot is added, so the items
                // already shown move as the grid grows.
                finalGrid.repositionNow = true;

                if (i == rewardsCount - 1)
                {
                    finalRewardItems[i].transform.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetDelay(0.1f);
                }
                else
                {
                    finalRewardItems[i].transform.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetDelay(0.1f);
                }
            }
            else
            {
                finalRewardItems[i].gameObject.SetActive(false);
            }

            yield return new WaitForSeconds(0.3f);
        }

        tapCollectAvaliable = true;

    }

    /// <summary>
    /// Suitcases use the special open animation on the first reward and the normal one after that.
    /// Safe chests use the special animation on the first reward if IsFirstOpenAnimationSpecial is
    /// set, otherwise on the last. Example: a single reward makes both first and last true, so it
    /// is always special.
    /// </summary>
    private void GiveReward(bool isFirstReward,bool isLastReward)
    {
        if (IsCurrentChestSuitcase)
        {
            if (isFirstReward)
            {
                tempChest.PlayOpenChestAnimation_Special();
            }
            else
            {
                tempChest.PlayOpenChestAnimation_Normal();
            }
        }
        else
        {
            if ((tempChest.IsFirstOpenAnimationSpecial && isFirstReward) || (!tempChest.IsFirstOpenAnimationSpecial && isLastReward))
            {
                tempChest.PlayOpenChestAnimation_Special();
            }
            else
            {
                tempChest.PlayOpenChestAnimation_Normal();
            }
        }

        if (!IsCurrentChestSuitcase)
        {
            // Safe timings: the reward waits 1.0 s only when a special first open is playing,
            // otherwise 0.3 s, then travels for 0.5 s. Tapping comes back when the scale tween
            // completes, so after 1.5 s or 0.8 s.
            giveRewardDelay = (tempChest.IsFirstOpenAnimationSpecial && isFirstReward) ? 1.0f : 0.3f;
            preparDuration = 0.5f;

            // The single display item is reset, filled with the current reward and tweened from
            // rewardStartPoint to rewardLocation while it scales up from zero.
            rewardItem.Deactuate();
            rewardItem.gameObject.SetActive(true);
            rewardItem.Actuate(rewards[currentRewardIndex]);
            rewardItem.transform.localScale = Vector3.zero;
            rewardItem.transform.position = rewardStartPoint.position;
            rewardItem.transform.DOMove(rewardLocation.transform.position, preparDuration).SetDelay(giveRewardDelay);

            rewardItem.transform.DOScale(1, preparDuration).SetDelay(giveRewardDelay)
                .OnComplete(OnRewardMovementCompleteListener);
        }
        else
        {
            // Suitcase timings: the first reward uses a 0.3 s delay and a 0.5 s travel time, later
            // rewards 0.1 s each. Tapping still comes back after a fixed 2.0 s timer whatever
            // these values are.
            giveRewardDelay = (!isFirstReward) ? 0.1f : 0.3f;
            preparDuration = (!isFirstReward) ? 0.1f : 0.5f;

            AK.Timer.Register(2.0f, OnRewardMovementCompleteListener);
        }

        // get the reward 
        GiveRewardInternal(rewards[currentRewardIndex]);
        currentRewardIndex++;


        // Example: 3 rewards. After the first tap the index is 1 and the label reads 2; after the
        // third tap the count reaches 0 and the label is hidden.
        int remainingCount = rewards.Count - currentRewardIndex;
        if (remainingCount == 0)
        {
            label_RemainRewardsCount.gameObject.SetActive(false);
        }
        else
        {
            label_RemainRewardsCount.text = remainingCount.ToString();
        }

    }

    /// <summary>
    /// Public so it can also serve as the AK.Timer callback for suitcase chests.
    /// </summary>
    public void OnRewardMovementCompleteListener()
    {
        tapCollectAvaliable = true;
    }

    private void GiveRewardInternal(ChestRewardData chestRewardData)
    {
        // Only PlayerResource rewards are handled here; other reward types get no widget, fly-off
        // or credit from this dialog.
        fadeoutWidgetPlayerResourcesDelay = IsCurrentChestSuitcase ? 3 : 2;

        if (chestRewardData.reward_type == ChestRewardType.PlayerResource)
        {
            WidgetPlayerResource targetLocation = null;

            // Looked up by RewardID, but the switch and the credit use the resource's own id.
            PlayerResourceData data = DataManager.GetPlayerResourceDataByID(chestRewardData.RewardID);
            switch (data.id)
            {
                case PlayerResourceType.Invalid:
                    break;

                case PlayerResourceType.DashPoint:
                    // Fadein
                    dashPointTarget.transform.DOLocalMoveY(0, preparDuration).SetDelay(giveRewardDelay);
                    // Fadeout
                    dashPointTarget.transform.DOLocalMoveY(-250.0f, preparDuration).SetDelay(fadeoutWidgetPlayerResourcesDelay + giveRewardDelay);

                    targetLocation = widgetDashPoint;
                    break;

                case PlayerResourceType.PrimaryCurrency:
                    // Fadein
                    widgetPrimary.transform.DOLocalMoveY(0, preparDuration).SetEase(Ease.OutBack).SetDelay(giveRewardDelay);
                    // Fadeout
                    widgetPrimary.transform.DOLocalMoveY(158.0f, preparDuration).SetEase(Ease.InBack).SetDelay(fadeoutWidgetPlayerResourcesDelay + giveRewardDelay);

                    targetLocation = widgetPrimary;
                    break;
                case PlayerResourceType.PremiumCurrency:
                    // Fadein
                    widgetPremium.transform.DOLocalMoveY(0, preparDuration).SetEase(Ease.OutBack).SetDelay(giveRewardDelay);
                    // Fadeout
                    widgetPremium.transform.DOLocalMoveY(158.0f, preparDuration).SetEase(Ease.InBack).SetDelay(fadeoutWidgetPlayerResourcesDelay + giveRewardDelay);

                    targetLocation = widgetPremium;
                    break;
                case PlayerResourceType.RaiseWallCount:
                    // Fadein
                    widgetCoinWall.transform.DOLocalMoveX(0, preparDuration).SetEase(Ease.OutBack).SetDelay(giveRewardDelay);
                    // Fadeout
                    widgetCoinWall.transform.DOLocalMoveX(200.0f, preparDuration).SetEase(Ease.InBack).SetDelay(fadeoutWidgetPlayerResourcesDelay + giveRewardDelay);

                    targetLocation = widgetCoinWall;
                    break;

                case PlayerResourceType.CoinShowerCount:
                    // Fadein
                    widgetCoinShower.transform.DOLocalMoveX(0, preparDuration).SetEase(Ease.OutBack).SetDelay(giveRewardDelay);
                    // Fadeout
                    widgetCoinShower.transform.DOLocalMoveX(200.0f, preparDuration).SetEase(Ease.InBack).SetDelay(fadeoutWidgetPlayerResourcesDelay + giveRewardDelay);

                    targetLocation = widgetCoinShower;
                    break;

                case PlayerResourceType.DropGiantCount:
                    // Fadein
                    widgetGiantCoin.transform.DOLocalMoveX(0, preparDuration).SetEase(Ease.OutBack).SetDelay(giveRewardDelay);
                    // Fadeout
                    widgetGiantCoin.transform.DOLocalMoveX(200.0f, preparDuration).SetEase(Ease.InBack).SetDelay(fadeoutWidgetPlayerResourcesDelay + giveRewardDelay);

                    targetLocation = widgetGiantCoin;
                    break;


                case PlayerResourceType.SpinWheelSpins:
                    // Fadein
                    widgetSpin.transform.DOLocalMoveY(0, preparDuration).SetEase(Ease.OutBack).SetDelay(giveRewardDelay);
                    // Fadeout
                    widgetSpin.transform.DOLocalMoveY(158.0f, preparDuration).SetEase(Ease.InBack).SetDelay(fadeoutWidgetPlayerResourcesDelay + giveRewardDelay);

                    targetLocation = widgetSpin;
                    break;

                case PlayerResourceType.VIPPoints:
                    break;

                case PlayerResourceType.UpgradePoint:
                    break;

                case PlayerResourceType.SpinWheelPrizes:
                    break;

                case PlayerResourceType.QuestTokens:
                    break;

                case PlayerResourceType.SeasonalPoints:
                    break;

                case PlayerResourceType.ScratchOffTokens:
                    break;
                case PlayerResourceType.CraftingItemSpecialEvent:
                    break;

                default:
                    break;
            }

            // Types without a case leave targetLocation null, so no fly-off is shown, but the
            // coroutine still updates pending rewards and credits the amount.
            StartCoroutine(
                this.DelayCollectPlayerResources(targetLocation, data.id, chestRewardData.SpawnNum)
            );
        }
    }

    IEnumerator DelayCollectPlayerResources(WidgetPlayerResource target, PlayerResourceType type, int amount)
    {
        // The wait is computed when StartCoroutine runs this up to its first yield, so it uses
        // this reward's timings even if a later reward changes the fields.
        yield return new WaitForSeconds(preparDuration + giveRewardDelay);

        bool showText = true;

        // Booster counts and dash points fly off without the text.
        if (
            type == PlayerResourceType.RaiseWallCount ||
            type == PlayerResourceType.CoinShowerCount ||
            type == PlayerResourceType.DropGiantCount ||
            type == PlayerResourceType.DashPoint
            )
        {
            showText = false;
        }
        if (target != null)
        {
            // The two managers use different coordinate spaces: suitcases get a screen point from
            // the NGUI camera, and safe chests get positions local to the UI root.
            if (IsCurrentChestSuitcase)
            {
                Vector3 tempPos = GUIManager.NGUICamera.WorldToScreenPoint(target.FlyoffDestination.position);

                PerspectiveChestManager.Instance.CollectResources(type, amount, tempPos, target, showText);
            }
            else
            {
                CollectResourcesManager.Instance.CollectResources(
                    type,
                    amount,
                    rewardLocation.localPosition,
                    GUIManager.UIRoot.transform.InverseTransformPoint(target.FlyoffDestination.position),
                    target,
                    showText
                );
            }
        }

        // remove 
        if (SavedDataManager.playerSave.pendingRewardPlayerResource[type] > amount)
        {
            SavedDataManager.playerSave.pendingRewardPlayerResource[type] -= amount;
        }
        else
        {
            SavedDataManager.playerSave.pendingRewardPlayerResource.Remove(type);
        }

        PlayerStats.Instance.AddAmount(type, amount, PlayerResourceChangeType.DailyQuest);
    }

    /// <summary>
    /// Same pending-reward bookkeeping as DelayCollectPlayerResources, but it starts the fly-off at
    /// once and credits the player after a fixed 1.0 s.
    /// </summary>
    IEnumerator DelayFlyoff(float delay, PlayerResourceType type, int amount)
    {
        // remove 
        if (SavedDataManager.playerSave.pendingRewardPlayerResource[type] > amount)
        {
            SavedDataManager.playerSave.pendingRewardPlayerResource[type] -= amount;
        }
        else
        {
            SavedDataManager.playerSave.pendingRewardPlayerResource.Remove(type);
        }

        KeyValuePair<PlayerResourceType, int> item = new KeyValuePair<PlayerResourceType, int>(type, amount);
        DoFlyoffAnimation(item, rewardLocation);

        yield return new WaitForSeconds(1.0f);

        PlayerStats.Instance.AddAmount(type, amount, PlayerResourceChangeType.DailyQuest);
    }

    void DoFlyoffAnimation(KeyValuePair<PlayerResourceType, int> reward, Transform startLocation)
    {
        // Maps the resource type to its widget. XP and the other types map to none and get no
        // widget fly-off.
        WidgetPlayerResource targetLocation = null;

        if (reward.Key == PlayerResourceType.PrimaryCurrency)
        {
            targetLocation = widgetPrimary;
        }
        else if (reward.Key == PlayerResourceType.PremiumCurrency)
        {
            targetLocation = widgetPremium;
        }
        else if (reward.Key == PlayerResourceType.DashPoint)
        {
            targetLocation = widgetDashPoint;
        }
        else if (reward.Key == PlayerResourceType.RaiseWallCount)
        {
            targetLocation = widgetCoinWall;
        }
        else if (reward.Key == PlayerResourceType.DropGiantCount)
        {
            targetLocation = widgetGiantCoin;
        }
        else if (reward.Key == PlayerResourceType.CoinShowerCount)
        {
            targetLocation = widgetCoinShower;
        }
        else if (reward.Key == PlayerResourceType.SpinWheelSpins)
        {
            targetLocation = widgetSpin;
        }

        int count = reward.Value;
        FlyoffManager fof = FlyoffManager.Instance;
        int amount = count;
        WidgetPlayerResource fake_resource_bar = targetLocation;
        Transform start = startLocation;
        float flyoff_time = 0f;
        bool show_resource_name = true;
        // Booster counts and dash points always show one icon with no name, whatever the reward
        // value is.
        if (reward.Key == PlayerResourceType.RaiseWallCount ||
            reward.Key == PlayerResourceType.CoinShowerCount ||
            reward.Key == PlayerResourceType.DropGiantCount ||
            reward.Key == PlayerResourceType.DashPoint)
        {
            show_resource_name = false;
            amount = 1;
        }

        // Only the three booster types request a fly-off sound; dash points do not.
        bool play_flyoff_sound = false;
        if (reward.Key == PlayerResourceType.RaiseWallCount ||
            reward.Key == PlayerResourceType.CoinShowerCount ||
            reward.Key == PlayerResourceType.DropGiantCount)
        {
            play_flyoff_sound = true;
        }
        if (fake_resource_bar != null)
        {
            flyoff_time = fof.ShowResourceFlyOffs
            (
                 reward.Key,
                 amount,
                 fake_resource_bar,
                 0f,
                 start,
                 show_resource_name,
                 (reward.Key == PlayerResourceType.PremiumCurrency),
                 play_flyoff_sound
            );
        }
        // XP goes to the level bar instead: it flies one icon there, slides the bar to Y 158 after
        // flyoff_time + 0.5 s, and returns before the widget branches below.
        if (reward.Key == PlayerResourceType.XP)
        {
            flyoff_time = play_fly_off(MSingletonMonoBehaviour<FlyoffManager>.Instance.FlyOffXP, startLocation, this.levelProgressBar.IconLocation, 1);
            GameHelperCD.wait_to_call(this,
                delegate
                {
                    this.levelProgressBar.transform.DOLocalMoveY(158.0f, 0.5f).SetEase(Ease.OutBack);
                    return;

                },
                flyoff_time + 0.5f, false
            );
            return;
        }
        // Each branch below slides its widget back out 0.5 s after the fly-off ends. Booster
        // widgets go to X 200, currency and spin widgets to Y 158, and the dash target to Y -250.
        if (reward.Key == PlayerResourceType.CoinShowerCount)
        {
            GameHelperCD.wait_to_call(this,
                delegate
                {
                    this.widgetCoinShower.transform.DOLocalMoveX(200, 0.5f).SetEase(Ease.OutBack);

                    return;

                },
                flyoff_time + 0.5f, false
            );
        }
        else if (reward.Key == PlayerResourceType.RaiseWallCount)
        {
            GameHelperCD.wait_to_call(this,
                    delegate
                    {
                        this.widgetCoinWall.transform.DOLocalMoveX(200, 0.5f).SetEase(Ease.OutBack);
                        return;

                    },
                    flyoff_time + 0.5f, false
                );
        }
        else if (reward.Key == PlayerResourceType.DropGiantCount)
        {
            GameHelperCD.wait_to_call(this,
                    delegate
                    {
                        this.widgetGiantCoin.transform.DOLocalMoveX(200, 0.5f).SetEase(Ease.OutBack);
                        return;

                    },
                    flyoff_time + 0.5f, false
                );
        }
        if (reward.Key == PlayerResourceType.PrimaryCurrency)
        {
            GameHelperCD.wait_to_call(this,
                delegate
                {
                    this.widgetPrimary.transform.DOLocalMoveY(158, 0.5f).SetEase(Ease.OutBack);
                    return;

                },
                flyoff_time + 0.5f, false
            );
        }
        if (reward.Key == PlayerResourceType.PremiumCurrency)
        {
            GameHelperCD.wait_to_call(this,
                delegate
                {
                    this.widgetPremium.transform.DOLocalMoveY(158, 0.5f).SetEase(Ease.OutBack);

                    return;

                },
                flyoff_time + 0.5f, false
            );
        }
        if (reward.Key == PlayerResourceType.DashPoint)
        {
            GameHelperCD.wait_to_call(this,
                delegate
                {
                    this.dashPointTarget.transform.DOLocalMoveY(-250, 0.5f).SetEase(Ease.OutBack);

                    return;

                },
                flyoff_time + 0.5f, false
            );
        }
        if (reward.Key == PlayerResourceType.SpinWheelSpins)
        {
            GameHelperCD.wait_to_call(this,
                delegate
                {
                    this.widgetSpin.transform.DOLocalMoveY(158, 0.5f).SetEase(Ease.OutBack);

                    return;

                },
                flyoff_time + 0.5f, false
            );
        }
    }
    /// <summary>
    /// Builds a straight path from start_pos to end_pos and caps count at the FlyoffManager global
    /// maximum. It returns show_flyoffs' result, which DoFlyoffAnimation uses as the fly-off
    /// duration.
    /// </summary>
    private float play_fly_off(ResourceID fly_off_resource_id, Transform start_pos, Transform end_pos, int count)
    {
        var options = new Choreography.Options();

        options.BezierOptions = new BezierPath.Options { Start = start_pos.position, End = end_pos.position, justLinear = true };

        if (count > MSingletonMonoBehaviour<FlyoffManager>.Instance.GlobalMax)
        {
            count = MSingletonMonoBehaviour<FlyoffManager>.Instance.GlobalMax;
        }

        return MSingletonMonoBehaviour<FlyoffManager>.Instance.show_flyoffs(fly_off_resource_id, options, count);
    }




    #endregion
}
