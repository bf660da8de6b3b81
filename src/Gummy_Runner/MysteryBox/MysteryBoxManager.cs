/*
 * Tracks primary-currency spending toward a mystery box, spawns the box on the current machine
 * once enough has been spent, and rolls a weighted reward when the box is collected. Spending
 * reaches on_player_resource_changed_listener, which grows CoinCounter and calls try_spawn; spawn
 * resets the counter, creates the box from the configured prefab and registers it with
 * ItemStorage. collect_item filters Rewards by level and VIP range, stores the pick in
 * CurrentReward, and opens the reward dialog once the main page is showing with no popup, either
 * at once or later from the screen-change listener. Counters and the last reset date persist under
 * fixed player-save keys, and a rolling time window caps how many collections count.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class MysteryBoxManager : Module<MysteryBoxManager>
{
    #region Event
    /// <summary>
    /// Raised by spawn after the new box is registered and its OnSpawn activators have run.
    /// </summary>
    public static event Action on_mystery_box_spawned_event;
    /// <summary>
    /// Raised at the end of collect_item with the reward just rolled, after the box has been
    /// destroyed.
    /// </summary>
    public static event Action<ChestRewardData> on_mystery_box_collected_event;
    public static event Action on_mystery_box_guttered_event;
    public static event Action<string, string, int> on_mystery_box_reward_claimed_event;
    #endregion

    #region Serialized Fields
    [SerializeField]
    private ResourceID m_mystery_box_resource_id;
    [SerializeField]
    private string chestID = "2";
    #endregion

    #region Public Properties
    public ChestRewardData CurrentReward { get; set; }
    public List<ChestRewardData> Rewards { get; private set; }

    public int CoinCounter
    {
        get
        {
            return m_coin_counter;
        }
        set
        {
            m_coin_counter = value;
            // Assigning the counter redraws the machine's progress bar as spent coins over the
            // upgrade threshold, clamped to 0..1; with a threshold of 50 and a counter of 20 the
            // bar shows 0.4. Every assignment, including the one in load, touches
            // MachineManager.CurrentMachine.
            float progress_ratio = Mathf.Clamp01((float)m_coin_counter / (Progression.Instance.GetUpgradePropertyByType(UpgradeType.MysteryBoxAppearMoreOften)));

            MachineManager.CurrentMachine.MysteryBoxIndicator.UpdateProgressIndicator(progress_ratio);
        }
    }

    public string SystemStatus
    {
        get
        {
            // Checks run in the same order as the spawn gates, and the first one that fails
            // decides the text, so the string names the earliest blocking reason.
            if (MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel < ABVariables.MYSTERY_BOX_UNLOCK_LEVEL.Value)
            {
                return "Locked Until L" + ABVariables.MYSTERY_BOX_UNLOCK_LEVEL.Value;
            }
            if (!MSingletonMonoBehaviour<IncentiveManager>.Instance.IsCachedVideoAvailable)
            {
                return "Video Not Available";
            }
            if (!MSingletonMonoBehaviour<IncentivizedInfo>.Instance.placement_available(IncentVideoPlacement.MysteryBox))
            {
                return "Video limit exceeded";
            }
            if (CoinCounter < Progression.Instance.GetUpgradePropertyByType(UpgradeType.MysteryBoxAppearMoreOften))
            {
                return string.Format("Counting {0}/{1}", CoinCounter, Progression.Instance.GetUpgradePropertyByType(UpgradeType.MysteryBoxAppearMoreOften));
            }
            
            // This reads the collected count without the window reset done in are_conditions_met,
            // so it can report capped until that method next runs and clears the count. The hours
            // shown are time elapsed since the last reset, not time remaining.
            if (m_rewards_collected_count >= ABVariables.MYSTERY_BOX_COLLECTION_LIMIT.Value)
            {
                return string.Format("Capped! ({0}), Reset: {1}H", ABVariables.MYSTERY_BOX_COLLECTION_LIMIT.Value, (DateTime.Now - m_last_reset_date).TotalHours.ToString("0.0"));
            }
            if (ItemStorage.Instance.CollectablesOnField.FirstOrDefault(x => x.SystemId == "MysteryBox") != null)
            {
                return "Locked! L" + ABVariables.MYSTERY_BOX_UNLOCK_LEVEL.Value;
            }

            return "Ready To Spawn";
        }
    }

    public bool IsMysteryBoxAnimating { get; private set; }

    #endregion

    #region Private Members
    /// <summary>
    /// DateTime.MinValue makes the elapsed time in are_conditions_met huge, so the first check
    /// after a fresh install always starts a new window and zeroes the collected count.
    /// </summary>
    private DateTime m_last_reset_date = DateTime.MinValue;
    private TimeSpan m_rewards_collected_reset_time_span = TimeSpan.MinValue;

    private string m_reward_description;
    private string m_enhanced_reward_description;

    private int m_coin_counter;
    private int m_rewards_spawned_count;
    private int m_rewards_collected_count;
    
    /// <summary>
    /// Guards against starting a second dialog coroutine while one is still waiting to show.
    /// </summary>
    private bool m_coroutine_running = false;

    private Vector3 m_flyoff_start_pos = Vector3.zero;

    #endregion

    #region Unity And Initialization

    protected override void AttemptToInitialize()
    {
        base.AttemptToInitialize();

        // Rewards must be loaded and initialized before any collection, because collect_item
        // filters this list directly.
        ChestData chestData = DataManager.GetChestDataByID(chestID);
        Rewards = DataManager.GetChestRewardDataListByChestGroupID(chestData.rewards_group_id);
        for (int i = 0; i < Rewards.Count; i++)
        {
            Rewards[i].Initialize();
        }
        
        m_rewards_collected_reset_time_span = TimeSpan.FromHours(ABVariables.MYSTERY_BOX_RESET_TIMEHOURS.Value);

        // load assigns CoinCounter through its setter, which needs the current machine's
        // indicator.
        load();

        PlayerStats.on_player_resource_changed_event += on_player_resource_changed_listener;
        AppMain.on_before_save_event += on_before_save_listener;


        // The level listener is only attached while the box is still locked; it detaches itself
        // once it grants the first box.
        if (MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel < ABVariables.MYSTERY_BOX_UNLOCK_LEVEL.Value)
        {
            Progression.on_level_change_event += on_level_change_listener;
        }

        GUIPage.OnPageChangeEvent += on_after_screen_change_listener;
        GUIPopup.OnPopupChangeEvent += on_after_screen_change_listener;
    }

    public void collect_item(ItemCollectable item)
    {
        if (item == null)
        {
            return;
        }

        IsMysteryBoxAnimating = true;
        // The count grows before the reward is rolled, so this collection already counts toward
        // MYSTERY_BOX_COLLECTION_LIMIT for the next spawn check.
        m_rewards_collected_count++;
        
        // Collection activators run while the item still exists; the item is removed from storage
        // and destroyed afterwards.
        Active.activate_all_activators(item, Active.TriggerType.OnCollection);
        ItemStorage.Instance.remove_item_collectable(item);
        Destroy(item.gameObject);
        ResourceManager.Instance.unload_unused_assets_next_frame();

        List<ChestRewardData> list = new List<ChestRewardData>();
        
        for (int i = 0; i < Rewards.Count; i++)
        {
            int level = Progression.Instance.CurrentLevel;
            // The stored VIP level is shifted by one before it is compared with the reward's
            // vip_min..vip_max range.
            int vip = SavedDataManager.playerCoreData.vipLevel + 1;
            // Guaranteed rewards join the pool whatever the player's level or VIP; all others must
            // fall inside both inclusive ranges.
            if (Rewards[i].guarantee || (level >=Rewards[i].level_min && level <= Rewards[i].level_max && vip >=Rewards[i].vip_min && vip <= Rewards[i].vip_max))
            {
                list.Add(Rewards[i]);
            }
        }
        
        CurrentReward = WeightedObjectHelper.get_random_weighted_entry(list);

        // If a popup is open or another page is showing, the dialog is not started here;
        // CurrentReward stays set, and on_after_screen_change_listener starts it once the main
        // page is back.
        if (GUIPopup.CurrentPopup == null && GUIPage.CurrentPage is MainPage && !m_coroutine_running)
        {
            StartCoroutine(show_reward_dialog_coroutine(1));
        }

        if (on_mystery_box_collected_event != null)
        {
            on_mystery_box_collected_event(CurrentReward);
        }
    }
    
    private IEnumerator show_reward_dialog_coroutine(float delay = 0)
    {
        m_coroutine_running = true;

        if (delay != 0)
        {
            yield return new WaitForSeconds(delay);
        }

        YieldInstruction yield_wait = new WaitForSeconds(1);

        // Polls once a second until AppMain reports it can interrupt, so the dialog never pops
        // over a state AppMain is blocking.
        while (!AppMain.Instance.IsReadyToExcuteInterrupt)
        {
            yield return yield_wait;
        }

        show_reward_dialog();

        m_coroutine_running = false;

        yield break;
    }
    #endregion

    #region Last Root Shop Methods
    private void show_reward_dialog()
    {
        if (CurrentReward != null)
        {
            // The animating flag set in collect_item is cleared only here, and only when a reward
            // exists.
            IsMysteryBoxAnimating = false;
            GUIManager.MysteryBoxCollectDialog.Show(null);
        }
    }

    public void gutter_item(ItemCollectable item)
    {
        if (item == null)
        {
            return;
        }

        // Gutter activators run before removal, mirroring collect_item; no reward is rolled and
        // the collected count is unchanged.
        Active.activate_all_activators(item, Active.TriggerType.OnGutter);
        ItemStorage.Instance.remove_item_collectable(item);
        Destroy(item.gameObject);
        ResourceManager.Instance.unload_unused_assets_next_frame();
        
        if (on_mystery_box_guttered_event != null)
        {
            on_mystery_box_guttered_event();
        }
    }

    public void discard_item(ItemCollectable item)
    {
        if (item == null)
        {
            return;
        }
        // Unlike collect_item and gutter_item, this does not remove the item from ItemStorage or
        // run any activators.
        Destroy(item.gameObject);
        ResourceManager.Instance.unload_unused_assets_next_frame();
    }
    #endregion

    #region Private Utility Methods
    public ItemCollectable create_item(string group_id, string item_id, bool display_only = false)
    {
        if (!MachineManager.HasCurrentMachine)
        {
            // Returns null when no machine exists, because the spawn point comes from the current
            // machine.
            return null;
        }
        Transform spawn_transform = MachineManager.CurrentMachine.get_named_transform("TrinketSpawnTransform");

        ItemCollectable prefab = get_mystery_box_prefab();

        // In display-only mode the loaded prefab asset itself is returned, not a scene instance.
        if (display_only)
        {
            return prefab;
        }

        GameObject go = Instantiate(prefab.gameObject, spawn_transform.position, Quaternion.identity) as GameObject;
        
        return go.GetComponent<ItemCollectable>();
    }

    private ItemCollectable get_mystery_box_prefab()
    {
        GameObject prefab = ResourceManager.Instance.load_prefab(m_mystery_box_resource_id);
        return prefab.GetComponent<ItemCollectable>();
    }
    #endregion

    #region Save And Load Methods
    private void save()
    {
        // These keys must match the ones read in load; renaming one orphans the saved value.
        SavedDataManager.playerSave.set_int("MysteryBoxManager::CoinCounter", CoinCounter);
        SavedDataManager.playerSave.set_int("MysteryBoxManager::RewardsSpawnedCount", m_rewards_spawned_count);
        SavedDataManager.playerSave.set_int("MysteryBoxManager::RewardsCollectedCount", m_rewards_collected_count);
        SavedDataManager.playerSave.set_date("MysteryBoxManager::LastResetDate", m_last_reset_date);
    }

    private void load()
    {
        CoinCounter = SavedDataManager.playerSave.get_int("MysteryBoxManager::CoinCounter", 0);
        m_rewards_spawned_count = SavedDataManager.playerSave.get_int("MysteryBoxManager::RewardsSpawnedCount", 0);
        m_rewards_collected_count = SavedDataManager.playerSave.get_int("MysteryBoxManager::RewardsCollectedCount", 0);
        m_last_reset_date = SavedDataManager.playerSave.get_date("MysteryBoxManager::LastResetDate", DateTime.MinValue);
    }
    #endregion

    #region ABTest Access Methods

    private int get_mystery_box_weight(string identifier)
    {
        // Builds keys like "MysteryBox.Weights.<identifier>" for the A/B variable store.
        return ABVariables.get_int(string.Format("MysteryBox.Weights.{0}", identifier));
    }

    private int get_mystery_box_amount(string identifier)
    {
        return ABVariables.get_int(string.Format("MysteryBox.Amounts.{0}", identifier));
    }
    #endregion

    #region Dialog Listeners
    void on_watch_video(int index_in, GameObject object_in)
    {
        // Without network the video is not requested; the failure path runs and a toast is shown
        // instead.
        if (!Platform.CheckNetworkAccess())
        {
            on_video_failed_listener();
            MSingletonMonoBehaviour<ToastHelper>.Instance.ShowToast("8");
            return;
        }

        // Asks IncentiveManager for the mystery-box placement video, passing the "PrizeBox" bonus
        // item.
        MSingletonMonoBehaviour<IncentiveManager>.Instance.show_incentivized(IncentVideoPlacement.MysteryBox, MSingletonMonoBehaviour<BonusItemsManager>.Instance.get_item("PrizeBox"));
    }

    void on_award_base_reward_video(int index_in = 0, GameObject object_in = null)
    {
        // Index 0 selects the base reward and index 1 the enhanced reward.
        give_reward(0);
    }

    void on_award_enhanced_reward_video(int index_in = 0, GameObject object_in = null)
    {
        give_reward(1);
    }
    #endregion

    #region Give Reward
    private void give_reward(int index)
    {
    }
    #endregion

    #region End Run Methods
    private void try_spawn()
    {
        // Only try to do anything if we can actually spawn into the game.
        if (!CanSpawn())
        {
            return;
        }
        if (AppMain.Instance.turnOnStatistic)
        {
            // Counts spawn occurrences only while statistics tracking is switched on.
            PerformanceTracker.Instance.mysteryBoxOccurCount++;
        }
        spawn();
    }

    public void spawn()
    {
        m_rewards_spawned_count++;
        // Spawning resets the counter to 0, which also empties the progress indicator through the
        // setter.
        CoinCounter = 0;
        ItemCollectable collectable = create_item(null, null, false);
        ItemStorage.Instance.add_item_collectable(collectable);
        Active.activate_all_activators(collectable, Active.TriggerType.OnSpawn);
        
        if (on_mystery_box_spawned_event != null)
        {
            on_mystery_box_spawned_event();
        }
    }

    public bool CanSpawn()
    {
        // Both parts are needed: enough coins spent, and the level, collection-cap and
        // one-box-on-field gates in are_conditions_met.
        return (CoinCounter >= Progression.Instance.GetUpgradePropertyByType(UpgradeType.MysteryBoxAppearMoreOften)) && are_conditions_met();
    }

    /// <summary>
    /// Not a pure check: when the reset window (MYSTERY_BOX_RESET_TIMEHOURS) has passed, it starts
    /// a new window and zeroes the collected count before testing the cap.
    /// </summary>
    private bool are_conditions_met()
    {
        if (MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel < ABVariables.MYSTERY_BOX_UNLOCK_LEVEL.Value)
        {
            return false;
        }
        if ((DateTime.Now - m_last_reset_date) >= m_rewards_collected_reset_time_span)
        {
            m_last_reset_date = DateTime.Now;
            m_rewards_collected_count = 0;
        }
        if (m_rewards_collected_count >= ABVariables.MYSTERY_BOX_COLLECTION_LIMIT.Value)
        {
            return false;
        }
        // At most one box may be on the field; an existing box with SystemId "MysteryBox" blocks
        // spawning.
        if (ItemStorage.Instance.CollectablesOnField.FirstOrDefault(x => x.SystemId == "MysteryBox") != null)
        {
            return false;
        }

        return true;
    }
    #endregion

    #region DataManager Lisnteners
    void on_player_resource_changed_listener(PlayerResourceType resource_type, int delta, PlayerResourceChangeType change_type)
    {
        if (resource_type != PlayerResourceType.PrimaryCurrency)
        {
            return;
        }
        // Only spending counts, and only while spawning is allowed; spending 30 coins gives a
        // delta of -30, which adds 30 to the counter before try_spawn compares it with the
        // threshold.
        if (delta < 0 && are_conditions_met())
        {
            CoinCounter += -delta;
            try_spawn();
        }
    }
    #endregion

    #region Save Listener
    private void on_before_save_listener()
    {
        save();
    }
    #endregion

    #region Video Listeners
    public void on_video_complete_listener()
    {
        // Records this manager's position as the fly-off start point; the failure listener records
        // the same point.
        m_flyoff_start_pos = gameObject.transform.position;
    }

    public void on_video_failed_listener()
    {
        m_flyoff_start_pos = gameObject.transform.position;
    }
    #endregion

    #region Private Utility Listeners
    void on_level_change_listener(int current_level, int previous_level)
    {
        if (current_level < ABVariables.MYSTERY_BOX_UNLOCK_LEVEL.Value)
        {
            return;
        }
        // The first box is granted free on unlock, skipping the coin threshold, but only if none
        // has ever been spawned or collected; otherwise the listener stays attached.
        if (m_rewards_spawned_count <= 0 && m_rewards_collected_count <= 0)
        {
            Progression.on_level_change_event -= on_level_change_listener;
            
            spawn();
        }
    }

    private void on_after_screen_change_listener()
    {
        if (CurrentReward != null && GUIPage.CurrentPage is MainPage && !m_coroutine_running)
        {
            StartCoroutine(show_reward_dialog_coroutine());
        }
    }
    #endregion

    #region UnityEditor Only
    /// <summary>
    /// ContextMenu exposes these helpers in the Unity inspector.
    /// </summary>
    [ContextMenu("debug_reset_rewards_collected")]
    public void debug_reset_rewards_collected()
    {
        m_last_reset_date = DateTime.Now;
        m_rewards_collected_count = 0;
    }

    [ContextMenu("debug_spawn_mystery_box")]
    public void debug_spawn_mystery_box()
    {
        ItemCollectable collectable = ItemStorage.Instance.CollectablesOnField.FirstOrDefault(x => x.SystemId == "MysteryBox");
        if (collectable != null)
        {
            return;
        }
        m_rewards_collected_count = 0;
        // Setting the counter to the threshold mirrors a normal fill; spawn then resets it to 0.
        CoinCounter = (int)Progression.Instance.GetUpgradePropertyByType(UpgradeType.MysteryBoxAppearMoreOften);
        spawn();
    }

    [ContextMenu("debug_collect_mystery_box")]
    public void debug_collect_mystery_box()
    {
        ItemCollectable collectable = ItemStorage.Instance.CollectablesOnField.FirstOrDefault(x => x.SystemId == "MysteryBox");
        if (collectable != null)
        {
            collect_item(collectable);
        }
    }

    [ContextMenu("debug_gutter_mystery_box")]
    public void debug_gutter_mystery_box()
    {
        ItemCollectable collectable = ItemStorage.Instance.CollectablesOnField.FirstOrDefault(x => x.SystemId == "MysteryBox");
        if (collectable != null)
        {
            gutter_item(collectable);
        }
    }

    [ContextMenu("debug_show_current_reward")]
    void DebugCurrentReward()
    {
        // Logs whether a reward is pending, plus the popup state that can keep the dialog from
        // showing.
        Debug.Log(CurrentReward == null);
        Debug.Log(GUIPopup.CurrentPopup);
        Debug.Log(GUIPopup.ActivatedPopupCount);
    }
    #endregion
}
