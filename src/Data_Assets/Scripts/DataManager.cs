/*
 * Loads the game's configuration tables once into static collections and serves lookups over them.
 * LoadData first reads the A/B test group and stamps the saved version. It then fills every list
 * and dictionary through DataReader, sorting some lists and building a dictionary from one of
 * them. The private Check methods cross-validate chest, prize, badge, collection and upgrade rows
 * and report problems only through error logs. The Get methods read the collections that LoadData
 * filled and return null when nothing matches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SGF;

/// <summary>
/// Manages all data from the config tables. The tables are loaded through DataReader when LoadData is called.
/// </summary>
public class DataManager
{
    #region Importal Data
    /// <summary>
    /// These table caches stay null until LoadData fills them, so the getters below depend on
    /// LoadData having run.
    /// </summary>
    public static List<LevelData> levelDataList = null;
    public static Dictionary<string, ItemData> itemDataDic;
    public static Dictionary<string, PrizeData> prizeDataDic;
    public static Dictionary<BonusTestType, BonusTestData> bonusTestDataDic;
    // banner and full videos
    public static List<IncentVideoData> incentiveDataList;
    // VIP
    public static List<VIPData> vipDataList;
    /// <summary>
    /// QuestData is loaded twice: here it is grouped into lists by group_id, and questDataDic_ID
    /// keys it one-to-one by id.
    /// </summary>
    public static Dictionary<int, List<QuestData>> questDataDic_GropID; // one-> many
    public static Dictionary<string, QuestData> questDataDic_ID;
    public static Dictionary<string, ChestData> chestDataDic;
    /// <summary>
    /// ChestRewardData is loaded twice, grouped by rewards_group_id here and keyed by id in the
    /// next field.
    /// </summary>
    public static Dictionary<string, List<ChestRewardData>> chestRewardDataDic_GroupID; // one-> many
    public static Dictionary<string, ChestRewardData> chestRewardDataDic_ID;
    public static Dictionary<PlayerResourceType, PlayerResourceData> playerResourceDataDic;
    public static List<DashPointData> dashPointDataList;
    public static Dictionary<ShopDataType, List<ShopData>> shopDataDic_Type; // one-> many
    public static List<UpgradeData> upgradeList;
    /// <summary>
    /// This dictionary is keyed by the int type column, so GetUpgradeDataByType casts its enum to
    /// int before looking up.
    /// </summary>
    public static Dictionary<int, UpgradeData> upgradeDataDic;
    public static List<PrizeQuestData> prizeQuestDataList;
    public static List<PigData> pigDataList;
    public static Dictionary<string, CollectionData> collectionDataDic;
    public static Dictionary<string, ToastData> toastDataDic;
    public static List<SlotResultData> slotResultDataList;
    public static Dictionary<string, BadgeData> badgeDataDic;
    public static Dictionary<BadgeThemeType, BadgeThemeData> badgeThemeDataDic;
    public static List<BadgeThemeData> badgeThemeList;
    public static List<BadgeTimerData> badgeTimerDataList;
    public static Dictionary<string, BoostData> boostDataDic;
    /// <summary>
    /// Built in LoadData from machineThemeDataList after that list is sorted by unlock_level, so
    /// both hold the same objects.
    /// </summary>
    public static Dictionary<int, MachineThemeData>  machineThemeDataDic;
    public static List<MachineThemeData> machineThemeDataList;
    public static Dictionary<DetainmentType, List<DetainmentData>> detainmentDataDicGroupByType;

    #endregion

    /// <summary>
    /// Set partway through LoadData; once it is true, LoadData returns immediately.
    /// </summary>
    public static bool initFlag = false;
    /// <summary>
    /// True when the platform reports A/B test type 2. Through modifyExitReward it also chooses
    /// which detainment sheet is loaded.
    /// </summary>
    public static bool useBConfig = false;
    public static bool modifyExitReward = false;
    public static string lastVersion = null;

    public static void LoadData()
    {
        if(initFlag)return;

        // Read before the version stamp below, so the previously saved version is kept.
        lastVersion = SavedDataManager.playerSave.version;
        Debug.Log ("Last Version: " + lastVersion);

	useBConfig = Platform.GetABTestType() == 2;
	modifyExitReward = useBConfig;

        Debug.Log("ABTest::ABType:" + (useBConfig?"B":"A"));
	string new_version = "6.9";
	string key = "IsNewPlayerV" + new_version;
	// The key here is "IsNewPlayerV6.9". The new-player flag (1 or 0) and a version stamp such as
	// "6.9_B" are written only when that key is absent.
	if (!PlayerPrefs.HasKey(key))
	{
		PlayerPrefs.SetInt(key, StateScript.IsNewPlayer?1:0);
		SavedDataManager.playerSave.version = new_version + "_" + (useBConfig? "B" : "A");
	}

        Debuger.Log("ABTest::Version:" + SavedDataManager.playerSave.version);

	// Sends an analytics event for a player who is not new but is reported as being in
	// first-install state.
	if (!StateScript.IsNewPlayer && Platform.GetFirstTimeInstallState())
	{
		FlurryAnalysis.Instance.LogOldUserVersionB();
	}

        // LoadImportData returns rows as a list. LoadTable keys rows by the named column, and
        // LoadTableList groups rows that share that column into lists.
        levelDataList = DataReader.LoadImportData<LevelData> ("LevelData");
        itemDataDic = DataReader.LoadTable<string, ItemData> ("ItemData", "id");
        prizeDataDic = DataReader.LoadTable<string, PrizeData> ("PrizeData", "id");
        bonusTestDataDic = DataReader.LoadTable<BonusTestType, BonusTestData> ("BonusTestData", "type");
        incentiveDataList = DataReader.LoadImportData<IncentVideoData>("IncentVideoData");
        vipDataList = DataReader.LoadImportData<VIPData> ("VIPData");
        questDataDic_GropID = DataReader.LoadTableList<int, QuestData> ("QuestData", "group_id");
        questDataDic_ID = DataReader.LoadTable<string, QuestData> ("QuestData", "id");
        chestDataDic = DataReader.LoadTable<string, ChestData> ("ChestData", "id");
        chestRewardDataDic_GroupID = DataReader.LoadTableList<string, ChestRewardData> ("ChestRewardData", "rewards_group_id");
        chestRewardDataDic_ID = DataReader.LoadTable<string, ChestRewardData> ("ChestRewardData", "id");
        playerResourceDataDic = DataReader.LoadTable<PlayerResourceType, PlayerResourceData> ("PlayerResourcesData", "id");
        dashPointDataList = DataReader.LoadImportData<DashPointData>("DashPointData");
        shopDataDic_Type = DataReader.LoadTableList<ShopDataType, ShopData> ("ShopData", "type");
        upgradeList = DataReader.LoadImportData<UpgradeData> ("UpgradeData");
        upgradeDataDic = DataReader.LoadTable<int, UpgradeData> ("UpgradeData", "type");
        pigDataList = DataReader.LoadImportData<PigData>("PigData");
        collectionDataDic = DataReader.LoadTable<string, CollectionData> ("CollectionData", "id");
        toastDataDic = DataReader.LoadTable<string, ToastData> ("ToastData", "id");
        slotResultDataList = DataReader.LoadImportData<SlotResultData>("SlotResultData");
        badgeDataDic = DataReader.LoadTable<string, BadgeData>("BadgeData", "id");
    badgeThemeList = DataReader.LoadImportData<BadgeThemeData>("BadgeThemeData");
    badgeThemeDataDic = DataReader.LoadTable<BadgeThemeType, BadgeThemeData>("BadgeThemeData", "id");
        badgeTimerDataList = DataReader.LoadImportData<BadgeTimerData>("BadgeTimerData");
        // Sorts ascending by timer, so entries 300, 60, 900 end up as 60, 300, 900.
        badgeTimerDataList.Sort( (BadgeTimerData a, BadgeTimerData b) =>
        {
            return a.timer.CompareTo(b.timer);
        });
        // From this point a repeated LoadData call returns at once, though the loads below still
        // run in this call.
        initFlag = true;
        boostDataDic = DataReader.LoadTable<string, BoostData>("BoostData", "id");
        machineThemeDataList = DataReader.LoadImportData<MachineThemeData>("MachineThemeData");
        machineThemeDataList.Sort((MachineThemeData a, MachineThemeData b) => 
        { 
            return a.unlock_level.CompareTo(b.unlock_level);
        });
        // Rebuilt from the sorted list; Dictionary.Add throws ArgumentException if two themes
        // share an id.
        machineThemeDataDic = new Dictionary<int, MachineThemeData>();
        for(int i = 0; i < machineThemeDataList.Count; ++i)
        {
            machineThemeDataDic.Add(machineThemeDataList[i].id, machineThemeDataList[i]);
        }

	// Group B reads DetainmentDataB instead of DetainmentData, grouped by type.
	detainmentDataDicGroupByType = DataReader.LoadTableList<DetainmentType, DetainmentData>(modifyExitReward? "DetainmentDataB" : "DetainmentData", "type");
    }

    /// <summary>
    /// Logs config errors in chest rewards. Each reward ID must exist in the table for its
    /// reward_type, and prize or badge rewards must not start below the unlock level of their
    /// collection or badge theme.
    /// </summary>
    private static void CheckChestDataUnlockLevel ( ) {
        foreach ( KeyValuePair < string, ChestRewardData > kv in chestRewardDataDic_ID ) {  

            ChestRewardData data = kv.Value;

            if ( data.reward_type == ChestRewardType.Coin ) {

                if ( ! itemDataDic.ContainsKey ( data.RewardID ) ) {
                    Debug.LogError ( data.RewardID );
                }

            }
            else if ( data.reward_type == ChestRewardType.Prize ) {

                if ( ! prizeDataDic.ContainsKey ( data.RewardID ) ) {
                    Debug.LogError ( data.RewardID );
                }

                foreach ( KeyValuePair < string, CollectionData > kv2 in collectionDataDic ) {

                    // A collection matches when its lowercased key appears inside the prize name.
                    // The indexer assumes the ID exists, so an ID already logged as missing raises
                    // KeyNotFoundException here.
                    if ( prizeDataDic [ data.RewardID ].name.Contains ( kv2.Key.ToLower ( ) ) && data.level_min < kv2.Value.unlock_level ) {
                        Debug.LogError ( "Prize Chest Reward ID: " + kv.Key + " level min less than unlock level - " + kv2.Value.unlock_level );
                    }

                }

            }
            else if ( data.reward_type == ChestRewardType.PlayerResource ) {

                // Enum.Parse throws ArgumentException if RewardID is not a PlayerResourceType name
                // or value.
                PlayerResourceType type_ = ( PlayerResourceType ) Enum.Parse ( typeof ( PlayerResourceType ), data.RewardID );

                if ( ! playerResourceDataDic.ContainsKey ( type_ ) ) {
                    Debug.LogError ( data.RewardID );
                }


            }

            else if ( data.reward_type == ChestRewardType.Badge ) {

                if ( ! badgeDataDic.ContainsKey ( data.RewardID ) ) {
                    Debug.LogError ( data.RewardID );
                }
                // Scans every theme's Badges array. A badge listed in a theme with unlock_level 10
                // whose reward has level_min 5 is logged.
                for ( int i = 0; i < badgeThemeList.Count; i ++ ) {

                    for ( int j = 0; j < badgeThemeList [ i ].Badges.Length; j ++ ) {

                        if ( data.RewardID == badgeThemeList [ i ].Badges [ j ] && data.level_min < badgeThemeList [ i ].unlock_level ) {
                            Debug.LogError ( "Badge Chest Reward ID: " + kv.Key + " level min less than unlock level" );
                        }

                    }
                }
            }
        }
    }

    /// <summary>
    /// Logs config errors: bad reward references, child groups that are missing or mix reward
    /// types, and chests that cannot fill num_rewards at some player or VIP level.
    /// </summary>
    private static void CheckChestRewardData () {
        
        foreach ( KeyValuePair < string, ChestRewardData > kv in chestRewardDataDic_ID ) {
            ChestRewardData data = kv.Value;
            if ( data.reward_type == ChestRewardType.Coin ) {
                if ( ! itemDataDic.ContainsKey ( data.RewardID ) ) {
                    Debug.LogError ( data.RewardID );
                }
                // This coin item ID must not be offered below level 7.
                if ( data.RewardID == "1031" && data.level_min < 7 ) {
                    Debug.LogError ( data.RewardID );
                }

            }
            else if ( data.reward_type == ChestRewardType.Prize ) {
                if ( ! prizeDataDic.ContainsKey ( data.RewardID ) ) {
                    Debug.LogError ( data.RewardID );
                }
            }
            else if ( data.reward_type == ChestRewardType.PlayerResource ) {
                PlayerResourceType type_ = ( PlayerResourceType ) Enum.Parse ( typeof ( PlayerResourceType ), data.RewardID );
                if ( ! playerResourceDataDic.ContainsKey ( type_ ) ) {
                    Debug.LogError ( data.RewardID );
                }
            }
            // Every reward in a child group must share the parent's reward_type.
            if ( data.children_reward_group != null ) {
                if ( chestRewardDataDic_GroupID.ContainsKey ( data.children_reward_group ) ) {
                    List < ChestRewardData > rList = chestRewardDataDic_GroupID [ data.children_reward_group ];
                    for ( int i = 0; i < rList.Count; ++ i ) {
                        if ( rList [ i ].reward_type != data.reward_type ) {
                            Debug.LogError ( string.Format ( "reward group contains different type reward. Parent Reward id:{0}, Child Reward Group id:{1}.", data.id, data.children_reward_group ) );
                        }
                    }
                }
                else {
                    Debug.LogError ( string.Format ( "children reward group doesn't exits. Parent Reward id:{0}, Child Reward Group id:{1}.", data.id, data.children_reward_group ) );
                }
            }
        }

        foreach ( KeyValuePair < string, ChestData > kv in chestDataDic ) {
            ChestData cData = kv.Value;
            // Null when the chest's group is missing, in which case rDataList.Count below throws
            // NullReferenceException.
            List < ChestRewardData > rDataList = GetChestRewardDataListByChestGroupID ( cData.rewards_group_id );
            List < ChestRewardData > tempList = new List < ChestRewardData > ( );
            // The first sweep holds VIP at the saved vipLevel plus one.
            int vipLevel = SavedDataManager.playerCoreData.vipLevel + 1;
            int mLevel = 0;

            // no reward when level is 0
            for ( int level = 1; level < 100; level ++  ) {

                // Checks levels 1 to 99. Guaranteed rewards always count, and others count only
                // when both level and VIP fall within their ranges; for example, level 50 with VIP
                // 2 matches a reward with level 40-60 and VIP 1-3.
                mLevel = level;
                tempList.Clear ( );
                for ( int i = 0; i < rDataList.Count; ++ i ) {
                    if ( rDataList [ i ].guarantee ) {
                        tempList.Add ( rDataList [ i ] );
                        continue;
                    }
                    if ( mLevel >= rDataList [ i ].level_min && mLevel <= rDataList [ i ].level_max
                                 && vipLevel >= rDataList [ i ].vip_min && vipLevel <= rDataList [ i ].vip_max ) {
                        tempList.Add ( rDataList [ i ] );
                    }
                }

                // Fewer eligible rewards than num_rewards means the chest cannot be filled at this
                // level.
                if ( tempList.Count < cData.num_rewards ) {
                    Debug.LogError (string.Format("ConfigTable Error:: ChestId:{0} is wrong, AvailabelRewardsCount:{1} TargetrewardsCount:{2}",cData.id,tempList.Count,cData.num_rewards) );
                }
            }

            // no reward when level is 0
            for ( int level = 1; level < 6; level ++  ) {

                // The second sweep checks VIP 1 to 5, with mLevel left at 99 from the first sweep.
                vipLevel = level;
                tempList.Clear ( );
                for ( int i = 0; i < rDataList.Count; ++ i ) {
                    if ( rDataList [ i ].guarantee ) {
                        tempList.Add ( rDataList [ i ] );
                        continue;
                    }
                    if ( mLevel >= rDataList [ i ].level_min && mLevel <= rDataList [ i ].level_max
                                 && vipLevel >= rDataList [ i ].vip_min && vipLevel <= rDataList [ i ].vip_max ) {
                        tempList.Add ( rDataList [ i ] );
                    }
                }

                if ( tempList.Count < cData.num_rewards ) {
                    Debug.LogError (string.Format("ConfigTable Error:: ChestId:{0} is wrong, AvailabelRewardsCount:{1} TargetrewardsCount:{2}",cData.id,tempList.Count,cData.num_rewards) );
                }
            }


        }
    }
        

    private static void CheckCollectionAndUpgradeData ( ) {
        foreach ( KeyValuePair < string, CollectionData > kv in collectionDataDic ) {
            // Each collection's upgrade must cost prizes. An upgrade type missing from the table
            // gives null here, and reading uData.cost_type then throws.
            UpgradeData uData = GetUpgradeDataByType ( kv.Value.upgrade_type  );
            if ( uData.cost_type != UpgradeCostType.Prize ) {
                Debug.LogError ("Collection upgrade type must has cost type as prize. upgrade.xlsx, id: " + uData.id);
            }
        }
    }

    /// <summary>
    /// This lookup and the ones below return null when the key is absent instead of throwing.
    /// </summary>
    public static BonusTestData GetBonusTestDataByType ( BonusTestType type ) {
        BonusTestData data = null;
        if ( bonusTestDataDic.TryGetValue ( type, out data ) ) {
            return data;
        }
        return null;
    }

    public static ItemData GetItemDataByID ( string id ) {
        ItemData data = null;
        if ( itemDataDic.TryGetValue ( id, out data ) ) {
            return data;
        }
        return null;
    }

    public static PrizeData GetPrizeDataByID ( string id ) {
        PrizeData data = null;
        if ( prizeDataDic.TryGetValue ( id, out data ) ) {
            return data;
        }
        return null;
    }

    public static QuestData GetQuestDataByID ( string id ) {
        QuestData data = null;
        if ( questDataDic_ID.TryGetValue ( id, out data ) ) {
            return data;
        }
        return null;
    }

    public static ChestData GetChestDataByID ( string id ) {
        ChestData data = null;
        if ( chestDataDic.TryGetValue ( id, out data ) ) {
            return data;
        }
        return null;
    }

    public static List < ChestRewardData > GetChestRewardDataListByChestGroupID ( string groupID ) {
        List < ChestRewardData > dataList = null;
        if ( chestRewardDataDic_GroupID.TryGetValue ( groupID, out dataList ) ) {
            return dataList;
        }
        return null;
    }

    public static ChestRewardData GetChestRewrdDataByID ( string id ) {
        ChestRewardData data = null;
        if ( chestRewardDataDic_ID.TryGetValue ( id, out data ) ) {
            return data;
        }
        return null;
    }

    public static PlayerResourceData GetPlayerResourceDataByID ( string id ) {
        // Parses the string to the enum first, so an unknown name throws ArgumentException rather
        // than returning null.
        PlayerResourceType type = ( PlayerResourceType ) Enum.Parse ( typeof ( PlayerResourceType ), id );
        PlayerResourceData data = null;
        if ( playerResourceDataDic.TryGetValue ( type,out data ) ) {
            return data;

        }
        return null;
    }

    public static List < ShopData > GetShopDataListByShopDataType ( ShopDataType type ) {
        List < ShopData > dataList = null;
        if ( shopDataDic_Type.TryGetValue ( type, out dataList ) ) {
            return dataList;
        }
        return null;
    }

    public static UpgradeData GetUpgradeDataByType ( UpgradeType upgradeType ) {
        UpgradeData data = null;
        // The table is keyed by the int type column, hence the cast.
        if ( upgradeDataDic.TryGetValue ( ( int ) upgradeType, out data ) ) {
            return data;
        }
        return null;
    }

    public static CollectionData GetCollectionDataByID ( string id ) {
        CollectionData data = null;
        if ( collectionDataDic.TryGetValue ( id, out data ) ) {
            return data;
        }
        return null;
    }

    public static BadgeData GetBadgeDataByID(string id)
    {
        BadgeData data = null;
        if (badgeDataDic.TryGetValue(id, out data))
        {
            return data;
        }
        return null;
    }

    public static IncentVideoData GetIncentVideoDataByType(IncentVideoPlacement placement)
    {
        // A linear scan that returns the first entry with this placement, or null if none has it.
        for (int i = 0; i < incentiveDataList.Count; i++)
        {

            if (incentiveDataList[i].type == placement)
            {

                return incentiveDataList[i];

            }

        }

        return null;

    }

    public static BoostData GetBoostDataByID(string id)
    {
        BoostData data = null;
        if (boostDataDic.TryGetValue(id, out data))
        {
            return data;
        }
        return null;
    }

    public static MachineThemeData GetMachineThemeDataByID(int id)
    {
        MachineThemeData data = null;
        if (machineThemeDataDic.TryGetValue(id, out data))
        {
            return data;
        }
        return null;
    }

    public static DetainmentData GetDetainmentDataByTypeAndLevel(DetainmentType type, int level)
    {
        List<DetainmentData> list = null;
        // A missing type is logged and yields null.
        if (!detainmentDataDicGroupByType.TryGetValue(type, out list))
        {
            Debug.LogError("Can't find target detainment data. "+type);
            return null;
        }
        // Returns the first entry in list order whose level is at least the given one. With levels
        // 5, 10 and 20, level 7 returns the 10 entry and level 25 returns null.
        for(int i=0;i<list.Count;i++)
        {
            if(level<=list[i].level)
            {
                return list[i];
            }
        }
        return null;
    }
}
