/*
 * Represents one reward row that can be picked by weight through IWeightedObject. A row may name a
 * child reward group, and RewardID then resolves to a child picked from that group by level and
 * VIP. SpawnNum is rolled on first read and cached until GenerateNewSpawnNum clears it. Chest
 * calls GenerateNewChildReward and GenerateNewSpawnNum when rolling a chest, then Initialize,
 * which fills Icon and Description from the data tables. SaveReward adds the amount to the
 * pending-reward dictionaries in the player save.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class ChestRewardData : IWeightedObject
{
    #region Attributes
    public string id;
    public string rewards_group_id;
    public float weight;

    public ChestRewardType reward_type;
    public string reward_id;
    public int min_spawn_num;
    public int max_spawn_num;

    public int level_min;
    public int level_max;
    public int vip_min;
    public int vip_max;

    public bool guarantee;
    public string children_reward_group;

    /// <summary>
    /// Caches the rolled amount and the chosen child so repeated reads of SpawnNum and RewardID
    /// stay consistent between Initialize, SaveReward and display.
    /// </summary>
    private bool spawnNumInitialized;
    private int spawnNum;
    private ChestRewardData childReward;
    #endregion

    #region Literal
    public string RewardID
    {
        get 
        {
            // A row without a child group always uses its own reward_id.
            if(children_reward_group == null)
                return reward_id;
            
            // The child is picked lazily on first read. If no child qualifies, childReward stays
            // null and the row's own reward_id is returned.
            if(childReward == null)
                GenerateNewChildReward();

            return childReward != null ? childReward.RewardID : reward_id;
        }
    }
    public float Weight {get{return weight;}}
    public string Icon{get;private set;}
    public string Description{get;private set;}

    public int SpawnNum
    {
        get
        {
            // The amount is rolled only on the first read after construction or after
            // GenerateNewSpawnNum. Later reads return the cached value.
            if(!spawnNumInitialized)
            {
                spawnNumInitialized = true;
                if(min_spawn_num == max_spawn_num)
                {
                    spawnNum = min_spawn_num;
                }
                else
                {
                    // Random.Range with ints excludes the upper bound, so the +1 makes
                    // max_spawn_num reachable. For example, min 2 and max 5 give 2, 3, 4 or 5.
                    spawnNum = UnityEngine.Random.Range(min_spawn_num, max_spawn_num + 1);
                }
            }
            
            return spawnNum;
        }
    }
    #endregion

    /// <summary> This must be called when new chest data loaded, so some data can stay unlink... </summary>
    public void Initialize()
    {
        switch(reward_type)
        {
            case ChestRewardType.PlayerResource:
                // RewardID is used here, so a child reward's id is looked up instead of the row's
                // own id.
                PlayerResourceData _playerResourceData = DataManager.GetPlayerResourceDataByID(RewardID);
                // Types without an Icon case leave Icon unchanged from any earlier value.
                switch(_playerResourceData.id)
                {
                    case PlayerResourceType.Invalid:
                        break;
                    case PlayerResourceType.DashPoint:
                        Icon = "bx_dash";
                        break;
                    case PlayerResourceType.PrimaryCurrency:
                        Icon = "bx_coin";
                        break;
                    case PlayerResourceType.PremiumCurrency:
                        Icon = "bx_cash";
                        break;
                    case PlayerResourceType.XP:
                        Icon = "bx_level";
                        break;
                    case PlayerResourceType.RaiseWallCount:
                        Icon = "bx_coinWalls";
                        break;
                    case PlayerResourceType.CoinShowerCount:
                        Icon = "bx_shower";
                        break;
                    case PlayerResourceType.DropGiantCount:
                        Icon = "bx_giantCoin";
                        break;
                    case PlayerResourceType.SlotMachineSpins:
                        Icon = "slot_7_icon";
                        break;
                    case PlayerResourceType.VIPPoints:
                        Icon = "bx_VIP";
                        break;
                    case PlayerResourceType.UpgradePoint:
                        Icon = "jiNeng";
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

                // Reading SpawnNum here triggers the roll if it has not happened yet. An amount of
                // 1 or less shows just the singular name, while 3 gives "3 " followed by the
                // plural name.
                Description = SpawnNum <= 1 ? _playerResourceData.name_singular : string.Format("{0} {1}", SpawnNum, _playerResourceData.name_plural);
            break;
                
            case ChestRewardType.Coin:
                ItemData _itemData = DataManager.GetItemDataByID(RewardID);

                Icon = _itemData.icon;

                Description = SpawnNum <= 1 ? _itemData.name_singular : string.Format("{0} {1}", SpawnNum, _itemData.name_plural);
            break;

            case ChestRewardType.Prize:
                PrizeData _prizeData = DataManager.GetPrizeDataByID(RewardID);

                // Prizes follow the same SpawnNum rule as the other types but never set Icon.
                Description = SpawnNum <= 1 ? _prizeData.name_singular : string.Format("{0} {1}", SpawnNum, _prizeData.name_singular);
            break;
        }
    }

    /// <summary>
    /// Adds SpawnNum × multiplier to the pending amount for this reward, or creates the entry. For
    /// example, SpawnNum 3 with multiplier 2 turns an existing 4 into 10. Reward types without a
    /// case add nothing.
    /// </summary>
    public void SaveReward(int multiplier = 1)
    {
        switch(reward_type)
        {
            case ChestRewardType.PlayerResource:
                PlayerResourceData _playerResourceData = DataManager.GetPlayerResourceDataByID(RewardID);

                // Player resources are keyed by resource type, while the other reward types are
                // keyed by the RewardID string.
                if(SavedDataManager.playerSave.pendingRewardPlayerResource.ContainsKey(_playerResourceData.id))
                {
                    SavedDataManager.playerSave.pendingRewardPlayerResource[_playerResourceData.id] += SpawnNum * multiplier;
                }
                else
                {
                    SavedDataManager.playerSave.pendingRewardPlayerResource.Add(_playerResourceData.id, SpawnNum * multiplier);
                }

            break;

            case ChestRewardType.Coin:
                if(SavedDataManager.playerSave.pendingRewardCoin.ContainsKey(RewardID))
                {
                    SavedDataManager.playerSave.pendingRewardCoin[RewardID] += SpawnNum * multiplier;
                }
                else
                {
                    SavedDataManager.playerSave.pendingRewardCoin.Add(RewardID, SpawnNum * multiplier);
                }
            break;

            case ChestRewardType.Prize:
                if(SavedDataManager.playerSave.pendingRewardPrize.ContainsKey(RewardID))
                {
                    SavedDataManager.playerSave.pendingRewardPrize[RewardID] += SpawnNum * multiplier;
                }
                else
                {
                    SavedDataManager.playerSave.pendingRewardPrize.Add(RewardID, SpawnNum * multiplier);
                }
            break;

            case ChestRewardType.Key:
                if(SavedDataManager.playerSave.pendingRewardKey.ContainsKey(RewardID))
                {
                    SavedDataManager.playerSave.pendingRewardKey[RewardID] += SpawnNum * multiplier;
                }
                else
                {
                    SavedDataManager.playerSave.pendingRewardKey.Add(RewardID, SpawnNum * multiplier);
                }
            break;

            case ChestRewardType.Badge:
                if(SavedDataManager.playerSave.pendingRewardBadge.ContainsKey(RewardID))
                {
                    SavedDataManager.playerSave.pendingRewardBadge[RewardID] += SpawnNum * multiplier;
                }
                else
                {
                    SavedDataManager.playerSave.pendingRewardBadge.Add(RewardID, SpawnNum * multiplier);
                }
            break;
        }
    }

    public bool IsSkillReward()
    {
        if(reward_type == ChestRewardType.PlayerResource)
        {
            PlayerResourceData _playerResourceData = DataManager.GetPlayerResourceDataByID(RewardID);
            // Only these three resource types count as skill rewards, and every other reward type
            // returns false.
            return (_playerResourceData.id == PlayerResourceType.DropGiantCount ||
                    _playerResourceData.id == PlayerResourceType.CoinShowerCount ||
                    _playerResourceData.id == PlayerResourceType.RaiseWallCount);
        }
        return false;
    }

    public override string ToString()
    {
        if(reward_type == ChestRewardType.PlayerResource)
        {
            PlayerResourceData _playerResourceData = DataManager.GetPlayerResourceDataByID(RewardID);
                // Plural is chosen only when SpawnNum is above 1, so 0 and 1 both use the singular
                // name.
                return string.Format("{0} {1}", SpawnNum, SpawnNum > 1 ? _playerResourceData.name_plural : _playerResourceData.name_singular);
        }
        else
        {
            return id + " - " + SpawnNum;
        }
    }

    /// <summary>
    /// The level is clamped to at least 1, and the VIP level is stored one higher, matching how
    /// Chest filters rows. The child is then picked by weight from the rows whose level and VIP
    /// ranges include both values.
    /// </summary>
    public void GenerateNewChildReward()
    {
        //Test if progress and vip level is meet
        int _progressLevel = MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel < 1 ? 1 : MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel;

        // If player vip level is zero it means they are not vip.
        // But when check reward's vip level, we should plus one.
        int _vipLevel = SavedDataManager.playerCoreData.vipLevel + 1;
        
        List<ChestRewardData> _tempRewardsList = DataManager.GetChestRewardDataListByChestGroupID(children_reward_group);

        List<ChestRewardData> _temp = new List<ChestRewardData>();

        for(int i = 0; i < _tempRewardsList.Count; i++)
        {
            if(_progressLevel >= _tempRewardsList[i].level_min && _progressLevel <= _tempRewardsList[i].level_max 
                && _vipLevel >= _tempRewardsList[i].vip_min && _vipLevel <= _tempRewardsList[i].vip_max)
            {
                _temp.Add(_tempRewardsList[i]);
            }
        }
        
        childReward = _temp.get_random_weighted_entry();

        if(childReward == null)
        {
            // After this, RewardID falls back to reward_id, and a later RewardID read tries the
            // pick again.
            Debug.LogError("Cannt find right child reward. ChildGroupID:" + children_reward_group);
            return;
        }
    }

    public void GenerateNewSpawnNum ()
    {
        // Only marks the amount stale. The new value is rolled on the next SpawnNum read.
        spawnNumInitialized = false;
    }
}
