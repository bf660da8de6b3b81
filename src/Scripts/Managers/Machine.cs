/*
 * Runs a coin-pusher machine board as a Unity component. Init wires the machine to game-wide
 * events, coin drop buttons, walls, bonus timers and the coin tower door, then loads the saved
 * visual theme; Shutdown saves state and removes those subscriptions. Subclasses supply coin
 * choice and special spawns through the abstract methods, while shared helpers create items, lay
 * out the starting board, pick named or random transforms and build per-machine save keys. Themes
 * are instantiated on demand, cached by ID and parented under bound anchor transforms, and Update
 * drives a periodic release of themes left unused past an expiry and times the jackpot effect.
 * Pausing is counted, so the plow and walls resume only after every pause request has been undone.
 */
using System;
using System.Linq;
using UnityEngine;
using GameFramework;
using SGF;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Abstract base for concrete machines. Init must run before most members, because it builds the
/// named-transform cache, the coin selector and the theme state that later calls read.
/// </summary>
public abstract class Machine : MonoBehaviour
{
    /// <summary>
    /// Anchor transforms that each theme part is reparented under in ChangeTheme; they are read by
    /// index from the bound-component tool in GetBindComponents.
    /// </summary>
    private Transform m_Trans_WallLeft;
    private Transform m_Trans_WallRight;
    private Transform m_Trans_Plow;
    private Transform m_Trans_Body;
    private Transform m_Trans_JackportEffectLocation;

    /// <summary>
    /// Themes created so far, keyed by theme ID and including the current one; an entry leaves only
    /// through ReleaseObject, which also destroys its objects.
    /// </summary>
    private Dictionary<Int32, MachineTheme> m_MachineThemeMap = null;
    /// <summary>
    /// Drawing texture per theme ID, filled lazily by GetThemeDrawing and never emptied here, so a
    /// failed load stays cached as null.
    /// </summary>
    private Dictionary<Int32, Texture> m_MachineDrawing = null;
    /// <summary>
    /// Scratch lists reused by every release pass; both are cleared at the start of each pass, so
    /// their contents are only valid until the next one.
    /// </summary>
    private List<MachineTheme> m_CachedCanReleaseObjects = null;
    private List<MachineTheme> m_CachedToReleaseObjects = null;
    /// <summary>
    /// Seconds of unscaled time between release passes. With both this and m_ExpireTime at 60, a
    /// theme unspawned 30 seconds before a pass survives it and is released at the next pass, when
    /// it is 90 seconds old.
    /// </summary>
    private float m_AutoReleaseInterval = 60f;
    /// <summary>
    /// How long an unused theme must sit after its last use before a release pass takes it;
    /// float.MaxValue would disable expiry entirely in Release.
    /// </summary>
    private float m_ExpireTime = 60f;
    /// <summary>
    /// Unscaled seconds accumulated since the last release pass; Release sets it back to zero.
    /// </summary>
    private float m_AutoReleaseTime = 0f;
    /// <summary>
    /// Player level at the last theme page view, persisted in PlayerPrefs; only themes unlocking
    /// above this level count as new.
    /// </summary>
    private int lastThemePageShowLevel;
    public Action<int> OnCachedThemeCountChange;

    /// <summary>
    /// Index order 0 to 4 must match the order the components are bound on the tool, or theme parts
    /// end up under the wrong anchors.
    /// </summary>
    private void GetBindComponents(GameObject go)
    {
        var acTool = go.GetComponent<ComponentAutoBindTool>();

        m_Trans_WallLeft = acTool.GetBindComponent<Transform>(0);
        m_Trans_WallRight = acTool.GetBindComponent<Transform>(1);
        m_Trans_Plow = acTool.GetBindComponent<Transform>(2);
        m_Trans_Body = acTool.GetBindComponent<Transform>(3);
        m_Trans_JackportEffectLocation = acTool.GetBindComponent<Transform>(4);
    }

    /// <summary>
    /// Assigned only at the end of ChangeTheme, after the theme has been spawned, and null until
    /// the first ChangeTheme in InitializeTheme.
    /// </summary>
    public MachineTheme CurrentMachineTheme
    {
        get;
        private set;
    }

    /// <summary>
    /// Number of themes whose unlock level is above the level of the last theme page view and at or
    /// below the current level; OnMachineThemePageShowed sets it back to 0.
    /// </summary>
    public int CachedButNotShowedThemeCount
    {
        get;
        private set;
    }

    /// <summary>
    /// The anchors and caches must exist before ChangeTheme runs, since it reparents parts under
    /// the anchors and reads the theme map. The theme shown first is the ID stored in the player's
    /// core save data.
    /// </summary>
    private void InitializeTheme()
    {
        GetBindComponents(this.gameObject);
        this.m_MachineThemeMap = new Dictionary<Int32, MachineTheme>();
        this.m_MachineDrawing = new Dictionary<Int32, Texture>();
        this.m_CachedCanReleaseObjects = new List<MachineTheme>();
        this.m_CachedToReleaseObjects = new List<MachineTheme>();
        ChangeTheme((Int32)SavedDataManager.playerCoreData.usedThemeID);

        // Level-change recounts are hooked only when the current level is below the unlock level
        // of the last entry in the theme data list; otherwise the count set below changes only
        // through OnMachineThemePageShowed.
        if (Progression.Instance.CurrentLevel < DataManager.machineThemeDataList[DataManager.machineThemeDataList.Count - 1].unlock_level)
            Progression.on_level_change_event += CheckNewUnlockTheme;

        // Defaults to 1 when the key is absent, so on a first run every theme unlocking above
        // level 1, up to the current level, counts as new.
        lastThemePageShowLevel = PlayerPrefs.GetInt("MachineTheme::LastThemePageShowLevel", 1);
        CachedButNotShowedThemeCount = RefreshCachedTheme(lastThemePageShowLevel, Progression.Instance.CurrentLevel);
    }

    /// <summary>
    /// Level-change handler: recounts against the new level, ignores the previous one, and pushes
    /// the count to the main page badge.
    /// </summary>
    private void CheckNewUnlockTheme(int current_level, int previous_level)
    {
        CachedButNotShowedThemeCount = RefreshCachedTheme(lastThemePageShowLevel, current_level);
        GUIManager.MainPage.RefreshCachedThemeCount(CachedButNotShowedThemeCount);
    }

