/*
 * Tracks how many of each of four prize slots the player owns for one prize line and turns those
 * counts into a tier, using the per-tier requirements in CollectionData. It saves the counts, the
 * tier limit and several flags. init must run first: it fetches the CollectionData for the prize
 * line identifier, subscribes to prize collection, loads saved state and decides whether the line
 * is unlocked. Counts change through modify_prize_count, sell_trinket, load or the debug helper,
 * all of which reach set_prize_count. set_prize_count raises the count-changed event and calls
 * update_tier, which caps the earned tier at TierLimit, fires tier and bonus events and writes the
 * player upgrade level. unlock_available_tiers raises TierLimit to the next tier that can be
 * revealed. Most save keys are built from collectionData.SaveKey, so collectionData must be set
 * before saving or loading.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// Contains the data about one collection of prizes, eg: I Found the Hairbrush
/// </summary>
public class Collection : MonoBehaviour, ISortable
{
    /// <summary>
    /// "Shared" makes the line usable on any machine; any other value must equal
    /// MachineManager.CurrentMachineIdentifier (see IsAvailable and unlock_collection).
    /// </summary>
    [SerializeField] private string m_machine_name = "Shared";

    /// <summary>
    /// Used by init to fetch CollectionData, compared with ItemCollectable.GroupId when a prize is
    /// collected, passed with the static events, and returned as UniqueID.
    /// </summary>
    [SerializeField] private string m_prize_line_identifier;

    [SerializeField] private PrizeLineType m_prize_line_type = PrizeLineType.Prize;

    /// <summary>
    /// Passed to on_apply_collection_bonus_event on every update_tier call, together with the
    /// capped tier.
    /// </summary>
    [SerializeField] private string m_bonus_identifier;

    [SerializeField] private Prize m_featured_prize;

    /// <summary>
    /// Base of SortWeight; a locked collection subtracts 1000 from it.
    /// </summary>
    [SerializeField] private int m_sort_priority;

    /// <summary>
    /// Position i in this array is prize slot i: sell_trinket reads SellValue at the slot index,
    /// and get_item_id_from_index and get_index_from_item_id map between slots and ItemIds. The
    /// order must therefore match the four count slots.
    /// </summary>
    [SerializeField] private Prize[] m_item_prefabs;
    /// <summary>
    /// Indexed by prize slot in get_prize_display_prefab, which does no bounds check.
    /// </summary>
    [SerializeField] private GameObject[] display_prefabs;

    /// <summary>
    /// Owned count per slot. There are four slots, matching the four requirements per tier parsed
    /// in CollectionData.Initialize and the loops that use 4 as a fixed bound.
    /// </summary>
    private int[] m_prize_counts = new int[4];
    private bool showNewBadge;

    /// <summary>
    /// The static events are shared by every Collection instance, so most of them carry the prize
    /// line identifier to tell lines apart. This one carries the identifier, the tier before the
    /// change and the capped tier after it.
    /// </summary>
    public static event Action<string, int, int> on_prize_bonus_level_changed_event;
    /// <summary>
    /// Raised by update_tier only when the uncapped eligible tier exceeds m_prior_eligible_tier. It
    /// carries the tier as capped by TierLimit.
    /// </summary>
    public static event Action<string, int> on_tier_upgrade_eligible_event;
    public static event Action<int> on_prize_sold_event;
    public static event Action on_prize_cannot_sell_event;
    public static event Action<string> on_collection_unlocked;

    /// <summary>
    /// Unlike the static events above, these are per instance. This one carries the new TierLimit.
    /// </summary>
    public event Action<int> on_tier_limit_unlock_event;
    public event Action on_prize_count_changed_event;
    public static event Action<string, int> on_apply_collection_bonus_event;
    public static event Action on_update_tier_event;
    public static event Action on_prizeline_offer_changed_event;

	private static bool s_is_featured_new_prize_line_unique_check = false;
    
    /// <summary>
    /// Makes load_tier_limit read saved values only once per instance; save_tier_limit also checks
    /// it.
    /// </summary>
    private bool m_loaded_tier_unlock_level = false;

    /// <summary>
    /// Set in init when the player level reaches UnlockLevel or any prize is owned, and set by
    /// unlock_collection.
    /// </summary>
    private bool m_is_unlocked = false;

    /// <summary>
    /// Whether we should check SavedDataManager for the state of this collection or always assume it is unlocked and we should ignore saved state.
    /// </summary>
    private bool m_is_available = true;
	
	/// <summary>
    /// The maximum tier the player is eligible to achieve. This is based on the player's style and does not reflect what he's actually achieved. 
    /// The player actually achieves Tier, which is clamped between the available range. 
    /// </summary>
    private int AvailableTierUnlockLevel{ get; set; }

    /// <summary>
    /// The current tier the player has actually achieved. This is clamped by the tier unlock limit. For example, you can store this in a player activity statistic, but you cannot store AvailableTier, as that will be either misreported or provide things like store purchases that are not intended.
    /// </summary>
    public int Tier { get; private set; }

    /// <summary>
    /// The maximum tier the player has unlocked via the video tier limit boost.
    /// </summary>
    public int TierLimit { get; set; }    

    /// <summary>
    /// The prize machine level at which this prize line becomes available to the player.
    /// </summary>
    public int UnlockLevel{ get; private set; }

    /// <summary>
    /// Written only through IsPrizeSpawnOfferActive, which saves the value and raises
    /// on_prizeline_offer_changed_event.
    /// </summary>
    private bool m_is_prizeline_spawn_offer_active = false;

    /// <summary>
    /// Highest tier for this prize line that has already been achieved by this player.
    /// </summary>
    private int m_prior_eligible_tier = 0;

    /// <summary>
    /// Fetched on first use by IsPrizeSpawnVideoOfferAvailable and cached. If the lookup returns
    /// null, it is tried again on the next read.
    /// </summary>
    private PremiumItem m_prizeline_spawn_premium_item;

    public bool ShowNewBadge
    {
        get { return showNewBadge; }
        set
        {
            // The value is written to playerSave only when it changes, so repeated assignments do
            // not rewrite the save.
            if (showNewBadge != value)
            {
                showNewBadge = value;
                SavedDataManager.playerSave.set_bool(build_show_badge_save_key(), showNewBadge);
            }
        }
    }
    
    public CollectionData Data
    {
        get
        {
            return collectionData;
        }
    }

    public bool IsPrizeSpawnOfferActive
    {
        get
        {
            return m_is_prizeline_spawn_offer_active;
        }
        set
        {
            // Saving and the changed event happen only on a real change; setting the same value
            // does nothing.
            if (m_is_prizeline_spawn_offer_active != value)
            {
                m_is_prizeline_spawn_offer_active = value;
                SavedDataManager.playerSave.set_bool(string.Format("Prizeline.{0}.IsPrizelineSpawnOfferActive", collectionData.SaveKey), value);
                if (on_prizeline_offer_changed_event != null)
                {
                    on_prizeline_offer_changed_event.Invoke();
                }
            }
        }
    }

    public int PrizelineSpawnPremiumCost
    {
        get
        {
            return collectionData.spawn_premium_cost;
        }
    }
    
    public bool IsPrizeSpawnVideoOfferAvailable
    {
        get
        {
            if (!collectionData.video_offer_allowed)
            {
                return false;
            }

            // Returns false when the data disallows video offers or the "PrizelineSpawn" item
            // cannot be found; otherwise the cached item decides.
            if (m_prizeline_spawn_premium_item == null)
            {
                m_prizeline_spawn_premium_item = BonusItemsManager.Instance.get_item("PrizelineSpawn");
                if (m_prizeline_spawn_premium_item == null)
                {
                    return false;
                }
            }
            return m_prizeline_spawn_premium_item.IsVideoAvailable;
        }
    }

    public Prize[] ItemPrefabs { get { return m_item_prefabs; } }

    public GameObject[] ItemDisplayPrefab { get { return display_prefabs; } }

    public string MachineName { get { return m_machine_name; } }

    public string PrizeLineIdentifier { get { return m_prize_line_identifier; } }

    public PrizeLineType PrizeLineType { get { return m_prize_line_type; } }

    public string BonusIdentifier { get { return m_bonus_identifier; } }

    public Prize FeaturedNewPrize { get { return m_featured_prize; } }

    public int NumCollectedPrizes
    {
        get
        {
            // Total owned across all four slots. init uses a total above zero to unlock the line
            // regardless of level.
            int total = 0;
            for (int i = 0; i < m_prize_counts.Length; i++)
            {
                total += m_prize_counts[i];
            }
            return total;
        }
    }

    public bool IsAvailable
    {
        get
        {
            // Requires both the machine match and m_is_available. init sets m_is_available to
            // true.
            return (MachineName == "Shared" || MachineName == MachineManager.CurrentMachineIdentifier) && m_is_available;
        }
    }

    public bool IsLocked
    {
        get
        {
            return !m_is_unlocked;
        }
    }


    #region ISortable

    public string DisplayName
    {
        get { return collectionData.id; }
    }

    public string UniqueID
    {
        get 
        {
            return m_prize_line_identifier;
        }
    }

    public int SortWeight
    {
        get 
        {
            // Example: sort priority 5 gives 5 when unlocked and -995 when locked, so locked lines
            // sort after unlocked ones of similar priority.
            return m_sort_priority + (IsLocked ? -1000 : 0);
        }
    }

    #endregion ISortable

    private CollectionData collectionData;
    
    #region Level thresholds

    public bool will_selling_lock_bonus(int prize_index)
    {
        // An empty slot cannot be sold, so it can never lower the tier.
        if (m_prize_counts[prize_index] == 0)
        {
            return false;
        }

        // selling when this index is the lowest collected count will lower the tier
        int minimum_count = int.MaxValue;
        for (int i = 0; i < 4; ++i)
        {
            if (m_prize_counts[i] < minimum_count)
            {
                minimum_count = m_prize_counts[i];
            }
        }

        // The tier needs all four counts to meet each threshold, so the smallest count is the one
        // that limits it. Example: counts {2,3,2,5}. Slot 0 gives true because its 2 is the
        // minimum; slot 1 gives false. Ties count as true.
        return m_prize_counts[prize_index] == minimum_count;
    }
    #endregion

    /// <summary>
    /// Method used to get the count of all items in this prize index.
    /// </summary>
    public int get_prize_count( int prize_index ) 
    {
        // Valid indexes are 0 to 3; there is no bounds check.
        return m_prize_counts[prize_index];
    }

    public GameObject get_prize_display_prefab( int prize_index ) 
    {
        return display_prefabs[prize_index];
    }
    
    /// <summary>
    /// The order matters. collectionData must be set before ShowNewBadge is read, because the badge
    /// key uses SaveKey. load then restores counts and the tier. The unlock check comes after load
    /// because it reads NumCollectedPrizes. Each call adds another subscription to
    /// PrizeManager.on_prize_collected_event.
    /// </summary>
    public void init()
    {
        collectionData = DataManager.GetCollectionDataByID( m_prize_line_identifier );
        collectionData.Initialize();

        ShowNewBadge = SavedDataManager.playerSave.get_bool(build_show_badge_save_key(), false);
        PrizeManager.on_prize_collected_event += this.on_prize_collected_listener;
        m_is_available = true;

        UnlockLevel = collectionData.unlock_level;
        load();

        // Unlocks without events or a badge. unlock_collection is the path that fires
        // on_collection_unlocked.
        if (MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel >= UnlockLevel || NumCollectedPrizes > 0)
        {
            m_is_unlocked = true;
        }

        // Every Rarity value is set to zero first, so contains_rarity can look up any rarity
        // without a missing key. Each prefab then adds one to its own rarity.
        Rarity[] rarities = (Rarity[])Enum.GetValues(typeof(Rarity));
        for (int i = 0; i < rarities.Length; i++)
        {
            m_rarity_counts[rarities[i]] = 0;
        }

        foreach (Prize prize in ItemPrefabs)
        {
            m_rarity_counts[prize.Rarity]++;
        }
    }

    /// <summary>
    /// Because of the Conditional attribute, calls to this method are compiled only when
    /// UNITY_EDITOR is defined. It logs each null entry in either prefab array.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void validity_checks()
    {
        for (int i = 0; i < ItemPrefabs.Length; i++)
        {
            if (ItemPrefabs[i] == null)
            {
                Debug.LogError("ItemPrefabs[" + i + "] is null.", this);
            }
        }
        
        for (int i = 0; i < display_prefabs.Length; i++)
        {
            if (display_prefabs[i] == null)
            {
                Debug.LogError("CollectionDisplayInfo.display_prefabs[" + i + "] is null.", this);
            }
        }
    }

    public void on_prize_collected_listener(ItemCollectable prize, int xp_earned, bool rescued_from_gutter)
    {
        // Reacts only to prizes whose GroupId equals this line's identifier. unlock_collection
        // returns at once when the line is already unlocked.
        if (prize.GroupId == PrizeLineIdentifier)
        {
            unlock_collection();
        }
    }

    public void unlock_collection()
    {
        if (!IsLocked)
        {
            return;
        }
        
        // Resetting TierLimit to 0 caps Tier at 0 in the following update_tier, which runs without
        // tier-change events.
        TierLimit = 0;
        // The spawn offer is switched on only for lines with an UnlockLevel above 1.
        IsPrizeSpawnOfferActive = UnlockLevel > 1;
        update_tier(false);
        
        m_is_unlocked = true;
		
		// The new badge is shown only when the line belongs to the current machine or is "Shared".
		if( m_machine_name == MachineManager.CurrentMachineIdentifier || m_machine_name == "Shared" )
		{
			ShowNewBadge = true;
		}

        if (on_collection_unlocked != null)
        {
            on_collection_unlocked(m_prize_line_identifier);
        }
    }
	
    /// <summary>
    /// Example with three tiers: the counts meet tiers 0 and 1 but not tier 2, so
    /// maximum_eligible_upgrade_tier returns 2. With TierLimit 1, Tier becomes 1 and
    /// AvailableTierUnlockLevel becomes 2. If m_prior_eligible_tier was 1, it becomes 2 and
    /// on_tier_upgrade_eligible_event fires with 1. The bonus-level event fires only if Tier was
    /// below 1 before this call.
    /// </summary>
    private void update_tier(bool fire_tier_change_event=true)
    {
        // Calculate what the current tier should be to reflect the prize counts the player has.
        int pre_change_tier = Tier;
        int old_tier = Tier;
        int new_tier_within_cap;
        int new_tier = maximum_eligible_upgrade_tier();
        Tier = Mathf.Min(new_tier, TierLimit);
        new_tier_within_cap = Tier;

        // The next possible tier the player CAN unlock is the one after their current eligible tier. So even if, eg, they're just one item away from unlocking the next tier, it won't be revealed to them until the next natural tier reveal point.
        AvailableTierUnlockLevel = Tier+1; 

        // m_prior_eligible_tier only rises, so the eligible event fires once per newly reached
        // tier, even after counts drop and recover.
        if (new_tier > m_prior_eligible_tier)
        {
            m_prior_eligible_tier = new_tier;
            if (fire_tier_change_event && (on_tier_upgrade_eligible_event != null))
            {
                on_tier_upgrade_eligible_event(PrizeLineIdentifier, new_tier_within_cap);
            }
        }

        bool bonus_value_changed = old_tier < new_tier_within_cap;
        
        // Fires on every call, even when the tier did not change, so listeners can reapply the
        // bonus.
        if (on_apply_collection_bonus_event != null)
        {
            on_apply_collection_bonus_event(BonusIdentifier, new_tier_within_cap);
        }

        if (bonus_value_changed && fire_tier_change_event && on_prize_bonus_level_changed_event != null)
        {
            on_prize_bonus_level_changed_event(PrizeLineIdentifier, pre_change_tier, new_tier_within_cap);
        }

        // The lifetime record is only ever raised, never lowered.
        if (get_highest_tier_ever_completed() < Tier)
        {
            SavedDataManager.playerSave.set_int(build_highest_tier_ever_completed_save_key(), Tier);
        }
		
        if ( on_update_tier_event != null ) 
        {
            on_update_tier_event();
        }

        //we will use Tier to set player upgrade level
        SavedDataManager.playerSave.playerUpgradeLevelNoGC[(int)Data.upgrade_type] = Mathf.Clamp(Tier, 0, Data.TierRequirementsData.Length);
    }

    /// <summary>
    /// Call fromthe UI to determine if the arrow right button to raise the max tier level is clickable.
    /// </summary>
    public bool is_tier_limit_increase_available()
    {
        // Once Tier reaches the number of tiers, there is no further tier to unlock.
        if (Tier >= collectionData.TierRequirementsData.Length)
        {
            return false;
        }

        for (int i = 0; i < 4; i++)
        {
            // Tier doubles as the index of the next tier, so this checks the requirements of the
            // tier just above the current one.
            int required_count = collectionData.TierRequirementsData[Tier].get_required_prize_count(i);
            if (m_prize_counts[i] < required_count)
            {   
                return false;
            }
        }
        return true;
    }

    public bool IsAffordable()
    {
        // Past the last tier there is no cost to read, so the result is false.
        if (Tier >= collectionData.TierRequirementsData.Length)
        {
            return false;
        }
        
        int currentCost = collectionData.TierRequirementsData[Tier].PremiumUpgradeTierCost;

        if (SavedDataManager.playerCoreData.premiumCurrencyAmount >= currentCost)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Find the maximum tier the player is eligible to unlock.
    /// </summary>
    private int maximum_eligible_upgrade_tier()
    {
        // What is the first tier that the player does not meet the requirements for?
        bool got_break = false;

        PrizeManager.TierData[] tiers = collectionData.TierRequirementsData;
        for (int tier_index = 0; tier_index < tiers.Length; tier_index++)
        {
            PrizeManager.TierData tierData = tiers[tier_index];

            // Make sure user has all required trinkets for this tier
            for (int i = 0; i < 4; ++i)
            {
                int count = m_prize_counts[i];
                int required = tierData.get_required_prize_count(i);

                if (count < required)
                {
                    got_break = true;
                    break;
                }
            }

            if (got_break)
            {
                return tier_index;
            }
        }

        return TierLimit + 1;
    }

    /// <summary>
    /// Returns the smallest of the four counts, capped at TierLimit.
    /// </summary>
    private int calculate_tier_from_counts()
    {
        int i;
        int count = int.MaxValue;
        for (i = 0; i < 4; i++)
        {
            count = Mathf.Min( count, m_prize_counts[i] );
        }

        return Mathf.Min(count, TierLimit);
    }

    #region SAVE_KEYS

    private string build_prize_count_save_key(int prize_index)
    {
        return build_prize_count_save_key(collectionData.SaveKey, prize_index);
    }

    /// <summary>
    /// The public static overloads take the save key name directly, so other code can rebuild the
    /// same key. Example format: "collectable.&lt;key&gt;.2" for slot 2.
    /// </summary>
    public static string build_prize_count_save_key(string prize_line_identifier,int prize_index)
    {
        return "collectable." + prize_line_identifier + "." + prize_index;
    }

    private string build_current_unlocked_tier_save_key()
    {
        return build_current_unlocked_tier_save_key(collectionData.SaveKey);
    }

    /// <summary>
    /// Stores TierLimit; load_tier_limit reads it from PlayerPrefs first and from playerSave
    /// second.
    /// </summary>
    public static string build_current_unlocked_tier_save_key(string prize_line_identifier)
    {
        return "collectable." + prize_line_identifier + ".::CurrentUnlockedTier";
    }

    /// <summary>
    /// Stores AvailableTierUnlockLevel in playerSave.
    /// </summary>
    public string build_tier_unlock_available_save_key()
    {
        return "collectable." + collectionData.SaveKey + ".::TierUnlockAvailable";
    }

    public string build_highest_tier_ever_completed_save_key()
    {
        return "collectable." + collectionData.SaveKey + ".::HighestLifetime";
    }
    
    public string build_show_badge_save_key()
    {
        return "collectable." + collectionData.SaveKey + ".::ShowBadge";
    }

    #endregion SAVE_KEYS


    /// <summary>
    /// If the slot has stock, one item is removed through modify_prize_count, which saves and
    /// recomputes the tier. The sell value of the prefab at the same slot is then reported, and the
    /// "PrizesSold" pref is incremented. With an empty slot, only the cannot-sell event fires.
    /// update_tier runs again at the end in both cases.
    /// </summary>
    public void sell_trinket(int index)
    {
        int current_count = m_prize_counts[index];

        if (current_count > 0)
        {
            modify_prize_count( get_item_id_from_index( index ), -1 );
            current_count = m_prize_counts[index];
            int item_value = ItemPrefabs[index].SellValue;
            Utility.increment_pref("PrizesSold", 1);

            // Notify listeners that a prize has been sold.
            if (on_prize_sold_event != null)
            {
                on_prize_sold_event(item_value);
            }
        }
        else
        {
            // Cannot Sell
            if (on_prize_cannot_sell_event != null)
            {
                on_prize_cannot_sell_event();
            }
        }
        update_tier();
    }

    /// <summary>
    /// prize_id must be one of the ItemIds in ItemPrefabs, because the slot comes from
    /// get_index_from_item_id. A change that would take the count below zero is ignored and nothing
    /// is saved. Example: count 0 with delta -1 does nothing.
    /// </summary>
    public void modify_prize_count( string prize_id, int signed_delta )
    {
        int prize_index = get_index_from_item_id( prize_id );
        int new_count = m_prize_counts[ prize_index ] + signed_delta;
        if (new_count < 0)
        {
            return;
        }

        set_prize_count(prize_index, new_count);

        save_prize_count_for_single_prize_type( prize_index );
    }

    /// <summary>
    /// The count-changed event always fires. fire_tier_change_event is false during load and the
    /// debug helper, which keeps tier-upgrade and bonus-level events quiet;
    /// on_apply_collection_bonus_event and on_update_tier_event still fire.
    /// </summary>
    private void set_prize_count(int prize_index, int new_value, bool fire_tier_change_event=true)
    {
        // Either modify or just overwrite the stored count.
        m_prize_counts[prize_index] = new_value;

        // Notify listeners of the new count.
        if (on_prize_count_changed_event != null)
        {
            on_prize_count_changed_event();
        }

        // Update tier and fire appropriate events if needed.
        update_tier(fire_tier_change_event);
    }

    // Called from the UI when you click an actual tier level to upgrade the player there.
    public void unlock_available_tiers()
    {
        TierLimit = AvailableTierUnlockLevel;
        save_tier_limit();
        update_tier();

        if (on_tier_limit_unlock_event != null)
        {
            on_tier_limit_unlock_event(TierLimit);
        }
    }

    #region SAVING

    /// <summary>
    /// The tier limit is loaded first because each set_prize_count triggers update_tier, which caps
    /// the tier by TierLimit. For each slot, PlayerPrefs is preferred; otherwise the playerSave
    /// value is used and copied into PlayerPrefs, so the next load finds it there. If no slot is
    /// found in either store, update_tier(false) runs once so Tier and AvailableTierUnlockLevel are
    /// still computed.
    /// </summary>
    private void load()
    {
        load_tier_limit();

        bool any_prizes_loaded_from_playerprefs = false;
        
        for ( int i = 0; i < 4; ++i )
        {
            if ( PlayerPrefs.HasKey(build_prize_count_save_key(i)) )
            {
                any_prizes_loaded_from_playerprefs = true;
                int count = PlayerPrefs.GetInt(build_prize_count_save_key(i), 0);
                set_prize_count(i, count, false);
            }
            else if (SavedDataManager.playerSave.has_key(build_prize_count_save_key(i)))
            {
                any_prizes_loaded_from_playerprefs = true;
                int count = SavedDataManager.playerSave.get_int(build_prize_count_save_key(i), 0);
                set_prize_count(i, count, false);
                PlayerPrefs.SetInt(build_prize_count_save_key(i), count);
            }
        }

        if (!any_prizes_loaded_from_playerprefs)
        {
            update_tier(false);
        }
        // Restored through the property, which saves the value and raises
        // on_prizeline_offer_changed_event when it differs from the current flag.
        IsPrizeSpawnOfferActive = SavedDataManager.playerSave.get_bool(string.Format("Prizeline.{0}.IsPrizelineSpawnOfferActive", m_prize_line_identifier));
    }

    /// <summary>
    /// TierLimit comes from PlayerPrefs when present; otherwise it comes from playerSave,
    /// defaulting to 0, and is mirrored into PlayerPrefs. AvailableTierUnlockLevel is read only
    /// when playerSave has its key; otherwise it keeps its current value.
    /// </summary>
    private void load_tier_limit()
    {
        if (m_loaded_tier_unlock_level)
        {
            return;
        }

        if (PlayerPrefs.HasKey(build_current_unlocked_tier_save_key()))
        {
            TierLimit = PlayerPrefs.GetInt(build_current_unlocked_tier_save_key(), 0);
        }
        else
        {
            TierLimit = SavedDataManager.playerSave.get_int(build_current_unlocked_tier_save_key(), 0);
            PlayerPrefs.SetInt(build_current_unlocked_tier_save_key(), TierLimit);
        }        
        
        if (SavedDataManager.playerSave.has_key( build_tier_unlock_available_save_key()))
        {
            AvailableTierUnlockLevel = SavedDataManager.playerSave.get_int(build_tier_unlock_available_save_key(), 0);
        }

        m_loaded_tier_unlock_level = true;
    }


    /// <summary>
    /// TierLimit is written to PlayerPrefs and AvailableTierUnlockLevel to playerSave. Nothing is
    /// written when the limit was never loaded and is still 0.
    /// </summary>
    private void save_tier_limit()
    {
        // if we haven't loaded the tiers, we shouldn't be saving themn
        if (!m_loaded_tier_unlock_level && TierLimit == 0)
        {
            return;
        }

        PlayerPrefs.SetInt(build_current_unlocked_tier_save_key(), TierLimit);
        SavedDataManager.playerSave.set_int(build_tier_unlock_available_save_key(), AvailableTierUnlockLevel);
    }

    
    /// <summary>
    /// The current count goes to PlayerPrefs. The lifetime maximum in playerSave, stored under the
    /// count key plus "HighestLifetime", only rises. Example: a lifetime value of 5 stays 5 after
    /// selling down to 3.
    /// </summary>
    private void save_prize_count_for_single_prize_type(int prize_index)
    {
        UnityEngine.PlayerPrefs.SetInt(build_prize_count_save_key(prize_index), m_prize_counts[prize_index]);
        if (get_total_prizes_ever_collected(prize_index) < m_prize_counts[prize_index])
        {
            SavedDataManager.playerSave.set_int(build_prize_count_save_key(prize_index) + "HighestLifetime", m_prize_counts[prize_index]);
        }
    }

    /// <summary>
    /// Linear search that returns the first prefab with a matching ItemId, or null when there is
    /// none.
    /// </summary>
    public GameObject get_prefab_by_item_id( string item_id )
    {
        int count = ItemPrefabs.Length;
        for( int i = 0; i < count; i++ )
        {
            if( ItemPrefabs[i].ItemId == item_id )
            {
                return ItemPrefabs[i].gameObject;
            }
        }
        return null;
    }

    public string get_item_id_from_index( int index )
    {
        // Returns null for an index that is_index_valid rejects instead of throwing.
        if( !ItemPrefabs.is_index_valid( index ) )
        {
            return null;
        }

        return ItemPrefabs[index].ItemId;
    }

    public  int get_index_from_item_id( string item_id )
    {
        int count = ItemPrefabs.Length;
        for( int i = 0; i < count; i++ )
        {
            if( ItemPrefabs[i].ItemId == item_id )
            {
                return i;
            }
        }

        // -1 means no prefab in ItemPrefabs has this ItemId.
        return -1;
    }

    public int get_highest_tier_ever_completed()
    {
        return SavedDataManager.playerSave.get_int(build_highest_tier_ever_completed_save_key(), 0);
    }
    public int get_total_prizes_ever_collected(int prize_index)
    {
        return SavedDataManager.playerSave.get_int(build_prize_count_save_key(prize_index) + "HighestLifetime", 0);
    }

    #endregion SAVING

    /// <summary>
    /// Filled by init with every Rarity value, so contains_rarity should be called only after init;
    /// before that the lookup finds no key.
    /// </summary>
    private Dictionary<Rarity, int> m_rarity_counts = new Dictionary<Rarity, int>();
    public bool contains_rarity(Rarity rarity)
    {
        return m_rarity_counts[rarity] > 0;
    }


    #region DEBUG

    /// <summary>
    /// Walks the tiers in order and stops at the first tier with any unmet slot. Every short slot
    /// of that tier is raised to exactly its required count and saved, without tier-change events.
    /// unlock_available_tiers then raises the limit, and the spawn offer is switched on.
    /// </summary>
    [ContextMenu("debug increment tier")]
    public void debug_increment_tier()
    {
        bool got_break = false;

        // Set prize count to the new tier level, and increment tiers based on that.
        foreach (PrizeManager.TierData tierData in collectionData.TierRequirementsData)
        {
            // Make sure user has all required trinkets for this tier
            for (int i = 0; i < 4; ++i)
            {
                int count = m_prize_counts[i];
                int required = tierData.get_required_prize_count(i);

                if (count < required)
                {
                    got_break = true;

                    set_prize_count(i, required, false);
                    save_prize_count_for_single_prize_type(i);
                }
            }

            if (got_break)
            {
                break;
            }
        }

        unlock_available_tiers();
        IsPrizeSpawnOfferActive = true;
    }

    /// <summary>
    /// Returns early when premium currency is below the spawn cost. The static options on
    /// PrizelineSpawnPremiumItem are set before the item's effects are applied, with rares allowed.
    /// The optional callback runs after the effects; the cost is then deducted, the offer cleared
    /// and a cash event logged.
    /// </summary>
    [ContextMenu("Debug Spawn Prize Line")]
    public void on_prizeline_spawn_purchase(Action onPurchaseSuccess = null)
    {
        if (SavedDataManager.playerCoreData.premiumCurrencyAmount < PrizelineSpawnPremiumCost)
        {
            ToastHelper.Instance.ShowToast("2");
            return;
        }

        PremiumItem item = BonusItemsManager.Instance.get_item("PrizelineSpawn");
        PrizelineSpawnPremiumItem.ExcludeRares = false;
        PrizelineSpawnPremiumItem.CurrentPrizelineIdentifier = PrizeLineIdentifier;
        if (item == null)
        {
            return;
        }
        item.apply_effects();

        if (onPurchaseSuccess != null)
        {
            onPurchaseSuccess();
        }

        PlayerStats.Instance.AddAmount(PlayerResourceType.PremiumCurrency, -PrizelineSpawnPremiumCost, item.ChangeType);
        clear_offer_active();
        FlurryAnalysis.Instance.LogCashEvent("Cash_Toys_GetNow");
    }

    public void on_prizeline_spawn_watch_video()
    {
        // Unlike the purchase path, rares are excluded for the video reward.
        PrizelineSpawnPremiumItem.ExcludeRares = true;
        PrizelineSpawnPremiumItem.CurrentPrizelineIdentifier = PrizeLineIdentifier;
        IncentiveManager.Instance.show_incentivized(IncentVideoPlacement.PrizelineSpawn, BonusItemsManager.Instance.get_item("PrizelineSpawn"), "Ads_Reward_Toys");
    }

    /// <summary>
    /// The public OnVideoCompleteEvent delegate is invoked first, then the offer is cleared and a
    /// success event is logged.
    /// </summary>
    public void on_video_complete_listener()
    {
        if (OnVideoCompleteEvent != null)
        {
            OnVideoCompleteEvent();
        }
        
        clear_offer_active();
        FlurryAnalysis.Instance.LogADsIncentiveSuccessEvent("Ads_Reward_ToysSuccess");
    }

    /// <summary>
    /// Clears the flag on whichever collection PrizeManager returns for this identifier. Going
    /// through the property saves the change and raises the offer-changed event.
    /// </summary>
    private void clear_offer_active()
    {
        Collection collection = PrizeManager.Instance.find_collection_by_identifier(PrizeLineIdentifier);
       collection.IsPrizeSpawnOfferActive = false;
    }

    /// <summary>
    /// Public delegate field invoked by on_video_complete_listener; it is not cleared after use.
    /// </summary>
    public Action OnVideoCompleteEvent;

    [ContextMenu("Debug Log Tier")]
    private void LogTier()
    {
        Debug.Log("Tier: " + Tier + " - TierLimit: " + TierLimit + " - AvailableTierUnlockLevel: " + AvailableTierUnlockLevel);
    }
    #endregion
}
