using UnityEngine;
using System;

/// <summary>
/// Dash point bar of DailyQuestPage. Quest chests give dash points; reaching the first / second stage target of the
/// DashPointData row makes the mid / end chest claimable. Points, stages and chests start over with each day's quests.
/// </summary>
public class DashPointItem : MonoBehaviour
{
    private const string SAVE_KEY_DATA_ID = "DashPoint.DataID";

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

    public static event Action<string> OnClaimButtonClickEvent;

    private DashPointData data;
    private Chest chestMid;
    private Chest chestEnd;
    private bool isInitialized;

    public Chest ChestMid
    {
        get
        {
            Initialize();
            return chestMid;
        }
    }

    public Chest ChestEnd
    {
        get
        {
            Initialize();
            return chestEnd;
        }
    }

    private int DashPoints
    {
        get { return SavedDataManager.playerCoreData.dashPoints; }
    }

    private bool IsFirstStageClaimable
    {
        get
        {
            Initialize();
            return DashPoints >= data.first_stage_target && !SavedDataManager.playerCoreData.isDashPointFirstStageClaimed;
        }
    }

    private bool IsSecondStageClaimable
    {
        get
        {
            Initialize();
            return DashPoints >= data.second_stage_target && !SavedDataManager.playerCoreData.isDashPointSecondStageClaimed;
        }
    }

    public int AvailableChest
    {
        get { return (IsFirstStageClaimable ? 1 : 0) + (IsSecondStageClaimable ? 1 : 0); }
    }

    // Built on first use: the page object may still be inactive when the quests are set up.
    private void Initialize()
    {
        if (isInitialized)
            return;

        isInitialized = true;

        EventDelegate.Add(button_ChestMid.onClick, OnChestButtonFirstStageClick);
        EventDelegate.Add(button_ChestEnd.onClick, OnChestButtonSecondStageClick);
        PlayerStats.on_player_resource_changed_event += OnPlayerResourcesChangeListener;

        int savedID = SavedDataManager.playerSave.get_int(SAVE_KEY_DATA_ID, -1);
        data = DataManager.dashPointDataList.Find(x => x.id == savedID);
        if (data == null)
        {
            SelectData();
        }

        CreateChests();
    }

    /// <summary>New day: no dash points, no claimed stage, new chests, and the targets for the player's level.</summary>
    public void ResetDashPoints()
    {
        Initialize();

        SavedDataManager.playerCoreData.isDashPointFirstStageClaimed = false;
        SavedDataManager.playerCoreData.isDashPointSecondStageClaimed = false;
        if (DashPoints > 0)
        {
            MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(PlayerResourceType.DashPoint, -DashPoints, PlayerResourceChangeType.DailyQuest);
        }

        chestMid.Teardown();
        chestEnd.Teardown();
        SelectData();
        CreateChests();
    }

    // the last row whose level the player has reached (rows in level order)
    private void SelectData()
    {
        int level = MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel;
        data = DataManager.dashPointDataList[0];
        for (int i = 1; i < DataManager.dashPointDataList.Count; i++)
        {
            if (DataManager.dashPointDataList[i].level <= level)
            {
                data = DataManager.dashPointDataList[i];
            }
        }

        SavedDataManager.playerSave.set_int(SAVE_KEY_DATA_ID, data.id);
    }

    private void CreateChests()
    {
        chestMid = MSingletonMonoBehaviour<ChestManager>.Instance.GenerateChest(data.first_stage_chest_id, "DashPoint First Stage");
        chestMid.ChestObject.transform.SetParent(location_ChestMid);
        chestMid.ChestObject.transform.reset_locals();

        chestEnd = MSingletonMonoBehaviour<ChestManager>.Instance.GenerateChest(data.second_stage_chest_id, "DashPoint Second Stage");
        chestEnd.ChestObject.transform.SetParent(location_ChestEnd);
        chestEnd.ChestObject.transform.reset_locals();
    }

    public void OnChestButtonFirstStageClick()
    {
        if (!IsFirstStageClaimable)
            return;

        SavedDataManager.playerCoreData.isDashPointFirstStageClaimed = true;

        if (OnClaimButtonClickEvent != null)
        {
            OnClaimButtonClickEvent(chestMid.Identifier);
        }

        chestMid.ShowRewardChest();
        UpdateDisplay();
    }

    public void OnChestButtonSecondStageClick()
    {
        if (!IsSecondStageClaimable)
            return;

        SavedDataManager.playerCoreData.isDashPointSecondStageClaimed = true;

        if (OnClaimButtonClickEvent != null)
        {
            OnClaimButtonClickEvent(chestEnd.Identifier);
        }

        chestEnd.ShowRewardChest();
        UpdateDisplay();
    }

    /// <summary>The claimable chest, mid stage first; isMidChest tells which one it is.</summary>
    public Chest GetClaimableChest(out bool isMidChest)
    {
        isMidChest = false;
        if (IsFirstStageClaimable)
        {
            isMidChest = true;
            return chestMid;
        }
        else if (IsSecondStageClaimable)
        {
            return chestEnd;
        }

        return null;
    }

    public void UpdateDisplay()
    {
        Initialize();

        //First Stage
        button_ChestMid.enabled = IsFirstStageClaimable;
        chestMid.ChestObject.gameObject.SetActive(true);
        chestMid.ChestObject.SetChestState(SavedDataManager.playerCoreData.isDashPointFirstStageClaimed ? ChestState.NormalOpen : ChestState.NormalClose);

        if (button_ChestMid.enabled)
        {
            chestMid.ChestObject.PlayCompleteChestAnimation();
        }
        else
        {
            chestMid.ChestObject.PlayInProgressChestAnimation();
        }

        claimableFX_Mid.SetActive(button_ChestMid.enabled);
        label_FirstStageTarget.text = data.first_stage_target.ToString();

        //Second Stage
        button_ChestEnd.enabled = IsSecondStageClaimable;
        chestEnd.ChestObject.gameObject.SetActive(true);
        chestEnd.ChestObject.SetChestState(SavedDataManager.playerCoreData.isDashPointSecondStageClaimed ? ChestState.NormalOpen : ChestState.NormalClose);

        if (button_ChestEnd.enabled)
        {
            chestEnd.ChestObject.PlayCompleteChestAnimation();
        }
        else
        {
            chestEnd.ChestObject.PlayInProgressChestAnimation();
        }

        claimableFX_End.SetActive(button_ChestEnd.enabled);
        label_SecondStageTarget.text = data.second_stage_target.ToString();

        //Progress
        progressBar.value = Mathf.Clamp01((float)DashPoints / data.second_stage_target);
    }

    public void Deactuate()
    {
        Initialize();

        chestMid.ChestObject.gameObject.SetActive(false);
        chestEnd.ChestObject.gameObject.SetActive(false);
        claimableFX_Mid.SetActive(false);
        claimableFX_End.SetActive(false);
    }

    public void ResetChestAnimation()
    {
        Initialize();

        chestMid.ChestObject.Reset();
        chestEnd.ChestObject.Reset();
    }

    private void OnPlayerResourcesChangeListener(PlayerResourceType type, int delta, PlayerResourceChangeType changeType)
    {
        if (type != PlayerResourceType.DashPoint)
            return;

        if (gameObject.activeInHierarchy)
        {
            UpdateDisplay();
        }
        GUIManager.MainPage.UpdateDailyQuestButtonState();
    }
}
