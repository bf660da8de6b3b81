using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A singleton that keeps track of the player's player level and xp
/// </summary>
public class Progression : Module<Progression> {

    /// <summary>Called when the CurrentLevel value changes</summary>
    public event System.Action<int> onCurrentLevelChangeEvent;
    /// <summary>Called when the LevelProgress value changes</summary>
    public event System.Action<float> onLevelProgressChangeEvent;

    public static event System.Action<int, int> on_level_change_event;
    public static event System.Action<int, int> on_xp_changed_event;
    public static event System.Action OnVipLevelChangeEvent;
    /// <summary>Called after xp is added, with whether or not a level up happened</summary>
    public event System.Action<bool> OnLevelUpChangeEvent;

    /// <summary>
    /// This holds the level data entry last found by SearchForAppropirateLevelParameter, so it
    /// changes whenever a requirement is recalculated.
    /// </summary>
    public LevelData CurrentLevelData
    {
        get
        {
            return currentLevelData;
        }
    }

    [SerializeField]
    private float CoinDouble = 1f;

    [SerializeField]
    private float PrizesGiveMoreXP = 2f;

    [SerializeField]
    private float SpecialCoinExtraXP = 3f;

    [SerializeField]
    private float XPCoinExtraXP = 4f;

    [SerializeField]
    private float DailyQuestExtraCoin = 1f;

    [SerializeField]
    private float CoinsTurnIntoSilverCoins = 6f;

    [SerializeField]
    private float CoinTurnIntoSpecialCoin = 7f;

    [SerializeField]
    private float MegaCoinHitPower = 8f;

    [SerializeField]
    private float GiantCoinExtraPrize = 9f;

    [SerializeField]
    private float CoinShowerExtraCoin = 10f;

    [SerializeField]
    private float CoinWallsTimeLimit = 11f;

    [SerializeField]
    private float ShakePower = 12f;

    [SerializeField]
    private float OfflineCoinsRegenRate = 13f;

    [SerializeField]
    private float OnlineCoinsRegenRate = 14f;

    [SerializeField]
    private float CoinRegenLimit = 15f;

    [SerializeField]
    private float PremiumCoinAppearMoreOften = 16f;

    [SerializeField]
    private float MysteryBoxAppearMoreOften = 17f;

    [SerializeField]
    private float PrizeAppearMoreOften = 18f;

    [SerializeField]
    private float SpecialDropFrequency = 19f;

    [SerializeField]
    private float SpecialCoinExtraCoin = 20f;

    [SerializeField]
    private float SilverBurst = 21f;

    [Header("Upgrade Debug")]
    [SerializeField]
    private bool enableUpgradeDebug;

