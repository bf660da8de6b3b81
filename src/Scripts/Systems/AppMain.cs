/*
 * Starts the game and runs its per-frame app chores. Start loads player data, begins a one-second
 * repeating timer that raises OnTimeChangeEvent, and calls Initialize. AttemptToInitialize brings
 * up data and the manager singletons in a fixed order and attaches the machine, save and
 * welcome-back listeners. Each time a machine is set, a run-once step builds item storage and
 * routes every item system's events through ItemCollector. A deferred step then finishes the
 * effect systems and sets IsDoneInitializing, which lets Update start draining item queues. Pause
 * and quit both save through SaveGame.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using SGF;

using SGF.File;

using SGF.Store;

using Loot;

public class AppMain : Module<AppMain>
{
	public bool turnOnStatistic = false;
	public bool testMode = false;

	/// <summary>
	/// Copied into both the SGF.Debuger log switch and its time switch when Start runs.
	/// </summary>
	[SerializeField] private bool showDebugLog;
	
	[Tooltip("this may breaks performance horribly")]
	public bool ShowSavedDataLog;
	
	[SerializeField] 
	private AudioSource BGMAudioClip;
	
	[SerializeField]
	private IdleInterstitial idleInterstitial;

    public bool IsDoneInitializing { get; private set; }
	
	public IdleInterstitial IdleInterstitial { get { return idleInterstitial; } }

	/// <summary>
	/// True only when no popup is open, the current page is a MainPage, no tutorial is showing and
	/// the sequence command invoker has nothing executing; any one of these failing blocks an
	/// interrupt.
	/// </summary>
	public bool IsReadyToExcuteInterrupt
	{
		get
		{
			return GUIPopup.ActivatedPopupCount <= 0 &&
					GUIPage.CurrentPage != null &&
					GUIPage.CurrentPage as MainPage &&
					!TutorialManager.Instance.IsTutorialShowing &&
					!ServiceLocator.Instance.SequenceCommandInvoker.HasCommandExcuting;
		}
	}

	/// <summary>
	/// Created in Start and advanced only by the update call at the end of Update; it stays null if
	/// Start throws before creating it.
	/// </summary>
	private Timer m_expiration_timer;
    /// <summary>
    /// Keeps PostMachineLoadRunOnce to a single run, although machine-set events can arrive many
    /// times.
    /// </summary>
    private bool postMachineLoadHasRunOnce = false;
    /// <summary>
    /// Set before the first yield, so a second start of DeferredInitializations exits even while
    /// the first one is still waiting.
    /// </summary>
    private bool defferedInitializationsRunOnce = false;
    /// <summary>
    /// A single instance reused by DeferredInitializations instead of allocating a new yield
    /// object.
    /// </summary>
    private readonly YieldInstruction m_wait_for_end_of_frame = new WaitForEndOfFrame ();

	/// <summary>
	/// Raised by SaveGame after progression and field collectables are saved and before player data
	/// is written; listener exceptions are caught and logged there.
	/// </summary>
	public static event Action on_before_save_event;

	public static event Action onPlayerLogInEvent;

    public static event Action OnTimeChangeEvent;

    /// <summary>
    /// Raised by Update on an unlocked Escape press, before popups or pages react; IdleInterstitial
    /// resets its idle counter on it.
    /// </summary>
    public static event Action on_hardware_button_pressed_event;

    
    #region Public Methods
    
    void Start ()
	{
        

		// Any exception from the startup steps is written to the console and reported to
		// analytics, and the remaining steps after the throwing one do not run.
		try
		{
            SGF.Debuger.EnableLog = showDebugLog;
            SGF.Debuger.EnableTime = showDebugLog;
            
            // Player data is loaded before the timer and before any manager is initialized.
            SavedDataManager.LoadPlayerData();
            this.m_expiration_timer = new Timer(null, null);
            this.m_expiration_timer.init_repeating_timer ((float) 1.0f, this.OnTimeChange);
            this.Initialize ();
            FlurryAnalysis.Instance.LoadAdsAnalysics();
		}
        catch (Exception ex)

        {
            Debug.LogError(ex.ToString());
            Platform.FlurryLogError ("Error", "Initialize", ex.ToString());
        }
    }

    void Update ()
    {

        // Item queues are processed only after DeferredInitializations has finished.
        if (IsDoneInitializing)
        {
            ItemHandler.Instance.process_queues();
        }

        if (GUIManager.LockEscapeButton == false &&
            Input.GetKeyDown (KeyCode.Escape))
        {
            if (on_hardware_button_pressed_event != null)
                on_hardware_button_pressed_event();

            // Escape closes only the topmost popup per press; pages are handled only when the
            // popup stack is empty.
            if (GUIPopup.PopupStack.Count > 0)
            {
                var popup = GUIPopup.PopupStack.Peek();
                if (popup != null)
                    popup.HideGUIPopup();
            }
            
            else if (GUIPage.CurrentPage != null)
            {
                if (GUIPage.CurrentPage as MainPage)
                {

                    // The exit-type detainment entry for the current level decides whether the
                    // coin-offer exit dialog can be used at all; a null result falls back to the
                    // plain exit dialog.
                    DetainmentData _dd = DataManager.GetDetainmentDataByTypeAndLevel(DetainmentType.Exit, Progression.Instance.CurrentLevel);
                    bool ExistDefaultPopUp = _dd != null;
                    bool IsAdsReady = Platform.IsVideoAdsReady();
                    // True once at least 180 seconds of Time.time have passed since the last
                    // finished video ad.
                    bool IsNotInAdsCoolDown = Time.time - Platform.LastVideoFiniTime >= 180f;
                    int _resourceamount = PlayerStats.Instance.GetAmount(PlayerResourceType.PrimaryCurrency);
                    // The coin-offer dialog is considered only for players holding fewer than 5
                    // primary currency; at 5 or more the plain exit dialog is shown.
                    if (_resourceamount < 5)
                    {
                        if (ExistDefaultPopUp)
                        {
                            // Free is true when no video ad is ready or the cooldown is still
                            // running. Example: ad ready and 200 seconds since the last video
                            // gives Free false, so the dialog is shown with true and the video
                            // reward; at 100 seconds Free is true and the free reward is passed
                            // instead.
                            bool Free = !(IsAdsReady) || !IsNotInAdsCoolDown;
                            GUIManager.ExitDialogWithFreeCoin.Show(!Free, Free ? _dd.free_reward : _dd.video_reward);
                        }
                        else
                        {
                            GUIManager.ExitDialog.Show();
                        }



                    }
                    else
                    {
                        GUIManager.ExitDialog.Show();
                    }
                }
                else
                {
                    // On any page other than MainPage, Escape hides that page rather than offering
                    // to exit.
                    GUIPage.CurrentPage.HideGUIPopup();
                }
            }
        }
        
        // The timer is null if Start failed before creating it.
        if (this.m_expiration_timer != null)
            this.m_expiration_timer.update ();
    }
    
    #endregion
    
    /// <summary>
    /// Runs the startup sequence in dependency order. DataManager loads first, and ServiceLocator
    /// comes before anything that uses the sequence command invoker. GUIManager is initialized
    /// before MainPage is shown. Moving a step can expose a manager to another one that is not yet
    /// initialized.
    /// </summary>
    protected override void AttemptToInitialize ()
	{
		base.AttemptToInitialize ();
		DataManager.LoadData ();
		ServiceLocator.Instance.Initialize ();
        PendingRewardManager.Instance.Initialize();
        LogoffTimeTracking.Instance.Init();
        SpawnPoolManager.Instance.Initialize();
        Progression.Instance.Initialize();
        PiggyBankManager.Instance.Initialize();
        BonusSystem.Instance.Initialize();

		GameSpeed.init ();
		
		BoostManager.Instance.Initialize ();
		PrizeManager.Instance.Initialize ();
		RegenManager.Instance.Initialize ();
		IncentivizedInfo.Instance.Initialize ();
		StateScript.Instance.Initialize();
		ShakeSystem.Instance.Initialize();



        BadgeManager.Instance.Initialize ();
        SpecialCollectEffectManager.Instance.Initialize();

        CoinDropSystem.Instance.Initialize();
        // SetupMachine runs before MachineManager.Initialize, so the post-machine-set listener is
        // already attached when the machine manager starts.
        SetupMachine ();
        MachineManager.Instance.Initialize ();
        CoinTowerCreator.Instance.Initialize ();
        
        // Pause and quit both lead to SaveGame; the pause flag is ignored.
        SessionManager.OnApplicationPauseEvent 	+= this.OnPauseSaveGameListener;
        SessionManager.OnApplicationQuitEvent 	+= this.OnQuitSaveGameListener;
		// The listener removes itself the first time it fires, so only the first welcome-back
		// dialog starts DeferredInitializations.
		WelcomeBackDialog.on_welcome_back_displayed_event
                                                += this.OnWelcomeBackDisplayedListener;


        TutorialManager.Instance.Initialize();
		OfferPackManager.Instance.Initialize();
		
		IncentiveManager.Instance.Initialize ();
		FTUESpawnManager.Instance.Initialize ();
		IAPManager.Instance.Initialize ();
		
		GUIManager.Instance.Initialize ();
		ChestManager.Instance.Initialize();
        DailyQuestManager.Instance.Initialize();
		TimeManager.Instance.Initialize();

        GUIManager.MainPage.Show (false);
        
        BonusItemSlideInButtonsManager.Instance.load_bonus_buttons();

		// Raised after GUI and most managers are up; the three managers below are initialized only
		// after login listeners have run.
		if (onPlayerLogInEvent != null)
		{
			onPlayerLogInEvent();
		}
		
		CollectResourcesManager.Instance.Initialize ();
		RewardBoxManager.Instance.Initialize ();
		PerspectiveChestManager.Instance.Initialize ();
	}
	
	protected override void AttemptToTeardown ()
	{
		base.AttemptToTeardown ();
	}


    
    private void SetupMachine ()
    {
        Machine.on_drop_coin_button_event			+= CoinDropSystem.Instance.drop_coin;
        
        MachineManager.onPostMachineSetEvent		+= this.OnPostMachineSetListener;
    }


    // Wait for all objects to load all their data before initializing them.
    private IEnumerator DeferredInitializations ()
    {
		// Both the welcome-back listener and the new-player path start this coroutine; this guard
		// lets only the first one proceed.
		if (this.defferedInitializationsRunOnce)
		    yield break;
		    
		this.defferedInitializationsRunOnce = true;
		
		// Defers the remaining setup by one frame, to the end of the frame in which the coroutine
		// started.
		yield return this.m_wait_for_end_of_frame;
        PopupManager.Instance.init ();
        BadgeManager.Instance.BadgeSpawnTimer.Initialize();
        CoinBonusSystem.Instance.Initialize();
        EarthquakeSystem.Instance.Initialize();
        
        PrizelineSpawnEffect.Instance.Initialize();
		CoinEffectGiant.Instance.Initialize ();
        CoinEffectShower.Instance.init();
        CoinEffectDropGiant.Instance.init ();
		CoinEffectGift.Instance.Initialize ();
        MysteryBoxManager.Instance.Initialize();
        
        // Opens the item-queue processing in Update.
        IsDoneInitializing = true;
        yield break;
    }


	private void OnWelcomeBackDisplayedListener (string dialog_name, WelcomeBackDialog.ActiveItem active_item)
	{
        // The coroutine is started before the listener detaches, and the guard flag blocks any
        // repeated start.
        StartCoroutine (DeferredInitializations ());
        
        WelcomeBackDialog.on_welcome_back_displayed_event	-= this.OnWelcomeBackDisplayedListener;
    }


    private void PostMachineLoadRunOnce ()
    {
        // Item storage, ItemHandler and the item interfaces are built once, on the first machine
        // set; later machine sets skip this block.
        if (this.postMachineLoadHasRunOnce == false)
        {
            this.postMachineLoadHasRunOnce = true;

			this.Log ("--- Post Machine Load Run Once Begin ---");
            FlyoffManager.Instance.Initialize ();

            ItemStorage.Instance.Initialize ();
            ItemHandler.Instance.init();
            this.CreateItemInterface ();

            // New players record level 1 and VIP level 1 to analytics and start the deferred
            // initialization here. If a welcome-back dialog triggers it later, the guard flag
            // turns that second start into a no-op.
            if (StateScript.IsNewPlayer)
            {
                FlurryAnalysis.Instance.LogPlayerEvent("Player_level", 1);
                FlurryAnalysis.Instance.LogPlayerEvent("Player_VIPLevel", 1);
                StartCoroutine(DeferredInitializations());
            }
        }
    }


    private void OnPostMachineSetListener (Machine machine, string load_type)
    {
        // The coin-wall time-limit upgrade value is passed to the machine as the duration before
        // coins fall to the coin tower.
        float durationBeforeFallToCoinTower = Progression.Instance.GetUpgradePropertyByType(UpgradeType.CoinWallsTimeLimit);
        MachineManager.CurrentMachine.Init(durationBeforeFallToCoinTower);
        PostMachineLoadRunOnce ();
        
        // Runs on every machine set, after the run-once setup, so ItemStorage is already
        // initialized when collectables are loaded.
        ItemStorage.Instance.load_collectables_on_field ();
        MachineManager.CurrentMachine.first_time_init ();
        
    }

    /// <summary>
    /// Builds one ItemInterface for each item system and registers it with ItemCollector by system
    /// type. Collect, gutter, discard and create events are forwarded to that system's manager.
    /// Badge, prize and mystery-box interfaces also route delist to
    /// ItemStorage.remove_item_collectable; the coin interface has no delist handler.
    /// </summary>
    private void CreateItemInterface ()
    {
        ItemInterface badge_storage       = new ItemInterface ();
        badge_storage.on_item_collected_event   		+= BadgeManager.Instance.collect_item;
        badge_storage.on_item_guttered_event    		+= BadgeManager.Instance.gutter_item;
        badge_storage.on_item_discarded_event   		+= BadgeManager.Instance.discard_item;
        badge_storage.on_item_created_event     		+= BadgeManager.Instance.create_item;
        badge_storage.on_item_delist_event       		+= ItemStorage.Instance.remove_item_collectable;
        ItemCollector.Instance.add_interface (ItemInterface.SystemType.Badge, badge_storage);


        ItemInterface coin_storage                    	= new ItemInterface ();
        coin_storage.on_item_collected_event    		+= CoinManager.Instance.collect_item;
        coin_storage.on_item_guttered_event     		+= CoinManager.Instance.gutter_item;
        coin_storage.on_item_discarded_event    		+= CoinManager.Instance.discard_item;
        coin_storage.on_item_created_event      		+= CoinManager.Instance.create_item;
        ItemCollector.Instance.add_interface (ItemInterface.SystemType.Coin, coin_storage);
        
        
        ItemInterface prize_storage        				= new ItemInterface ();
        prize_storage.on_item_collected_event    		+= PrizeManager.Instance.collect_item;
        prize_storage.on_item_guttered_event     		+= PrizeManager.Instance.gutter_item;
        prize_storage.on_item_discarded_event    		+= PrizeManager.Instance.discard_item;
        prize_storage.on_item_created_event      		+= PrizeManager.Instance.create_item;
        prize_storage.on_item_delist_event       		+= ItemStorage.Instance.remove_item_collectable;
        ItemCollector.Instance.add_interface (ItemInterface.SystemType.Prize, prize_storage);
        
        ItemInterface mysteryBoxStorage                 = new ItemInterface ();
        mysteryBoxStorage.on_item_collected_event       += MysteryBoxManager.Instance.collect_item;
        mysteryBoxStorage.on_item_guttered_event        += MysteryBoxManager.Instance.gutter_item;
        mysteryBoxStorage.on_item_discarded_event       += MysteryBoxManager.Instance.discard_item;
        mysteryBoxStorage.on_item_created_event         += MysteryBoxManager.Instance.create_item;
        mysteryBoxStorage.on_item_delist_event          += ItemStorage.Instance.remove_item_collectable;
        ItemCollector.Instance.add_interface (ItemInterface.SystemType.MysteryBox, mysteryBoxStorage);
    }


    private void OnPauseSaveGameListener (bool startNewSession)
    { 
        this.SaveGame();
    }
    
    private void OnQuitSaveGameListener ()
    {
        this.SaveGame();
    }

    public void SaveGame ()
    {
        // Progression and field collectables are saved first, so before-save listeners run after
        // that state is stored.
        Progression.Instance.save();
        ItemStorage.Instance.save_collectables_on_field();
        
        
		
		// A throwing before-save listener is only logged, so SavePlayerData below still runs.
		try
		{
			if (on_before_save_event != null)
			{
				on_before_save_event();
			}
		}
		catch (Exception ex)
		{
			this.Log (ex.Message);
		}
		
        SavedDataManager.SavePlayerData();
    }
    
    /// <summary>
    /// Called every second by the repeating timer; does nothing when OnTimeChangeEvent has no
    /// subscribers.
    /// </summary>
    private void OnTimeChange ()
    {
        if (OnTimeChangeEvent != null)
            OnTimeChangeEvent();
    }

    [ContextMenu("test")]
    public void Test()
    {
        // Reloads player data from the save, then logs each upgrade-level key and value.
        SavedDataManager.LoadPlayerData();
        foreach (var keyValuePair in SavedDataManager.playerSave.playerUpgradeLevelNoGC)
        {
            Debug.Log(keyValuePair.Key + " - " + keyValuePair.Value);
        }
    }

    /// <summary>
    /// Logs the count and every key-value pair for each pending-reward collection: player
    /// resources, coins, prizes, keys and badges.
    /// </summary>
    [ContextMenu("Debug Log Pending Rewards")]
    void LogPenginRewards()
    {
        Debug.Log("PendingPlayerResources: "+SavedDataManager.playerSave.pendingRewardPlayerResource.Count);
        foreach (var pair in SavedDataManager.playerSave.pendingRewardPlayerResource)
        {
            Debug.Log(pair.Key + " - " + pair.Value);

        }

        Debug.Log("PendingCoin: " + SavedDataManager.playerSave.pendingRewardCoin.Count);
        foreach (var pair in SavedDataManager.playerSave.pendingRewardCoin)
        {
            Debug.Log(pair.Key + " - " + pair.Value);

        }
        Debug.Log("PendingPrize: " + SavedDataManager.playerSave.pendingRewardPrize.Count);
        foreach (var pair in SavedDataManager.playerSave.pendingRewardPrize)
        {
            Debug.Log(pair.Key + " - " + pair.Value);

        }
        Debug.Log("PendingKeys: " + SavedDataManager.playerSave.pendingRewardKey.Count);
        foreach (var pair in SavedDataManager.playerSave.pendingRewardKey)
        {
            Debug.Log(pair.Key + " - " + pair.Value);

        }
        Debug.Log("PendingBadges: " + SavedDataManager.playerSave.pendingRewardBadge.Count);

        foreach (var pair in SavedDataManager.playerSave.pendingRewardBadge)
        {
            Debug.Log(pair.Key + " - " + pair.Value);

        }
    }

    public void SetBGMState(bool on)
    {
        // Playback starts only when the source is not already playing, so turning music on twice
        // does not restart it; turning it off always stops it.
        if (on && !BGMAudioClip.isPlaying)
            BGMAudioClip.CDPlay();
        else if(!on)
            BGMAudioClip.Stop();
    }


    [ContextMenu("Debug Clear Currency")]
    void ClearCurrency()
    {

        // Adds the negative of each stored balance, bringing primary and premium currency to zero
        // under the Debug change type.
        PlayerStats.Instance.AddAmount(PlayerResourceType.PrimaryCurrency, -SavedDataManager.playerCoreData.primaryCurrencyAmount, PlayerResourceChangeType.Debug);
        PlayerStats.Instance.AddAmount(PlayerResourceType.PremiumCurrency, -SavedDataManager.playerCoreData.premiumCurrencyAmount, PlayerResourceChangeType.Debug);
    }

    [ContextMenu("Log Rua")]
    void LogRua()
    {
        // Reads each upgrade's value under the key "UpgradeWithResources." plus the upgrade name,
        // passing -1 as the fallback.
        Debug.Log(UpgradeType.OfflineCoinsRegenRate + " - " + SavedDataManager.playerSave.get_int("UpgradeWithResources." + UpgradeType.OfflineCoinsRegenRate, -1));
        Debug.Log(UpgradeType.OnlineCoinsRegenRate + " - " + SavedDataManager.playerSave.get_int("UpgradeWithResources." + UpgradeType.OnlineCoinsRegenRate, -1));
        Debug.Log(UpgradeType.CoinRegenLimit + " - " + SavedDataManager.playerSave.get_int("UpgradeWithResources." + UpgradeType.CoinRegenLimit, -1));
        Debug.Log(UpgradeType.BuffCountLimit + " - " + SavedDataManager.playerSave.get_int("UpgradeWithResources." + UpgradeType.BuffCountLimit, -1));
        Debug.Log(UpgradeType.XPCoinExtraXP + " - " + SavedDataManager.playerSave.get_int("UpgradeWithResources." + UpgradeType.XPCoinExtraXP, -1));


    }
}
