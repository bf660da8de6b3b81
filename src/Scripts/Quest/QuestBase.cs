using System;
using UnityEngine;

/// <summary>
/// One daily quest. A subclass counts its objective from a game event (connect/disconnect) through CurrentValue.
/// A quest with an advance_quest_target has two stages: the normal stage (target, ChestNormal) and, after its
/// chest was claimed, the advance stage (advance_quest_target, ChestAdvance).
/// </summary>
public abstract class QuestBase
{
    public static event Action<string> OnClaimButtonClickEvent;

    public event Action<QuestBase> OnProgressEvent;
    public event Action<QuestBase> OnCompleteEvent;
    public event Action<QuestBase> OnClaimEvent;

    private QuestData questData;
    private int index;
    private int currentValue;
    private bool isAdvance;
    private bool isConnected;
    private Chest chestNormal;
    private Chest chestAdvance;

    public QuestBase(QuestData data, int index, int currentValue, bool isAdvance)
    {
        this.questData = data;
        this.index = index;
        this.isAdvance = isAdvance;
        this.currentValue = Mathf.Min(currentValue, CompleteValue);
    }

    protected abstract void connect();

    protected abstract void disconnect();

    public QuestData QuestData { get { return questData; } }

    public int Index { get { return index; } }

    public bool IsAdvanceQuest { get { return isAdvance; } }

    /// <summary>True for a normal-stage quest whose data has an advance stage.</summary>
    public bool HasAdvanceStage { get { return !isAdvance && questData.advance_quest_target > questData.target; } }

    public int CompleteValue { get { return isAdvance ? questData.advance_quest_target : questData.target; } }

    public bool IsComplete { get { return currentValue >= CompleteValue; } }

    /// <summary>The chest of the current stage has been claimed.</summary>
    public bool IsClaimed { get; set; }

    public int CurrentValue
    {
        get { return currentValue; }
        set
        {
            if (IsComplete)
                return;

            currentValue = Mathf.Clamp(value, 0, CompleteValue);

            if (OnProgressEvent != null)
            {
                OnProgressEvent(this);
            }

            if (IsComplete)
            {
                Deactuate();

                if (OnCompleteEvent != null)
                {
                    OnCompleteEvent(this);
                }
            }
        }
    }

    public Chest ChestNormal
    {
        get
        {
            if (chestNormal == null)
            {
                chestNormal = MSingletonMonoBehaviour<ChestManager>.Instance.GenerateChest(questData.chest_id, ChestParentID("Normal"));
            }
            return chestNormal;
        }
    }

    public Chest ChestAdvance
    {
        get
        {
            if (chestAdvance == null && (isAdvance || HasAdvanceStage))
            {
                chestAdvance = MSingletonMonoBehaviour<ChestManager>.Instance.GenerateChest(questData.advance_chest_id, ChestParentID("Advance"));
            }
            return chestAdvance;
        }
    }

    public Chest CurrentChest { get { return isAdvance ? ChestAdvance : ChestNormal; } }

    private string ChestParentID(string stage)
    {
        return string.Format("DailyQuest{0}.{1}", index, stage);
    }

    /// <summary>Starts counting the objective (nothing to count once complete).</summary>
    public void Actuate()
    {
        if (isConnected || IsComplete)
            return;

        connect();
        isConnected = true;
    }

    public void Deactuate()
    {
        if (!isConnected)
            return;

        disconnect();
        isConnected = false;
    }

    /// <summary>The claimed normal stage becomes the advance stage; counting goes on up to advance_quest_target.</summary>
    public void UpgradeToAdvance()
    {
        if (!HasAdvanceStage)
            return;

        isAdvance = true;
        IsClaimed = false;
        Actuate();
    }

    /// <summary>Claims the chest of the current stage once and opens it.</summary>
    public void OnClaimRewardButtonClik()
    {
        if (!IsComplete || IsClaimed)
            return;

        IsClaimed = true;
        Chest chest = CurrentChest;

        if (OnClaimEvent != null)
        {
            OnClaimEvent(this);
        }

        if (OnClaimButtonClickEvent != null)
        {
            OnClaimButtonClickEvent(chest.Identifier);
        }

        chest.ShowRewardChest();
    }

    /// <summary>Stops counting and frees the chests (their saved rewards and displays).</summary>
    public void Teardown()
    {
        Deactuate();

        if (chestNormal != null)
        {
            chestNormal.Teardown();
            chestNormal = null;
        }

        if (chestAdvance != null)
        {
            chestAdvance.Teardown();
            chestAdvance = null;
        }

        // a chest saves its rewards under "{parentID}_{chest id}" when built: clear those of chests built in an earlier session too
        SavedDataManager.playerSave.chestRewardsData.Remove(string.Format("{0}_{1}", ChestParentID("Normal"), questData.chest_id));
        if (!string.IsNullOrEmpty(questData.advance_chest_id))
        {
            SavedDataManager.playerSave.chestRewardsData.Remove(string.Format("{0}_{1}", ChestParentID("Advance"), questData.advance_chest_id));
        }
    }
}