    /// <summary>
    /// Gets the increase property for given upgrade type
    /// </summary>
    /// <param name="upgradeType">Type of the upgrade.</param>
    /// <returns></returns>
    public float GetUpgradePropertyByType(UpgradeType upgradeType)
    {
        // When enableUpgradeDebug is on, the inspector values here replace the table lookup for
        // every listed type. Unlisted types fall through to the saved data.
        if (enableUpgradeDebug)
            switch (upgradeType)
            {
                case UpgradeType.CoinDouble:
                    return CoinDouble;
                case UpgradeType.PrizesGiveMoreXP:
                    return PrizesGiveMoreXP;
                case UpgradeType.SpecialCoinExtraXP:
                    return SpecialCoinExtraXP;
                case UpgradeType.XPCoinExtraXP:
                    return XPCoinExtraXP;
                case UpgradeType.DailyQuestExtraCoin:
                    return DailyQuestExtraCoin;
                case UpgradeType.CoinsTurnIntoSilverCoins:
                    return CoinsTurnIntoSilverCoins;
                case UpgradeType.SpecialCoinAppearFrequency:
                    return CoinTurnIntoSpecialCoin;
                case UpgradeType.MegaCoinHitPower:
                    return MegaCoinHitPower;
                case UpgradeType.GiantCoinExtraPrize:
                    return GiantCoinExtraPrize;
                case UpgradeType.CoinShowerExtraCoin:
                    return CoinShowerExtraCoin;
                case UpgradeType.CoinWallsTimeLimit:
                    return CoinWallsTimeLimit;
                case UpgradeType.ShakePower:
                    return ShakePower;
                case UpgradeType.OfflineCoinsRegenRate:
                    return OfflineCoinsRegenRate;
                case UpgradeType.OnlineCoinsRegenRate:
                    return OnlineCoinsRegenRate;
                case UpgradeType.CoinRegenLimit:
                    return CoinRegenLimit;
                case UpgradeType.PremiumCoinAppearMoreOften:
                    return PremiumCoinAppearMoreOften;
                case UpgradeType.MysteryBoxAppearMoreOften:
                    return MysteryBoxAppearMoreOften;
                case UpgradeType.PrizeCountOnField:
                    return PrizeAppearMoreOften;
                case UpgradeType.SpecialCoinOnFieldExtra:
                    return SpecialDropFrequency;
                case UpgradeType.SpecialCoinExtraCoin:
                    return SpecialCoinExtraCoin;
                case UpgradeType.SilverBurst:
                    return SilverBurst;
            }
        // With no data for the type the result is 0. Sweepticket upgrades always read the first
        // amount. Other upgrades read the saved level, and the last valid index of Amounts is
        // passed as the upper bound.
        var upgrade_data = DataManager.GetUpgradeDataByType(upgradeType);
        if (upgrade_data == null)
            return 0f;
        var upgradeLevel = 0;
        if (upgrade_data.cost_type == UpgradeCostType.sweeptickets)
            upgradeLevel = 0;
        else
            SavedDataManager.playerSave.GetPlayerUpgradeLevel(upgradeType, upgrade_data.Amounts.Length - 1, out upgradeLevel);
        return upgrade_data != null ? upgrade_data.Amounts[upgradeLevel] : 0f;
    }

    /// <summary>The cuurent progress of the xp bar</summary>
    public int CurrentXP
    {
        get
        {
            return m_current_xp;
        }

        private set
        {
            m_current_xp = value;
        }
    }

    /// <summary>The cuurent player level</summary>
    public int CurrentLevel
    {
        get
        {
            return m_current_level;
        }

        private set
        {
            m_current_level = value;
            if (onCurrentLevelChangeEvent != null)
                onCurrentLevelChangeEvent(m_current_level);
        }
    }

    /// <summary>The xp needed for the next level up</summary>
    public int NextLevelXPRequirement
    {
        get
        {
            return m_next_level_xp_requirement;
        }

        private set
        {
            m_next_level_xp_requirement = value;
        }
    }

    /// <summary>The current progress towards the next level</summary>
    public float LevelProgress
    {
        get
        {
            return m_level_progress;
        }

        private set
        {
            m_level_progress = value;
            if (onLevelProgressChangeEvent != null)
                onLevelProgressChangeEvent(m_level_progress);
        }
    }

    public int LevelProgressPercentage
    {
        get
        {
            return m_level_progress_percentage;
        }

        private set
        {
            m_level_progress_percentage = value;
        }
    }

    /// <summary>Whether or not the progression has already loaded. Used to make sure only the first save can ever be loaded</summary>
    public bool HasLoadedXp
    {
        get
        {
            return m_has_loaded_xp;
        }
        private set
        {
            m_has_loaded_xp = value;
        }
    }

    /// <summary>
    /// The pause flag for pausing reward spawn
    /// </summary>
    [HideInInspector]
    public bool pauseRewardSpawn;

    public bool IsMaxVipLevel
    {
        get { return SavedDataManager.playerCoreData.vipLevel == DataManager.vipDataList.Count - 1; }
    }

    public VIPData CurrentVIPData
    {
        get
        {
            return DataManager.vipDataList[SavedDataManager.playerCoreData.vipLevel];
        }
    }

    public int CurrentVIPPoints
    {
        get
        {
            return SavedDataManager.playerCoreData.vipPoints;
        }
    }


    public int ExtraCoinsAfterGiantBonus
    {
        get
        {
            return 0;
        }
    }

