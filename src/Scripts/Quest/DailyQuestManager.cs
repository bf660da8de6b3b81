using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Daily quests: each day takes the next quest group of the QuestData table, makes an objective (QuestBase subclass)
/// per quest, counts and saves their progress, and starts over with new quests and dash points the next day.
/// </summary>
public class DailyQuestManager : MSingletonMonoBehaviour<DailyQuestManager>
{
    private const string SAVE_KEY_DATE = "DailyQuest.Date";
    private const string SAVE_KEY_GROUP = "DailyQuest.Group";
    private const string SAVE_KEY_COUNT = "DailyQuest.Count";
    private const string SAVE_KEY_QUEST = "DailyQuest.{0}.{1}";

    public static event Action OnGenerateRandomQuestEvent;

    [SerializeField]
    private int debugDashPointAmount = 80;

    private List<QuestBase> quests = new List<QuestBase>();
    // quests whose normal chest was claimed: they become advance quests when the page shows their upgrade effect
    private List<int> pendingUpgrades = new List<int>();
    private DateTime questDate;
    private int groupID;
    private bool isInitialized;

    /// <summary>Chests that can be claimed now: completed quests and reached dash point stages.</summary>
    public int AvailableChest
    {
        get
        {
            int count = 0;
            for (int i = 0; i < quests.Count; i++)
            {
                if (quests[i].IsComplete && !quests[i].IsClaimed)
                {
                    count++;
                }
            }
            return count + GUIManager.DailyQuestPage.DashPointItem.AvailableChest;
        }
    }

    /// <summary>Every quest has completed its last stage.</summary>
    public bool AreQuestsCompleted
    {
        get
        {
            for (int i = 0; i < quests.Count; i++)
            {
                if (!quests[i].IsComplete || quests[i].HasAdvanceStage)
                {
                    return false;
                }
            }
            return quests.Count > 0;
        }
    }

    public void Initialize()
    {
        if (isInitialized)
            return;

        isInitialized = true;

        AppMain.on_before_save_event += SaveQuests;
        AppMain.OnTimeChangeEvent += OnTimeChangeListener;

        bool loaded = LoadQuests();
        if (!loaded || questDate != DateTime.Now.Date)
        {
            GenerateNewQuests();
        }
        else
        {
            RefreshQuestPage();
        }
    }

    public void OnShowDailyQuestPageReciever(Action onHide)
    {
        RefreshQuestPage();
        GUIManager.DailyQuestPage.Show(onHide);
        UpdateTimeRemaining();
    }

    public QuestBase GetClaimableQuest()
    {
        for (int i = 0; i < quests.Count; i++)
        {
            if (quests[i].IsComplete && !quests[i].IsClaimed)
            {
                return quests[i];
            }
        }
        return null;
    }

    public void SetLoginQuestCompleted()
    {
        for (int i = 0; i < quests.Count; i++)
        {
            if (quests[i].QuestData.quest_type == QuestType.LogInGame)
            {
                quests[i].CurrentValue = quests[i].CompleteValue;
            }
        }
    }

    public void ShowAllPendingUpgradeEffect()
    {
        List<int> upgrades = new List<int>(pendingUpgrades);
        for (int i = 0; i < upgrades.Count; i++)
        {
            QuestBase quest = quests[upgrades[i]];
            GUIManager.DailyQuestPage.ShowQuestUpgradeEffect(quest.Index, delegate
            {
                UpgradeQuest(quest);
            });
        }
    }

    public void UpdateAllQuestChestAnimation()
    {
        for (int i = 0; i < quests.Count; i++)
        {
            GUIManager.DailyQuestPage.UpdateChestAnimation(i, quests[i]);
        }
    }

    public void RestChestAnimation()
    {
        for (int i = 0; i < quests.Count; i++)
        {
            quests[i].CurrentChest.ChestObject.Reset();
            if (quests[i].IsAdvanceQuest)
            {
                quests[i].ChestNormal.ChestObject.Reset();
            }
        }
    }

    #region Quests

