/*
 * Serves as the central registry for the UI. A single module instance holds scene references to
 * cameras, pages, dialogs and audio clips, and static properties read them back through Instance
 * so other code can reach them without holding its own references. Initialization hooks page
 * changes to GUI-mode updates and initializes every popup in allPopups, the popup number manager
 * and the camera field of view; actuation then computes the starting mode. It also offers a shared
 * GUI sound player, a counted screen lock, layer culling toggles and conversion between world and
 * NGUI positions.
 */
using UnityEngine;

public class GUIManager : Module<GUIManager>
{
    [SerializeField]
    [Header("Reference")]
    private UIRoot uiRoot;
    [SerializeField]
    private AudioSource guiAudioSource;
    [SerializeField]
    private Camera nguiCamera;
    [SerializeField]
    private LoadingCosmetic loadingCosmetic;
    [SerializeField]
    private Camera mainCamera;
    [SerializeField]
    private Camera frontCamera;
    [SerializeField]
    private Camera suitcaseCamera;
    [SerializeField]
    private PopupNumberManager popupNumberManager;
    [SerializeField]
    private GUIRewardDisplayManager guiRewardDisplayManager;

    [SerializeField]
    [Header("Pages")]
    private MainPage mainPage;
    [SerializeField]
    private DailyQuestPage dailyQuestPage;
    [SerializeField]
    private PrizeCollectionPage prizeCollectionPage;
    [SerializeField]
    private SlotMachinePage slotMachinePage;
    [SerializeField]
    private BadgeCollectionPage badgeCollectionPage;
    [SerializeField]
    private MachineThemePage machineThemePage;

    [SerializeField]
    [Header("Dialogs")]
    private WelcomeBackDialog welcomeBakcDialog;
    [SerializeField]
    private OptionDialog optionDialog;
    [SerializeField]
    private ExitDialog exitDialog;
    [SerializeField]
    private ExitDialogWithFreeCoin exitDialogWithFreeCoin;
    [SerializeField]
    private NotEnoughCoinDialog notEnoughCoinDialog;
    [SerializeField]
    private LevelUpDialog levelUpDialog;
    [SerializeField]
    private VIPDialog vipDialog;
    [SerializeField]
    private ChestRewardDialog chestReawrdDialog;
    [SerializeField]
    private ShopDialog shopDialog;
    [SerializeField]
    private LevelPage levelPage;
    [SerializeField]
    private PiggyBankDialog piggyBankDialog;
    [SerializeField]
    private MysteryBoxCollectDialog mysteryBoxCollectDialog;
    [SerializeField]
    private RateDialog rateDialog;
    [SerializeField]
    private IncentiveRewardDialog incentiveRewardDialog;
    [SerializeField]
    private PrizeOfferDialog prizeOfferDialog;
    [SerializeField]
    private RatePrerequisiteDialog ratePrerequisiteDialog;
    [SerializeField]
    private OfferPackDialog offerPackDialog;
    [SerializeField]
    private BadgeThemeDialog badgeThemeDialog;
    [SerializeField]
    private BadgePurchaseConfirmDialog badgePurchaseConfirmDialog;
    [SerializeField]
    private MessageDialog messageDialog;
    [SerializeField]
    private NotEnoughCashDialog notEnoughCashDialog;
    [SerializeField]
    private UpdateCompensationDialog updateCompensationDialog;


    /// <summary>
    /// Each entry gets InitializeGUIPopup once during AttemptToInitialize, in array order, so every
    /// element must be assigned.
    /// </summary>
    [SerializeField]
    [Header("Auxiliary")]
    private GUIPopup[] allPopups;

    #region Properties
    /// <summary>
    /// Like every static accessor here, this reads through Instance, so it works only once the
    /// module instance exists.
    /// </summary>
    public static UIRoot UIRoot
    {
        get { return Instance.uiRoot; }
    }

    public static Camera NGUICamera
    {
        get { return Instance.nguiCamera; }
    }

    public static LoadingCosmetic LoadingCosmetic
    {
        get { return Instance.loadingCosmetic; }
    }

    public static Camera MainCamera
    {
        get { return Instance.mainCamera; }
    }

    public static PopupNumberManager PopupNumberManager
    {
        get { return Instance.popupNumberManager; }
    }