    /// <summary>
    /// At the top VIP level no points accrue. At most one VIP level is gained per call, and the
    /// surplus carries over. For example, with 100 required, 80 held and 50 added, the level rises
    /// and 30 points remain.
    /// </summary>
    public void AddToVIPPoints(int amount)
    {
        if (SavedDataManager.playerCoreData.vipLevel == DataManager.vipDataList.Count - 1)
            return;

        int vip_point_required = CurrentVIPData.vip_points;

        int next_vip_level_total = SavedDataManager.playerCoreData.vipPoints + amount;

        if (next_vip_level_total >= vip_point_required)
        {
            SavedDataManager.playerCoreData.vipLevel++;

            // The logged number is vipLevel + 1 after the increment.
            MSingletonNormal<FlurryAnalysis>.Instance.LogPlayerEvent("Player_VIPLevel", SavedDataManager.playerCoreData.vipLevel + 1);

            // On reaching the top level, points are pinned to the requirement of the level below
            // it rather than the surplus.
            if (IsMaxVipLevel)
            {
                SavedDataManager.playerCoreData.vipPoints = DataManager.vipDataList[DataManager.vipDataList.Count - 2].vip_points;
            }
            else
            {
                SavedDataManager.playerCoreData.vipPoints = next_vip_level_total - vip_point_required;
            }

            if (OnVipLevelChangeEvent != null)
                OnVipLevelChangeEvent();
        }
        else
        {
            SavedDataManager.playerCoreData.vipPoints = next_vip_level_total;
        }
    }

    /// <summary>The amount of xp that was required for the previous level up</summary>
    private int m_previous_level_xp_requirement;

    /// <summary>The cuurent progress of the xp bar</summary>
    private int m_current_xp;
    private string m_current_xp_string;

    /// <summary>The cuurent player level</summary>
    private int m_current_level;

    /// <summary>The xp needed for the next level up</summary>
    private int m_next_level_xp_requirement;

    /// <summary>The current progress towards the next level</summary>
    private float m_level_progress; /* 0=None, to 1=Full (complete!) */
    private int m_level_progress_percentage; /* 0=None, to 100=Full (complete!) */

    /// <summary>Whether or not the progression has already loaded. Used to make sure only the first save can ever be loaded</summary>
    private bool m_has_loaded_xp = false;

    private LevelData currentLevelData;
    private LevelData cachedLevelData;

    private int cachedLevel;
    /// <summary>
    /// Unity methods
    /// </summary>
    protected override void AttemptToInitialize()
    {
        // load computes NextLevelXPRequirement, so it must run before progress is recalculated.
        base.AttemptToInitialize();
        load();
        recalculate_current_level_progress();

        GUIPage.OnPageChangeEvent += on_after_screen_change_listener;
        GUIPopup.OnPopupChangeEvent += on_after_screen_change_listener;

        LoadingCosmetic.onLoadingCompleteEvent += HandleLevelUpReward;

        // The wait is built here so it reflects the serialized timeBetweenRewardSpawn.
        yieldBetweenRewardSpawn = new WaitForSeconds(timeBetweenRewardSpawn);
    }

    /// <summary>
    /// A requirement of zero would divide by zero, so progress keeps its last value. For example,
    /// 30 / 120 XP gives 0.25 and 25 percent.
    /// </summary>
    private void recalculate_current_level_progress()
    {
        if (NextLevelXPRequirement == 0)
            return;

        LevelProgress = (float)CurrentXP / NextLevelXPRequirement;
        LevelProgressPercentage = Mathf.FloorToInt(LevelProgress * 100f);
    }


    /// <summary>
    /// Applies xp cap based on current level
    /// </summary>
    /// <returns>xp cap</returns>
    public int apply_xp_cap_for_early_levels(int xp)
    {
        // Non-positive XP yields 0. Levels 1 to 3 get exactly 1 XP per drop whatever the input.
        // Levels 4 to 14 are capped at 4, so 7 becomes 4 at level 10. From level 15 the value
        // passes through unchanged.
        if (xp < 1)
            return 0;

        if (CurrentLevel <= 3)
            return 1;
        else if (CurrentLevel < 15)
            return Mathf.Min(xp, 4); // max 4 xp per drop for first xx levels
        else
            return xp;
    }

