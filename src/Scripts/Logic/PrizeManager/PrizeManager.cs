/*
 * Owns the prize collections of the current machine. It builds a spawn pool of prize prefabs keyed
 * by prize-line type combined with rarity, picks prizes from it and instantiates them into the
 * machine, then routes collected, guttered and discarded prizes back into collection counts and
 * static events. At initialization it indexes prefabs by DataID, runs two save-data migrations
 * that rewrite tiers, upgrade levels and prize counts, and only then calls setup to create the
 * empty pool lists. refresh_prize_collection refills those lists when a machine is set or the
 * player reaches a recorded unlock level. Spawning runs from get_random_prize, which first drains
 * a forced-spawn queue, to spawn_trinket_from_prefab, which instantiates the prize, tunes its
 * physics, plays a pooled effect and raises spawn events; collection paths end in
 * remove_prize_from_play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using System.Diagnostics;
using System.Text;

using Debug = UnityEngine.Debug;

using GarmeNix.Mining.Shop;

/// <summary>
/// Manages the CollectionsData and the available Collections.
/// </summary>
public class PrizeManager : Module<PrizeManager> {
    /// <summary>
    /// Fixed per-collection record read only by TransferUserData210to301: limit is the divisor that
    /// turns an old prize total into unlock progress, and upgradeType selects which saved upgrade
    /// level is compared with the stored per-prize tier.
    /// </summary>
    public class OldUserData {
        public int limit;
        public string collectionID;
        public string prizeDataID;
        public UpgradeType upgradeType;

        /// <summary>
        /// Takes the upgrade type as an int and casts it, so the integer literals in the migration
        /// table become UpgradeType values.
        /// </summary>
        public OldUserData(int limit, string collectionID, string prizeDataID, int upgrdeType) {
            this.limit = limit;
            this.collectionID = collectionID;
            this.prizeDataID = prizeDataID;
            this.upgradeType = (UpgradeType)upgrdeType;
        }
    }

    /// <summary>
    /// Holds one collection's saved state between the read pass and the write pass of
    /// TransferCollectinData; prizeCounts has one entry per prize slot, and four slots are read and
    /// written.
    /// </summary>
    public class PlayerCollectionData {
        public int tier;
        public int[] prizeCounts;
        public bool isPrizeSpawnOfferAvailable;
        public bool showNewBage;
    }

    /// <summary>
    /// Reason for a spawn. It is forwarded to on_prize_spawned_event and the automation log, and
    /// some values also change behaviour: Normal checks the FTUE spawn manager first, and
    /// BonusItemPrizeBox and GiantCoinPrizeLineBonus change placement in adjust_trinket_transform.
    /// </summary>
    public enum PrizeSpawnType {
        Normal,
        GiantCoinPrizeLineBonus,
        Debug,
        BonusItemPrizeBox,
        RewardPrizeSpawn,
        FeaturedNewPrizeLine,
        FTUE,
        FullMoonTransform,
        FullMoonTransformRevert,
        FullMoonTransformNearMiss,
        ScratchOffReward,
        SpinWheel,
        DailyQuestReward,
        RewardedChest,
        PrizelineSpawn,
    };

    public enum RandomPrizeType {
        NormalOnly,
        RareOnly,
        NormalAndRare
    }

    /// <summary>
    /// Raised after each spawn through spawn_trinket_from_prefab, with the prize MetricsId, the
    /// spawn type and the FTUE index, which is -1 for non-FTUE spawns.
    /// </summary>
    public static event System.Action<string, PrizeSpawnType, int> on_prize_spawned_event;
    /// <summary>
    /// Raised with the new Prize instance, but only from inside the on_prize_spawned_event branch,
    /// so it fires only while that event also has a subscriber.
    /// </summary>
    public static event System.Action<Prize> OnPrizeSpawnedEvent;

    public static event System.Action on_trinket_received_event;
    /// <summary>
    /// process_prize_collected in this class always passes 0 as the int argument.
    /// </summary>
    public static event System.Action<ItemCollectable, int, bool> on_prize_collected_event; // bool: rescue from gutter
    /// <summary>
    /// Raised by process_guttered_prize before the prize is removed, so subscribers still receive a
    /// live object.
    /// </summary>
    public static event System.Action<ItemCollectable> on_prize_guttered_event;

    /// <summary>
    /// Raised by remove_prize_from_play only for collected prizes, after the collection count has
    /// been incremented and before Destroy is called.
    /// </summary>
    public static event System.Action<ItemCollectable> OnPrizeReceiveEvent;
    #region Class Fields
    /// <summary>
    /// Corners of the axis-aligned box used by destroy_if_out_of_bounds. A prize whose coordinate
    /// on any axis falls outside [min, max] is removed without being collected.
    /// </summary>
    public static readonly Vector3 OUT_OF_BOUNDS_MIN_POINT = new Vector3(-1.3f, -1.1f, -4.5f);
    public static readonly Vector3 OUT_OF_BOUNDS_MAX_POINT = new Vector3(1.3f, 1.5f, 1.6f);
    #endregion

    #region Const Fields
    /// <summary>
    /// Fallback position used by create_item when the machine offers no spawn transform.
    /// </summary>
    private static readonly Vector3 DEFAULT_SPAWN_POSITION = new Vector3(0.1865917f, 0.2784545f, -1.350929f);

    /// <summary>
    /// Added per unlocked bonus to the prefab's original mass and drag after spawn. For example, 3
    /// bonuses give +0.3 mass and +1.5 drag.
    /// </summary>
    private const float TRINKET_BONUS_MASS_INCREASE_PER_BONUS = 0.1f;
    private const float TRINKET_BONUS_DRAG_INCREASE_PER_BONUS = 0.5f;
    /// <summary>
    /// Temporary light, low-drag physics applied at spawn. The prize moves with the fixed negative
    /// Z velocity until adjust_trinket_properties restores the prefab values.
    /// </summary>
    private const float PRIZE_SPAWN_MASS = 0.05f;
    private const float PRIZE_SPAWN_DRAG = 0.05f;
    private const float PRIZE_SPAWN_VELOCITY_Z = -1.15f;
    /// <summary>
    /// Range in degrees of the random yaw applied to each spawn.
    /// </summary>
    private const float PRIZE_SPAWN_MIN_ANGLE = -45f;
    private const float PRIZE_SPAWN_MAX_ANGLE = 45f;
    /// <summary>
    /// Range of the random X position given to prize-line spawns.
    /// </summary>
    private const float PRIZE_LINE_MIN_X = -0.03f;
    private const float PRIZE_LINE_MAX_X = 0.03f;
    /// <summary>
    /// For giant coin spawns, the bonus distance multiplier times 0.08 gives an offset. The offset
    /// is added to Y, and the offset scaled by -0.75 is added to Z.
    /// </summary>
    private const float TRINKET_SPAWN_OFFSET_PER_PRIZE_SPAWN_DISTANCE_MULTIPLIER = 0.08f;
    private const float GIANT_COIN_REWARD_PRIZE_SPAWN_Z_ADJUST = -0.75f;

    /// <summary>
    /// Used by get_random_prize when allowed_types is 0. That method's own default argument is
    /// Prize | Treasure, so this fallback applies only when 0 is passed explicitly.
    /// </summary>
    public static readonly PrizeLineType DEFAULT_RANDOM_PRIZE_TYPES = PrizeLineType.Prize;
    /// <summary>
    /// Used by get_random_prize when allowed_rarities is 0, which is that parameter's default
    /// value.
    /// </summary>
    public static readonly Rarity DEFAULT_RANDOM_PRIZE_RARITIES =
       Rarity.Common |
       Rarity.Uncommon |
       Rarity.Rare |
       Rarity.SuperRare;
    /// <summary>
    /// Masks that split a combined type|rarity key back into its two parts in
    /// convert_type_rarity_int_to_string.
    /// </summary>
    public static readonly PrizeLineType ALL_PRIZE_TYPES =
        PrizeLineType.Prize |
        PrizeLineType.Treasure;
    public static readonly Rarity ALL_PRIZE_RARITIES =
       Rarity.Common |
       Rarity.Uncommon |
       Rarity.Rare |
       Rarity.SuperRare;
    #endregion
    #region Class Properties
    #endregion
    #region Instance Properties
    /// <summary>
    /// Set in setup to the number of values declared in the PrizeLineType and Rarity enums.
    /// </summary>
    public int NumPrizeLineTypes { get; private set; }
    public int NumPrizeRarities { get; private set; }

    /// <summary>
    /// Initialized in setup from the PRIZELINE_FTUE_ENABLED A/B variable and settable from outside.
    /// </summary>
    public bool PrizeLineFTUEEnabled { get; set; }

    public Collection[] Collections {
        get { return m_collections; }
    }

    /// <summary>
    /// Backed by the got_prize_once save flag, which setup loads and
    /// track_if_has_spawned_first_prize sets.
    /// </summary>
    public bool HasSpawnedBefore { get { return m_has_spawned_a_prize; } }

    /// <summary>
    /// Number of prefabs still waiting in the queue filled by queue_specific_prize or
    /// queue_all_available_prizes.
    /// </summary>
    public int NumPendingForcedSpawns { get { return m_pending_forced_prize_spawns.Count; } }

    /// <summary>
    /// Rescans every collection on each read and counts those whose
    /// is_tier_limit_increase_available returns true.
    /// </summary>
    public int NumTierAvailableCollection {
        get {
            int count = 0;
            for (int i = 0; i < Collections.Length; ++i) {
                if (Collections[i].is_tier_limit_increase_available()) {
                    count += 1;
                }
            }
            return count;
        }
    }
    #endregion
    #region Inspector Fields
    /// <summary>
    /// Pooled effect prefabs. spawn_trinket_from_prefab picks one of the three by the spawned
    /// prize's X position.
    /// </summary>
    [SerializeField]
    private GameObject fx_PrizeSpawn_Left;
    [SerializeField]
    private GameObject fx_PrizeSpawn_Mid;
    [SerializeField]
    private GameObject fx_PrizeSpawn_Right;

    /// <summary>
    /// Collections assigned in the inspector. Every lookup, pool refresh and migration iterates
    /// this array, and TransferUserData210to301 pairs it by index with its own table.
    /// </summary>
    [SerializeField]
    private Collection[] m_collections;

    /// <summary>
    /// Default DataID used by the DebugGenerateRandomPrize context menu.
    /// </summary>
    [SerializeField]
    [Header("Debug")]
    private string debug_PrizeID = "2008";

    /// <summary>
    /// Default collection identifier used by the parameterless DebugSpawnPrizes.
    /// </summary>
    [SerializeField]
    private string debug_Collection = "Car";
    #endregion
    #region Instance Fields
    /// <summary>
    /// Cached copy of the got_prize_once save flag, so the save is written only once.
    /// </summary>
    private bool m_has_spawned_a_prize;

    /// <summary>
    /// Fetched from BoostManager in setup; CanSpawnPrize reads its ActiveFactorMaxPrizesOnField on
    /// each call to scale the on-field prize limit.
    /// </summary>
    private TimedBoostBonusMode m_timed_boost_bonus_mode;

    /// <summary>
    /// Spawn pool keyed by (int)PrizeLineType | (int)Rarity. setup creates an empty list for every
    /// enum pair, and refresh_prize_collection only clears and refills those lists, so the key set
    /// stays fixed after setup.
    /// </summary>
    private Dictionary<int, List<Prize>> m_prizes = new Dictionary<int, List<Prize>>();

    /// <summary>
    /// Unlock levels above 1 recorded from the collections; reaching one of them triggers a pool
    /// refresh.
    /// </summary>
    private List<int> m_refresh_collection_levels = new List<int>();

    /// <summary>
    /// Prefabs that get_random_prize returns ahead of a random pick, in queue order, as long as
    /// each is in the current filtered pool. The queue is cleared when a machine is set.
    /// </summary>
    private List<Prize> m_pending_forced_prize_spawns = new List<Prize>();
    #endregion

    #region Unity Lifecycle
    /// <summary>
    /// Order matters here. The prefab dictionaries are built first, the two migrations then rewrite
    /// the saved collection data, and setup runs last.
    /// </summary>
    protected override void AttemptToInitialize() {
        base.AttemptToInitialize();

        MachineManager.onPostMachineSetEvent += on_post_machine_set_listener;
        Progression.on_level_change_event += on_level_change_listener;
        Collection.on_prize_sold_event += on_prize_sold_listener;

       // Both dictionaries are keyed by DataID across all collections. Dictionary.Add throws if
       // two prefabs share a DataID, and ItemDisplayPrefab must have at least as many entries as
       // ItemPrefabs because it is read at the same index.
       prizePrefabsDic = new Dictionary<string, Prize>();
       prizePrefabForDisplayDic = new Dictionary<string, GameObject>();
        for (int i = 0; i < Collections.Length; i++)
        {
            for (int j = 0; j < Collections[i].ItemPrefabs.Length; j++)
            {
                prizePrefabsDic.Add(Collections[i].ItemPrefabs[j].DataID, Collections[i].ItemPrefabs[j]);
                prizePrefabForDisplayDic.Add(Collections[i].ItemPrefabs[j].DataID, Collections[i].ItemDisplayPrefab[j]);
            }
        }
        
        // Each migration checks its own condition, so calling both on every start changes data
        // only when that condition holds.
        TransferUserData210to301();

        TransferOldUserData();
        setup();
    }

    private KeyValuePair<string, int>[] collectionIDs301 = new KeyValuePair<string, int>[] { 
        new KeyValuePair<string, int>("Camera", 14),
        new KeyValuePair<string, int>("Car", 6), 
        new KeyValuePair<string, int>("Ring", 10), 
        new KeyValuePair<string, int>("Gyro", 13), 
        new KeyValuePair<string, int>("Pinata", 11), 
        new KeyValuePair<string, int>("Lipstick", 15), 
        new KeyValuePair<string, int>("Dagger", 12),
        new KeyValuePair<string, int>("Plane", 4), 
        new KeyValuePair<string, int>("Lighter", 19), 
        new KeyValuePair<string, int>("Guitar", 8),
        new KeyValuePair<string, int>("Hat", 17), 
        new KeyValuePair<string, int>("Marmot", 18),
    };

    /// <summary>
    /// Migration that recomputes each collection's unlocked tier from older saved data. It runs
    /// only when the save holds the checked Camera key and the PlayerPrefs flag is not yet set. The
    /// flag is written before any other work, so the migration never runs twice on a device, even
    /// if it stops part way.
    /// </summary>
    private void TransferUserData210to301()
    {
        if (!SavedDataManager.playerSave.has_key(@"collectable.Camera.::TimeBoostRemainingDuration", SaveKeyType.Other)) return;
        
        if (PlayerPrefs.HasKey("TransferUserDataFrom2.10To2.8")) return;
        PlayerPrefs.SetInt("TransferUserDataFrom2.10To2.8", 1);

        // Copies the saved levels of five specific upgrade keys into UpgradeWithResources.<key>
        // entries before the tier loop below overwrites upgrade levels.
        foreach (var levelData in SavedDataManager.playerSave.playerUpgradeLevelNoGC)
        {
            if (levelData.Key == 13 ||
                levelData.Key == 14 ||
                levelData.Key == 15 ||
                levelData.Key == 23 ||
                levelData.Key == 4)
            {
                SavedDataManager.playerSave.set_int("UpgradeWithResources." + levelData.Key, levelData.Value);
            }
        }
        
       
        // This table is read by position, with userDataList[i] paired with Collections[i]. The
        // loop below therefore needs Collections to have no more than twelve entries, ordered like
        // these rows.
        userDataList = new List<OldUserData>();
        userDataList.Add(new OldUserData(9, "Camera", "2058", 12));
        userDataList.Add(new OldUserData(9, "Car", "2025", 8));
        userDataList.Add(new OldUserData(9, "Pinata", "2047", 10));
        userDataList.Add(new OldUserData(9, "Plane", "2035", 11));
        userDataList.Add(new OldUserData(4, "Lighter", "2054", 26));
        userDataList.Add(new OldUserData(4, "Ring", "2016", 7));
        userDataList.Add(new OldUserData(9, "Marmot", "2051", 6));
        userDataList.Add(new OldUserData(7, "Gyro", "2031", 20));
        userDataList.Add(new OldUserData(9, "Lipstick", "2019", 3));
        userDataList.Add(new OldUserData(9, "Dagger", "2013", 1));
        userDataList.Add(new OldUserData(9, "Hat", "2043", 21));
        userDataList.Add(new OldUserData(9, "Guitar", "2039", 25));

        for (int i = 0; i < Collections.Length; i++)
        {
            
           
            var collection = Collections[i];
            // Tier saved under the collection's identifier. Dividing by 10 turns it into progress
            // on a 0..1 scale, matching the 0..10 clamp applied below.
            var tier = SavedDataManager.playerSave.get_int(Collection.build_current_unlocked_tier_save_key(collection.PrizeLineIdentifier), 0);
            var oldUnlockProgress = tier / 10f;

            var data = DataManager.GetCollectionDataByID(collection.PrizeLineIdentifier);
            data.Initialize();

            var totalPrize = 0;
            var oldUnlockProgress2 = 0f;
            var upgradeType = (int)data.upgrade_type;
            var oldUserData = userDataList[i];

            var farkleTier = 0;
            // A missing upgrade level leaves farkleTier at 0. The larger of it and the stored
            // per-prize tier becomes the old prize total.
            SavedDataManager.playerSave.playerUpgradeLevelNoGC.TryGetValue((int)oldUserData.upgradeType, out farkleTier);

            totalPrize = Mathf.Max(farkleTier,
                SavedDataManager.playerSave.get_int(build_prize_tier_save_key(oldUserData.collectionID, oldUserData.prizeDataID), 0));

            // Worked example: a saved tier of 3 gives progress 0.3. With limit 9 and a total of 5,
            // progress2 is about 0.556, so the tier becomes CeilToInt(5.56) = 6. If the saved tier
            // already gives equal or higher progress, it is kept.
            oldUnlockProgress2 = (float)totalPrize / (float)oldUserData.limit;

            if (oldUnlockProgress < oldUnlockProgress2)
            {
                tier = Mathf.Clamp(Mathf.CeilToInt(oldUnlockProgress2 * 10), 0, 10);

                SavedDataManager.playerSave.set_int(Collection.build_current_unlocked_tier_save_key(data.SaveKey), tier);
            }

            // The upgrade level for the collection's upgrade type is set to the tier, clamped to
            // 0..10.
            SavedDataManager.playerSave.playerUpgradeLevelNoGC[(int)data.upgrade_type] = Mathf.Clamp(tier, 0, 10);

            var requirementsDataIndex = 0;

            // Chooses which tier's requirement entry fills the prize counts. It is the last entry
            // when the tier reaches the table length, and otherwise tier - 1. With 11 entries,
            // tier 6 uses entry 5 and tier 11 uses entry 10.
            if (tier >= data.TierRequirementsData.Length)
                requirementsDataIndex = data.TierRequirementsData.Length - 1;
            else
                requirementsDataIndex = Mathf.Clamp(tier, 0, data.TierRequirementsData.Length - 1) - 1;

            // Writes a count for each of the four slots. An entry index of 0 or below (tiers 0 and
            // 1) writes 0 to every slot; otherwise each slot gets the required count from the
            // chosen entry.
            for (int j = 0; j < 4; j++)
            {
                var prizeCount = (requirementsDataIndex - 1) < 0 ? 0 : data.TierRequirementsData[requirementsDataIndex].get_required_prize_count(j);
                SavedDataManager.playerSave.set_int(Collection.build_prize_count_save_key(data.SaveKey, j), prizeCount);
            }            
        }
    }

    /// <summary>
    /// Builds the older per-prize tier key by joining the collection identifier and the prize
    /// DataID around the ::PrizeTier marker.
    /// </summary>
    private string build_prize_tier_save_key(string prize_line_identifier, string prize_id)
    {
        return ("collectable." + prize_line_identifier) + ".::PrizeTier" + prize_id;
    }

    /// <summary>
    /// Migration keyed on DataManager.lastVersion. For the first group of listed values, and for
    /// the single value in the else-if branch, it copies upgrade progress, totals cash and coin
    /// compensation, and re-saves collection data. Any other value leaves everything untouched.
    /// There is no run-once flag here, so it repeats on each start while lastVersion still holds
    /// one of these values.
    /// </summary>
    private void TransferOldUserData()
    {
        if (DataManager.lastVersion == "3.9_A" ||
            DataManager.lastVersion == "3.8_A" ||
            DataManager.lastVersion == "3.8_B" ||
            DataManager.lastVersion == "3.7_A" ||
            DataManager.lastVersion == "3.7_B" ||
            DataManager.lastVersion == "3.6_A" ||
            DataManager.lastVersion == "3.6_B" || 
            DataManager.lastVersion == "3.3_A" ||
            DataManager.lastVersion == "3.3_B"
            )
        {
            // Upgrade keys whose saved levels become compensation tiers. The returned array keeps
            // this order, so postProgressList[3] is the level of the fourth key.
            var upgradeList = new int[] { 13, 15, 14, 4 };

            var postProgressList = HandleLevelPageProgress(upgradeList, DataManager.lastVersion);

            // Per-level payouts. CalculateCompensation sums the first level entries, so a level of
            // 4 pays 2+2+2+5 = 11.
            var compensation0List = new[]
            {
                2, 2, 2, 5, 5, 5,
                10, 10, 10, 15, 15, 15,
                20, 20, 20, 35, 35, 50,
                50, 75, 75, 75,
                100, 100, 100
            };

            var compensation1List = new[]
            {
                3, 3, 5, 5, 10,
                10, 10, 20, 20, 20,
                30, 35, 35, 50, 50,
                50, 75, 75, 100, 100,
                100
            };

            var compensation2List = new[]
            {
                20, 20, 20, 30, 30, 30,
                50, 50, 50, 50, 50, 100,
                100, 100, 100, 100, 100, 100,
                100, 100, 100, 100, 100, 100,
                100, 100, 100, 100, 100, 100,
                100, 100, 100, 100, 100, 100,
                100, 100, 100
            };

            // The first three levels add to cash and the fourth adds to coins. Both totals
            // accumulate in fields that HandleCompensation reads later.
            cashCompensation += CalculateCompensation(compensation0List, postProgressList[0]);
            cashCompensation += CalculateCompensation(compensation1List, postProgressList[1]);
            cashCompensation += CalculateCompensation(compensation1List, postProgressList[2]);
            coinsCompensation += CalculateCompensation(compensation2List, postProgressList[3]);

            // Marks that a compensation dialog may be needed; HandleCompensation still skips it
            // when both totals are 0.
            supplyCompensation = true;

            // TransferCollectinData reads only the Key of each pair. Order matters, because the
            // write pass pairs these rows with collectionDataDic entries by position.
            var collectionsToTransfer = new KeyValuePair<string, int>[] {
                new KeyValuePair<string, int>("Camera", 12), 
                new KeyValuePair<string, int>("Car", 8), 
                new KeyValuePair<string, int>("Pinata", 10), 
                new KeyValuePair<string, int>("Plane", 11), 
                new KeyValuePair<string, int>("Lighter", 26), 
                new KeyValuePair<string, int>("Ring", 7), 
                new KeyValuePair<string, int>("Marmot", 6), 
                new KeyValuePair<string, int>("Gyro", 20), 
                new KeyValuePair<string, int>("Lipstick", 3), 
                new KeyValuePair<string, int>("Dagger", 16),
                new KeyValuePair<string, int>("Hat", 21), 
                new KeyValuePair<string, int>("Guitar", 25) };

            TransferCollectinData(collectionsToTransfer);
            return;
        }
        else if (DataManager.lastVersion == "3.9_B")
        {
            // Same flow as the branch above, with a different third upgrade key, its own
            // compensation tables and a different final transfer row.
            var upgradeList = new int[] { 13, 15, 25, 4 };
            var postProgressList = HandleLevelPageProgress(upgradeList, DataManager.lastVersion);

            var compensation0List = new[]
            {
                2, 3, 5, 5, 10, 10,
                10, 10, 10, 15, 15, 15,
                20, 20, 20, 35, 35, 50,
                50, 75, 75, 75, 100, 100,
                100
            };

            var compensation1List = new[]
            {
                3, 5, 5, 10, 10, 10,
                10, 20, 20, 20, 30, 35, 35,
                50, 50, 50, 75, 75, 100, 100, 100
            };

            var compensation2List = new[]
            {
                50, 100, 100, 100, 100, 100,
                100, 100, 100, 100, 100, 200,
                200, 200, 200, 300, 300, 500,
                500, 500, 1000
            };

            var compensation3List = new[]
            {
                20, 20, 20, 30, 30, 30,
                50, 50, 50, 50, 50, 100,
                100, 100, 100, 100, 100, 100,
                100, 100, 100, 100, 100, 100,
                100, 100, 100, 100, 100, 100,
                100, 100, 100, 100, 100, 100,
                100, 100, 100
            };


            // Same split as above: three cash totals and one coin total, each the sum of the first
            // level entries of its own table.
            cashCompensation += CalculateCompensation(compensation0List, postProgressList[0]);
            cashCompensation += CalculateCompensation(compensation1List, postProgressList[1]);
            cashCompensation += CalculateCompensation(compensation2List, postProgressList[2]);
            coinsCompensation += CalculateCompensation(compensation3List, postProgressList[3]);

            supplyCompensation = true;

            var collectionsToTransfer = new KeyValuePair<string, int>[] {
                new KeyValuePair<string, int>("Camera", 12),
                new KeyValuePair<string, int>("Car", 8),
                new KeyValuePair<string, int>("Pinata", 10),
                new KeyValuePair<string, int>("Plane", 11),
                new KeyValuePair<string, int>("Lighter", 26),
                new KeyValuePair<string, int>("Ring", 7),
                new KeyValuePair<string, int>("Marmot", 6),
                new KeyValuePair<string, int>("Gyro", 20),
                new KeyValuePair<string, int>("Lipstick", 3),
                new KeyValuePair<string, int>("Dagger", 16),
                new KeyValuePair<string, int>("Hat", 21),
                new KeyValuePair<string, int>("Guitar", 17)
            };

            TransferCollectinData(collectionsToTransfer);
            return;
        }
    }

    /// <summary>
    /// Compensation state filled by TransferOldUserData during initialization and read by
    /// HandleCompensation; nothing in this class resets it.
    /// </summary>
    bool supplyCompensation;

    int coinsCompensation;
    int cashCompensation;

    /// <summary>
    /// Shows the compensation dialog with the coin and cash totals when a migration ran and at
    /// least one total is nonzero, handing onComplete to the dialog. Otherwise it invokes
    /// onComplete at once, so callers can chain work on it either way.
    /// </summary>
    public void HandleCompensation(System.Action onComplete)
    {
        if(supplyCompensation && (coinsCompensation != 0 || cashCompensation != 0))
        {
            GUIManager.UpdateCompensationDialog.Show(coinsCompensation, cashCompensation, null, null, onComplete);
        }
        else
        {
            onComplete?.Invoke();
        }
    }

    /// <summary>
    /// For each upgrade key, copies the saved level into a key made of the saveKey argument plus
    /// ::UpgradeWithResources. and the key number; both callers pass lastVersion as saveKey. Levels
    /// are returned in input order. A missing level leaves its slot at 0 and writes nothing.
    /// </summary>
    private int[] HandleLevelPageProgress(int[] upgradeList, string saveKey)
    {
        int[] postProgressList = new int[upgradeList.ToArray().Length];

        for (int i = 0; i < upgradeList.Length; i++)
        {
            int prizeProgress = 0;
            if (SavedDataManager.playerSave.playerUpgradeLevelNoGC.TryGetValue(upgradeList[i], out prizeProgress))
            {
                SavedDataManager.playerSave.set_int(saveKey + "::UpgradeWithResources." + upgradeList[i], prizeProgress);
            }
            postProgressList[i] = prizeProgress;
        }
        return postProgressList;
    }

    /// <summary>
    /// Sums array[0..tier-1] after clamping tier to 0..Length-1. A negative tier pays 0, and at
    /// most the first Length-1 entries are counted. Example: {3,3,5,5,10,...} with tier 3 gives
    /// 3+3+5 = 11.
    /// </summary>
    private int CalculateCompensation(int[] array, int tier)
    {
        tier = Mathf.Clamp(tier, 0, array.Length - 1);

        var compensation = 0;

        for (int num = 0; num < tier; num++)
        {
            compensation += array[num];
        }

        return compensation;
    }

    /// <summary>
    /// Works in two passes. The first reads the tier, spawn-offer flag, badge flag and four prize
    /// counts for each listed collection name. The second walks DataManager.collectionDataDic and
    /// writes those values back under each entry's SaveKey. Rows are matched only by position, so
    /// the dictionary must enumerate in the same order as collectionsToTransfer and hold no more
    /// entries than that array.
    /// </summary>
    private void TransferCollectinData(KeyValuePair<string, int>[] collectionsToTransfer)
    {
        var playerCollectionList = new List<PlayerCollectionData>(12);
        for (int i = 0; i < collectionsToTransfer.Length; i++)
        {
            var param = collectionsToTransfer[i];

            var tier = SavedDataManager.playerSave.get_int(Collection.build_current_unlocked_tier_save_key(param.Key), 0);

            var totalPrize = 0;
            var isPrizeSpawnOfferAvailable = SavedDataManager.playerSave.get_bool(string.Format("Prizeline.{0}.IsPrizelineSpawnOfferActive", param.Key), false);
            var showNewBage = SavedDataManager.playerSave.get_bool(@"collectable." + param.Key + ".::ShowBadge", false);

            var onSaleCount = new int[4];
            for(int j = 0; j < 4; j++)
            {
                var saveKey = Collection.build_prize_count_save_key(param.Key, j);
                onSaleCount[j] = SavedDataManager.playerSave.get_int(saveKey, 0);
            }

            // totalPrize starts at 0, so this is simply the saved tier; it is then clamped to
            // 0..10.
            totalPrize = Mathf.Max(totalPrize, tier);

            var param2 = new PlayerCollectionData();

            param2.tier = Mathf.Clamp(totalPrize, 0, 10);
            param2.prizeCounts = onSaleCount;
            param2.isPrizeSpawnOfferAvailable = isPrizeSpawnOfferAvailable;
            param2.showNewBage = showNewBage;

            playerCollectionList.Add(param2);
        }
        var index = 0;
        foreach (var collectionData in DataManager.collectionDataDic)
        {
            collectionData.Value.Initialize();
            var saveKey = collectionData.Value.SaveKey;
            var playerCollectionData = playerCollectionList[index];

            SavedDataManager.playerSave.set_int(Collection.build_current_unlocked_tier_save_key(saveKey), playerCollectionData.tier);
            // The upgrade level for the collection's upgrade type mirrors its migrated tier.
            SavedDataManager.playerSave.playerUpgradeLevelNoGC[(int)collectionData.Value.upgrade_type] = playerCollectionData.tier;
            
            SavedDataManager.playerSave.set_bool(string.Format("Prizeline.{0}.IsPrizelineSpawnOfferActive", (object)saveKey), playerCollectionData.isPrizeSpawnOfferAvailable);

            SavedDataManager.playerSave.set_bool(@"collectable." + saveKey + ".::ShowBadge", playerCollectionData.showNewBage);

            // Same requirement-entry choice as in TransferUserData210to301: the last entry when
            // the tier reaches the table length, otherwise tier - 1.
            int num3 = 0;
            if (playerCollectionData.tier >= collectionData.Value.TierRequirementsData.Length)
            {
                num3 = collectionData.Value.TierRequirementsData.Length - 1;
            }
            else
            {
                num3 = Mathf.Clamp(playerCollectionData.tier, 0, collectionData.Value.TierRequirementsData.Length - 1) - 1;
            }
            for (int num4 = 0; num4 < 4; num4++)
            {
                // Each slot keeps the larger of the saved count and the chosen entry's
                // requirement. For tiers 0 and 1 the requirement is 0, so the saved count is kept
                // unchanged.
                int num5 = (num3 - 1) < 0 ? 0 : collectionData.Value.TierRequirementsData[num3].get_required_prize_count(num4);
                int value = Mathf.Max(num5, playerCollectionData.prizeCounts[num4]);
                SavedDataManager.playerSave.set_int(Collection.build_prize_count_save_key(saveKey, num4), value);
            }
            index++;
        }
    }

    /// <summary>
    /// Unsubscribes the three static handlers added in AttemptToInitialize, so those events no
    /// longer call into a torn-down instance.
    /// </summary>
    protected override void AttemptToTeardown() {
        base.AttemptToTeardown();

        MachineManager.onPostMachineSetEvent -= on_post_machine_set_listener;
        Progression.on_level_change_event -= on_level_change_listener;
        Collection.on_prize_sold_event -= on_prize_sold_listener;
    }

    /// <summary>
    /// A helper function to setup and initialize the manager to a valid state.
    /// </summary>
    private void setup() {
        PrizeLineFTUEEnabled = ABVariables.PRIZELINE_FTUE_ENABLED.Value;

        // Collections with an UnlockLevel above 1 are recorded, so that on_level_change_listener
        // refreshes the pool when the player reaches that level.
        foreach (Collection c in Collections) {
            c.init();

            if (c.UnlockLevel > 1) {
                m_refresh_collection_levels.Add(c.UnlockLevel);
            }
        }

        // Creates an empty list for every type|rarity pair. refresh_prize_collection and the
        // filter loops can then index m_prizes without adding keys.
        PrizeLineType[] types = (PrizeLineType[])System.Enum.GetValues(typeof(PrizeLineType));
        Rarity[] rarities = (Rarity[])System.Enum.GetValues(typeof(Rarity));
        NumPrizeLineTypes = types.Length;
        NumPrizeRarities = rarities.Length;

        for (int i = 0; i < NumPrizeLineTypes; ++i) {
            for (int j = 0; j < NumPrizeRarities; ++j) {
                m_prizes[(int)types[i] | (int)rarities[j]] = new List<Prize>();
            }
        }

        // The boost object is cached once here; CanSpawnPrize reads its current factor on each
        // call.
        m_timed_boost_bonus_mode = (TimedBoostBonusMode)BoostManager.get_timed_boost(BoostType.TimedBoostBonusMode);

        // Have we gotten a prize before? Track it.
        m_has_spawned_a_prize = SavedDataManager.playerSave.get_int("got_prize_once", 0) == 1;
    }

    /// <summary>
    /// Updates our collection of available prizes.
    /// </summary>
    public void refresh_prize_collection() {
        // Lists are cleared rather than removed, so the key set built in setup is kept.
        int[] keys = (int[])m_prizes.Keys.ToArray();
        for (int i = 0; i < keys.Length; ++i) {
            m_prizes[keys[i]].Clear();
        }

        int current_level = Progression.Instance.CurrentLevel;
        for (int i = 0; i < Collections.Length; ++i) {
            Collection collection = Collections[i];
            // Unlocks each collection whose unlock level is above 1 and has already been reached;
            // collections with an unlock level of 1 or less are not unlocked here.
            if (1 < collection.UnlockLevel && collection.UnlockLevel <= current_level) {
                collection.unlock_collection();
            }

            // Only available, unlocked collections contribute. Each prefab goes into the list for
            // its collection's type combined with its own rarity. That pair must be one of the
            // keys created in setup, otherwise the indexer throws.
            if (collection.IsAvailable && !collection.IsLocked) {
                for (int j = 0; j < collection.ItemPrefabs.Length; ++j) {
                    Prize prize = collection.ItemPrefabs[j];
                    m_prizes[(int)collection.PrizeLineType | (int)prize.Rarity].Add(prize);
                }
            }
        }
    }

    /// <summary>
    /// A new machine drops any forced spawns queued for the previous one and rebuilds the pool.
    /// </summary>
    private void on_post_machine_set_listener(Machine machine, string load_type) {
        m_pending_forced_prize_spawns.Clear();

        refresh_prize_collection();
    }

    /// <summary>
    /// Refreshes only when the new level is one of the recorded unlock levels; other level changes
    /// leave the pool untouched.
    /// </summary>
    private void on_level_change_listener(int current_level, int prior_level) {
        if (m_refresh_collection_levels.Contains(current_level)) {
            refresh_prize_collection();
        }
    }

    /// <summary>
    /// Credits the sale value as primary currency, with the TradeIn change type.
    /// </summary>
    private void on_prize_sold_listener(int sell_value) {
        PlayerStats.Instance.AddAmount(PlayerResourceType.PrimaryCurrency, sell_value, PlayerResourceChangeType.TradeIn);
    }

    /// <summary>
    /// Editor-only check that logs an error for an empty array and for each null collection slot.
    /// The Conditional attribute removes calls to it from other builds.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    private void validity_checks() {
        if (m_collections.Length == 0) {
            Debug.LogError("m_collections is empty!", this);
        }

        for (int i = 0; i < m_collections.Length; ++i) {
            if (m_collections[i] == null) {
                Debug.LogError("m_collections[" + i + "] is null!", this);
            }
        }
    }
    #endregion
    #region Class Methods
    #endregion
    #region Instance Methods
    /// <summary>
    /// Returns the Collection with a matching identifier, or null if none exists.
    /// </summary>
    /// <param name="identifier">Collection identifier. Not to be confused with MetricsID.</param>
    public Collection find_collection_by_identifier(string identifier) {
        // Linear search; if identifiers repeat, the first match is returned.
        if (Collections != null) {
            for (int i = 0; i < Collections.Length; ++i) {
                if (Collections[i].PrizeLineIdentifier == identifier) {
                    return Collections[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the Collection with the highest SortWeight.
    /// </summary>
    /// <remarks>
    /// If multiple Collections have the same SortWeight, the first one this method finds is returned.
    /// </remarks>
    public Collection find_collection_with_highest_sort_weight() {
        // Starts from Collections[0], so when the array is not null it must hold at least one
        // collection.
        if (Collections != null) {
            Collection highest_sort_weight = Collections[0];
            for (int i = 1; i < Collections.Length; ++i) {
                if (Collections[i].SortWeight > highest_sort_weight.SortWeight) {
                    highest_sort_weight = Collections[i];
                }
            }

            return highest_sort_weight;
        }

        return null;
    }

    /// <summary>
    /// Same linear search as find_collection_by_identifier, but on BonusIdentifier. It returns null
    /// when nothing matches or Collections is null.
    /// </summary>
    public Collection find_collection_by_bonus_identifier(string bonus_identifier) {
        if (Collections != null) {
            for (int i = 0; i < Collections.Length; ++i) {
                if (Collections[i].BonusIdentifier == bonus_identifier) {
                    return Collections[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Adjust mass and drag of new_trinket after it has been spawned (waits until the game speed interval passes).
    /// </summary>
    /// <param name="new_trinket">New trinket.</param>
    /// <param name="original_mass">Orignal mass.</param>
    /// <param name="original_drag">Original drag.</param>
    public void adjust_trinket_properties(Prize new_trinket, float original_mass, float original_drag) {
        // The coroutine runs on this manager, so it stops if the manager is destroyed or its
        // GameObject is deactivated before the wait ends.
        StartCoroutine(adjust_trinket_properties_coroutine(new_trinket, original_mass, original_drag));
    }

    /// <summary>
    /// Coroutine to adjust trinket properties after the game speed interval has passed.
    /// </summary>
    /// <returns>The trinket properties coroutine.</returns>
    /// <param name="new_trinket">New trinket.</param>
    /// <param name="original_mass">Orignal mass.</param>
    /// <param name="original_drag">Original drag.</param>
    private IEnumerator adjust_trinket_properties_coroutine(Prize new_trinket, float original_mass, float original_drag) {
        // These null checks use Unity's overloaded equality, so a destroyed prize also counts as
        // null.
        if (new_trinket == null) {
            yield break;
        }

        float bonus_mass = 0f;
        float bonus_drag = 0f;

        // Only prizes with AdjustDrag get the per-bonus additions; all others get back exactly
        // their original mass and drag.
        if (new_trinket.AdjustDrag) {
            bonus_mass = MSingletonMonoBehaviour<BonusSystem>.Instance.NumBonusesUnlocked * TRINKET_BONUS_MASS_INCREASE_PER_BONUS;
            bonus_drag = MSingletonMonoBehaviour<BonusSystem>.Instance.NumBonusesUnlocked * TRINKET_BONUS_DRAG_INCREASE_PER_BONUS;
        }

        Rigidbody new_trinket_rigid_body = new_trinket.GetComponent<Rigidbody>();

        // With an ActiveDrag component, the final values are applied immediately and the wait does
        // nothing further. Without it, the light spawn values last GameSpeed.Speed seconds first,
        // and the prize is checked again because it may have been destroyed during the wait.
        if (new_trinket.GetComponent<ActiveDrag>() != null) {
            new_trinket_rigid_body.mass = original_mass + bonus_mass;
            new_trinket_rigid_body.drag = original_drag + bonus_drag;
            yield return new WaitForSeconds(GameSpeed.Speed);
        } else {
            yield return new WaitForSeconds(GameSpeed.Speed);

            if (new_trinket == null) {
                yield break;
            }

            new_trinket_rigid_body.mass = original_mass + bonus_mass;
            new_trinket_rigid_body.drag = original_drag + bonus_drag;
        }
    }

    /// <summary>
    /// Spawns on trinket using a direct reference to its Prefab.
    /// </summary>
    /// <returns>The trinket from prefab.</returns>
    /// <param name="spawn_type">Normal, debug, big wheel, etc.</param>
    /// <param name="prefab">Prize reference.</param>
    /// <param name="ftue_index">FTUE prize index, or -1.</param>
    /// <param name="use_random_spawn_location">If set to <c>true</c> ramdomize spawn position within MachineManager-defined RandomTransforms.</param>
    /// <param name="specificTransform">Optional transform to spawn at.</param>
    private Prize spawn_trinket_from_prefab(PrizeSpawnType spawn_type, Prize prefab, int ftue_index = -1, bool use_random_spawn_location = false, Transform specificTransform = null) {
        // A null prefab returns null with no side effects. The steps below go through the private
        // create_item, which reads the current machine's transforms.
        if (prefab == null) {
            return null;
        }

        Prize new_trinket = create_item(prefab.gameObject, use_random_spawn_location, specificTransform);
        // The instance is registered in ItemStorage right away, so CanSpawnPrize counts it from
        // this frame on.
        new_trinket.FTUEIndex = ftue_index;
        MSingletonMonoBehaviour<ItemStorage>.Instance.add_item_collectable(new_trinket);

        GameObject new_trinket_game_object = new_trinket.gameObject;
        Rigidbody new_trinket_rigid_body = new_trinket_game_object.GetComponent<Rigidbody>();

        // The prefab's mass and drag are saved before the light spawn values overwrite them;
        // adjust_trinket_properties restores them later.
        float original_mass = new_trinket_rigid_body.mass;
        float original_drag = new_trinket_rigid_body.drag;

        new_trinket_rigid_body.mass = PRIZE_SPAWN_MASS;
        new_trinket_rigid_body.drag = PRIZE_SPAWN_DRAG;

        // Only the Z component of the velocity is forced; X and Y keep whatever the instance
        // already had.
        Vector3 new_velocity = new_trinket_rigid_body.velocity;
        new_velocity.z = PRIZE_SPAWN_VELOCITY_Z;
        new_trinket_rigid_body.velocity = new_velocity;

        // Passes use_random_spawn_location as preserve_position. Random-location spawns therefore
        // keep their position and get only the random rotation.
        adjust_trinket_transform(new_trinket_game_object.transform, spawn_type, use_random_spawn_location);

        //Spawn corresponding pooled fx
        GameObject pooled_spin = null;
        // The effect is chosen by X: below -0.3 uses the left effect, above 0.3 the right, and
        // anything else the middle one. Prize-line spawns, with X inside ±0.03, always get the
        // middle effect.
        if (new_trinket_game_object.transform.position.x < -0.3f)
        {
            pooled_spin = MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Spawn(fx_PrizeSpawn_Left, true) as UnityEngine.GameObject;
        } else if (new_trinket_game_object.transform.position.x > 0.3f)
        {
            pooled_spin = MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Spawn(fx_PrizeSpawn_Right, true) as UnityEngine.GameObject;
        }
        else
        {
            pooled_spin = MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Spawn(fx_PrizeSpawn_Mid, true) as UnityEngine.GameObject;
        }

        // The effect is placed at the prize's X and Z but at height 0.
        pooled_spin.transform.position = new Vector3(new_trinket_game_object.transform.position.x, 0.0f, new_trinket_game_object.transform.position.z);
        pooled_spin.transform.rotation = Quaternion.identity;
        pooled_spin.SetActive(true);

        // Track if has spawned at least 1 prize
        track_if_has_spawned_first_prize();

        // Adjust trinket properties

        adjust_trinket_properties(new_trinket, original_mass, original_drag);

        // Runs the prize's OnSpawn activators before the spawn events are raised.
        Active.activate_all_activators(new_trinket, Active.TriggerType.OnSpawn);

        if (new_trinket != null && on_prize_spawned_event != null) {
            on_prize_spawned_event(new_trinket.MetricsId, spawn_type, new_trinket.FTUEIndex);
            if (OnPrizeSpawnedEvent != null)
            {
                OnPrizeSpawnedEvent(new_trinket);
            }
        }

        Utility.automation_log_spawn_info("Prize", new_trinket.MetricsId, spawn_type.ToString());
        return new_trinket;
    }

    /// <summary>
    /// Compares the current Prize count in ItemStorage with the PrizeCountOnField upgrade value
    /// times the timed-boost factor. The test is &lt;=, so spawning is still allowed when the count
    /// equals the limit: with a limit of 5 and a factor of 1, a sixth prize can spawn while five
    /// are on the field.
    /// </summary>
    public bool CanSpawnPrize()
    {
        var currentCount = MSingletonMonoBehaviour<ItemStorage>.Instance.count_items("Prize");
        var maxCount = MSingletonMonoBehaviour<Progression>.Instance.GetUpgradePropertyByType(UpgradeType.PrizeCountOnField) * m_timed_boost_bonus_mode.ActiveFactorMaxPrizesOnField;
        return currentCount <= maxCount;
    }
    
    /// <summary>
    /// Returns null without spawning when the field is over its limit; otherwise spawns a Prize or
    /// Treasure prize of the default rarities.
    /// </summary>
    public Prize spawn_random_prize_within_limits(string machine_name, PrizeSpawnType spawn_type = PrizeSpawnType.Normal)
    {
        if (!CanSpawnPrize()) return null;
        
        return spawn_random_prize(machine_name, spawn_type, PrizeLineType.Prize | PrizeLineType.Treasure);
    }

    /// <summary>
    /// Adjusts the transform of a trinket (specified by transform) based on how it was spawned.
    /// </summary>
    /// <param name="trinket_transform">Trinket transform.</param>
    /// <param name="spawn_type">Spawn type.</param>
    private void adjust_trinket_transform(Transform trinket_transform, PrizeSpawnType spawn_type, bool preserve_position) {

        // Randomly rotate

        float angle = Random.Range(PRIZE_SPAWN_MIN_ANGLE, PRIZE_SPAWN_MAX_ANGLE);
        // Rotates the prize in place about the world up axis by a random angle between -45 and 45
        // degrees.
        trinket_transform.RotateAround(trinket_transform.position, Vector3.up, angle);
        
        // Prize-box spawns keep their instantiated position; all other spawn types get a new X
        // inside the prize line.
        if (spawn_type != PrizeSpawnType.BonusItemPrizeBox) {
            Vector3 spawn_position = trinket_transform.position;
            spawn_position.x = Random.Range(PRIZE_LINE_MIN_X, PRIZE_LINE_MAX_X);

            // Adjust spawn position if giant coin etc. so prize spawn reaches a target.
            if (spawn_type == PrizeSpawnType.GiantCoinPrizeLineBonus) {
                // Example: a distance multiplier of 2 gives an offset of 0.16, which raises Y by
                // 0.16 and moves Z by -0.12.
                float giant_coin_reward_prize_spawn_offset = MSingletonMonoBehaviour<BonusSystem>.Instance.GiantCoinRewardPrizeSpawnDistanceMultiplier.Value * TRINKET_SPAWN_OFFSET_PER_PRIZE_SPAWN_DISTANCE_MULTIPLIER;
                spawn_position.y += giant_coin_reward_prize_spawn_offset;
                spawn_position.z += giant_coin_reward_prize_spawn_offset * GIANT_COIN_REWARD_PRIZE_SPAWN_Z_ADJUST;
            }

            // When preserve_position is true, the computed position is discarded and only the
            // rotation remains.
            if (!preserve_position) {
                trinket_transform.position = spawn_position;
            }
        }
    }

    /// <summary>
    /// Returns true if there are any Prizes that match the given specifications.
    /// 
    /// This is done by checking how many of the Prize filters are represented by the presence of Prize-containing
    /// Lists in m_prizes.
    /// </summary>
    /// <returns><c>true</c>, if prizes for specification, <c>false</c> otherwise.</returns>
    /// <param name="allowed_types">Allowed types.</param>
    /// <param name="allowed_rarities">Allowed rarities.</param>
    public bool has_available_prizes_for_specification(PrizeLineType allowed_types, Rarity allowed_rarities) {
        // A key matches when all of its bits are in the query. For example, a Prize|Rare list
        // matches the query Prize|Treasure|Rare|Common but not Prize|Common. The method returns
        // true at the first matching list that is not empty.
        int query_value = (int)allowed_types | (int)allowed_rarities;

        int[] filters = (int[])m_prizes.Keys.ToArray();
        for (int i = 0; i < filters.Length; ++i) {
            int filter = filters[i];
            if ((filter & query_value) == filter && !m_prizes[filter].is_null_or_empty()) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns a specific prize based on prefab
    /// </summary>
    /// <returns>The specific prize.</returns>
    /// <param name="item_id">Item id.</param>
    public Prize get_specific_prize(ItemCollectableID item_id)
    {
        // Searches only available collections and does not check the lock state, so it can return
        // a prefab that the random pool would not contain. It returns null when no prefab matches.
        for (int i = 0; i < Collections.Length; ++i)
        {
            Collection collection = Collections[i];

            if (collection.IsAvailable)
            {
                for (int j = 0; j < collection.ItemPrefabs.Length; j++)
                {
                    Prize prize = collection.ItemPrefabs[j];
                    if (prize.ItemCollectableID == item_id)
                    {
                        return prize;
                    }
                }
            }
        }
        return null;
    }
    
    /// <summary>
    /// Gathers every pool list whose key is covered by allowed_types | allowed_rarities. It returns
    /// null when none of them hold prizes; otherwise it returns a queued forced spawn if one
    /// qualifies, or a weighted random pick.
    /// </summary>
    public Prize get_random_prize(string machine_name, PrizeLineType allowed_types = PrizeLineType.Prize | PrizeLineType.Treasure, Rarity allowed_rarities = 0) {
        if (allowed_types == 0) {
            allowed_types = DEFAULT_RANDOM_PRIZE_TYPES;
        }

        if (allowed_rarities == 0) {
            allowed_rarities = DEFAULT_RANDOM_PRIZE_RARITIES;
        }

        System.Collections.Generic.List<Prize> available_prizes = new System.Collections.Generic.List<Prize>();

        int query_value = (int)allowed_types | (int)allowed_rarities;

        int[] filters = (int[])m_prizes.Keys.ToArray();
        for (int i = 0; i < filters.Length; ++i) {
            int filter = filters[i];
            // A key qualifies only when all of its bits are in query_value, the same test used by
            // has_available_prizes_for_specification.
            if ((filter & query_value) == filter) {
                available_prizes.AddRange(m_prizes[filter]);
            }
        }

        if (available_prizes.is_null_or_empty()) {
            return null;
        }

        // The first queued prefab that is in the filtered set is removed from the queue and
        // returned. Queued prefabs outside the set stay queued for a later call.
        if (m_pending_forced_prize_spawns.Count > 0) {
            Prize forced_spawn = m_pending_forced_prize_spawns.FirstOrDefault(x => available_prizes.Contains(x));
            if (forced_spawn != null) {
                m_pending_forced_prize_spawns.Remove(forced_spawn);
                return forced_spawn;
            }
        }

        return available_prizes.get_random_weighted_entry();
    }
    
    /// <summary>
    /// Picks uniformly among the group's non-null prefabs whose Rarity shares any bit with rarity,
    /// after contains_rarity confirms the group has that rarity. It returns null when the group is
    /// unknown or nothing qualifies. Unlike get_random_prize, it ignores availability, lock state
    /// and the forced queue.
    /// </summary>
    public Prize get_random_prize_prefab_for_group(string group_id, PrizeSpawnType spawn_type, Rarity rarity = Rarity.Common) {
        Collection collection_to_examine = Collections.FirstOrDefault(x => x.PrizeLineIdentifier == group_id);
        if (collection_to_examine == null) {
            return null;
        }

        if (!collection_to_examine.contains_rarity(rarity)) {
            return null;
        }

        List<Prize> eligible_prizes = new List<Prize>();
        Prize[] prefabs = collection_to_examine.ItemPrefabs;
        for (int i = 0; i < prefabs.Length; ++i) {
            Prize prefab = prefabs[i];
            if (prefab == null) {
                continue;
            }

            if ((prefab.Rarity & rarity) != 0) {
                eligible_prizes.Add(prefab);
            }
        }

        if (eligible_prizes.Count > 0) {
            return eligible_prizes.get_random_entry();
        }

        return null;
    }

    /// <summary>
    /// For Normal spawns, the FTUE spawn manager is asked first. If it returns a prize, that prize
    /// spawns with type FTUE and with the index read before get_next_prize was called.
    /// </summary>
    public Prize spawn_random_prize(string machine_name, PrizeSpawnType spawn_type = PrizeSpawnType.Normal, PrizeLineType prize_types = PrizeLineType.Prize | PrizeLineType.Treasure, Rarity rarities = 0, bool use_random_spawn_location = false) {
        // Handle setup for the FTUE prize spawns.
        if (spawn_type == PrizeSpawnType.Normal) {
            int current_prize_index = MSingletonMonoBehaviour<FTUESpawnManager>.Instance.CurrentPrizeIndex;
            Prize prize_to_spawn = MSingletonMonoBehaviour<FTUESpawnManager>.Instance.get_next_prize();
            if (prize_to_spawn != null) {
                return spawn_trinket_from_prefab(PrizeSpawnType.FTUE, prize_to_spawn, current_prize_index, use_random_spawn_location);
            }
        }

        // Normal prize spawns.
        Prize selection = get_random_prize(machine_name, prize_types, rarities);
        // This path passes only the FTUE index, so use_random_spawn_location affects FTUE spawns
        // only. A null selection makes spawn_trinket_from_prefab return null.
        return spawn_trinket_from_prefab(spawn_type, selection, -1);
    }

    /// <summary>
    /// item_index must be in range and its prefab must not be null, because the method indexes
    /// ItemPrefabs directly and reads .gameObject from the spawn result.
    /// </summary>
    public GameObject spawn_specific_prize(string group_id, int item_index, PrizeSpawnType spawn_type, bool use_random_spawn_location = false, Transform specificTransform = null) {
        Collection collection_to_use = Collections.FirstOrDefault(x => x.PrizeLineIdentifier == group_id);
        if (collection_to_use == null) {
            return null;
        }

        Prize prize_prefab_to_use = collection_to_use.ItemPrefabs[item_index];
        return spawn_trinket_from_prefab(spawn_type, prize_prefab_to_use, -1, use_random_spawn_location, specificTransform).gameObject;
    }

    /// <summary>
    /// Queues the prefab at item_index for a later get_random_prize, which hands it out only once
    /// it is in the filtered pool. An unknown group_id does nothing.
    /// </summary>
    public void queue_specific_prize(string group_id, int item_index) {
        Collection collection_to_use = Collections.FirstOrDefault(x => x.PrizeLineIdentifier == group_id);
        if (collection_to_use == null) {
            return;
        }

        Prize prize_prefab_to_use = collection_to_use.ItemPrefabs[item_index];
        m_pending_forced_prize_spawns.Add(prize_prefab_to_use);
    }

    public void clear_forced_prize_queue() {
        m_pending_forced_prize_spawns.Clear();
    }

    /// <summary>
    /// Matches on ItemId among the group's non-null prefabs and spawns the first match. It returns
    /// null when the group or item is unknown.
    /// </summary>
    public GameObject spawn_specific_prize(string group_id, string item_id, PrizeSpawnType spawn_type, bool use_random_spawn_location = false) {
        Collection collection_to_use = Collections.FirstOrDefault(x => x.PrizeLineIdentifier == group_id);
        if (collection_to_use == null) {
            return null;
        }

        Prize[] prize_prefabs = collection_to_use.ItemPrefabs;
        for (int i = 0; i < prize_prefabs.Length; ++i) {
            Prize prize_prefab_to_use = prize_prefabs[i];
            if (prize_prefab_to_use == null) {
                continue;
            }

            if (item_id == prize_prefab_to_use.ItemId) {
                return spawn_trinket_from_prefab(spawn_type, prize_prefab_to_use, -1, use_random_spawn_location).gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Looks the id up as a DataID in the dictionary built at initialization, so it covers all
    /// collections regardless of availability or lock state.
    /// </summary>
    public GameObject spawn_specific_prize(string id, PrizeSpawnType spawn_type, bool use_random_spawn_location = false)
    {
        Prize prize_prefab_to_use;
        prizePrefabsDic.TryGetValue(id, out prize_prefab_to_use);

        if (prize_prefab_to_use != null)
        {
            return spawn_trinket_from_prefab(spawn_type, prize_prefab_to_use, -1, use_random_spawn_location).gameObject;
        }

        return null;
    }

    /// <summary>
    /// Returns the prefab for dataID, or null if there is none; it never instantiates.
    /// </summary>
    public Prize GetPrizePrefabByDataID(string dataID)
    {
        Prize prize = null;
        if (prizePrefabsDic.TryGetValue(dataID, out prize))
        {
            return prize;
        }
        return null;
    }

    /// <summary>
    /// Event handler for when a Prize is collected in-game.
    /// </summary>
    /// <param name="prize">Prize.</param>
    private void prize_received(ItemCollectable prize) {
        // Removal with collect set to true adds to the collection count before the
        // trinket-received event fires.
        remove_prize_from_play(prize, true);

        if (on_trinket_received_event != null) {
            on_trinket_received_event();
        }
    }

    /// <summary>
    /// Common end of the collect, gutter and out-of-bounds paths. It unregisters the item and, when
    /// collect is true, adds one to the item's collection entry and raises OnPrizeReceiveEvent.
    /// Unity's Destroy takes effect after the current frame's update, so the object still exists
    /// while these handlers run.
    /// </summary>
    public void remove_prize_from_play(ItemCollectable prize, bool collect) {
        MSingletonMonoBehaviour<ItemStorage>.Instance.remove_item_collectable(prize);

        if(collect)
        {
            // The item's GroupId must equal a collection's PrizeLineIdentifier, otherwise
            // add_to_collection finds no collection and counts nothing.
            add_to_collection(prize.GroupId, prize.ItemId);
            if (OnPrizeReceiveEvent != null)
            {
                OnPrizeReceiveEvent(prize);
            }
        }

        prize.prepare_for_deletion();
        Destroy(prize.gameObject);
    }

    /// <summary>
    /// Does nothing for an unknown group_id. After the increment, if a tier increase has become
    /// available, it logs an analytics event with the tier clamped to 1..the number of requirement
    /// entries.
    /// </summary>
    private void add_to_collection(string group_id, string item_id) {
        Collection collection = find_collection_by_identifier(group_id);
        if (collection == null) {
            return;
        }

        collection.modify_prize_count(item_id, 1);
        if (collection.is_tier_limit_increase_available()) {
            MSingletonNormal<FlurryAnalysis>.Instance.LogCollectionUpgradableEventOnce(collection.PrizeLineIdentifier,Mathf.Clamp(collection.Tier,1, collection.Data.TierRequirementsData.Length));
        }
    }

    /// <summary>
    /// Event handler for a collision event with the safety net.
    /// </summary>
    /// <param name="item">Item.</param>
    private void destroy_if_out_of_bounds(ItemCollectable item) {
        // Example: a prize at z = -5 lies below the -4.5 minimum and is removed without being
        // collected. Positions exactly on a boundary stay in play.
        Transform t = item.transform;
        if (t.position.x < OUT_OF_BOUNDS_MIN_POINT.x ||
          t.position.x > OUT_OF_BOUNDS_MAX_POINT.x ||
          t.position.y < OUT_OF_BOUNDS_MIN_POINT.y ||
          t.position.y > OUT_OF_BOUNDS_MAX_POINT.y ||
          t.position.z < OUT_OF_BOUNDS_MIN_POINT.z ||
          t.position.z > OUT_OF_BOUNDS_MAX_POINT.z) {
            remove_prize_from_play(item, false);
        }
    }

    /// <summary>
    /// Writes the save flag only on the first call; later calls do nothing.
    /// </summary>
    public void track_if_has_spawned_first_prize() {
        if (!m_has_spawned_a_prize) {
            m_has_spawned_a_prize = true;
            SavedDataManager.playerSave.set_int("got_prize_once", 1);
        }
    }

    /// <summary>
    /// Returns null when no machine is current or group_id is unknown. With display_only it returns
    /// the prefab's own Prize component without instantiating; otherwise it instantiates at the
    /// machine's spawn transform.
    /// </summary>
    public Prize create_item(string group_id, string item_id, bool display_only = false) {
        if (!MachineManager.HasCurrentMachine) {
            return null;
        }

        Collection collection = find_collection_by_identifier(group_id);
        if (collection == null) {
            return null;
        }

        if (!display_only) {
            return create_item(collection.get_prefab_by_item_id(item_id));
        }

        return collection.get_prefab_by_item_id(item_id).GetComponent<Prize>();
    }

    /// <summary>
    /// Spawn point precedence is specificTransform, then a random machine transform when one is
    /// requested and exists, then the TrinketSpawnTransform. If the chosen transform is null,
    /// DEFAULT_SPAWN_POSITION is used. The rotation always comes from the prefab.
    /// </summary>
    private Prize create_item(GameObject prefab, bool use_random_spawn_location = false, Transform specificTransform = null) {
        if (prefab == null) {
            return null;
        }

        // Counts creations for performance statistics only when statistics are turned on.
        if (MSingletonMonoBehaviour<AppMain>.Instance.turnOnStatistic)
            ++MSingletonMonoBehaviour<PerformanceTracker>.Instance.prizeCreateCount;

        Transform spawn_position_transform = MachineManager.CurrentMachine.get_named_transform("TrinketSpawnTransform");

        if (specificTransform != null) {
            spawn_position_transform = specificTransform;
        } else if (use_random_spawn_location) {
            Transform random_transform = MachineManager.CurrentMachine.get_random_transform();
            if (random_transform != null) {
                spawn_position_transform = random_transform;
            }
        }

        Vector3 spawn_position = spawn_position_transform == null ? DEFAULT_SPAWN_POSITION : spawn_position_transform.position;
        Quaternion rotation = prefab.transform.rotation;

        GameObject new_trinket = Instantiate(prefab, spawn_position, rotation) as GameObject;

        return new_trinket.GetComponent<Prize>();
    }

    /// <summary>
    /// Ignores null items and items whose SystemId is not Prize. The first collected prize sets a
    /// save flag and, when tutorials are enabled, turns on the prize and machine-theme buttons of
    /// the main page.
    /// </summary>
    public void collect_item(ItemCollectable item) {
        if (item == null) {
            return;
        }

        if (item.SystemId != "Prize") {
            return;
        }

        if(!SavedDataManager.playerSave.firstTimeCollectPrize)
        {
            SavedDataManager.playerSave.firstTimeCollectPrize = true;
            if (TutorialManager.TutorialsEnabled)
            {
                GUIManager.MainPage.SetPrizeButtonState(true, true);
                GUIManager.MainPage.SetMachineThemeButtonState(true, true);
            }
        }

        process_prize_collected(item); 
    }

    /// <summary>
    /// Uses the same null and SystemId filters as collect_item, then takes the gutter path.
    /// </summary>
    public void gutter_item(ItemCollectable item) {
        if (item == null) {
            return;
        }

        if (item.SystemId != "Prize") {
            return;
        }

        process_guttered_prize(item);
    }

    /// <summary>
    /// Destroys the prize directly. It skips the ItemStorage removal, activators and events that
    /// the collect and gutter paths run through remove_prize_from_play.
    /// </summary>
    public void discard_item(ItemCollectable item) {
        if (item == null) {
            return;
        }

        if (item.SystemId != "Prize") {
            return;
        }

        Destroy(item.gameObject);
    }

    /// <summary>
    /// Rescues the prize from the gutter.
    /// </summary>
    /// <param name="prize">Prize.</param>
    private void process_rescued_prize_from_gutter(ItemCollectable prize) {
        // Takes the collection path with the rescue flag set, so subscribers can tell it apart
        // from a normal collect.
        process_prize_collected(prize, true);
    }

    /// <summary>
    /// Order: the collected event, then the OnCollection activators, then prize_received, which
    /// removes the prize, counts it and destroys it.
    /// </summary>
    private void process_prize_collected(ItemCollectable prize, bool rescued_from_gutter = false) {
        if (prize == null || null == prize)
            return;

        if (on_prize_collected_event != null) {
            on_prize_collected_event(prize, 0, rescued_from_gutter);
        }

        Active.activate_all_activators(prize, Active.TriggerType.OnCollection);

        prize_received(prize);
    }

    /// <summary>
    /// Unless the recover-bonus check claims the item, the order is: OnGutter activators, then the
    /// gutter event, then removal without adding to the collection.
    /// </summary>
    private void process_guttered_prize(ItemCollectable item) {
        if (redeemed_prize_via_recover_bonus(item)) {
            return;
        }

        Active.activate_all_activators(item, Active.TriggerType.OnGutter);

        if (on_prize_guttered_event != null) {
            on_prize_guttered_event(item);
        }

        remove_prize_from_play(item, false);
    }

    /// <summary>
    /// Returns true if the prize was redeemed from a balance of gutter redeems.
    /// </summary>
    /// <returns><c>true</c>, if redeemed prize was redeemed, <c>false</c> otherwise.</returns>
    /// <param name="prize">Prize.</param>
    private bool redeemed_prize_via_recover_bonus(ItemCollectable prize) {
        return false;
    }

    /// <summary>
    /// Parses a numeric string and formats it; a non-numeric string yields string.Empty.
    /// </summary>
    public static string convert_type_rarity_int_to_string(string input) {
        int input_int;
        if (int.TryParse(input, out input_int)) {
            return convert_type_rarity_int_to_string(input_int);
        }

        return string.Empty;
    }

    /// <summary>
    /// Splits a combined key with the two masks and joins the names; for example, a Treasure|Rare
    /// key gives "Treasure:Rare". Bits outside both masks are dropped.
    /// </summary>
    public static string convert_type_rarity_int_to_string(int input) {
        PrizeLineType type = (PrizeLineType)(input & (int)ALL_PRIZE_TYPES);
        Rarity rarity = (Rarity)(input & (int)ALL_PRIZE_RARITIES);
        return type.ToString() + ":" + rarity.ToString();
    }

    /// <summary>
    /// Queues every prefab now in the pool, sorted by GroupId, after anything already queued.
    /// get_random_prize then hands them out in that order, as long as each one matches the query.
    /// </summary>
    public void queue_all_available_prizes() {
        List<Prize> available_prizes = new List<Prize>();
        foreach (KeyValuePair<int, List<Prize>> prize_list in m_prizes) {
            available_prizes.AddRange(prize_list.Value);
        }

        available_prizes.Sort((x, y) => x.GroupId.CompareTo(y.GroupId));

        m_pending_forced_prize_spawns.AddRange(available_prizes);
    }

    #region Debug
    /// <summary>
    /// ORs every PrizeLineType value into one mask. Each pool key is then split into its type bits,
    /// and, by XOR, into the remaining rarity bits for the text.
    /// </summary>
    [Conditional("DEBUG")]
    public void log_current_prizes() {
        // Build an int filter that contains all of the PrizeLineTypes.
        PrizeLineType[] types = (PrizeLineType[])System.Enum.GetValues(typeof(PrizeLineType));
        int type_filter = 0;
        foreach (PrizeLineType type in types) {
            type_filter = type_filter |
               (int)type;
        }

        StringBuilder log_output = new StringBuilder("CollectionsManager: log_current_prizes: current prizes for machine " + MachineManager.CurrentMachineIdentifier);

        foreach (KeyValuePair<int, List<Prize>> prize_list in m_prizes) {
            int key_type = prize_list.Key & type_filter;
            log_output.AppendFormat("\n{0} {1}", (PrizeLineType)key_type, (Rarity)(prize_list.Key ^ key_type));
            foreach (Prize prize in m_prizes[prize_list.Key]) {
                log_output.Append("\n\t\t" + prize.GroupId + " " + prize.ItemId);
            }
        }

    }

    /// <summary>
    /// Debug builds only: asks each collection to unlock whatever tiers it has available.
    /// </summary>
    [Conditional("DEBUG")]
    public void unlock_secondary_prize_tiers_debug() {
        for (int i = 0; i < Collections.Length; ++i) {
            Collections[i].unlock_available_tiers();
        }
    }

    /// <summary>
    /// Debug builds only: for each available collection, adds prizes_to_give of each item index
    /// 0..3 through add_to_collection, so the tier analytics run as they do for real collections.
    /// </summary>
    [Conditional("DEBUG")]
    public void give_all_prizes_debug(uint prizes_to_give = 1, string machine_name = null) {
        for (int cIndex = 0; cIndex < Collections.Length; ++cIndex) {
            for (int pIndex = 0; pIndex < 4; ++pIndex) {
                for (uint prize_iterator = 0; prize_iterator < prizes_to_give; ++prize_iterator) {
                    Collection collection = Collections[cIndex];
                    if (collection.IsAvailable) {
                        add_to_collection(collection.PrizeLineIdentifier, collection.get_item_id_from_index(pIndex));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs a simulation of prize spawns. Useful for testing out how well our prize spawns for a given setup works out.
    /// </summary>
    /// <param name="types">Prize types to include.</param>
    /// <param name="rarities">Prize rarities to include.</param>
    /// <param name="sample_size">Number of simulated spawns to run.</param>
    [Conditional("UNITY_EDITOR")]
    [Conditional("DEBUG")]
    private void run_random_spawn_test(PrizeLineType types, Rarity rarities, int sample_size = 10000) {
        // Sorts the available collections' prefabs into those covered by the type|rarity filter
        // and the rest, then tallies sample_size draws of get_random_prize. A null draw ends the
        // test. Draws also consume the forced-spawn queue, and each percentage is count /
        // sample_size.
        int filters = (int)types | (int)rarities;

        Dictionary<Prize, int> filtered_prizes = new Dictionary<Prize, int>();
        Dictionary<Prize, int> unfiltered_prizes = new Dictionary<Prize, int>();
        foreach (Collection collection in Collections) {
            if (collection.IsAvailable) {
                foreach (Prize p in collection.ItemPrefabs) {
                    int prize_values = (int)collection.PrizeLineType | (int)p.Rarity;
                    if ((filters & prize_values) == prize_values) {
                        filtered_prizes[p] = 0;
                    } else {
                        unfiltered_prizes[p] = 0;
                    }
                }
            }
        }

        for (int i = 0; i < sample_size; ++i) {
            Prize p = get_random_prize(MachineManager.CurrentMachineIdentifier, types, rarities);
            if (p == null) {
                return;
            }

            if (filtered_prizes.ContainsKey(p)) {
                filtered_prizes[p]++;
            } else {
                filtered_prizes[p] = 1;
            }
        }

        StringBuilder log_output = new StringBuilder(string.Format("CollectionsManager: run_random_spawn_test: PrizeLineTypes: {0}  &&  PrizeRarities: {1}", types, rarities));
        log_output.Append("\n\t Prize, Type, Rarity, Count, Percentage");
        foreach (KeyValuePair<Prize, int> prize in filtered_prizes) {
            log_output.AppendFormat("\n\t {0, 20}, {1, 10}, {2, 15}, {3, 8}, {4:P}",
               prize.Key.MetricsId,
               find_collection_by_identifier(prize.Key.GroupId).PrizeLineType,
               prize.Key.Rarity,
               prize.Value,
               prize.Value / (float)sample_size
            );
        }

        log_output.AppendFormat("\n\n--------------------------------------NonMatching Prizes-------------------------------------------------");

        foreach (KeyValuePair<Prize, int> prize in unfiltered_prizes) {
            log_output.AppendFormat("\n\t {0, 20}, {1, 10}, {2, 15}, {3, 8}, {4:P}",
               prize.Key.MetricsId,
               find_collection_by_identifier(prize.Key.GroupId).PrizeLineType,
               prize.Key.Rarity,
               prize.Value,
               prize.Value / (float)sample_size
            );
        }
    }

    [Conditional("DEBUG")]
    [Conditional("UNITY_EDITOR")]
    public void run_random_spawn_test() {
    }
    #endregion

    #endregion

    #region Debug
    /// <summary>
    /// Filled in AttemptToInitialize: DataID to prize prefab, and DataID to display prefab.
    /// </summary>
    Dictionary<string, Prize> prizePrefabsDic;
    Dictionary<string, GameObject> prizePrefabForDisplayDic;

    /// <summary>
    /// Migration table built by TransferUserData210to301; it stays null when that migration does
    /// not run.
    /// </summary>
    List<OldUserData> userDataList;

    /// <summary>
    /// Logs an error and returns null when no display prefab exists for id.
    /// </summary>
    public GameObject GetPrizePrefabForDisplay(string id)
    {
        GameObject prize_prefab_to_use = null;
        prizePrefabForDisplayDic.TryGetValue(id, out prize_prefab_to_use);
        if(prize_prefab_to_use == null)
        {
            Debug.LogError(id + " display prefab doesn't exit!");
        }
        return prize_prefab_to_use;
    }

    /// <summary>
    /// Reward data reused across rewarded-video requests. It is created on first use and updated
    /// with the chosen prize each time.
    /// </summary>
    private ChestRewardData currentPrizeRewardData;

    /// <summary>
    /// Picks a random prize, which can consume a matching forced-queue entry, stores its DataID as
    /// the reward, registers the one-shot ad callbacks and requests the incentivized video. Nothing
    /// happens when the pool is empty.
    /// </summary>
    [ContextMenu("Debug Watch Video Get Free Prize")]
    public void WatchVideoGetFreePrize()
    {
        Prize selection = get_random_prize(MachineManager.CurrentMachineIdentifier);
        if (selection == null) return;
       
        if(currentPrizeRewardData == null)
        {
            currentPrizeRewardData = new ChestRewardData();
            currentPrizeRewardData.reward_type = ChestRewardType.Prize;
            currentPrizeRewardData.max_spawn_num = 1;
            currentPrizeRewardData.min_spawn_num = 1;
        }

        if(currentPrizeRewardData != null)
        {
            currentPrizeRewardData.reward_id = selection.DataID;
            currentPrizeRewardData.Initialize();

            RegisterVideoListener();
            MSingletonMonoBehaviour<IncentiveManager>.Instance.show_incentivized(IncentVideoPlacement.Debug, null, @"Ads_Reward_Toys");
        }
    }
    
    /// <summary>
    /// The callbacks are assigned rather than added, so they replace any callbacks already set on
    /// these Platform fields.
    /// </summary>
    private void RegisterVideoListener()
    {
        Platform.OnVideoAdsFailEventOnce = this.OnVideoFailedListener;
        Platform.OnVideoAdsSuccessEventOnce = this.OnVideoSuccessListener;
        Platform.OnVideoAdsSkippedEventOnce = this.OnVideoSkipListener;
    }

    private void ClearVideoListener()
    {
        Platform.OnVideoAdsFailEventOnce = null;
        Platform.OnVideoAdsSuccessEventOnce = null;
        Platform.OnVideoAdsSkippedEventOnce = null;
    }

    /// <summary>
    /// Adds one pending reward for the prize DataID, creating the entry on the first grant. It then
    /// shows the reward dialog, whose callback processes pending rewards, logs the success and
    /// clears the callbacks.
    /// </summary>
    void OnVideoSuccessListener ()
    {
        if(currentPrizeRewardData != null)
        {
            if (SavedDataManager.playerSave.pendingRewardPrize.ContainsKey(currentPrizeRewardData.reward_id))
                ++SavedDataManager.playerSave.pendingRewardPrize[currentPrizeRewardData.reward_id];
            else
                SavedDataManager.playerSave.pendingRewardPrize.Add(currentPrizeRewardData.reward_id, 1);
        }

		GUIManager.IncentiveRewardDialog.Show(currentPrizeRewardData, false, () => MSingletonMonoBehaviour<PendingRewardManager>.Instance.HandlePendingRewards());
        MSingletonNormal<FlurryAnalysis>.Instance.LogADsIncentiveSuccessEvent(@"Ads_Reward_ToysSuccess");
        
        ClearVideoListener();
    }

    /// <summary>
    /// Clears the callbacks and shows a toast with the "8" argument.
    /// </summary>
    void OnVideoFailedListener()
    {
        ClearVideoListener();
        MSingletonMonoBehaviour<ToastHelper>.Instance.ShowToast("8");
    }

    void OnVideoSkipListener ()
    { 
        ClearVideoListener();
    }


    [ContextMenu("Debug Generate Random Prize")]
    private void DebugGenerateRandomPrize()
        {
            // Spawns the inspector DataID at a random machine location as a Debug spawn.
            spawn_specific_prize(debug_PrizeID, PrizeSpawnType.Debug, true);
        }

    [ContextMenu("Debug Spawn Prizes")]
    public void DebugSpawnPrizes()
    {
        DebugSpawnPrizes(debug_Collection);
    }

    /// <summary>
    /// Spawns every prefab of the named collection by DataID at random locations; an unknown id
    /// spawns nothing.
    /// </summary>
    public void DebugSpawnPrizes(string collectionID)
    {
        Collection selectedCollection = null;
        for (int i = 0; i < Collections.Length; i++)
        {
            if (Collections[i].PrizeLineIdentifier == collectionID) { selectedCollection = Collections[i]; break; }
        }

        if (selectedCollection != null)
        {
            for (int i = 0; i < selectedCollection.ItemPrefabs.Length; i++)
            {
                spawn_specific_prize(selectedCollection.ItemPrefabs[i].DataID, PrizeSpawnType.Debug, true);
            }
        }
    }

    [ContextMenu("Debug Random Spawn")]
    private void RandomSpawn()
    {
        // Goes through the field-limit check, so it may spawn nothing.
        PrizeManager.Instance.spawn_random_prize_within_limits("RedBrick", PrizeSpawnType.Normal);
    }

    /// <summary>
    /// Checks the rule add_to_collection depends on: each prefab's GroupId must equal its
    /// collection's PrizeLineIdentifier, otherwise collected prizes are not counted.
    /// </summary>
    [ContextMenu("DebugAllPrizeGroupIDEqualePrizeLineId")]
    private void DebugAllPrizeGroupIDEqualePrizeLineId()
    {
        for (int i = 0; i < Collections.Length; i++)
        {
            for (int j = 0; j < Collections[i].ItemPrefabs.Length; j++)
            {
                if (Collections[i].PrizeLineIdentifier != Collections[i].ItemPrefabs[j].GroupId)
                {
                    Debug.LogError("Group id not the same as prize line id. collection:" + Collections[i].PrizeLineIdentifier);
                }
                else
                {
                    Debug.Log("Same:" + Collections[i].PrizeLineIdentifier);
                }
            }
        }
    }

    /// <summary>
    /// Requirement row for one tier: a required prize count per slot plus a premium cost.
    /// get_required_prize_count does no bounds check and ToString reads slots 0 to 3, so the array
    /// needs at least four entries.
    /// </summary>
    public class TierData
    {
        int[] m_required_prize_counts;
        /// <summary>
        /// The initial value of 1 is always replaced by the constructor argument.
        /// </summary>
        int m_premium_upgrade_tier_cost = 1;

        public TierData(int[] required_prize_counts, int premium_upgrade_tier_cost)
        {
            this.m_required_prize_counts = required_prize_counts;
            this.m_premium_upgrade_tier_cost = premium_upgrade_tier_cost;
        }

        public int PremiumUpgradeTierCost
        {
            get { return m_premium_upgrade_tier_cost; }
        }
        public int get_required_prize_count(int index)
        {
            return m_required_prize_counts[index];
        }
        public override string ToString()
        {
            return string.Format("Cost: {0} Requirement: {1}-{2}-{3}-{4}",
                m_premium_upgrade_tier_cost,
                m_required_prize_counts[0], m_required_prize_counts[1], m_required_prize_counts[2], m_required_prize_counts[3]);
        }
    }

    #endregion
}