    public static GUIRewardDisplayManager GUIRewardDisplayManager
    {
        get { return Instance.guiRewardDisplayManager; }
    }

    /// <summary>
    /// Changed only by UpdateGUIMode, and only when the computed mode differs from the stored one.
    /// </summary>
    public static GUIMode CurrentGUIMode
    {
        get;
        private set;
    }

    #region Pages

    public static MainPage MainPage
    {
        get { return Instance.mainPage; }
    }

    public static DailyQuestPage DailyQuestPage
    {
        get { return Instance.dailyQuestPage; }
    }

    public static PrizeCollectionPage PrizeCollectionPage
    {
        get { return Instance.prizeCollectionPage; }
    }

    public static SlotMachinePage SlotMachinePage
    {
        get { return Instance.slotMachinePage; }
    }

    public static BadgeCollectionPage BadgeCollectionPage
    {
        get { return Instance.badgeCollectionPage; }
    }

    public static MachineThemePage MachineThemePage
    {
        get { return Instance.machineThemePage; }
    }

    #endregion

    #region Dialogs and Popups

    public static WelcomeBackDialog WelcomeBackDialog
    {
        get { return Instance.welcomeBakcDialog; }
    }

    public static OptionDialog OptionDialog
    {
        get { return Instance.optionDialog; }
    }

    public static ExitDialogWithFreeCoin ExitDialogWithFreeCoin
    {
        get { return Instance.exitDialogWithFreeCoin; }
    }

    public static ExitDialog ExitDialog
    {
        get { return Instance.exitDialog; }
    }

    public static NotEnoughCoinDialog NotEnoughCoinDialog
    {
        get { return Instance.notEnoughCoinDialog; }
    }

    public static LevelUpDialog LevelUpDialog
    {
        get { return Instance.levelUpDialog; }
    }

    public static VIPDialog VIPDialog
    {
        get { return Instance.vipDialog; }
    }

    public static ChestRewardDialog ChestRewardDialog
    {
        get { return Instance.chestReawrdDialog; }
    }

    public static ShopDialog ShopDialog
    {
        get { return Instance.shopDialog; }
    }

    public static LevelPage LevelPage
    {
        get { return Instance.levelPage; }
    }

    public static PiggyBankDialog PiggyBankDialog
    {
        get { return Instance.piggyBankDialog; }
    }

    public static MysteryBoxCollectDialog MysteryBoxCollectDialog
    {
        get { return Instance.mysteryBoxCollectDialog; }
    }

    public static RateDialog RateDialog
    {
        get { return Instance.rateDialog; }
    }

    public static IncentiveRewardDialog IncentiveRewardDialog
    {
        get { return Instance.incentiveRewardDialog; }
    }

    public static PrizeOfferDialog PrizeOfferDialog
    {
        get { return Instance.prizeOfferDialog; }
    }

    public static RatePrerequisiteDialog RatePrerequisiteDialog
    {
        get { return Instance.ratePrerequisiteDialog; }
    }

    public static OfferPackDialog OfferPackDialog
    {
        get { return Instance.offerPackDialog; }
    }

    public static BadgeThemeDialog BadgeThemeDialog
    {
        get { return Instance.badgeThemeDialog; }
    }

    public static BadgePurchaseConfirmDialog BadgePurchaseConfirmDialog
    {
        get { return Instance.badgePurchaseConfirmDialog; }
    }

    public static MessageDialog MessageDialog
    {
        get { return Instance.messageDialog; }
    }

    public static NotEnoughCashDialog NotEnoughCashDialog
    {
        get { return Instance.notEnoughCashDialog; }
    }

    public static UpdateCompensationDialog UpdateCompensationDialog
    {
        get { return Instance.updateCompensationDialog; }
    }
    #endregion

    #endregion

    /// <summary>
    /// Subscribes UpdateGUIMode to page changes first so later page switches refresh the mode. It
    /// then initializes the popups and the number manager and sets the camera field of view, all
    /// once per initialization.
    /// </summary>
    protected override void AttemptToInitialize()
    {
        base.AttemptToInitialize();

        GUIPage.OnPageChangeEvent += UpdateGUIMode;

        for (int i = 0; i < allPopups.Length; ++i)
        {
            allPopups[i].InitializeGUIPopup();
        }

        PopupNumberManager.Initialize();

        SetAppropriateCameraFieldOfViewForAspectRatio();
    }