    /// <summary>
    /// Adds some xp and handles updating the level (using pre-calculated xp values for levels
    /// </summary>
    /// <param name="delta">a whole number of xp to add</param>
    /// <param name="use_xp_cap">true if the xp should be capped based on the current level</param>
    public void add_xp(int delta, bool use_xp_cap)
    {
        if (use_xp_cap)
            delta = apply_xp_cap_for_early_levels(delta);

        if (MSingletonMonoBehaviour<AppMain>.Instance.turnOnStatistic)
            MSingletonMonoBehaviour<PerformanceTracker>.Instance.xpCount += delta;

        int previous_level = CurrentLevel;

        CurrentXP += delta;

        // Listeners receive the raw running total before any level-up subtraction.
        if (on_xp_changed_event != null)
            on_xp_changed_event(CurrentXP, delta);

        bool isLevelUp = false;
        // level_up recalculates NextLevelXPRequirement, so each pass compares against the new
        // level's requirement. A large delta can gain several levels. The loop only ends while
        // requirements stay positive.
        while (CurrentXP >= NextLevelXPRequirement)
        {
            CurrentXP -= NextLevelXPRequirement;
            isLevelUp = true;
            level_up();
        }

        if (OnLevelUpChangeEvent != null)
        {
            OnLevelUpChangeEvent(isLevelUp);
        }

        // Things to do when level changes
        if (CurrentLevel != previous_level)
        {
            save();


            if (on_level_change_event != null)
                on_level_change_event(CurrentLevel, previous_level);
        }

        recalculate_current_level_progress();
    }

    /// <summary>
    /// Calculates the required XP based upon the CurrentLevel and the rough XP for the previous level.
    /// </summary>
    private void calc_xp_requirements_from_level()
    {
        // The old requirement becomes the base for the next one, so each level's requirement is
        // chained from the previous level's.
        m_previous_level_xp_requirement = NextLevelXPRequirement;
        NextLevelXPRequirement = calc_xp_to_reach_next_level(CurrentLevel, m_previous_level_xp_requirement);
    }

    /// <summary>
    /// Calculate the xp required to level up to the next level from the passed level and the xp needed for the previous levelup
    /// </summary>
    /// <param name="level">The level to calculate the xp requirement for the next level up for</param>
    /// <param name="xp_previous_level">The rough XP needed to get to this CurrentLevel (or the next CurrentLevel prior to calculation)... if this is calc for a CurrentLevel that has been loaded via pre-calculated tables, each CurrentLevel already calculated must be plugged in</param>
    /// <returns>The amount of XP needed for the next level up</returns>
    private int calc_xp_to_reach_next_level(int level, int xp_previous_level)
    {
        float parameter_a = 0f;
        float parameter_b = 0f;
        SearchForAppropirateLevelParameter(level, out parameter_a, out parameter_b);

        // For example, a previous requirement of 100 with a = 1.1 and b = 5 gives ceil(115.0) =
        // 115.
        return Mathf.CeilToInt(xp_previous_level * parameter_a + parameter_b);
    }

    /// <summary>
    /// This finds the last entry whose level_min is less than or equal to the level. The list must
    /// be sorted ascending by level_min and must not be empty. A level below every level_min uses
    /// entry 0. With level_min values 1, 10 and 20, level 15 selects the entry at 10. It also sets
    /// currentLevelData as a side effect.
    /// </summary>
    void SearchForAppropirateLevelParameter(int levelIndex, out float parameter_a, out float parameter_b)
    {
        parameter_a = 0f;
        parameter_b = 0f;
        int length = DataManager.levelDataList.Count;

        int start = 0;
        int end = length;

        // binary search to find the right level data.
        while (start < end)
        {
            int mid = start + (end - start) / 2;
            if (DataManager.levelDataList[mid].level_min <= levelIndex)
                start = mid + 1;
            else
                end = mid;
        }

        currentLevelData = DataManager.levelDataList[start > 0 ? start - 1 : 0];
        parameter_a = currentLevelData.parameter_a;
        parameter_b = currentLevelData.parameter_b;
    }

    #region LevelUp etc

    private int levelUpCounter;

