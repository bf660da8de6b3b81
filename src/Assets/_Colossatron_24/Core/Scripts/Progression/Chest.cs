using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class Chest
{
    /// <summary>
    /// When pass references to this object, it better to use this class.
    /// </summary>
#region Attributes
    private ChestData chestData;
    private ChestDisplay chestDisplay;
    private List<ChestRewardData> rewards;
    private bool isInitialized;

    /// <summary> Used for save/load </summary>
    private string saveKey;
#endregion

    /// <param name="_chestData">References to ChestData.</param>
    /// <param name="parentID">Chest's id must be combinded with parent's id.</param>
    public Chest(ChestData _chestData, string parentID)
    {
        if(isInitialized)
            return;

        chestData = _chestData;
        // The key must be set before GenerateRewards, which loads and saves under it. For example,
        // parent "Stage3" and chest "gold" give "Stage3_gold".
        saveKey = string.Format("{0}_{1}", parentID, chestData.id); 

        //generate rewards
        this.GenerateRewards();

        // The display is spawned hidden and in the clip-closed state. The caller decides when to
        // show it.
        chestDisplay = MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Spawn(
            MSingletonMonoBehaviour<ChestManager>.Instance.GetChestDisplayPrefabByID(chestData.display_prefab_id), true) as ChestDisplay;
        
        chestDisplay.SetChestState(ChestState.ClipClose);
        chestDisplay.gameObject.SetActive(false);

        isInitialized = true;
    }

#region Literal
    /// <summary>Return rewards this chest hold.</summary>
    public List<ChestRewardData> Rewards {get {return rewards;}}

    /// <summary>Return chestdisplay object.</summary>
    public ChestDisplay ChestObject{get{return chestDisplay;}}

    /// <summary>Return chestdata.</summary>
    public ChestData Data {get{return chestData;}}

    /// <summary> Return the string used for save/load chest data </summary>
    public string Identifier {get{return saveKey;}}
#endregion

    /// <summary>
    /// This method won't clear the chestObject.
    /// </summary>
    public void Teardown()
    {
        // Only a chest whose constructor ran to the end is torn down.
        if(!isInitialized)
            return;

        ClearSaveData();
        rewards.Clear();

        MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Despawn(chestDisplay.gameObject);
    }

    /// <summary>Starting chest opening animation and show rewards.</summary>
    /// <param name="onHide">This action will be called after reward got collected.</param>
    /// <param name="processRewardWhenHide">Process reward after collected, false will process the reward at once.</param>
    public void ShowRewardChest(Action onHide = null, bool processRewardWhenHide = true)
    {
        // Rewards are moved into the pending totals before the save entry is dropped.
        for(int i = 0; i < rewards.Count; i++)
        {
            rewards[i].SaveReward(1);
        }

        // With the entry removed, a later Chest with the same key rolls new rewards instead of
        // reloading these.
        ClearSaveData();
        GUIManager.ChestRewardDialog.Show(this, rewards, onHide, processRewardWhenHide);
    }

    /// <summary>Generate new rewards or load from save.Notice: this will NOT initial the rewards.</summary>
    private void GenerateRewards()
    {
        if(this.rewards == null)
            this.rewards = new List<ChestRewardData>();
        else
            this.rewards.Clear();

        //load from save
        if(SavedDataManager.playerSave.chestRewardsData.ContainsKey(saveKey))
        {
            string[] _tempRewardIDs;
            SavedDataManager.playerSave.chestRewardsData.TryGetValue(saveKey, out _tempRewardIDs);

            for(int i = 0; i < _tempRewardIDs.Length; i++)
            {
                ChestRewardData _temp = DataManager.GetChestRewrdDataByID(_tempRewardIDs[i]);

                if(_temp != null)
                    this.rewards.Add(_temp);
            }
        }
        else
        {
            //get rewards group
            List<ChestRewardData> _tempRewardsList = DataManager.GetChestRewardDataListByChestGroupID(chestData.rewards_group_id);
            //used for random generate
            List<ChestRewardData> _tempChooseList = new List<ChestRewardData>();

            //chek guarantee or not
            for(int i = 0; i < _tempRewardsList.Count; i++)
            {
                // Guaranteed rewards skip the level and VIP filters. They also count toward
                // num_rewards, because the draw loop starts at rewards.Count.
                if(_tempRewardsList[i].guarantee)
                {
                    if(_tempRewardsList[i].children_reward_group != null)
                        _tempRewardsList[i].GenerateNewChildReward();

                    _tempRewardsList[i].GenerateNewSpawnNum();
                    this.rewards.Add(_tempRewardsList[i]);
                }
                else
                {
                    //Test if progress and vip level is meet
                    int _progressLevel = MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel;

                    // If player vip level is zero it means they are not vip.
                    // But when check reward's vip level, we should plus one.
                    int _vipLevel = SavedDataManager.playerCoreData.vipLevel + 1;
                    
                    if(_progressLevel >= _tempRewardsList[i].level_min && _progressLevel <= _tempRewardsList[i].level_max
                        && _vipLevel >= _tempRewardsList[i].vip_min && _vipLevel <= _tempRewardsList[i].vip_max)
                    {
                        if(_tempRewardsList[i].children_reward_group != null)
                            _tempRewardsList[i].GenerateNewChildReward();
                        
                        _tempRewardsList[i].GenerateNewSpawnNum();
                        _tempChooseList.Add(_tempRewardsList[i]);
                    }
                }
            }

            // With too few candidates, this returns before sorting and saving. The dash point
            // reward and Initialize are skipped as well.
            if(_tempChooseList.Count + rewards.Count < chestData.num_rewards)
            {
                Debug.LogError(string.Format("ConfigTable Error:: ChestId:{0} is wrong, AvailabelRewardsCount:{1} TargetrewardsCount:{2}", 
                    chestData.id, _tempChooseList.Count, chestData.num_rewards));

                return;
            }
            
            //random rewards
            for(int i = rewards.Count; i < chestData.num_rewards; i++)
            {
                ChestRewardData _temp = _tempChooseList.get_random_weighted_entry();
                rewards.Add(_temp);
                _tempChooseList.Remove(_temp);
            }
            // Sorting by id gives the same order whether the rewards were rolled or reloaded.
            rewards.Sort( (ChestRewardData x, ChestRewardData y) =>
            {
                return x.id.CompareTo(y.id);
            } );

            //save chest
            this.SaveChest();
        }

        //add dash point reward if this chest need that
        if(chestData.dash_point_amount > 0)
        {
            // This is added after saving, so it is never in the saved ids. It is rebuilt from
            // chestData on every load.
            rewards.Add(GenerateDashPointReward());
        }

        //Initial all rewards
        for(int i = 0; i < rewards.Count; i++)
        {
            rewards[i].Initialize();
        }
    }

    private void SaveChest()
    {
        string[] _rewardIDs = new string[this.rewards.Count];
        for(int i = 0; i < rewards.Count; i++)
        {
            _rewardIDs[i] = this.rewards[i].id;
        }

        // This is only reached when the key was absent at the load check above.
        SavedDataManager.playerSave.chestRewardsData.Add(saveKey, _rewardIDs);
    }

    private void ClearSaveData()
    {
        if(SavedDataManager.playerSave.chestRewardsData.ContainsKey(saveKey))
        {
            SavedDataManager.playerSave.chestRewardsData.Remove(saveKey);
        }
    }

    private ChestRewardData GenerateDashPointReward()
    {
        ChestRewardData _dpReward = new ChestRewardData();
        _dpReward.reward_type = ChestRewardType.PlayerResource;
        _dpReward.reward_id = "1";
        _dpReward.min_spawn_num = chestData.dash_point_amount;
        _dpReward.max_spawn_num = chestData.dash_point_amount;

        return _dpReward;
    }
    /// <summary>
    /// This clears the save first, so GenerateRewards rolls a fresh set and saves it under the same
    /// key.
    /// </summary>
    public void ResetChest()
    {
        ClearSaveData();
        rewards.Clear();
        GenerateRewards();
    }

    public ChestRewardData GetRewardDataFromTypeAndID(ChestRewardType rewardtype, string rewardID)
    {
        if(rewards == null)
            return null;

        ChestRewardData _result = null;

        // When several rewards match, the last one wins.
        for(int i = 0; i < rewards.Count; i++)
        {
            if(rewards[i].reward_type == rewardtype && rewards[i].reward_id == rewardID)
                _result = rewards[i];
        }

        return _result;
    }
}

/// <summary>
/// num_rewards counts guaranteed rewards but not the dash point reward.
/// </summary>
public class ChestData
{
    public string id;
    public string rewards_group_id;
    public int num_rewards;
    public int display_prefab_id;

    public int dash_point_amount;

    public override string ToString()
    {
        return string.Format("id: {0}, rewards_group_id: {1}", id, rewards_group_id);
    }
}