    private void GenerateNewQuests()
    {
        for (int i = 0; i < quests.Count; i++)
        {
            quests[i].Teardown();
        }
        quests.Clear();
        pendingUpgrades.Clear();

        SavedDataManager.playerSave.dayNumber++;
        questDate = DateTime.Now.Date;

        // one group a day, in order of group id
        List<int> groups = new List<int>(DataManager.questDataDic_GropID.Keys);
        groups.Sort();
        groupID = groups[(SavedDataManager.playerSave.dayNumber - 1) % groups.Count];

        List<QuestData> groupQuests = DataManager.questDataDic_GropID[groupID];
        for (int i = 0; i < groupQuests.Count; i++)
        {
            AddQuest(CreateQuest(groupQuests[i], i, 0, false));
        }

        GUIManager.DailyQuestPage.DashPointItem.ResetDashPoints();

        SaveQuests();
        RefreshQuestPage();
        GUIManager.MainPage.UpdateDailyQuestButtonState();

        Debug.Log(string.Format("DailyQuest: day {0}, quest group {1}, {2} quests", SavedDataManager.playerSave.dayNumber, groupID, quests.Count));

        if (OnGenerateRandomQuestEvent != null)
        {
            OnGenerateRandomQuestEvent();
        }
    }

    private QuestBase CreateQuest(QuestData data, int index, int currentValue, bool isAdvance)
    {
        switch (data.quest_type)
        {
            case QuestType.LogInGame:           return new QuestLogInGame(data, index, currentValue, isAdvance);
            case QuestType.CollectCoins:        return new QuestCollectCoins(data, index, currentValue, isAdvance);
            case QuestType.DropCoins:           return new QuestDropCoins(data, index, currentValue, isAdvance);
            case QuestType.CollectPrizes:       return new QuestCollectPrizes(data, index, currentValue, isAdvance);
            case QuestType.CollectMysteryBoxes: return new QuestCollectMysteryBoxes(data, index, currentValue, isAdvance);
            case QuestType.ShakeAtFullPower:    return new QuestShakeAtFullPower(data, index, currentValue, isAdvance);
            case QuestType.WatchVideos:         return new QuestWatchVideo(data, index, currentValue, isAdvance);
            case QuestType.UseBoosts:           return new QuestUseBoosts(data, index, currentValue, isAdvance);
            case QuestType.UseCoinWallBoosts:   return new QuestUseCoinWallBoosts(data, index, currentValue, isAdvance);
            case QuestType.UseCoinShowerBoosts: return new QuestUseCoinShowerBoosts(data, index, currentValue, isAdvance);
            case QuestType.UseGiantCoinBoosts:  return new QuestUseGiantCoinBoosts(data, index, currentValue, isAdvance);
            case QuestType.LevelUp:             return new QuestLevelUp(data, index, currentValue, isAdvance);
            case QuestType.GetCoinAttack:       return new QuestCoinAttack(data, index, currentValue, isAdvance);
            case QuestType.SpinSlot:            return new QuestSpinSlot(data, index, currentValue, isAdvance);
            case QuestType.CollectRarePrize:    return new QuestCollectRarePrize(data, index, currentValue, isAdvance);
            case QuestType.UseCash:             return new QuestUseCash(data, index, currentValue, isAdvance);
            case QuestType.GameDuration:        return new QuestGameDuration(data, index, currentValue, isAdvance);
            case QuestType.UpgradeBoosts:       return new QuestUpgradeBoosts(data, index, currentValue, isAdvance);
            case QuestType.Shake:               return new QuestShake(data, index, currentValue, isAdvance);
        }

        throw new ArgumentException("No daily quest objective for quest type " + data.quest_type);
    }

    private void AddQuest(QuestBase quest)
    {
        quest.OnProgressEvent += OnQuestProgressListener;
        quest.OnCompleteEvent += OnQuestCompleteListener;
        quest.OnClaimEvent += OnQuestClaimListener;
        quest.Actuate();
        quests.Add(quest);
    }

    private void UpgradeQuest(QuestBase quest)
    {
        quest.UpgradeToAdvance();
        pendingUpgrades.Remove(quest.Index);
        SaveQuests();

        GUIManager.DailyQuestPage.UpdateQuest(quest.Index, quest);
        GUIManager.MainPage.UpdateDailyQuestButtonState();
    }

    private void OnQuestProgressListener(QuestBase quest)
    {
        if (GUIPage.CurrentPage == GUIManager.DailyQuestPage)
        {
            GUIManager.DailyQuestPage.UpdateQuest(quest.Index, quest);
        }
    }