    /// <summary>
    /// A lock to prevent popups, quest reporting, etc from interrupting the showing of the level up popup
    /// </summary>
    private bool isCachingLevelUpReward
    {
        // This is a counter rather than a flag so that overlapping level-ups stay pending.
        // Clearing it never takes the count below zero.
        get { return levelUpCounter > 0; }
        set
        {
            if (value == true)
            {
                levelUpCounter++;
            }
            else
            {
                if (levelUpCounter > 0)
                {
                    levelUpCounter--;
                }
            }
        }
    }

    /// <summary>Applies the rewards for levelling up. Called internally when CurrentXP exceeds the required amount (Triggered from <see cref="add_xp"/>)</summary>
    private void level_up()
    {

        // The per-level counters are logged against the level being left, before CurrentLevel
        // increments, and then reset.
        MSingletonNormal<FlurryAnalysis>.Instance.LogPlayerNoCoinCounter(CurrentLevel, MSingletonMonoBehaviour<CoinDropSystem>.Instance.PlayerConsumeAllGoldCounter);
        MSingletonMonoBehaviour<CoinDropSystem>.Instance.PlayerConsumeAllGoldCounter = 0;
        MSingletonNormal<FlurryAnalysis>.Instance.LogVideoADsCountPerLevel(CurrentLevel, Platform.Instance.CurrentLevelVideoCount);
        Platform.Instance.CurrentLevelVideoCount = 0;
        CurrentLevel++;

        // If an earlier reward is still pending, it is granted now so that the cache below does
        // not overwrite it unpaid.
        if (isCachingLevelUpReward)
        {
            GiveLevelUpReward(cachedLevelData);
        }

        // currentLevelData still holds the entry looked up for the level just left, because
        // calc_xp_requirements_from_level runs further down.
        cachedLevelData = currentLevelData;
        cachedLevel = CurrentLevel;

        isCachingLevelUpReward = true;

        ChestData chestData = DataManager.GetChestDataByID(cachedLevelData.reward_chest);
        List<ChestRewardData> rewardList = DataManager.GetChestRewardDataListByChestGroupID(chestData.rewards_group_id);
        // Only chest groups with exactly one reward entry are queued for SpawnLevelUpReward.
        // Others add nothing to levelUpRewards here.
        if (rewardList != null && rewardList.Count == 1)
        {
            LevelUpRewardInfo levelUpReward = new LevelUpRewardInfo();
            levelUpReward.rewardType = rewardList[0].reward_type;
            levelUpReward.rewardID = rewardList[0].RewardID;
            levelUpReward.rewardAmount = rewardList[0].SpawnNum;
            SavedDataManager.playerSave.levelUpRewards.Add(levelUpReward);
        }

        // An open dialog is refreshed in place. Otherwise at most one show coroutine runs at a
        // time.
        if (GUIManager.LevelUpDialog.gameObject.activeInHierarchy)
        {
            GUIManager.LevelUpDialog.UpdateDisplay(cachedLevelData, cachedLevel);
        }
        else if (!m_coroutine_running)
        {
            StartCoroutine(ShowLevelUpDialogCoroutine());
        }

        // This must follow the caching above, since it replaces currentLevelData with the new
        // level's entry.
        calc_xp_requirements_from_level();

        // Track level in Flurry
        if (CurrentLevel <= 49)
            MSingletonNormal<FlurryAnalysis>.Instance.LogPlayerEvent("Player_level", CurrentLevel);

        MSingletonMonoBehaviour<AppMain>.Instance.SaveGame();
    }

    private bool m_coroutine_running = false;
    /// <summary>
    /// Retries showing a pending level-up dialog after a page or popup change, in case an earlier
    /// attempt did not get to show it.
    /// </summary>
    private void on_after_screen_change_listener()
    {
        if (isCachingLevelUpReward && !m_coroutine_running)
        {
            StartCoroutine(ShowLevelUpDialogCoroutine());
        }
    }


    /// <summary>
    /// Polls once a second until the app accepts interrupts. The dialog shows whatever is cached at
    /// that moment, so several level-ups while waiting display only the latest.
    /// </summary>
    private IEnumerator ShowLevelUpDialogCoroutine()
    {
        m_coroutine_running = true;
        YieldInstruction yield_wait = new WaitForSeconds(1f);

        while (!MSingletonMonoBehaviour<AppMain>.Instance.IsReadyToExcuteInterrupt)
        {
            yield return yield_wait;
        }
        GUIManager.LevelUpDialog.Show(cachedLevelData, cachedLevel);
        m_coroutine_running = false;
    }

