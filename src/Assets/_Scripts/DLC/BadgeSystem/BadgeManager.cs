/*
 * Manages collectible badges on the machine. It owns a BadgeThemeSet, which holds themes and
 * pieces, and a spawn timer whose remaining time sets a cash price. create_item asks the theme set
 * for an item and later attaches a "new badge" particle effect; spawn_puzzle_item then places the
 * badge at a machine transform, plays a spawn effect chosen by side, pushes the badge down and
 * hands it to ItemStorage. Collect, gutter and discard calls are forwarded to the theme set, and
 * the theme set's events are raised again as static events of this class. AttemptToInitialize must
 * run before any item call, because it builds the effect dictionary that those calls read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SelveVioHelpers;
using DeveloperConsoleCommands;
using AK;

public class BadgeManager : Module<BadgeManager>
{
    [SerializeField]
    private BadgeThemeSet badgeThemeSet;
    public BadgeThemeSet ThemeSet
    {
        get
        {
            return this.badgeThemeSet;
        }
    }

    [SerializeField]    
    private BadgeSpawnTimer badgeSpawnTimer;
    public BadgeSpawnTimer BadgeSpawnTimer
    {
        get
        {
            return this.badgeSpawnTimer;
        }
    }

    /// <summary>
    /// Locked only while all three conditions hold: the player level is below UnlockLevel, no piece
    /// is collected in any theme, and the persisted lock flag is still set. For example, at level 3
    /// with nothing collected, once create_item has cleared the flag this returns false.
    /// </summary>
    public bool IsLocked
    {
        get
        {
            return MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel < this.UnlockLevel && !IsBadgeCollected() && isLocked;
        }
    }

    public int UnlockLevel
    {
        get
        {
            return 5;
        }
    }

    /// <summary>
    /// Counts rewards waiting to be claimed: one for each theme that is complete but unclaimed,
    /// plus one for each of the two badge-star stages that is complete but not yet marked claimed
    /// in the player's core data. Example: two finished, unclaimed themes and a completed,
    /// unclaimed first stage give 3.
    /// </summary>
    public int AvailableChest
    {
        get
        {
            int num = 0;
            for (int i = 0; i < this.badgeThemeSet.AllBadgeThemes.Count; i++)
            {
                if (this.badgeThemeSet.AllBadgeThemes[i].IsComplete && !this.badgeThemeSet.AllBadgeThemes[i].IsClaimed)
                {
                    num++;
                }
            }
            if (GUIManager.BadgeCollectionPage.StartCollectItem.isFirstStageComplete && 
                !SavedDataManager.playerCoreData.isBadgStarsFirstStageClaimed)
            {
                num++;
            }
            if (GUIManager.BadgeCollectionPage.StartCollectItem.isSecondStageComplete && 
                !SavedDataManager.playerCoreData.isBadgStarsSecondStageClaimed)
            {
                num++;
            }
            return num;
        }
    }

    /// <summary>
    /// Reason a badge was spawned, passed unchanged to on_puzzle_piece_spawned_event; every spawn
    /// path in this class passes SystemUnlocked.
    /// </summary>
    public enum BadgeSpawnType
    {
        Normal,
        SystemUnlocked,
        BoardUnlocked,
        TimerDone,
        TimerPaid,
        ImpulseSpawn,
        Reward,
        Cheat,
        MasteryCompletion,
        ScratchOff,
        RewardedChest
    }

    public RigidBodySetting TemporaryRigidBodySetting
    {
        get
        {
            return this.m_spawn_puzzle_temporary_rigid_body_setting;
        }
    }

    /// <summary>
    /// These static events let listeners subscribe without a reference to the module instance. The
    /// piece and board events other than the spawned one are fed by the listener methods below.
    /// </summary>
    public static event Action<string, string, string, BadgeSpawnType> on_puzzle_piece_spawned_event;

    public static event Action<BadgeThemeType> on_badge_board_completed_event;

    public static event Action<string, string, string> on_badge_piece_created_event;

    public static event BadgeTheme.OnPuzzlePieceCollectedDelegate on_badge_piece_collected_event;

    public static event Action<string, string, string> on_badge_piece_guttered_event;

    public static event Action<string, string> on_badge_piece_discarded_event;

    protected override void AttemptToInitialize()
    {
        base.AttemptToInitialize();
        // A missing key reads as 1, so a fresh install starts locked until create_item clears the
        // flag and saves it.
        isLocked = PlayerPrefs.GetInt("BadgeSystem::IsLocked", 1) == 1;
        InitBadgeThemeSet();
        // Hooks save into the app-wide save cycle, so theme progress is written whenever the app
        // saves.
        AppMain.on_before_save_event += save;
        // The dictionary and container are created here; collect_item, gutter_item and SpawnFX
        // read them, so calling those before initialization hits a null reference.
        badgeFXDictionary = new Dictionary<ItemCollectable, List<ParticleSystem>>();
        badgeFXContainer = new GameObject("BadgeFXContainer");
        
    }

    private void InitBadgeThemeSet()
    {
        // The set is initialized before its events are subscribed; each listener only relays the
        // event to the matching static event of this class.
        this.badgeThemeSet.Init();
        this.badgeThemeSet.on_badge_board_completed_event += this.on_puzzle_board_completed_listener;
        this.badgeThemeSet.on_badge_piece_created_event += this.on_puzzle_piece_created_listener;
        this.badgeThemeSet.on_badge_piece_collected_event += this.on_puzzle_piece_collected_listener;
        this.badgeThemeSet.on_badge_piece_guttered_event += this.on_puzzle_piece_guttered_listener;
        this.badgeThemeSet.on_badge_piece_discarded_event += this.on_puzzle_piece_discarded_listener;
    }

    private void save()
    {
        // Saving is skipped when no theme set is assigned in the inspector.
        if (this.badgeThemeSet == null)
        {
            return;
        }
        this.badgeThemeSet.save();
    }

    public void collect_item(ItemCollectable item)
    {
        // Removes the effects tracked for this exact item first, then those of any other tracked
        // item with the same ItemId, so duplicates of the badge also lose their "new" effect.
        // Matching keys are copied into fxList first because DespawnFX removes dictionary entries,
        // which cannot happen while the dictionary is being enumerated.
        DespawnFX(item);
        List<ItemCollectable> fxList = new List<ItemCollectable>();
        foreach (var itemFXDict in badgeFXDictionary)
        {
            if (itemFXDict.Key.ItemId == item.ItemId)
            {
                fxList.Add(itemFXDict.Key);
            }
        }
        for (int i = 0; i < fxList.Count; i++)
        {
            DespawnFX(fxList[i]);
        }
        // OnCollection activators fire only when the theme set reports the collection as accepted.
        if (!this.badgeThemeSet.collect_item(item))
        {
            return;
        }
        Active.activate_all_activators(item, Active.TriggerType.OnCollection);
        
    }

    public void gutter_item(ItemCollectable item)
    {
        // Only this item's own effects are removed; unlike in collect_item, other items with the
        // same ItemId keep theirs.
        DespawnFX(item);
        if (!this.badgeThemeSet.gutter_item(item))
        {
            return;
        }
        Active.activate_all_activators(item, Active.TriggerType.OnGutter);
    }

    public void discard_item(ItemCollectable item)
    {
        this.badgeThemeSet.discard_item(item);
    }

    /// <summary>
    /// Returns null when no board matches group_id; otherwise the theme creates the item, and the
    /// badge system stays unlocked from then on.
    /// </summary>
    public ItemCollectable create_item(string group_id, string item_id, bool display_only = false)
    {
        var theme = get_board(group_id);
        if (theme != null)
        {
            var ret = theme.create_item(item_id, display_only);

            var piece = theme.get_piece(item_id);

            // SpawnFX is deferred through AK.Timer with a value of 1 instead of being called now.
            // The lambda captures ret and piece, so isNew is evaluated when the timer fires: a
            // piece with NumCollected of 0 or less gets the effect, and an unknown piece (null)
            // does not.
            AK.Timer.Register(1, () => SpawnFX(ret, piece != null ? piece.NumCollected <= 0 : false));

            // Clearing and saving the flag on the first created badge makes IsLocked false from
            // then on, whatever the level.
            if (isLocked)
            {
                isLocked = false;
                PlayerPrefs.SetInt("BadgeSystem::IsLocked", 0);
            }

            return ret;
        }

        return null;
    }

    /// <summary>
    /// Does nothing unless the item exists and is new. The pooled effect either follows the item
    /// from under the shared container, when it has a TargetFollower, or is parented to the item's
    /// first child at its local origin with a -90 degree X tilt. Each effect is recorded under its
    /// item so DespawnFX can return it later, and one item can hold several.
    /// </summary>
    public void SpawnFX(ItemCollectable item, bool isNew)
    {
        if (item != null && isNew)
        {
            var fx = SpawnPoolManager.Instance.Spawn(fx_NewBadge, item.transform.position, Quaternion.Euler(-90, 0, 0), true) as ParticleSystem;

            var targetFollower = fx.GetComponent<TargetFollower>();

            if (targetFollower != null)
            {
                fx.transform.SetParent(badgeFXContainer.transform);
                fx.GetComponent<TargetFollower>().Actuatre(item.transform, activateRotation: false, onlyActiveInMachine: true, targetFollower:fx);
            }
            else
            {
                fx.transform.SetParent(item.transform.GetChild(0));
                fx.transform.localPosition = Vector3.zero;
                fx.transform.localRotation = Quaternion.Euler(-90, 0, 0);
            }

            fx.Play();

            if (!badgeFXDictionary.ContainsKey(item))
            {
                badgeFXDictionary[item] = new List<ParticleSystem>();
            }
            badgeFXDictionary[item].Add(fx);
        }
    }

    /// <summary>
    /// Returns each tracked effect of the item to the pool and drops the key; an item with no
    /// tracked effects is ignored.
    /// </summary>
    private void DespawnFX(ItemCollectable item)
    {
        if (badgeFXDictionary.ContainsKey(item))
        {
            for (int i = 0; i < badgeFXDictionary[item].Count; i++)
            {
                SpawnPoolManager.Instance.Despawn(badgeFXDictionary[item][i].gameObject);
            }

            badgeFXDictionary.Remove(item);
        }
    }

    public BadgeTheme get_board(string board_id)
    {
        // Returns whatever the theme set gives for the id; create_item treats null as no such
        // board.
        return this.badgeThemeSet.get_board(board_id);
    }

    /// <summary>
    /// This and the following listeners each raise one theme set event again as the matching static
    /// event, skipping the call when nobody has subscribed.
    /// </summary>
    private void on_puzzle_board_completed_listener(BadgeThemeType badgeThemeType)
    {
        if (BadgeManager.on_badge_board_completed_event != null)
        {
            BadgeManager.on_badge_board_completed_event.Invoke(badgeThemeType);
        }
    }

    private void on_puzzle_piece_collected_listener(string board_id, string piece_id, int num_collected, bool is_ride_piece, string metrics_id)
    {
        if (BadgeManager.on_badge_piece_collected_event != null)
        {
            BadgeManager.on_badge_piece_collected_event.Invoke(board_id, piece_id, num_collected, is_ride_piece, metrics_id);
        }
    }

    private void on_puzzle_piece_guttered_listener(string board_id, string piece_id, string metrics_id)
    {
        if (BadgeManager.on_badge_piece_guttered_event != null)
        {
            BadgeManager.on_badge_piece_guttered_event.Invoke(board_id, piece_id, metrics_id);
        }
    }

    private void on_puzzle_piece_discarded_listener(string board_id, string piece_id)
    {
        if (BadgeManager.on_badge_piece_discarded_event != null)
        {
            BadgeManager.on_badge_piece_discarded_event.Invoke(board_id, piece_id);
        }
    }

    private void on_puzzle_piece_created_listener(string board_id, string piece_id, string metrics_id)
    {
        if (BadgeManager.on_badge_piece_created_event != null)
        {
            BadgeManager.on_badge_piece_created_event.Invoke(board_id, piece_id, metrics_id);
        }
    }

    /// <summary>
    /// Returns early when there is no current machine, no badge or no transform. The position is
    /// set first so the left, middle or right spawn effect is chosen from the final spot.
    /// </summary>
    public void spawn_puzzle_item(Badge item_badge, BadgeSpawnType spawn_type)
    {
        if (!MachineManager.HasCurrentMachine)
        {
            return;
        }
        if ((item_badge == null))
        {
            return;
        }
        var item_transform = item_badge.transform;
        if ((item_transform == null))
        {
            return;
        }

        adjust_puzzle_piece_spawn_position(item_badge);
        GameObject spawnFX = null;
        // x below -0.3 picks the left effect and x above 0.3 the right one; anything in between,
        // for example x = 0.1, gets the middle one.
        if (item_badge.transform.position.x < -0.3f)
        {
            spawnFX = SpawnPoolManager.Instance.Spawn(this.fx_PrizeSpawn_Left, true) as GameObject;
        }
        else if (item_badge.transform.position.x > 0.3f)
        {
            spawnFX = SpawnPoolManager.Instance.Spawn(fx_PrizeSpawn_Right, true) as GameObject;
        }
        else
        {
            spawnFX = SpawnPoolManager.Instance.Spawn(this.fx_PrizeSpawn_Mid, true) as GameObject;
        }

        // The effect keeps the badge's x and z but sits at height 0 with no rotation.
        spawnFX.transform.position = new Vector3(item_badge.transform.position.x, 0, item_badge.transform.position.z);
        spawnFX.transform.rotation = Quaternion.identity;
        spawnFX.SetActive(true);

        // The spawned event is raised before the Rigidbody check, so listeners hear about a badge
        // even when it then gets no velocity and is not added to ItemStorage.
        if (BadgeManager.on_puzzle_piece_spawned_event != null)
        {
            BadgeManager.on_puzzle_piece_spawned_event.Invoke(item_badge.GroupId, item_badge.ItemId, item_badge.MetricsId, spawn_type);
        }
        Rigidbody item_rigidbody = item_badge.GetComponent<Rigidbody>();
        if ((item_rigidbody == null))
        {
            return;
        }
        // Sets a fixed downward speed of 1.15 and applies the temporary rigidbody setting with an
        // argument of 1; only after that is the badge registered with ItemStorage.
        item_rigidbody.velocity = BadgeManager.BADGE_ITEM_SPAWN_VELOCITY;
        RigidBodySettingsApplier.apply_temporary_setting(item_rigidbody, this.m_spawn_puzzle_temporary_rigid_body_setting, 1f);
        MSingletonMonoBehaviour<ItemStorage>.Instance.add_item_collectable(item_badge);
    }

    /// <summary>
    /// Picks the spawn spot in fallback order. Until the first badge is spawned it uses the
    /// machine's center quest-item transform, and afterwards a random machine transform; if that is
    /// null it uses TrinketSpawnTransform, and if that is also null, DEFAULT_SPAWN_POSITION. This
    /// method only reads isFirstBadgeSpawned and never sets it.
    /// </summary>
    private void adjust_puzzle_piece_spawn_position(Badge item_type_puzzle)
    {
        Transform transform = MachineManager.CurrentMachine.get_named_transform("TrinketSpawnTransform");
        Transform transform2 = null;

        if (!SavedDataManager.playerSave.isFirstBadgeSpawned)
        {
            transform2 = MachineManager.CurrentMachine.get_named_transform("DailyQuestItemSpawnTransformCenter");
        }
        else
        {
            transform2 = MachineManager.CurrentMachine.get_random_transform(null);
        }

        if (transform2 != null)
        {
            transform = transform2;
        }
        Vector3 position = (transform == null) ? BadgeManager.DEFAULT_SPAWN_POSITION : transform.position;
        item_type_puzzle.transform.position = position;
    }

    private static readonly Vector3 BADGE_ITEM_SPAWN_VELOCITY = new Vector3(0f, -1.15f, 0f);

    private static readonly Vector3 DEFAULT_SPAWN_POSITION = new Vector3(0.1865917f, 0.2784545f, -1.350929f);

    /// <summary>
    /// Number of badges created by one SpawnBadges run.
    /// </summary>
    private static readonly int badgeSpawnNum = 1;

    [SerializeField]
    private RigidBodySetting m_spawn_puzzle_temporary_rigid_body_setting;

    [SerializeField]
    private GameObject fx_PrizeSpawn_Left;

    [SerializeField]
    private GameObject fx_PrizeSpawn_Mid;

    [SerializeField]
    private GameObject fx_PrizeSpawn_Right;

    #region FX_Badge
    [SerializeField]
    private ParticleSystem fx_BadgeDecoration = null;

    [SerializeField]
    private ParticleSystem fx_NewBadge = null;

    /// <summary>
    /// Pooled "new badge" effects per item; SpawnFX fills it and DespawnFX empties it.
    /// </summary>
    private Dictionary<ItemCollectable, List<ParticleSystem>> badgeFXDictionary;

    private GameObject badgeFXContainer;

    #endregion

    /// <summary>
    /// Cached copy of the PlayerPrefs lock flag, read in AttemptToInitialize and cleared in
    /// create_item.
    /// </summary>
    private bool isLocked;

    private string[] badgeThemeGroups = new string[] { "Egypt", "Horse", "Farm", "Roadster", "Hero", "Aquarium", "Cowboy", "Gang", "Pirate", "WeirdScience" };

    /// <summary>
    /// Builds a pool from the pieces of every unlocked theme. Each of the badgeSpawnNum rounds then
    /// draws one piece by weight and removes it, so a run never picks the same piece twice. A null
    /// pick or a null result from create_item skips the spawn, but the half-second wait still
    /// happens.
    /// </summary>
    private IEnumerator SpawnBadges()
    {
        var availableBadgePiece = new List<BadgePiece>();
        for (int i = 0; i < badgeThemeSet.AllBadgeThemes.Count; i++)
        {
            if (!badgeThemeSet.AllBadgeThemes[i].IsLocked)
            {
                availableBadgePiece.AddRange(badgeThemeSet.AllBadgeThemes[i].AllBadgePiece);
            }
        }

        for (int i = 0; i < badgeSpawnNum; i++)
        {
            var tempBadge = availableBadgePiece.get_random_weighted_entry();
            availableBadgePiece.Remove(tempBadge);

            ItemCollectable currentBadge = null;
            if (tempBadge != null)
            {
                currentBadge = create_item(tempBadge.GroupID, tempBadge.Identifier, false);
            }


            if (currentBadge != null)
            {
                spawn_puzzle_item(currentBadge as Badge, BadgeSpawnType.SystemUnlocked);
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void LaunchBadgeSpawnRoutine()
    {
        // Runs as a coroutine on this component, so Unity stops it if the component's GameObject
        // is deactivated or destroyed.
        StartCoroutine(SpawnBadges());
    }

    /// <summary>
    /// Returns 0 when no timer exists. Otherwise it walks badgeTimerDataList, where timer is in
    /// minutes, and keeps the price of the last entry whose threshold the remaining seconds reach;
    /// it stops at the first entry they don't reach, so the list must be in ascending timer order.
    /// Example: entries of 10, 30 and 60 minutes with 2700 seconds left pass 600 and 1800, stop at
    /// 3600, and give the 30-minute price; below 600 seconds the result stays 0.
    /// </summary>
    public int GetCurrentPurchasePrice()
    {
        if (badgeSpawnTimer.SpawnTimer == null)
        {
            return 0;
        }
        var ret = 0;
        float remaining_sec = badgeSpawnTimer.SpawnTimer.get_remaining_time();
        for (int i = 0; i < DataManager.badgeTimerDataList.Count; i++)
        {
            var data = DataManager.badgeTimerDataList[i];
            if (remaining_sec >= (data.timer * 60))
            {
                ret = data.cash_price;
            }
            else
            {
                break;
            }
        }
        return ret;
    }

    #region DebugTest

    [Header("Debug")]
    [SerializeField]
    private string debug_Group_ID;
    [SerializeField]
    private string debug_Item_ID;

    [ContextMenu("Debug Generate Specific Badges")]
    private void DebugSpawnBadges()
    {
        SpawnBadgeByDataID(this.debug_Item_ID);
    }

    private IEnumerator DebugSpawnBadgesC()
    {
        for (int i = 0; i < 1; i++)
        {
            var currentBadge = create_item(debug_Group_ID, debug_Item_ID, false);
            if (currentBadge != null)
            {
                spawn_puzzle_item(currentBadge as Badge, BadgeSpawnType.SystemUnlocked);
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void SpawnBadgeByDataID(string dataID)
    {
        // Resolves the group from the data id; an unknown id (null group) or a null created item
        // spawns nothing.
        string groupID = ThemeSet.GetGroupIDByDataID(dataID);
        if (groupID != null)
        {
            ItemCollectable item = create_item(groupID, dataID, false);
            if (item != null)
            {
                spawn_puzzle_item(item as Badge, BadgeSpawnType.SystemUnlocked);
            }
        }
    }

    [ContextMenu("Debug Add Badges")]
    public void AddBadgeStars()
    {
        // Adds 100 badge stars, tagged as a debug change.
        MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(PlayerResourceType.BadgeStars, 100, 
            PlayerResourceChangeType.Debug);
    }

    [ContextMenu("Debug Spawn Theme")]
    private void DebugGenerateSpecificThemeBadges()
    {
        StartCoroutine(DebugSpawnTheme());
    }

    /// <summary>
    /// Spawns every piece of the debug group one after another, half a second apart.
    /// </summary>
    private IEnumerator DebugSpawnTheme()
    {
        var bt = ThemeSet.get_board(debug_Group_ID);
        for(int i = 0; i < bt.AllBadgePiece.Count; i++)
        {
            var currentBadge = create_item(debug_Group_ID, bt.AllBadgePiece[i].Identifier, false);
            if (currentBadge != null)
            {
                spawn_puzzle_item(currentBadge as Badge, BadgeSpawnType.SystemUnlocked);
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    #endregion

    #region DailyChallenge impl

    //returns the first theme which is completed but is not claimed 
    public BadgeTheme GetCliamableBadgeTheme()
    {
        if (badgeThemeSet.AllBadgeThemes == null)
            return null;
        
        for(int i = 0; i < badgeThemeSet.AllBadgeThemes.Count; ++i)
        {
            if(badgeThemeSet.AllBadgeThemes[i].IsComplete && !badgeThemeSet.AllBadgeThemes[i].IsClaimed)
            {
                return badgeThemeSet.AllBadgeThemes[i];
            }
        }
        return null;
    }

    /// <summary>
    /// True as soon as any theme has at least one collected piece; IsLocked uses this, so a player
    /// who has collected anything stays unlocked.
    /// </summary>
    public bool IsBadgeCollected()
    {
        for (int i = 0; i < ThemeSet.AllBadgeThemes.Count; ++i)
        {
            if (ThemeSet.AllBadgeThemes[i].NumPieccesCollected > 0) return true;
        }
        return false;
    }
    #endregion
}