    /// <summary>
    /// machine theme page 顯示後需要紀錄下這個level到pref以供日後判斷,並且要refresh
    /// </summary>
    public void OnMachineThemePageShowed()
    {
        // Storing the current level makes later RefreshCachedTheme calls start from here, so only
        // themes unlocked after this view are counted.
        lastThemePageShowLevel = Progression.Instance.CurrentLevel;
        PlayerPrefs.SetInt("MachineTheme::LastThemePageShowLevel", lastThemePageShowLevel);
        CachedButNotShowedThemeCount = 0;
        GUIManager.MainPage.RefreshCachedThemeCount(CachedButNotShowedThemeCount);
    }

    /// <summary>
    /// Counts theme entries whose unlock level lies in the half-open range above startLevel up to
    /// and including endLevel. Example: start 3, end 7 and unlock levels 1, 4, 7, 9 count 4 and 7,
    /// giving 2. When endLevel is not above startLevel the result is 0.
    /// </summary>
    private int RefreshCachedTheme(int startLevel, int endLevel)
    {
        int different = 0;
        for (int i = 0; i < DataManager.machineThemeDataList.Count; i++)
        {
            int value = DataManager.machineThemeDataList[i].unlock_level;
            if (value > startLevel && value <= endLevel)
                different++;
        }
        return different;
    }

    /// <summary>
    /// Fed unscaled delta from Update, so release timing keeps running when the game's time scale
    /// is zero; once the interval is reached Release runs and resets the timer.
    /// </summary>
    private void MachineThemeUpdate(float elapseSeconds, float realElapseSeconds)
    {
        this.m_AutoReleaseTime += realElapseSeconds;

        if (this.m_AutoReleaseTime < this.m_AutoReleaseInterval)
        {
            return;
        }

        Release();
    }

    /// <summary>
    /// Swaps the visible theme. The outgoing theme is unspawned, which marks it unused and stamps
    /// its time so a later release pass can expire it. Asking for the theme that is already current
    /// unspawns and respawns the same object.
    /// </summary>
    public void ChangeTheme(Int32 themeID)
    {
        //在用时记录一下。。
        MSingletonNormal<FlurryAnalysis>.Instance.LogMachineThemeFirstUse(themeID);

        if (this.CurrentMachineTheme != null)
        {
            this.CurrentMachineTheme.UnSpawn();

            // While the jackpot effect is showing it is stopped on the outgoing theme here and
            // restarted on the incoming one below; jackportFXStratTime is left unchanged, so the
            // total duration still ends at the original time.
            if (this.isShowingJackportEffect)
            {
                this.CurrentMachineTheme.JackportFX.Stop();
                this.CurrentMachineTheme.JackportFX.gameObject.SetActive(false);
            }
        }

        MachineTheme theme = null;
        // Creation and reparenting happen only once per cached theme; a theme reused from the map
        // keeps the parent and local pose it got when first created.
        if (!this.m_MachineThemeMap.TryGetValue(themeID, out theme))
        {
            theme = MachineTheme.Create(themeID);
            this.m_MachineThemeMap.Add(themeID, theme);

            // set the location
            ResetLocation(theme.Body, this.m_Trans_Body);
            ResetLocation(theme.Plow, this.m_Trans_Plow);
            ResetLocation(theme.LeftWall, this.m_Trans_WallLeft);
            ResetLocation(theme.RightWall, this.m_Trans_WallRight);
            ResetLocation(theme.JackportFX.gameObject, this.m_Trans_JackportEffectLocation);
        }

        if (this.isShowingJackportEffect)
        {
            theme.JackportFX.gameObject.SetActive(true);
            theme.JackportFX.Play();
        }

        // The indicator texture is set on the referenced material, so every renderer sharing that
        // material shows the new theme's indicator.
        this.machineLightIndicatorMaterial.SetTexture("_MainTex", theme.LightIndicatorTexture);

        // Spawning before the assignment leaves the new current theme marked in use, which keeps
        // the release pass from taking it.
        theme.Spawn();
        this.CurrentMachineTheme = theme;
    }

    /// <summary>
    /// Parents the part under the anchor and zeroes its local pose, so the part sits exactly at the
    /// anchor and inherits the anchor's rotation and scale.
    /// </summary>
    private void ResetLocation(GameObject child, Transform parent)
    {
        var childTran = child.transform;
        childTran.SetParent(parent);
        childTran.localPosition = Vector3.zero;
        childTran.localRotation = Quaternion.identity;
        childTran.localScale = Vector3.one;
    }

    /// <summary>
    /// A theme is released when its LastUseTime is at or before now minus m_ExpireTime. With 60
    /// seconds, a theme last used 75 seconds ago qualifies and one used 40 seconds ago does not. If
    /// m_ExpireTime were float.MaxValue, expireTime would stay at DateTime.MinValue, and the filter
    /// then releases nothing.
    /// </summary>
    private void Release()
    {
        DateTime expireTime = DateTime.MinValue;
        if (this.m_ExpireTime < float.MaxValue)
        {
            expireTime = DateTime.Now.AddSeconds(-m_ExpireTime);
        }

        // The timer is reset before any work, so the next pass comes a full interval later even
        // when nothing is released.
        this.m_AutoReleaseTime = 0f;
        this.GetCanReleaseObjects(this.m_CachedCanReleaseObjects);
        List<MachineTheme> toRelease = this.DefaultReleaseThemeFilterCallback(this.m_CachedCanReleaseObjects, expireTime);

        if (toRelease == null || toRelease.Count <= 0)
        {
            return;
        }

        foreach (MachineTheme theme in toRelease)
        {
            ReleaseObject(theme);
        }
    }