    private void OnQuestCompleteListener(QuestBase quest)
    {
        Debug.Log(string.Format("DailyQuest: complete \"{0}\" {1}/{2}", quest.QuestData.description, quest.CurrentValue, quest.CompleteValue));

        if (SavedDataManager.playerSave.dayNumber == 1)
        {
            MSingletonNormal<FlurryAnalysis>.Instance.LogFirstDayQuestCompleteEventByGroupID(groupID.ToString());
        }
        else
        {
            MSingletonNormal<FlurryAnalysis>.Instance.LogRepeatQuestCompleteEventByType(quest.QuestData.quest_type.ToString());
        }

        // the DailyQuestExtraCoin upgrade pays once all of the day's quests are done
        if (AreQuestsCompleted)
        {
            GUIManager.DailyQuestPage.GiveExtraReward();
        }

        SaveQuests();
        GUIManager.MainPage.UpdateDailyQuestButtonState();
    }

    private void OnQuestClaimListener(QuestBase quest)
    {
        if (quest.HasAdvanceStage)
        {
            pendingUpgrades.Add(quest.Index);
        }

        SaveQuests();
    }

    private void RefreshQuestPage()
    {
        for (int i = 0; i < quests.Count; i++)
        {
            GUIManager.DailyQuestPage.UpdateQuest(i, quests[i]);
        }
    }

    #endregion

    #region Day change

    private void OnTimeChangeListener()
    {
        if (DateTime.Now.Date != questDate)
        {
            GenerateNewQuests();
        }

        UpdateTimeRemaining();
    }

    private void UpdateTimeRemaining()
    {
        string timeRemaining = DateTimeUtilities.get_formatted_time_remaining(DateTime.Now, questDate.AddDays(1));
        GUIManager.MainPage.UpdateQuestTimeRemaining(timeRemaining);
        GUIManager.DailyQuestPage.UpdateTimeRemaining(timeRemaining);
    }

    #endregion

    #region Save

    private string QuestSaveKey(int index, string field)
    {
        return string.Format(SAVE_KEY_QUEST, index, field);
    }

    private void SaveQuests()
    {
        SavedDataManager.PlayerSave save = SavedDataManager.playerSave;
        save.set_date(SAVE_KEY_DATE, questDate);
        save.set_int(SAVE_KEY_GROUP, groupID);
        save.set_int(SAVE_KEY_COUNT, quests.Count);

        for (int i = 0; i < quests.Count; i++)
        {
            save.set_string(QuestSaveKey(i, "ID"), quests[i].QuestData.id);
            save.set_int(QuestSaveKey(i, "Value"), quests[i].CurrentValue);
            save.set_bool(QuestSaveKey(i, "Advance"), quests[i].IsAdvanceQuest);
            save.set_bool(QuestSaveKey(i, "Claimed"), quests[i].IsClaimed);
            save.set_bool(QuestSaveKey(i, "PendingUpgrade"), pendingUpgrades.Contains(i));
        }
    }

    private bool LoadQuests()
    {
        SavedDataManager.PlayerSave save = SavedDataManager.playerSave;
        if (!save.has_key(SAVE_KEY_DATE))
            return false;

        questDate = save.get_date(SAVE_KEY_DATE);
        groupID = save.get_int(SAVE_KEY_GROUP, 0);

        int count = save.get_int(SAVE_KEY_COUNT, 0);
        for (int i = 0; i < count; i++)
        {
            QuestData data = DataManager.GetQuestDataByID(save.get_string(QuestSaveKey(i, "ID")));
            if (data == null)
            {
                // the quest table changed since the save: take new quests
                return false;
            }

            QuestBase quest = CreateQuest(data, i, save.get_int(QuestSaveKey(i, "Value")), save.get_bool(QuestSaveKey(i, "Advance")));
            quest.IsClaimed = save.get_bool(QuestSaveKey(i, "Claimed"));
            AddQuest(quest);

            if (save.get_bool(QuestSaveKey(i, "PendingUpgrade")))
            {
                pendingUpgrades.Add(i);
            }
        }

        return count > 0;
    }

    #endregion

    #region Debug

    public void DebugAddDashPoint()
    {
        MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(PlayerResourceType.DashPoint, debugDashPointAmount, PlayerResourceChangeType.Debug);
    }

    public void DebugForceAllQuestComplete()
    {
        for (int i = 0; i < quests.Count; i++)
        {
            quests[i].CurrentValue = quests[i].CompleteValue;
        }
    }

    public void DebugGenerateNewQuest()
    {
        GenerateNewQuests();
    }

    #endregion
}