    /// <summary>
    /// Applies the reward for levelling up.
    /// </summary>
    /// <param name="levelData">Level data including the reward for the level</param>
    public void GiveLevelUpReward(LevelData levelData)
    {
        // A null entry returns before the pending counter is decremented.
        if (levelData == null)
        {
            return;
        }
        isCachingLevelUpReward = false;
        MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(PlayerResourceType.PremiumCurrency, levelData.ExtraCash + levelData.reward_cash, PlayerResourceChangeType.Debug);
        MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(PlayerResourceType.VIPPoints, levelData.reward_vippoint, PlayerResourceChangeType.Debug);
        MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(PlayerResourceType.PrimaryCurrency, levelData.reward_gold + levelData.ExtraCoin, PlayerResourceChangeType.Levelup);
    }
    #endregion

    #region Save and Load

    /// <summary>Loads the user's current xp from Options' saveData into this singleton</summary>
    private void load()
    {
        // Only the first call loads. Later calls return so that saved values cannot overwrite live
        // progress.
        if (HasLoadedXp)
            return;

        CurrentXP = SavedDataManager.playerCoreData.PlayerXp;

        // A saved level of 0 with nonzero XP leaves CurrentLevel unchanged.
        if (SavedDataManager.playerCoreData.PlayerLevel != 0)
            CurrentLevel = SavedDataManager.playerCoreData.PlayerLevel;
        else if (CurrentXP == 0)
            CurrentLevel = 1;  // Ensures we get at least levelled up once

        m_previous_level_xp_requirement = SavedDataManager.playerSave.PlayerPrevLevelXp;
        NextLevelXPRequirement = calc_xp_to_reach_next_level(CurrentLevel, m_previous_level_xp_requirement);

        // Saved XP beyond the requirement is converted into levels here without level_up, so no
        // rewards, dialogs or analytics fire.
        while (CurrentXP >= NextLevelXPRequirement)
        {
            CurrentXP -= NextLevelXPRequirement;
            CurrentLevel++;
            calc_xp_requirements_from_level();
        }

        float parameter_a = 0f;
        float parameter_b = 0f;
        // The outputs are unused. The call sets currentLevelData to the entry for the loaded
        // level.
        SearchForAppropirateLevelParameter(CurrentLevel, out parameter_a, out parameter_b);

        /* HasLoadedXp prevents going infinite on calling load */
        HasLoadedXp = true;
    }

    /// <summary>Saves the current player's xp into Options' saveData</summary>
    public void save()
    {
        // Saving before load would write default zeros over the saved progress.
        if (!HasLoadedXp) /* Load MUST always be called before save! */
            return;

        if (CurrentXP < 0)
            CurrentXP = 0;

        int savedXP = SavedDataManager.playerCoreData.PlayerXp;
        if (savedXP < 0)
            savedXP = 0;

        SavedDataManager.playerCoreData.PlayerXp = CurrentXP;
        SavedDataManager.playerCoreData.PlayerLevel = CurrentLevel;
        SavedDataManager.playerSave.PlayerPrevLevelXp = m_previous_level_xp_requirement;
        SavedDataManager.playerSave.PlayerNextLevelXp = NextLevelXPRequirement;
    }

    #endregion

    #region Player level up reward
    [Header("Debug")]
	/// <summary>
    /// Just for debug
    /// </summary>
    [SerializeField]
    int debugTargetLevel;
    /// <summary>
    /// Time between reward spawn in SpawnLevelUpReward
    /// </summary>
    [SerializeField]
    float timeBetweenRewardSpawn = 0.5f;

    YieldInstruction yieldBetweenRewardSpawn;
    bool areRewardsSpawning;

    /// <summary>
    /// Handle level up reward right after next canvas loaded
    /// </summary>
    public void HandleLevelUpReward()
    {
        // Each call starts a coroutine. Overlapping runs wait on areRewardsSpawning.
        StartCoroutine(SpawnLevelUpReward());
    }

