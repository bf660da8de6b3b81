/*
 * Shows a two-stage badge star progress track with a reward chest at each stage, and lets the
 * player claim each chest once its target is reached. Both targets are offsets from a saved base
 * count, so progress is always measured from that base. Initialize must run first: it wires the
 * buttons, subscribes to resource changes and builds the chests that UpdateDisplay reads. Every
 * claim and every badge star change leads to UpdateDisplay, and once both stages are claimed
 * UpdateTarget moves the base forward so the cycle repeats with new targets.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class GUIStarCollectItem : MonoBehaviour
{
    [Header("Base")]
    [SerializeField]
    private UIProgressBar progressBar;

    [Header("Chest Mid")]
    [SerializeField]
    private UIButton button_ChestMid;
    [SerializeField]
    private Transform location_ChestMid;
    [SerializeField]
    private GameObject claimableFX_Mid;
    [SerializeField]
    private UILabel label_FirstStageTarget;

    [Header("Chest End")]
    [SerializeField]
    private UIButton button_ChestEnd;
    [SerializeField]
    private Transform location_ChestEnd;
    [SerializeField]
    private GameObject claimableFX_End;
    [SerializeField]
    private UILabel label_SecondStageTarget;


    private Chest chestMid;
    private Chest chestEnd;

    /// <summary>
    /// Star span of one stage; a full cycle covers twice this, 200 with the default value.
    /// </summary>
    private int targetStarCountLoop = 100;

    private string chestIDFirstStage = "99";

    /// <summary>
    /// Raised after a stage's chest is claimed; in this class the argument is always true.
    /// </summary>
    public static event Action<bool> OnClaimStateChangeEvent_FirstStage;
    public static event Action<bool> OnClaimStateChangeEvent_SecondStage;


    /// <summary>
    /// Example: with a base of 0 and the default span of 100, the first target is 100 and the
    /// second is 200.
    /// </summary>
    public int FirstStageTarget
    {
        get
        {
            return SavedDataManager.playerCoreData.currentBaseBadgeStarsCount + targetStarCountLoop;
        }
    }

    public int SecondStageTarget
    {
        get
        {
            return SavedDataManager.playerCoreData.currentBaseBadgeStarsCount + targetStarCountLoop * 2;
        }
    }

    public int CurrentLimit
    {
        get
        {
            return targetStarCountLoop * 2;
        }
    }

    public bool isFirstStageComplete
    {
        get
        {
            return SavedDataManager.playerCoreData.badgStars >= FirstStageTarget;
        }
    }

    public bool isSecondStageComplete
    {
        get
        {
            return SavedDataManager.playerCoreData.badgStars >= SecondStageTarget;
        }
    }

    public void Initialize()
    {
        EventDelegate.Add(button_ChestMid.onClick, OnChestButtonFirstStageClick);
        EventDelegate.Add(button_ChestEnd.onClick, OnChestButtonSecondStageClick);
        PlayerStats.on_player_resource_changed_event += OnPlayerResourcesChangeListerner;
        Reset();
    }

    /// <summary>
    /// Tears down any chests from the previous cycle, generates fresh closed chests and parents
    /// them at their anchors, then refreshes the display. It is also the callback passed to
    /// ShowRewardChest, so new chests are built after a reward is shown.
    /// </summary>
    private void Reset()
    {

        if (chestMid != null)
        {
            chestMid.Teardown();
            chestMid = null;
        }
        chestMid = ChestManager.Instance.GenerateChest(this.chestIDFirstStage, "Badge Star Collect First Stage");
        chestMid.ChestObject.SetChestState(ChestState.NormalClose);
        chestMid.ChestObject.transform.SetParent(location_ChestMid);
        chestMid.ChestObject.transform.reset_locals();

        if (chestEnd != null)
        {
            chestEnd.Teardown();
            chestEnd = null;
        }
        chestEnd = ChestManager.Instance.GenerateChest(this.chestIDFirstStage, "Badge Star Collect Second Stage");
        chestEnd.ChestObject.SetChestState(ChestState.NormalClose);
        chestEnd.ChestObject.transform.SetParent(location_ChestEnd);
        chestEnd.ChestObject.transform.reset_locals();

        UpdateDisplay();
    }

    /// <summary>
    /// The claimed flag is set before UpdateDisplay so the button turns off and the chest shows as
    /// open; UpdateTarget runs last, so the base only moves once both flags are true.
    /// </summary>
    private void OnChestButtonFirstStageClick()
    {
        this.chestMid.ShowRewardChest(Reset, true);
        SavedDataManager.playerCoreData.isBadgStarsFirstStageClaimed = true;
        UpdateDisplay();

        if (OnClaimStateChangeEvent_FirstStage != null)
        {
            OnClaimStateChangeEvent_FirstStage(true);
        }

        UpdateTarget();
    }

    private void OnChestButtonSecondStageClick()
    {
        chestEnd.ShowRewardChest(Reset, true);
        SavedDataManager.playerCoreData.isBadgStarsSecondStageClaimed = true;
        UpdateDisplay();

        if (OnClaimStateChangeEvent_SecondStage != null)
        {
            OnClaimStateChangeEvent_SecondStage(true);
        }

        UpdateTarget();
    }


    /// <summary>
    /// A stage's button is enabled only while its target is met and its chest is unclaimed. That
    /// same state picks the complete or in-progress chest animation and shows or hides the
    /// claimable effect.
    /// </summary>
    public void UpdateDisplay()
    {
        //First Stage
        button_ChestMid.enabled = isFirstStageComplete && !SavedDataManager.playerCoreData.isBadgStarsFirstStageClaimed;
        chestMid.ChestObject.gameObject.SetActive(true);
        chestMid.ChestObject.SetChestState(SavedDataManager.playerCoreData.isBadgStarsFirstStageClaimed ? ChestState.Open : ChestState.NormalClose);

        if (button_ChestMid.enabled)
        {
            chestMid.ChestObject.PlayCompleteChestAnimation();
        }
        else
        {
            chestMid.ChestObject.PlayInProgressChestAnimation();
        }

        claimableFX_Mid.SetActive(button_ChestMid.enabled);
        label_FirstStageTarget.text = this.FirstStageTarget.ToString();

        //Second Stage

        button_ChestEnd.enabled = isSecondStageComplete && !SavedDataManager.playerCoreData.isBadgStarsSecondStageClaimed;
        chestEnd.ChestObject.gameObject.SetActive(true);
        chestEnd.ChestObject.SetChestState(SavedDataManager.playerCoreData.isBadgStarsSecondStageClaimed ? ChestState.Open : ChestState.NormalClose);

        if (button_ChestEnd.enabled)
        {
            chestEnd.ChestObject.PlayCompleteChestAnimation();
        }
        else
        {
            chestEnd.ChestObject.PlayInProgressChestAnimation();
        }

        claimableFX_End.SetActive(button_ChestEnd.enabled);
        label_SecondStageTarget.text = this.SecondStageTarget.ToString();

        //Progress

        float value = (float)(SavedDataManager.playerCoreData.badgStars - SavedDataManager.playerCoreData.currentBaseBadgeStarsCount) / (this.CurrentLimit * 1.25f);
        // The bar spans 1.25 times the full cycle, so the stage targets land at fixed fractions.
        // With a span of 100 the divisor is 250, so 100 stars above base give 0.4 and 200 give
        // 0.8, the same fractions at which the two chest buttons are placed.
        this.progressBar.value = value;
        this.button_ChestMid.transform.SetLocalPosX(this.ValueToLocal(0.4f));
        this.button_ChestEnd.transform.SetLocalPosX(this.ValueToLocal(0.8f));
    }

    /// <summary>
    /// A cycle ends only when both stages are claimed. Then both flags clear and the base rises by
    /// CurrentLimit, for example from 0 to 200, which moves the targets to 300 and 400.
    /// </summary>
    private void UpdateTarget()
    {
        if (SavedDataManager.playerCoreData.isBadgStarsFirstStageClaimed && SavedDataManager.playerCoreData.isBadgStarsSecondStageClaimed)
        {
            SavedDataManager.playerCoreData.isBadgStarsFirstStageClaimed = false;
            SavedDataManager.playerCoreData.isBadgStarsSecondStageClaimed = false;
            SavedDataManager.playerCoreData.currentBaseBadgeStarsCount += CurrentLimit;
        }
    }

    /// <summary>
    /// The first stage wins when both stages are claimable. isMidChest is true only when the mid
    /// chest is returned, and null is returned when neither stage can be claimed.
    /// </summary>
    public Chest GetClaimableChest(out bool isMidChest)
    {
        isMidChest = false;
        if (isFirstStageComplete && !SavedDataManager.playerCoreData.isBadgStarsFirstStageClaimed)
        {
            isMidChest = true;
            return chestMid;
        }
        else if (isSecondStageComplete && !SavedDataManager.playerCoreData.isBadgStarsSecondStageClaimed)
        {
            return chestEnd;
        }

        return null;
    }

    /// <summary>
    /// Ignores every resource type other than badge stars.
    /// </summary>
    private void OnPlayerResourcesChangeListerner(PlayerResourceType type, int delta, PlayerResourceChangeType changeType)
    {
        if (type == PlayerResourceType.BadgeStars)
        {
            this.UpdateDisplay();
            GUIManager.MainPage.UpdateBadgeButtonState();
        }
    }




    /// <summary>
    /// Maps a 0 to 1 fraction along the bar to an x position in the space of the bar's parent. It
    /// uses the foreground widget, or the background widget when there is no foreground. It returns
    /// 0 when the bar has no parent.
    /// </summary>
    private float ValueToLocal(float value)
    {
        UIWidget fg = progressBar.foregroundWidget;
        UIWidget bg = progressBar.backgroundWidget;
        Vector3[] corners = (fg != null) ? fg.localCorners : bg.localCorners;
        Vector4 padding = (fg != null) ? fg.border : bg.border;

        // Shrinks the widget's local corners by its border on each side, then converts them to
        // world space.
        corners[0].x += padding.x;
        corners[1].x += padding.x;
        corners[2].x -= padding.z;
        corners[3].x -= padding.z;

        corners[0].y += padding.y;
        corners[1].y -= padding.w;
        corners[2].y -= padding.w;
        corners[3].y += padding.y;

        Transform t = (fg != null) ? fg.cachedTransform : bg.cachedTransform;

        for (int i = 0; i < 4; ++i)
        {
            corners[i] = t.TransformPoint(corners[i]);
        }

        // In NGUI corner order, corners 0 and 1 form the left edge and corners 2 and 3 the right
        // edge. Lerping between the two edge midpoints gives a point on the bar's centre line; for
        // example, 0.5 lands halfway along.
        Vector3 v0 = Vector3.Lerp(corners[0], corners[1], 0.5f);
        Vector3 v1 = Vector3.Lerp(corners[2], corners[3], 0.5f);
        Vector3 vec = Vector3.Lerp(v0, v1, value);

        t = progressBar.transform.parent;

        if (t != null)
        {
            // Converts into the parent's local space and rounds to whole units; only x is
            // returned.
            vec = t.InverseTransformPoint(vec);
            vec.x = Mathf.Round(vec.x);
            vec.y = Mathf.Round(vec.y);
            vec.z = 0;

            return vec.x;
        }
        return 0;
    }
}
