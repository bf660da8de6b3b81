/*
 * Delivers rewards saved as pending from an earlier session. HandlePendingRewards adds the saved
 * player-resource amounts to PlayerStats at once and clears them, then starts SpawnReward.
 * SpawnReward spawns saved coins, then prizes, then badges, one at a time with a fixed delay, and
 * removes each saved entry once all its copies are out. The isSpawnning flag keeps overlapping
 * runs apart, and the public pause flag holds spawning without losing the current count.
 */
using SGF;

using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// written specifically for onslaught game mode to handle reward syncing between session
/// </summary>
public class PendingRewardManager : Module<PendingRewardManager>
{
    /// <summary>
    /// While set, the spawn loops wait frame by frame without spawning or counting down.
    /// </summary>
    [HideInInspector]
    public bool pause = false;

    /// <summary>
    /// Delay after every single spawn of any reward kind. It is read once at initialization into a
    /// cached WaitForSeconds, so later changes to this field have no effect.
    /// </summary>
    [SerializeField]
    private float m_time_between_coin_spawn = 0.5f;
    private YieldInstruction m_yield_between_coin_spawns;
    /// <summary>
    /// Set while a SpawnReward run is active; a second run waits on it frame by frame until the
    /// first finishes, so repeated calls queue instead of interleaving.
    /// </summary>
    private bool isSpawnning;

    public bool RewardsAreSpawning { get { return isSpawnning; } }

    protected override void AttemptToInitialize()
    {
        base.AttemptToInitialize();

        m_yield_between_coin_spawns = new WaitForSeconds(m_time_between_coin_spawn);
    }

    /// <summary>
    /// handle pending rewards only - this is called when a session started and continued from previous session
    /// </summary>
    public void HandlePendingRewards()
    {
        // A failure is logged and reported via Platform, and the spawning run below still starts
        // either way.
        try
        {
            //just handling for list so far
            if (SavedDataManager.playerSave.pendingRewardPlayerResource != null && SavedDataManager.playerSave.pendingRewardPlayerResource.Count > 0)
            {
                foreach (KeyValuePair<PlayerResourceType, int> rewardPair in SavedDataManager.playerSave.pendingRewardPlayerResource)
                {
                    MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(rewardPair.Key, rewardPair.Value, PlayerResourceChangeType.PendingReward);
                }

                // Cleared only after the loop has granted every entry, so a later call does not
                // grant them again.
                SavedDataManager.playerSave.pendingRewardPlayerResource.Clear();
            }
        }
        catch (System.Exception e)
        {
            this.LogError(e.Message);
            Platform.FlurryLogError("Error", "Process Pending Reward", e.ToString());
        }

        StartCoroutine(SpawnReward());
    }

    private IEnumerator SpawnReward()
    {
        while (isSpawnning)
        {
            yield return null;
        }

        isSpawnning = true;

        //temp to spawn what's left in coin reward
        if (SavedDataManager.playerSave.pendingRewardCoin != null && SavedDataManager.playerSave.pendingRewardCoin.Count > 0)
        {
            // Iterating a copy lets each key be removed from the saved dictionary inside the loop.
            // The saved count is not reduced per spawn; the entry is removed only after all its
            // copies are out.
            List<KeyValuePair<string, int>> tempRewardCoins = SavedDataManager.playerSave.pendingRewardCoin.ToList();

            ItemCollectable item = null;

            foreach (KeyValuePair<string, int> coinReward in tempRewardCoins)
            {
                int coinRewardCount = coinReward.Value;
                while (coinRewardCount > 0)
                {
                    if (pause)
                    {
                        yield return null;
                    }
                    else
                    {
                        // The "1001" key applies CoinEffectDropGiant once per count instead of
                        // spawning a prefab.
                        if (coinReward.Key == "1001")
                        {
                            MSingletonNormal<CoinEffectDropGiant>.Instance.apply();
                        }
                        else
                        {
                            // Other keys spawn the current machine's prefab for that ID at one of
                            // its random transforms.
                            GameObject go = MachineManager.CurrentMachine.GetCoinPrefabByID(coinReward.Key);

                            item = Coin.spawn(go, MachineManager.CurrentMachine.get_random_transform().position, Quaternion.identity, Coin.CoinSpawnType.RewardedChest, false).GetComponent<ItemCollectable>(); // currently only prize use the new machine.
                        }
                        coinRewardCount--;
                        yield return m_yield_between_coin_spawns;
                    }
                }

                SavedDataManager.playerSave.pendingRewardCoin.Remove(coinReward.Key);
            }
        }

        //temp to spawn what's left in prize reward
        if (SavedDataManager.playerSave.pendingRewardPrize != null && SavedDataManager.playerSave.pendingRewardPrize.Count > 0)
        {
            List<KeyValuePair<string, int>> tempRewardPrize = SavedDataManager.playerSave.pendingRewardPrize.ToList();

            foreach (KeyValuePair<string, int> prizeReward in tempRewardPrize)
            {
                int prizeRewardCount = prizeReward.Value;
                while (prizeRewardCount > 0)
                {
                    if (pause)
                    {
                        yield return null;
                    }
                    else
                    {
                        GameObject go = PrizeManager.Instance.spawn_specific_prize(prizeReward.Key, PrizeManager.PrizeSpawnType.DailyQuestReward);
                        prizeRewardCount--;
                        yield return m_yield_between_coin_spawns;
                    }
                }

                SavedDataManager.playerSave.pendingRewardPrize.Remove(prizeReward.Key);
            }
        }

        //temp to spawn what's left for new reward
        if (SavedDataManager.playerSave.pendingRewardBadge != null && SavedDataManager.playerSave.pendingRewardBadge.Count > 0)
        {
            List<KeyValuePair<string, int>> tempRewardBadge = SavedDataManager.playerSave.pendingRewardBadge.ToList();

            foreach (KeyValuePair<string, int> badgeReward in tempRewardBadge)
            {
                int badgeRewardCount = badgeReward.Value;
                while (badgeRewardCount > 0)
                {
                    if (pause)
                    {
                        yield return null;
                    }
                    else
                    {
                        // Badges are spawned by data ID through BadgeManager, one call per count.
                        BadgeManager.Instance.SpawnBadgeByDataID(badgeReward.Key);

                        badgeRewardCount--;
                        yield return m_yield_between_coin_spawns;
                    }
                }

                SavedDataManager.playerSave.pendingRewardBadge.Remove(badgeReward.Key);
            }
        }

        // Released only after coins, prizes and badges are done, so a waiting run then picks up
        // whatever has been saved since.
        isSpawnning = false;
    }

    [SerializeField]
    private string debugCoinID;
    /// <summary>
    /// Context-menu helper: spawns one coin of debugCoinID the same way the coin loop does.
    /// </summary>
    [ContextMenu("Debug Spaw Specific Coin")]
    private void DebugSpawnSpecificCoin()
    {
        GameObject go = MachineManager.CurrentMachine.GetCoinPrefabByID(this.debugCoinID);

        ItemCollectable item = Coin.spawn(go, MachineManager.CurrentMachine.get_random_transform().position, Quaternion.identity, Coin.CoinSpawnType.RewardedChest, false).GetComponent<ItemCollectable>(); // currently only prize use the new machine.
    }   
}
