/*
 * Static helpers for game objects, randomness, saved counters and chest rewards. Objects can be
 * cloned or reparented, with optional reset of local transform values. Randomness covers unique
 * integer picks, chance rolls and weighted index picks. Chest rewards combine entries that are
 * always given with a weighted draw, without repeats, from entries whose level and VIP bounds fit
 * the player.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public static class Utility
{
    /// <summary>
    /// WARNING: Clones a Unity3D GameObject... so remember to destroy!
    /// </summary>
    /// <param name="preserve_local_rotation"></param>
    /// <param name="preserve_local_scale"></param>
    /// <param name="preserve_local_position"></param>
    /// <param name="parent"></param>
    /// <param name="child"></param>
    public static GameObject instantiate_child_to_parent(GameObject child, GameObject parent, bool preserve_local_position = false, bool preserve_local_rotation = false, bool preserve_local_scale = false)
    {
        // Returns null for a null child. A null parent leaves the clone unparented, and the caller
        // owns destroying it.
        if (child == null) return null;

        GameObject cached_object = UnityEngine.Object.Instantiate(child) as GameObject;
        add_child_to_parent(cached_object, parent, preserve_local_position, preserve_local_rotation, preserve_local_scale);

        return cached_object;
    }

    public static void add_child_to_parent(GameObject child, GameObject parent, bool preserve_local_position = false, bool preserve_local_rotation = false, bool preserve_local_scale = false)
    {
        if (child == null) return;
        if (parent == null) return;

        var child_transform = child.transform;
        // Local values are read before reparenting, because assigning transform.parent keeps the
        // world pose and rewrites the local position, rotation and scale. Any value not preserved
        // is reset to zero, identity or one.
        Vector3 cached_local_position = preserve_local_position ? child_transform.localPosition : Vector3.zero;
        Quaternion cached_local_rotation = preserve_local_rotation ? child_transform.localRotation : Quaternion.identity;
        Vector3 cached_local_scale = preserve_local_scale ? child_transform.localScale : Vector3.one;

        child_transform.parent = parent.transform;
        child_transform.localPosition = cached_local_position;
        child_transform.localRotation = cached_local_rotation;
        child_transform.localScale = cached_local_scale;
    }

    public static List<int> get_random_unique_numbers_from_range(int return_count, int starting_range, int ending_range)
    {
        // The range is inclusive at both ends, so 3..7 gives five candidates and a num_range of 4;
        // a return_count above 4 returns all five.
        int num_range = ending_range - starting_range;

        //Saftey check
        if (num_range < 0) return new List<int>();

        List<int> random_values = new List<int>(num_range);

        //Populate the list
        for (int i = starting_range; i <= ending_range; ++i) random_values.Add(i);

        //Simpler case, return entire list
        if (num_range < return_count) return random_values;

        return get_random_unique_numbers_from_list(return_count, random_values);
    }

    public static List<int> get_random_unique_numbers_from_list(int return_count, List<int> list_of_values)
    {
        // Null or empty input gives a new empty list. Asking for at least the list's size returns
        // the caller's own list. Otherwise each picked entry is removed from the passed list, so
        // it loses return_count items.
        if (list_of_values == null || list_of_values.Count == 0) return new List<int>();

        //Simpler case, return entire list
        if (return_count >= list_of_values.Count) return list_of_values;

        List<int> filtered_random_values = new List<int>(return_count);

        int target_index;
        for (int i = 0; i < return_count; ++i)
        {
            target_index = UnityEngine.Random.Range(0, list_of_values.Count);
            filtered_random_values.Add(list_of_values[target_index]);

            //This is the fastest list removal of an item
            list_of_values.RemoveAt(target_index);
        }

        return filtered_random_values;
    }


    public static int increment_pref(string key, int amount)
    {
        // Reads the saved int with 0 as default, adds amount, writes it back and returns the new
        // total.
        int playerPrefValue = SavedDataManager.playerSave.get_int(key, 0) + amount;
        SavedDataManager.playerSave.set_int(key, playerPrefValue);
        return playerPrefValue;
    }


    public static void automation_log_spawn_info(string category, string type, string reason)
    {
    }

    /// <summary>
    /// Values above 1, exactly 0 or below 0 give false; 1 always gives true, since Random.value
    /// never exceeds 1.
    /// </summary>
    public static bool get_random_chance_from_0_to_1(float percentage)
    {
        //Validation and edge cases
        if (percentage > 1f) return false;
        if (percentage == 0f) return false; //"Zero" will always mean false
        if (percentage < 0f) return false;

        //float less than and greater than inclusive to ensure a door of chance at picking a specific number if .1f
        if (UnityEngine.Random.value <= percentage) return true;

        return false;
    }

    public static int GetWeightedRandomSelection(int[] weights)
    {
        int ret = 0;
        int runningTotal = weights.Sum();

        //Random number from 0 to 1. If the float is 1, then it will select from the last element in the array and so on.
        float randomValue = UnityEngine.Random.value;

        // Scales a 0..1 roll to the weight total and subtracts weights until it reaches 0. E.g.
        // weights {1,3} and roll 0.5 give 2; minus 1 is 1, minus 3 is -2, so index 1. A roll of 0
        // picks index 0, and an empty array returns 0.
        double tempRand = randomValue * runningTotal;

        for (int i = 0; i < weights.Length; ++i)
        {
            tempRand -= weights[i];
            ret = i;
            if (tempRand <= 0) break;
        }

        return ret;
    }

    public static List<ChestRewardData> GetChestRewards(ChestData chestData)
    {
        List<ChestRewardData> chestRewards = new List<ChestRewardData>();
        List<ChestRewardData> availableChestDataList = DataManager.GetChestRewardDataListByChestGroupID(chestData.rewards_group_id);
        List<ChestRewardData> weightedChestDataList = new List<ChestRewardData>();

        for (int i = 0; i < availableChestDataList.Count; i++)
        {
            // Guaranteed entries are always included, with no level or VIP check.
            if (availableChestDataList[i].guarantee)
            {
                if (availableChestDataList[i].children_reward_group != null)
                {
                    availableChestDataList[i].GenerateNewChildReward();
                }

                availableChestDataList[i].GenerateNewSpawnNum();

                chestRewards.Add(availableChestDataList[i]);
            }
            else
            {
                var currentLevel = MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel;
                // The stored VIP level is offset by one before the inclusive vip_min and vip_max
                // comparison; level_min and level_max are also inclusive.
                var currentVIPLevel = SavedDataManager.playerCoreData.vipLevel + 1;

                var isValidVIPLevel = currentVIPLevel >= availableChestDataList[i].vip_min && currentVIPLevel <= availableChestDataList[i].vip_max;
                var isValidLevel = currentLevel >= availableChestDataList[i].level_min && currentLevel <= availableChestDataList[i].level_max;

                if (isValidLevel && isValidVIPLevel)
                {
                    if (availableChestDataList[i].children_reward_group != null)
                    {
                        availableChestDataList[i].GenerateNewChildReward();
                    }

                    availableChestDataList[i].GenerateNewSpawnNum();
                    weightedChestDataList.Add(availableChestDataList[i]);
                }
            }
        }

        // There must be enough eligible entries to fill num_rewards; otherwise this logs and
        // returns null. If guaranteed entries already reach num_rewards, the draw loop adds
        // nothing and all of them are returned.
        if (weightedChestDataList.Count + chestRewards.Count < chestData.num_rewards)
        {
            Debug.LogError(string.Format("ConfigTable Error:: ChestId:{0} is wrong, AvailabelRewardsCount:{1} TargetrewardsCount:{2}", chestData.id, weightedChestDataList.Count, chestData.num_rewards));
            return null;
        }

        for (int i = chestRewards.Count; i < chestData.num_rewards; ++i)
        {
            var chestreward = WeightedObjectHelper.get_random_weighted_entry(weightedChestDataList);
            chestRewards.Add(chestreward);
            // Removing each drawn entry keeps rewards from repeating.
            weightedChestDataList.Remove(chestreward);
        }

        // Sorting by id makes the result order independent of draw order.
        chestRewards.Sort((x, y) => { return x.id.CompareTo(y.id); });

        return chestRewards;
    }
}