    protected override void AttemptToTeardown()
    {
        base.AttemptToTeardown();
    }

    /// <summary>
    /// Runs the same check a page change would, so the mode matches whatever page is already
    /// showing at actuation.
    /// </summary>
    protected override void AttemptToActuate()
    {
        base.AttemptToActuate();

        UpdateGUIMode();
    }

    /// <summary>
    /// A mode is applied only on change, so repeated page events for the same kind of page do
    /// nothing.
    /// </summary>
    private static void UpdateGUIMode()
    {
        GUIMode determinedGUIMode = DetermineCurrentGUIMode();

        if (determinedGUIMode != CurrentGUIMode)
        {
            CurrentGUIMode = determinedGUIMode;
            ApplyGUIMode(CurrentGUIMode);
        }
    }

    /// <summary>
    /// Only MainPage maps to a real mode; every other page yields Invalid, and so does a null
    /// current page, because the is test fails on null.
    /// </summary>
    private static GUIMode DetermineCurrentGUIMode()
    {
        if (GUIPage.CurrentPage is MainPage)
        {
            return GUIMode.Main;
        }

        return GUIMode.Invalid;
    }

    private static void ApplyGUIMode(GUIMode guiMode)
    {
        switch (guiMode)
        {
            case GUIMode.Main:

                break;
        }
    }

    #region Currency Buttons

    /// <summary>
    /// The two currency buttons open the same shop on different tabs: coins for primary currency,
    /// cash for premium.
    /// </summary>
    public void OnPrimaryCurrencyClick()
    {
        GUIManager.ShopDialog.Show(ShopDataType.Coin);
    }

    public void OnPremiumCurrencyClick()
    {
        GUIManager.ShopDialog.Show(ShopDataType.Cash);
    }

    #endregion

    #region Static Utility Method

    #region Audio
    /// <summary>
    /// Plays on the shared GUI source. Volume becomes 0 when sound effects are off in the saved
    /// settings, so the clip still plays but is silent. Pitch is set on the source itself and stays
    /// until the next call changes it; a call with pitch 1.5 leaves the source at 1.5.
    /// </summary>
    public static void PlayGUISound(AudioClip clip, float volume = 1.0f, float pitch = 1.0f)
    {
        GUIManager.Instance.guiAudioSource.pitch = pitch;
        GUIManager.Instance.guiAudioSource.PlayOneShot(clip, volume * (SavedDataManager.playerSave.sfxON ? 1 : 0));
    }

    /// <summary>
    /// Each clip below is a serialized field paired with a static accessor that reads it through
    /// Instance.
    /// </summary>
    [SerializeField]
    [Header("Audio")]
    private AudioClip openChestClip;
    public static AudioClip OpenChestClip
    {
        get { return Instance.openChestClip; }
    }

    [SerializeField]
    private AudioClip buttonClick;
    public static AudioClip ButtonClick
    {
        get { return Instance.buttonClick; }
    }

    [SerializeField]
    private AudioClip buttonSkilClick;
    public static AudioClip ButtonSkillClick
    {
        get { return Instance.buttonSkilClick; }
    }

    [SerializeField]
    private AudioClip upgradeClip;
    public static AudioClip UpgradeClip
    {
        get { return Instance.upgradeClip; }
    }

    [SerializeField]
    private AudioClip purchaseSuccessClip;
    public static AudioClip PurchaseSuccessClip
    {
        get { return Instance.purchaseSuccessClip; }
    }

    [SerializeField]
    private AudioClip levelUpClip;
    public static AudioClip LevelUpClip
    {
        get { return Instance.levelUpClip; }
    }

    [SerializeField]
    private AudioClip outOfCoinClip;
    public static AudioClip OutOfCoinClip
    {
        get { return Instance.outOfCoinClip; }
    }

    [SerializeField]
    private AudioClip spinWheelClip;
    public static AudioClip SpinWheelClip
    {
        get { return Instance.spinWheelClip; }
    }

    [SerializeField]
    private AudioClip bonusQuestClip;
    public static AudioClip BonusQuestClip
    {
        get { return Instance.bonusQuestClip; }
    }