    /// <summary>
    /// Fills results with every cached theme whose IsInUse is false; the current theme is spawned
    /// and so is never a candidate.
    /// </summary>
    private void GetCanReleaseObjects(List<MachineTheme> results)
    {
        if (results == null)
        {
            Debug.LogError("Results is invalid.");
        }

        results.Clear();

        foreach (var kv in this.m_MachineThemeMap)
        {
            var theme = kv.Value;

            if (theme.IsInUse) continue;

            results.Add(theme);
        }
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not skip elements, moving each expired candidate into
    /// m_CachedToReleaseObjects. It returns that shared list, which the next call overwrites, so
    /// callers must finish with it first.
    /// </summary>
    private List<MachineTheme> DefaultReleaseThemeFilterCallback(List<MachineTheme> candidateObjects, DateTime expireTime)
    {
        this.m_CachedToReleaseObjects.Clear();
        if (expireTime > DateTime.MinValue)
        {
            for (int i = candidateObjects.Count - 1; i >= 0; i--)
            {
                if (candidateObjects[i].LastUseTime <= expireTime)
                {
                    this.m_CachedToReleaseObjects.Add(candidateObjects[i]);
                    candidateObjects.RemoveAt(i);
                }
            }
        }

        return this.m_CachedToReleaseObjects;
    }

    private void ReleaseObject(MachineTheme theme)
    {
        // Removing the map entry before destroying means a later ChangeTheme for this ID builds a
        // fresh theme instead of reusing destroyed objects.
        this.m_MachineThemeMap.Remove(theme.ThemeID);
        theme.Release();
    }

    /// <summary>
    /// Loads the texture from Resources at MachineThemeTexture/theme_drawing_ followed by the ID. A
    /// null result is cached as well, so the error is logged only on the first request for that ID.
    /// </summary>
    public Texture GetThemeDrawing(Int32 themeID)
    {
        Texture result = null;
        if (!this.m_MachineDrawing.TryGetValue(themeID, out result))
        {
            string path = GameFramework.Utility.Text.Format("MachineThemeTexture/theme_drawing_{0}", themeID);
            result = Resources.Load(path) as Texture;
            if (result == null)
            {
                Debug.LogError("Machine theme drawing is null. Asset path: " + path);
            }

            this.m_MachineDrawing.Add(themeID, result);
        }
        return result;
    }


    /// <summary>
    /// One theme's set of instantiated scene objects. The constructor loads and instantiates every
    /// part at once, and the objects remain in the scene until Release destroys them.
    /// </summary>
    public class MachineTheme
    {
        private MachineTheme(Int32 themeID)
        {
            this.ThemeID = themeID;
            this.Body = this.GenerateMachinePart(AssetUtility.GetMachineBodyAssetName(themeID));
            this.Plow = this.GenerateMachinePart(AssetUtility.GetMachinePlowAssetName(themeID));
            this.LeftWall = this.GenerateMachinePart(AssetUtility.GetMachineWallAssetName(themeID));
            // The right wall is a clone of the instantiated left wall, so both walls come from one
            // asset; Machine then parents them under different anchors.
            this.RightWall = (this.LeftWall == null) ? null : UnityEngine.Object.Instantiate(this.LeftWall) as GameObject;

            string lightIndicatorTextureName = AssetUtility.GetMachineIndicatorTextureName(themeID);
            this.LightIndicatorTexture = Resources.Load(AssetUtility.GetMachineThemeAsset(lightIndicatorTextureName)) as Texture;
            // The jackpot effect is hidden right after creation; Machine enables it only while the
            // jackpot effect is showing.
            this.JackportFX = GenerateMachinePart(AssetUtility.GetMachineJackportFXAssetName(themeID)).GetComponent<Animation>();
            this.JackportFX.gameObject.SetActive(false);
        }

        public Int32 ThemeID
        {
            get;
            private set;
        }

        public GameObject Body
        {
            get;
            private set;
        }

        public GameObject Plow
        {
            get;
            private set;
        }

        public GameObject LeftWall
        {
            get;
            private set;
        }

        public GameObject RightWall
        {
            get;
            private set;
        }

        public Texture LightIndicatorTexture
        {
            get;
            private set;
        }

        public Animation JackportFX
        {
            get;
            private set;
        }

        /// <summary>
        /// Set by both Spawn and UnSpawn, so for an idle theme it holds the moment it was hidden,
        /// which is what the release expiry is measured from.
        /// </summary>
        public DateTime LastUseTime
        {
            get;
            private set;
        }

        /// <summary>
        /// True between Spawn and UnSpawn; GetCanReleaseObjects skips themes while this is set.
        /// </summary>
        public Boolean IsInUse
        {
            get;
            private set;
        }

        /// <summary>
        /// Each call loads the asset through the path from AssetUtility and instantiates a new
        /// copy, so every theme owns its own part objects.
        /// </summary>
        private GameObject GenerateMachinePart(string assetName)
        {
            GameObject result = null;
            var machineThemeObject = Resources.Load(AssetUtility.GetMachineThemeAsset(assetName));
            if (machineThemeObject == null)
            {
                Debug.LogError("Machine theme part is null. AssetName: " + assetName);
            }

            result = UnityEngine.Object.Instantiate(machineThemeObject) as GameObject;
            return result;
        }

        /// <summary>
        /// The constructor is private, so this factory is the only way to build a theme from
        /// outside the class.
        /// </summary>
        public static MachineTheme Create(Int32 themeID)
        {
            MachineTheme result = new MachineTheme(themeID);

            return result;
        }

        /// <summary>
        /// Stamps the use time, marks the theme in use and shows the four body parts; the jackpot
        /// effect is left to Machine.
        /// </summary>
        public void Spawn()
        {
            this.LastUseTime = DateTime.Now;
            this.IsInUse = true;

            this.Body.SetActive(true);
            this.Plow.SetActive(true);
            this.LeftWall.SetActive(true);
            this.RightWall.SetActive(true);
        }

        /// <summary>
        /// Hides the four parts and records the time, which starts the expiry countdown checked by
        /// the release pass.
        /// </summary>
        public void UnSpawn()
        {
            this.LastUseTime = DateTime.Now;
            this.IsInUse = false;

            this.Body.SetActive(false);
            this.Plow.SetActive(false);
            this.LeftWall.SetActive(false);
            this.RightWall.SetActive(false);
        }

        /// <summary>
        /// Destroys every part object, including the GameObject holding the jackpot animation; the
        /// null checks skip parts that are already destroyed or were never created.
        /// </summary>
        public void Release()
        {
            if (this.Body != null)
            {
                Destroy(this.Body);
            }
            if (this.Plow != null)
            {
                Destroy(this.Plow);
            }
            if (this.LeftWall != null)
            {
                Destroy(this.LeftWall);
            }
            if (this.RightWall != null)
            {
                Destroy(this.RightWall);
            }
            if (this.JackportFX != null)
            {
                Destroy(this.JackportFX.gameObject);
            }
        }
    }

    /// <summary>
    /// Static events shared by all Machine instances: the first is raised from
    /// on_drop_coin_button_listener and the second from raise_walls.
    /// </summary>
    public static event Action<Vector3> on_drop_coin_button_event;

    public static event Action OnRaiseWallEvent;

    /// <summary>
    /// Per-machine coin hooks; CreateItem resolves prefabs through get_coin_prefab_from_type.
    /// </summary>
    public abstract Coin get_random_special_coin_prefab(bool update_weights = true);
    public abstract Coin get_coin_prefab_from_type(string group_id, string item_id = null);
    public abstract void spawn_special();
    public abstract Coin handle_basic_coin_landing_conversion(Coin landed_coin);

    [SerializeField]
    protected string identifier;
    [SerializeField]
    protected Coin[] m_default_coin_prefab;
    [SerializeField]
    public ItemCollectableSaveData[] m_basic_coin_layout_data;
    [SerializeField]
    public List<ItemCollectableSaveDataCollection> m_variable_layout_data_sets;
    [SerializeField]
    private bool m_has_shake_meter;

    [SerializeField]
    protected Plow plow;
    [SerializeField]
    private CoinDropButton[] coinDropButtons;
    [SerializeField]
    protected CoinWall[] walls;
    [SerializeField]
    protected FloorFriction m_floor_friction;
    [SerializeField]
    protected CoinFriction m_coin_friction;

    //must set in the inheritted editor scripts
    [SerializeField]
    protected List<Coin> m_special_coin_types;

    [Header("Machine Indicator")]
    [SerializeField]
    private MachineIndicator premiumIndicator;

    [SerializeField]
    private MachineIndicator mysteryBoxIndicator;

    [SerializeField]
    private MachineIndicator specialCoinIndicator;

    [SerializeField]
    private TapHereIndicator tapHereIndicator;

    [SerializeField]
    private Transform indicatorTutorialLocation_TopRight;

    [SerializeField]
    private Transform indicatorTutorialLocation_BottomLeft;

    [SerializeField]
    private Material machineLightIndicatorMaterial;

    [Header("Special Effect")]
    [SerializeField]
    private CoinWaveLandingTrigger coinWaveLandingTrigger;

    [SerializeField]
    private GameObject levelUpFX;

    [Header("Audio")]
    [SerializeField]
    protected AudioSource coinAudioSource;

    [SerializeField]
    private AudioSource raiseWallAudioSource;

    [SerializeField]
    private AudioSource indicatorAudioSource;

    [Header("Coin Tower Door")]
    [SerializeField]
    private CoinTowerDoor coinTowerDoor;

    [Space(10)]
    [SerializeField]
    private Transform rewardBoxLcoations;

    /// <summary>
    /// Backing value for PremiumCoinCooldown, loaded from the player save in Init and compared with
    /// the upgrade's levels-per-coin in CanSpawnPremiumCurrencyCoin.
    /// </summary>
    private int s_premium_coin_cooldown = 0;
    /// <summary>
    /// Static, so one value is shared by all machine instances. Init sets it from BoostManager; it
    /// may be null, and every use checks for that.
    /// </summary>
    protected static TimedBoostBonusMode s_timed_boost_bonus_mode = null;

    /// <summary>
    /// Name-to-transform map filled by cache_named_transforms; the first transform registered under
    /// a name wins.
    /// </summary>
    protected Dictionary<string, Transform> m_named_transforms = new Dictionary<string, Transform>();
    /// <summary>
    /// Transforms flagged for random selection, used by get_random_transform when no names are
    /// given.
    /// </summary>
    protected List<Transform> m_random_transform_list;

    protected List<Coin> m_coin_list;

    /// <summary>
    /// Seconds of scaled game time the jackpot effect plays before Update stops it.
    /// </summary>
    private float jackportEffectDuration = 10;

    protected Machine()
    {
    }

    public bool IsFirstInit { get; set; }

    public BonusTestTimer[] BonusTestTimers { get; private set; }

    public string Identifier { get { return identifier; } }

    public Plow Plow { get { return plow; } }

    public Vector3 IndicatorTutorialPostionTopRight { get { return this.indicatorTutorialLocation_TopRight.position; } }

    public Vector3 IndicatorTutorialPostionBottomLeft { get { return this.indicatorTutorialLocation_BottomLeft.position; } }

    public Vector3 RewardBoxPosition { get { return this.rewardBoxLcoations.position; } }

    /// <summary>
    /// Setting true builds the weighted selector once; setting false keeps any selector that
    /// already exists.
    /// </summary>
    public bool SpecialCoinRubberBandingEnabled
    {
        get { return m_special_coin_rubber_banding_enabled; }
        set
        {
            m_special_coin_rubber_banding_enabled = value;
            if (value == true)
            {
                this.init_random_coin_rubber_banding_selector();
            }
        }
    }

    /// <summary>每次Init檢查是否有啟動RandomCoinSelector，會使用ABVariable value做初始化</summary>
    private bool m_special_coin_rubber_banding_enabled;

    /// <summary>
    /// The order matters here. The PremiumCoinCooldown setter pushes progress into
    /// PremiumIndicator, named transforms are cached before anything queries them, and
    /// InitializeTheme runs last. Drop button callbacks are assigned rather than added, so each
    /// button calls back only to this machine.
    /// </summary>
    public virtual void Init(float barrier_duration)
    {
        PremiumCoinCooldown = (int)SavedDataManager.playerSave.premiumCoinCooldown;
        SpecialCoinRubberBandingEnabled = ABVariables.SPECIAL_COIN_RUBBERBANDING_ENABLED.Value;

        cache_named_transforms();

        IsFirstInit = SavedDataManager.playerSave.isFirstTimeInit;
        GUIPage.OnPageChangeEvent += on_after_screen_change_listener;
        GUIPopup.OnPopupChangeEvent += on_dialog_change_listener;
        CoinConverter.on_special_coin_spawned_event += on_special_coin_spawned_listener;
        ItemStorage.on_num_coins_set_event += on_num_coins_set_listener;
        CoinBonusSystem.on_spawn_special_event += on_spawn_special_listener;
        CoinBonusSystem.on_silver_bonus_event += on_silver_bonus_listener;

        // Each drop button routes presses through on_drop_coin_button_listener, which re-raises
        // them on the static event.
        for (int i = 0; i < this.coinDropButtons.Length; i++)
        {
            this.coinDropButtons[i].init();
            this.coinDropButtons[i].on_button_down_event = on_drop_coin_button_listener;
        }

        s_timed_boost_bonus_mode = (TimedBoostBonusMode)BoostManager.get_boost(BoostType.TimedBoostBonusMode);

        if (s_timed_boost_bonus_mode != null)
        {
            s_timed_boost_bonus_mode.on_boost_active_changed_event += on_boost_active_changed_listener;
        }

        MSingletonMonoBehaviour<BonusItemsSale>.Instance.Initialize();
        MSingletonMonoBehaviour<BonusItemsManager>.Instance.Initialize();

        this.BonusTestTimers = this.GetComponentsInChildren<BonusTestTimer>();
        foreach (var bt in this.BonusTestTimers)
        {
            bt.init();
        }

        // Each non-null wall is set up with the barrier duration and then restores its saved
        // state.
        for (int i = 0; i < this.walls.Length; i++)
        {
            if (this.walls[i] != null)
            {
                this.walls[i].init(barrier_duration);
                this.walls[i].load_state();
            }
        }

        this.TapHereHidden = false;

        this.CurrentCoinTowerDoor.Initialize();

        InitializeTheme();
    }

    /// <summary>
    /// Runs only while RandomCoinSelector is null, so re-enabling does not reset weights. Subclass
    /// defaults are set first, then saved state is loaded over them under the key built from
    /// CoinSelector, and finally every special coin group is enabled.
    /// </summary>
    private void init_random_coin_rubber_banding_selector()
    {
        if (this.RandomCoinSelector == null)
        {
            float increase_factor = ABVariables.COIN_WEIGHT_REDUCTION_FACTOR.Value;
            float increase_percent = ABVariables.COIN_WEIGHT_INCREASE_PERCENT.Value;
            float increase_constant = ABVariables.COIN_WEIGHT_INCREASE_CONSTANT.Value;
            this.RandomCoinSelector = new WeightedRandomSelector(increase_factor, increase_percent, increase_constant);
            this.init_default_rubber_banding_coin_weights();
            this.RandomCoinSelector.load_state(this.build_save_key("CoinSelector"));

            foreach (Coin coin in this.m_special_coin_types)
            {
                this.RandomCoinSelector.enable_item(coin.GroupId, true);
            }
        }
    }

    /// <summary>
    /// Hook for subclasses to seed default coin weights before the saved selector state is loaded;
    /// it does nothing in the base class.
    /// </summary>
    protected virtual void init_default_rubber_banding_coin_weights()
    {

    }

    /// <summary>
    /// Includes inactive children. A duplicate name makes Dictionary.Add throw, and the exception
    /// is caught and logged; because Add comes first, the duplicate is also kept out of the random
    /// list.
    /// </summary>
    private void cache_named_transforms()
    {
        NamedTransform[] named_transforms = this.GetComponentsInChildren<NamedTransform>(true);
        m_random_transform_list = new List<Transform>();

        foreach (NamedTransform named_transform in named_transforms)
        {
            try
            {
                m_named_transforms.Add(named_transform.Name, named_transform.Transform);

                if (named_transform.AddToRandomTransformList)
                {
                    m_random_transform_list.Add(named_transform.Transform);
                }
            }
            catch (Exception e)
            {
                this.Log(e.Message);
            }
        }
    }

    /// <summary>
    /// Machine info and on-field collectables are saved before the items are discarded, so this
    /// order must stay as it is.
    /// </summary>
    public virtual void Shutdown()
    {
        this.Log("todo shutdown");

        this.save_machine_info();
        MSingletonMonoBehaviour<ItemStorage>.Instance.save_collectables_on_field();
        MSingletonMonoBehaviour<ItemStorage>.Instance.discard_all_items();

        CoinConverter.on_special_coin_spawned_event -= on_special_coin_spawned_listener;
        ItemStorage.on_num_coins_set_event -= on_num_coins_set_listener;
        CoinBonusSystem.on_spawn_special_event -= on_spawn_special_listener;
        CoinBonusSystem.on_silver_bonus_event -= on_silver_bonus_listener;

        for (int i = 0; i < this.coinDropButtons.Length; i++)
        {
            this.coinDropButtons[i].shutdown();
        }

        GUIPage.OnPageChangeEvent -= on_after_screen_change_listener;
        GUIPopup.OnPopupChangeEvent -= on_dialog_change_listener;

        for (int i = 0; i < this.walls.Length; i++)
        {
            if (this.walls[i] != null)
            {
                this.walls[i].shutdown();
            }
        }

        if (s_timed_boost_bonus_mode != null)
        {
            s_timed_boost_bonus_mode.on_boost_active_changed_event -= on_boost_active_changed_listener;
        }
    }

    /// <summary>
    /// Forwards the flag to every non-null wall.
    /// </summary>
    public void activate_flush_surface(bool on_off)
    {
        for (int i = 0; i < this.walls.Length; i++)
        {
            if (this.walls[i] != null)
            {
                this.walls[i].activate_flush_surface(on_off);
            }
        }
    }

    /// <summary>
    /// Applies the pause state to the plow and to every non-null wall's timer together.
    /// </summary>
    private void PausePlowAndWalls(bool pause)
    {
        this.Plow.Paused = pause;
        for (int i = 0; i < this.walls.Length; i++)
        {
            if (this.walls[i] != null)
            {
                this.walls[i].pause_timer(pause);
            }
        }
    }

    /// <summary>
    /// Only the first wall is read; a null first wall reports Lowering. The walls array needs at
    /// least one element.
    /// </summary>
    public CoinWall.WallState get_coin_wall_status()
    {
        if (null != walls[0])
        {
            return walls[0].CoinWallState;
        }
        else
        {
            return CoinWall.WallState.Lowering;
        }
    }

    /// <summary>
    /// Reads the first wall only; 0 is returned when it is null.
    /// </summary>
    public float get_coin_wall_remaining_time()
    {
        float result = 0;
        CoinWall wall = walls[0];
        if (null != wall)
        {
            result = wall.RemainingTime;
        }

        return result;
    }

    /// <summary>
    /// Reads the first wall only; false is returned when it is null.
    /// </summary>
    public bool get_coin_wall_paused_timer()
    {
        bool result = false;
        CoinWall wall = walls[0];
        if (null != wall)
        {
            result = wall.PausedTimer;
        }

        return result;
    }

    public WeightedRandomSelector RandomCoinSelector
    {
        get;
        private set;
    }

    /// <summary>
    /// Number of outstanding pause requests; IsPaused follows it crossing zero.
    /// </summary>
    private int m_pause_counter = 0;
    public bool IsPaused { get; private set; }
    /// <summary>
    /// pause(true) adds one request and pause(false) removes one, and the machine resumes when the
    /// count returns to 0. Example: two pauses give 2, one resume leaves 1 and still paused, a
    /// second gives 0 and resumes. clear_prior_pauses zeroes the count but resumes only when pause
    /// is false; with true it leaves the current state as it is.
    /// </summary>
    public virtual void pause(bool pause = false, bool clear_prior_pauses = false)
    {
        if (clear_prior_pauses)
        {
            this.m_pause_counter = 0;

            if (this.IsPaused && !pause)
            {
                this.PausePlowAndWalls(false);
                this.IsPaused = false;
            }
        }
        else
        {
            if (pause)
            {
                if (this.m_pause_counter == 0)
                {
                    this.PausePlowAndWalls(true);
                    this.IsPaused = true;
                }

                this.m_pause_counter++;
            }
            else
            {
                // The count never drops below 0, so an extra pause(false) just reapplies the
                // unpaused state.
                if (this.m_pause_counter > 0)
                {
                    this.m_pause_counter--;
                }

                if (this.m_pause_counter == 0)
                {
                    this.PausePlowAndWalls(false);
                    this.IsPaused = false;
                }
            }
        }
    }

    /// <summary>
    /// Raises every non-null wall, then notifies static subscribers.
    /// </summary>
    public void raise_walls()
    {
        if (AppMain.Instance.turnOnStatistic)
        {
            PerformanceTracker.Instance.coinWallCount += 1;
        }
        for (int i = 0; i < this.walls.Length; i++)
        {
            if (this.walls[i] != null)
            {
                this.walls[i].raise();
            }
        }

        if (Machine.OnRaiseWallEvent != null)
        {
            Machine.OnRaiseWallEvent();
        }
    }

    /// <summary>
    /// Does nothing when sound effects are off or the clip is already playing. The delay is in
    /// scaled seconds, since WaitForSeconds follows the time scale.
    /// </summary>
    public void PlayRaiseWallSound(float delay)
    {
        if (SavedDataManager.playerSave.sfxON && !this.raiseWallAudioSource.isPlaying)
        {
            StartCoroutine(this.DelayRaiseWallAudio(delay));
        }
    }

    private IEnumerator DelayRaiseWallAudio(float delay)
    {
        yield return new WaitForSeconds(delay);
        this.raiseWallAudioSource.CDPlay();
    }

    /// <summary>
    /// Returning to the main page clears every pause at once, while each change to another page
    /// adds one pause.
    /// </summary>
    protected virtual void on_after_screen_change_listener()
    {
        if (GUIPage.CurrentPage is MainPage)
        {
            this.pause(false, true);
        }
        else if (GUIPage.CurrentPage != null)
        {
            this.pause(true, false);
        }
    }

    /// <summary>
    /// Acts only while the main page is current: each change with popups open adds one pause, and a
    /// change with none open clears them all.
    /// </summary>
    private void on_dialog_change_listener()
    {
        if (GUIPage.CurrentPage is MainPage)
        {
            if (GUIPopup.ActivatedPopupCount > 0)
            {
                this.pause(true, false);
            }
            else
            {
                this.pause(false, true);
            }
        }
    }

    /// <summary>
    /// Guarded by IsFirstInit, which Init loads from the save, so the board is laid out once per
    /// save; save_machine_info then persists the flag.
    /// </summary>
    public void first_time_init()
    {
        if (IsFirstInit)
        {
            return;
        }

        IsFirstInit = true;

        this.setup_game_board(false);
        this.save_machine_info();
    }

    private void on_boost_active_changed_listener(bool active)
    {
    }

    /// <summary>
    /// Returns null for an empty or null list. The integer Random.Range excludes its maximum, so
    /// every element can be picked.
    /// </summary>
    protected static Coin get_random_coin_from_list(List<Coin> coin_list)
    {
        if (coin_list == null || coin_list.Count == 0)
        {
            return null;
        }

        return coin_list[UnityEngine.Random.Range(0, coin_list.Count)];
    }

    public ItemCollectable CreateItem(string group_id, string item_id, bool display_only = false, bool isCoinWave = false)
    {
        if (display_only)
        {
            // A "Box" item ID is looked up with an empty item ID instead; this prefab is returned
            // without creating an instance.
            Coin coin = this.get_coin_prefab_from_type(group_id, item_id == "Box" ? string.Empty : item_id);
            if (coin == null)
            {
                return null;
            }

            var coin_go = coin.gameObject;
            if (coin_go == null)
            {
                return null;
            }

            // Returns the component on the prefab itself; no scene object is created for
            // display-only requests.
            return coin_go.GetComponent<ItemCollectable>();
        }

        Coin item_coin = this.get_coin_prefab_from_type(group_id, item_id == "Box" ? string.Empty : item_id);
        if (item_coin == null)
        {
            return null;
        }

        // Non-display items are instantiated at the origin with no rotation; the caller positions
        // them.
        var item = Coin.instantiate_coin(item_coin.gameObject,Vector3.zero, Quaternion.identity);
        if (item == null)
        {
            return null;
        }

        // Coin-wave items start as not landed; all others count as already landed.
        item.HasLanded = !isCoinWave;

        // Only the Basic group's Box gets its item ID restored and its box collider enabled; every
        // other item has the collider disabled.
        if (group_id == "Basic" && item_id == "Box")
        {
            item.ItemId = "Box";
            item.enable_box_collider(true);
        }
        else
        {
            item.enable_box_collider(false);
        }
        return item;
    }

    protected virtual void on_special_coin_spawned_listener(string coin_type, string coin_group, Coin.CoinSpawnType spawn_type)
    {
    }

    public virtual void save_machine_info()
    {
        this.Log("todo save machine info");

        // Copies the first-init flag into the player save, then has each non-null wall save its
        // own state.
        SavedDataManager.playerSave.isFirstTimeInit = this.IsFirstInit;

        for (int i = 0; i < this.walls.Length; i++)
        {
            if (this.walls[i] != null)
            {
                this.walls[i].save_state();
            }
        }
    }

    /// <summary>
    /// The variable layout is added only when the starting layout is non-empty and
    /// spawn_only_basic_coins is false.
    /// </summary>
    public void setup_game_board(bool spawn_only_basic_coins = false, int index = -1)
    {
        if (this.StartingBasicCoinLayoutData != null && this.StartingBasicCoinLayoutData.Length > 0)
        {
            foreach (ItemCollectableSaveData save_data in this.StartingBasicCoinLayoutData)
            {
                // The basic-only filter matches on the save data's string form starting with
                // Coin.Basic.
                if (!spawn_only_basic_coins || save_data.ToString().StartsWith("Coin.Basic."))
                {
                    ItemCollectable item = save_data.get_item();
                    MSingletonMonoBehaviour<ItemStorage>.Instance.add_item_collectable(item);
                }
            }
            if (!spawn_only_basic_coins)
            {
                // the index of variable layout to use
                if (index == -1)
                {
                    // not specified by script caller, use AB Variable value instead
                    index = ABVariables.STARTING_LAYOUT_INDEX.Value;
                }

                if (this.VariableLayoutDataSets != null
                    && this.VariableLayoutDataSets.Count > 0)
                {
                    // An index out of range falls back to the first set; for example, with three
                    // sets, index 5 uses set 0.
                    if (!this.VariableLayoutDataSets.is_index_valid(index))
                    {
                        index = 0;
                    }

                    ItemCollectableSaveData[] variable_layout_data = this.VariableLayoutDataSets[index].CollectableSaveData;

                    if (variable_layout_data != null
                        && variable_layout_data.Length > 0)
                    {
                        foreach (ItemCollectableSaveData save_data in variable_layout_data)
                        {
                            ItemCollectable item = save_data.get_item();
                            MSingletonMonoBehaviour<ItemStorage>.Instance.add_item_collectable(item);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear search of m_coin_list for the first coin with a matching ID; null when there is none.
    /// </summary>
    public GameObject get_coin_prefab(ItemCollectableID id)
    {
        Coin coin = this.m_coin_list.FirstOrDefault(x => x.ItemCollectableID == id);
        if (coin == null)
        {
            return null;
        }

        return coin.gameObject;
    }

    public GameObject GetCoinPrefabByID(string id)
    {
        Coin coin = this.m_coin_list.FirstOrDefault(x => x.DataID == id);
        if (coin == null)
        {
            return null;
        }

        return coin.gameObject;
    }

    protected virtual void on_num_coins_set_listener(int total_coins)
    {
        if (null != this.m_floor_friction)
        {
            this.m_floor_friction.set_total_coins(total_coins);
        }

        if (null != this.m_coin_friction)
        {
            this.m_coin_friction.set_total_coins(total_coins);
        }
    }

    protected void on_drop_coin_button_listener(Vector3 intersection_point_vector3)
    {
        if (Machine.on_drop_coin_button_event != null)
        {
            Machine.on_drop_coin_button_event(intersection_point_vector3);
        }
    }

    protected virtual void on_spawn_special_listener()
    {
    }

    public GameObject get_default_coin_prefab()
    {
        return this.m_default_coin_prefab[0].gameObject;
    }

    /// <summary>
    /// Unknown names return the machine's own transform instead of null; get_random_transform uses
    /// that value to drop unknown names.
    /// </summary>
    public Transform get_named_transform(string transform_name)
    {
        Transform t = null;

        if (m_named_transforms.TryGetValue(transform_name, out t))
        {
            return t;
        }

        return this.transform;
    }

    /// <summary>
    /// With no names, picks from the whole random list; otherwise picks among the names that
    /// resolve. Repeated names weigh more: with A, A and B all known, A is chosen two times in
    /// three. Null is returned when nothing qualifies.
    /// </summary>
    public Transform get_random_transform(string[] transform_names = null)
    {
        List<Transform> temp_list = new List<Transform>();

        if (transform_names == null || transform_names.Length == 0)
        {
            if (m_random_transform_list.Count == 0)
            {
                return null;
            }

            temp_list = m_random_transform_list;
        }
        else
        {
            for (int i = 0; i < transform_names.Length; i++)
            {
                Transform t = get_named_transform(transform_names[i]);

                if (t != transform)
                {
                    temp_list.Add(t);
                }
            }

            if (temp_list.Count == 0)
            {
                return null;
            }
        }

        int rand = UnityEngine.Random.Range(0, temp_list.Count);
        return temp_list[rand];
    }

    /// <summary>
    /// Used to create machine specific PlayerSave data that exists for EACH machine, EACH slot
    /// Should use build_save_id_general when creating data that is for respective machines but for ALL slots
    /// Should use build_save_key when creating data that SHOULD NOT have ANY machine or slot data association
    /// </summary>
    /// <param name="suffix">e.g. string "WallState", can also pass in PlayerPrefab strings</param>
    /// <returns></returns>
    protected string build_save_key(string suffix)
    {
        // For example, identifier X and suffix WallState give Machine.X.WallState.
        return get_save_key(this.Identifier, suffix);
    }

    private static string get_save_key(string machine_identifier, string suffix)
    {
        return string.Format("Machine.{0}.{1}", machine_identifier, suffix);
    }

    /// <summary>
    /// Roll for chance of bonus change.
    /// Automatically multiplies chance by timed boost wheel if one is currently active.
    /// </summary>
    protected bool can_change_basic_to_silver_on_landing()
    {
        // The chance is the upgrade value times the boost factor, which is 1 without a boost,
        // clamped to 0..1. Example: 0.2 times 3 gives 0.6; 0.5 times 3 gives 1.5, which clamps to
        // 1, so every roll converts.
        float factor_spawn_multiplier = s_timed_boost_bonus_mode != null ? s_timed_boost_bonus_mode.ActiveFactorSilverCoinSpawnRate : 1f;
        float change_chance = Progression.Instance.GetUpgradePropertyByType(UpgradeType.CoinsTurnIntoSilverCoins);

        return Utility.get_random_chance_from_0_to_1(Mathf.Clamp01(change_chance * factor_spawn_multiplier));
    }

    protected virtual void on_silver_bonus_listener()
    {
    }

    public void PlayCoinSound(AudioClip clip, float volume = 1.0f)
    {
        // With sound effects off the volume is multiplied by 0, so the clip still plays, silently.
        this.coinAudioSource.PlayOneShot(clip, volume * (SavedDataManager.playerSave.sfxON ? 1 : 0));
    }

    public void PlayIndicatorAudio()
    {
        if (SavedDataManager.playerSave.sfxON && !this.indicatorAudioSource.isPlaying)
        {
            this.indicatorAudioSource.CDPlay();
        }
    }

    private bool isShowingJackportEffect = false;
    private float jackportFXStratTime;

    /// <summary>
    /// Ignored while already showing, so repeated triggers do not extend the duration; it needs
    /// CurrentMachineTheme to be set.
    /// </summary>
    [ContextMenu("Debug Excute jackpot effect")]
    public void ShowJackportEffect()
    {
        if (isShowingJackportEffect)
        {
            return;
        }

        this.isShowingJackportEffect = true;

        CurrentMachineTheme.JackportFX.gameObject.SetActive(true);
        CurrentMachineTheme.JackportFX.Play();
        jackportFXStratTime = Time.time;
    }

    public bool TapHereHidden
    {
        get
        {
            // Reads false when no indicator is assigned, and writes are ignored then.
            return this.tapHereIndicator != null && this.tapHereIndicator.TapHereHidden;
        }

        set
        {
            if (this.tapHereIndicator != null)
            {
                this.tapHereIndicator.TapHereHidden = value;
            }
        }
    }

    public MachineIndicator PremiumIndicator { get { return this.premiumIndicator; } }

    public MachineIndicator MysteryBoxIndicator { get { return this.mysteryBoxIndicator; } }

    public MachineIndicator SpecialCoinIndicator { get { return this.specialCoinIndicator; } }

    public CoinWaveLandingTrigger CoinWaveLandingTrigger { get { return this.coinWaveLandingTrigger; } }

    public MachineNames MachineNameEnum
    {
        get
        {
            // Enum.Parse throws when Identifier is not a MachineNames member.
            return (MachineNames)(Enum.Parse(typeof(MachineNames), Identifier));
        }
    }

    public ItemCollectableSaveData[] StartingBasicCoinLayoutData { get { return this.m_basic_coin_layout_data; } }

    public List<ItemCollectableSaveDataCollection> VariableLayoutDataSets { get { return this.m_variable_layout_data_sets; } }

    public virtual float BoxColliderDropChance
    {
        get
        {
            // The chance is 30 below 50 coins, 60 for 50 to 54, 80 for 55 to 59 and 100 from 60;
            // for example, 57 coins give 80.
            int numCoins = MSingletonMonoBehaviour<ItemStorage>.Instance.NumCoinsOnBoard;

            float result = 30;
            if (numCoins > 59)
            {
                result = 100;
            }
            else if (numCoins > 54)
            {
                result = 80;
            }
            else if (numCoins > 49)
            {
                result = 60;
            }

            return Mathf.Clamp(result, 0, 100);
        }
    }

    public bool HasShakeMeter { get { return m_has_shake_meter; } }

    protected bool CanSpawnPremiumCurrencyCoin
    {
        get
        {
            // The cast truncates the upgrade value, and anything below 1 becomes 1. Example: 2.7
            // becomes 2, so a cooldown of 2 allows a spawn.
            int levels_per_premium_coin = (int)Progression.Instance.GetUpgradePropertyByType(UpgradeType.PremiumCoinAppearMoreOften);
            if (levels_per_premium_coin < 1)
            {
                levels_per_premium_coin = 1;
            }

            return this.PremiumCoinCooldown >= levels_per_premium_coin;
        }
    }

    protected int PremiumCoinCooldown
    {
        get
        {
            return this.s_premium_coin_cooldown;
        }

        set
        {
            this.s_premium_coin_cooldown = value;
            // Progress is the cooldown over the upgrade value, clamped to 0..1; for example, 3
            // over 5 gives 0.6 on the premium indicator.
            float progress = Mathf.Clamp01((float)s_premium_coin_cooldown / Progression.Instance.GetUpgradePropertyByType(UpgradeType.PremiumCoinAppearMoreOften));

            this.PremiumIndicator.UpdateProgressIndicator(progress);
        }
    }

    public virtual void UpdateSpecialSpawnDisplay(ItemCollectable item)
    {
    }

    public virtual void ResetSpecialSpawnIndicator()
    {
    }

    public void ExecuteLevelUpRewardFX(Vector3 position)
    {
        // Takes the effect from the spawn pool, places it at the given x and z with y flattened to
        // 0, and resets the rotation.
        var go = MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Spawn(this.levelUpFX, true) as GameObject;

        go.transform.position = new Vector3(position.x, 0, position.z);
        go.transform.rotation = Quaternion.identity;

        go.SetActive(true);
    }

    private void Update()
    {
        // Release timing uses unscaled delta, while the jackpot check below uses scaled Time.time.
        MachineThemeUpdate(Time.deltaTime, Time.unscaledDeltaTime);

        if (this.isShowingJackportEffect)
        {
            // After jackportEffectDuration seconds the effect is stopped on whichever theme is
            // current, which may be a theme swapped in since it started.
            if (Time.time - jackportFXStratTime >= jackportEffectDuration)
            {
                CurrentMachineTheme.JackportFX.Stop();
                CurrentMachineTheme.JackportFX.gameObject.SetActive(false);
                this.isShowingJackportEffect = false;
            }
        }
    }

    public CoinTowerDoor CurrentCoinTowerDoor
    {
        get { return this.coinTowerDoor; }
    }
}