	/// <summary>
	/// The co-routine to spawn Leveled Up Reward based on ChestRewardGroup
	/// </summary>
    IEnumerator SpawnLevelUpReward()
    {
        // Waits for any earlier run to finish so the two do not spawn the same queued entries.
        while(areRewardsSpawning)
            yield return null;

        areRewardsSpawning = true;
        if (SavedDataManager.playerSave.levelUpRewards != null && SavedDataManager.playerSave.levelUpRewards.Count > 0)
        {
            // The loop iterates over a copy because entries are removed from the saved list inside
            // it.
            foreach (var rewardInfo in SavedDataManager.playerSave.levelUpRewards.ToArray())
            {
                int rewardCount = rewardInfo.rewardAmount;
                while (rewardCount > 0)
                {
                    // While paused, the loop idles each frame without using up the remaining
                    // count.
                    if (pauseRewardSpawn)
                    {
                        yield return null;
                        continue;
                    }

                    // Non-coin rewards spawn nothing but still consume their count and the delay
                    // between spawns.
                    if (rewardInfo.rewardType == ChestRewardType.Coin)
                    {
                        // This reward ID takes the giant coin effect path instead of spawning a
                        // prefab.
                        if(rewardInfo.rewardID == "1001")
                        {
                            // special effect coint handling
                            MSingletonNormal<CoinEffectDropGiant>.Instance.apply();
                        }
                        else
                        {
                            GameObject coinPrefab = MachineManager.CurrentMachine.GetCoinPrefabByID(rewardInfo.rewardID);
                            Vector3 spawnPosition = MachineManager.CurrentMachine.get_named_transform("LevelRewardSpawnTransform").position;
                            // When a coin tower is present, the spawn depth is overridden.
                            if (MSingletonMonoBehaviour<CoinTowerCreator>.Instance.CurrentState != CoinTowerCreator.CoinTowerState.NoCoinTower)
                            {
                                spawnPosition.z = -0.7f;
                            }

                            Coin coin = Coin.spawn(coinPrefab, spawnPosition, Quaternion.identity, Coin.CoinSpawnType.RewardedChest);
                            ItemCollectable item = coin.GetComponent<ItemCollectable>();
                        }
                    }

                    rewardCount--;
                    yield return yieldBetweenRewardSpawn;
                }
                // An entry stays in the saved list until its whole amount has spawned.
                SavedDataManager.playerSave.levelUpRewards.Remove(rewardInfo);
            }
        }
        areRewardsSpawning = false;
    }

    #endregion

    #region Developer Testing

    /// <summary>
    /// Performs a test calculation of xp levels for each CurrentLevel, then prints them to the output.
    /// </summary>
    /// <param name="level_to_calculate_up_to">The CurrentLevel to calculate up to (inclusive)</param>
    [System.Diagnostics.Conditional("DEBUG")]
    private void debug_print_xp_for_levels(int level_to_calculate_up_to)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("Progression levels: " + Application.platform + "\n");
        int xp_for_previous_level = 0;

        for (int cur_level = 1; cur_level <= level_to_calculate_up_to; cur_level++)
        {
            xp_for_previous_level = calc_xp_to_reach_next_level(cur_level, xp_for_previous_level);
            sb.Append(string.Format("V1: XP to reach level {0:D3}:  {1:D5}\n", cur_level, xp_for_previous_level));
        }

        Debug.LogWarning(sb.ToString());
    }

    [ContextMenu("Increase Level")]
    public void debug_increase_level()
    {
        // Each pass adds exactly the XP still missing, so each pass gains one level with the cap
        // bypassed.
        for (int i = 0; i < debugTargetLevel; i++)
        {
            int delta = NextLevelXPRequirement - CurrentXP;
            add_xp(delta, false);
        }
    }

    public void DebugIncreaseLevel(int increaseTimes)
    {
        for (int i = 0; i < increaseTimes; i++)
        {
            int delta = NextLevelXPRequirement - CurrentXP;
            add_xp(delta, false);
        }
    }

    [ContextMenu ("test")]
    public void debug_test()
    {
        SGF.DebugerExtension.Log(this, cachedLevelData.id.ToString() + " - " + currentLevelData.id.ToString());
    }
    #endregion
}