    [SerializeField]
    private AudioClip smashEggClip;
    public static AudioClip SmashEggClip
    {
        get { return Instance.smashEggClip; }
    }

    [SerializeField]
    private AudioClip specialCollectClip;
    public static AudioClip SpecialCollectClip
    {
        get { return Instance.specialCollectClip; }
    }

    #endregion

    #region Culling expensive rendering to get better FPS
    /// <summary>
    /// Clears bits 14 and 15 of the main camera culling mask, so objects on layers 14 and 15 stop
    /// rendering; other layers keep their state.
    /// </summary>
    public void CullingExpensiveRendering()
    {
        mainCamera.cullingMask &= ~(1 << 14);
        mainCamera.cullingMask &= ~(1 << 15);
    }

    /// <summary>
    /// Sets the same two bits again whether or not they were cleared; other layers are untouched.
    /// </summary>
    public void ResetCulling()
    {
        mainCamera.cullingMask |= (1 << 14);
        mainCamera.cullingMask |= (1 << 15);
    }
    #endregion

    #region Screen Blocker
    /// <summary>
    /// Counts nested locks so several callers can lock the screen independently; being static, it
    /// is shared across the whole app.
    /// </summary>
    private static int m_screen_locked_counter = 0;

    /// <summary>
    /// Setting true increments and setting false decrements, never below zero, and the screen stays
    /// locked while any lock remains. Two true sets followed by one false leave the counter at 1,
    /// still locked; setting false at 0 does nothing.
    /// </summary>
    public static bool IsScreenLocked
    {
        get
        {
            return m_screen_locked_counter > 0;
        }

        set
        {
            if (value == true)
            {
                m_screen_locked_counter++;
            }
            else if (m_screen_locked_counter > 0)
            {
                m_screen_locked_counter--;
            }
        }
    }

    /// <summary>
    /// A plain flag, not counted like IsScreenLocked, so the last assignment wins.
    /// </summary>
    public static bool LockEscapeButton { get; set; }
    #endregion


    #region Position Util
    /// <summary>
    /// Maps a world point through the main camera's viewport into the NGUI camera's world space,
    /// then into this object's local space. The depth from the main camera carries over as viewport
    /// z and is zeroed at the end, so the result lies on the UI plane.
    /// </summary>
    public Vector3 WordToNGUIPosition(Vector3 wordPosition)
    {
        Vector3 viewportPosi = mainCamera.WorldToViewportPoint(wordPosition);
        Vector3 nguiPosi = nguiCamera.ViewportToWorldPoint(viewportPosi);
        nguiPosi = transform.InverseTransformPoint(nguiPosi);
        nguiPosi.z = 0;

        return nguiPosi;
    }

    /// <summary>
    /// Goes the other way. z is zeroed first, the NGUI camera gives viewport coordinates whose z is
    /// the depth from that camera, and the main camera uses that z as the distance in front of
    /// itself. Unlike WordToNGUIPosition, the input is taken as a world-space point and the result
    /// is not converted to local space.
    /// </summary>
    public Vector3 NGUIToWorldPosition(Vector3 nguiPosition)
    {
        nguiPosition.z = 0;
        Vector3 viewportPosi = nguiCamera.WorldToViewportPoint(nguiPosition);
        Vector3 graphicPosi = mainCamera.ViewportToWorldPoint(viewportPosi);

        return graphicPosi;
    }
    #endregion
    #region Prepare for tablet

    /// <summary>
    /// This should only be called once when the app is launched and ONLY ONCE.
    /// </summary>
    private void SetAppropriateCameraFieldOfViewForAspectRatio()
    {
        // Height over width: 1920 high by 1080 wide gives 1.78 and keeps 65, while 2436 high by
        // 1125 wide gives about 2.17 and uses 70. Landscape sizes give ratios below 1, so they
        // keep 65.
        float ratio = (float)mainCamera.pixelHeight / mainCamera.pixelWidth;
        float targetFOV = 65;
        if (ratio <= 1.9)
        {
            targetFOV = 65;
        }
        else
        {
            targetFOV = 70;
        }

        // The same angle goes to all three cameras so their views stay matched.
        mainCamera.fieldOfView = targetFOV;
        frontCamera.fieldOfView = targetFOV;
        suitcaseCamera.fieldOfView = targetFOV;
    }
    #endregion

    #endregion
}
