/*
 * Drives the main game screen's HUD: currency widgets, level bar, shake meter, coin-income popup,
 * the left column of feature buttons, the pull-down option panel and its slot-machine entry.
 * AttemptInitializeGUIPopup subscribes to game-system events, wires the button clicks and records
 * the left column's Y slots, and it must run before any Set…ButtonState call because those read
 * the slot list. Show refreshes every indicator from the managers and subscribes to player
 * resource changes, which GUIHideComplete removes again. Most feature buttons hide this page and
 * open another page with ShowMainPage as its close callback, so control comes back through
 * Show(true). isOptionShowing is shared by the option panel, the slot hint and the handlers that
 * close the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using Com.Scores.Ads;
using AK;

public class MainPage : GUIPage
{
	/// <summary>
	/// Anchor transforms whose local positions are exposed through the read-only accessors below.
	/// </summary>
	[Header("Tutorial Location")]
	[SerializeField] private Transform primaryCurrencyIconLocation;
	[SerializeField] private Transform primaryCurrencyLocation;
	[SerializeField] private Transform premiumCurrencyIconLocation;
	[SerializeField] private Transform shakeButtonLocation;
	[SerializeField] private Transform giantCoinButtonLocation;
	[SerializeField] private Transform coinWallButtonLocation;
	[SerializeField] private Transform coinShowerButtonLocation;
	[SerializeField] private Transform dailyQuestButtonLocation;
	[SerializeField] private Transform piggyBankButtonLocation;
	[SerializeField] private Transform prizeButtonLocation;
	[SerializeField] private Transform badgeButtonLocation;
	[SerializeField] private Transform levelProgressLocation;

	[Header("Reference")]
	[SerializeField] private WidgetPlayerResource widgetPrimary;
	[SerializeField] private WidgetPlayerResource widgetPremium;
	[SerializeField] private UILabel label_CoinIncrement;
	[SerializeField] private GUILevelProgressBar levelProgressBar;
	[SerializeField] private UIProgressBar onlineRegenProgress;
	[SerializeField] private UISprite sprite_shakePinterMeter;
	/// <summary>
	/// Sprite names indexed by shake level in OnShakeLevelChangeEvent, so with these four defaults
	/// the level passed there must lie in 0 to 3.
	/// </summary>
	[SerializeField] private string[] shake_bar_sprite = new string[] { "shake_b", "shake_g", "shake_y", "shake_r" };
	/// <summary>
	/// OnShakeLevelChangeEvent addresses indices 0 to 4, so this array needs at least five entries.
	/// </summary>
	[SerializeField] private ParticleSystem[] shakeParticles;
	[SerializeField] private UISprite sprite_Full;

	[Header("Top Buttons")]
	[SerializeField] private UIButton button_PrimaryCurrency;
	[SerializeField] private UIButton button_PremiumCurrency;
	[SerializeField] private UIButton button_Level;
	[SerializeField] private UIButton button_PiggyBank;
	[SerializeField] private UIFlowLightCtl piggyBankFlowLightCtrl;

	[Header("Right Buttons")]
	[SerializeField] private UIButton button_Shake;
	[SerializeField] private SkillButtonManager skillButtonManager;
	[SerializeField] private Transform rightBonusButton;

	[Header("Left Buttons")]
	[SerializeField] private UIButton button_DailyQuest;
	[SerializeField] private UILabel label_ChestCount;
	[SerializeField] private GameObject gameobject_availabelChest;
	[SerializeField] private Animation anim_DailyButton;
	[SerializeField] private UILabel label_DailyQuestTimeRemaining;
	[SerializeField] private GameObject gameobject_DailyQuestTimer;
	[SerializeField] private UIButton button_Prize;
	[SerializeField] private UILabel label_PrizeQuestCount;
	[SerializeField] private GameObject gameobject_PrizeQuestCount;
	[SerializeField] private UILabel label_LimitedPrizeCountdown;
	[SerializeField] private GameObject gameobject_LimitedPrizeCountdown;
	[SerializeField] private UIButton button_Badge;
	[SerializeField] private GameObject gameobject_availabelChestBadge;
	[SerializeField] private UILabel label_ChestCountBadge;
	[SerializeField] private Transform leftBonusButtons;
	[SerializeField] private GUIDailyQuestButton guiDailyQuestButton;
	[SerializeField] private UIButton button_MachineTheme;
	[SerializeField] private UILabel label_CachedThemeCount;

	[Header("Option Panel")]
	[SerializeField] private UIButton button_OpenOption;
	[SerializeField] private UISprite sprite_SlotHint;
	[SerializeField] private UIButton button_CloseOption;
	[SerializeField] private UISprite sprite_Close; 
	[SerializeField] private UISprite sprite_CloseBG; 
	[SerializeField] private Transform transform_Option; 
	[SerializeField] private UIPanel optionPanel;
	[SerializeField] private UIButton button_Anywhere;
	[SerializeField] private UISprite sprite_SlotLock;
	[SerializeField] private UILabel label_slotSpinsCount;
	[SerializeField] private GameObject gameobject_SlotAvailable;
	[SerializeField] private UIButton button_Slot;
	[SerializeField] private UIButton button_VIP;
	[SerializeField] private UISprite sprite_vipIcon;

	[SerializeField] private UIButton button_RateUs;
	[SerializeField] private UIButton button_Setting;
	[SerializeField] private UIButton button_LevelSecond;
	[SerializeField] private UIButton button_Shop;
	/// <summary>
	/// optionPanelOutEase is used when ShowOption slides the panel into view, and optionPanelInEase
	/// when HideOption slides it away.
	/// </summary>
	[SerializeField] private AnimationCurve optionPanelInEase;
	[SerializeField] private AnimationCurve optionPanelOutEase;



	[Header("Bonus Buttons")]
	[SerializeField]
	private BonusItemSlideInButton[] bonusButtons;

	/// <summary>
	/// Buttons slid in and out by the cosmetic show and hide animations; list order sets the
	/// stagger order.
	/// </summary>
	[SerializeField]
	private List<Transform> animationButtonsRight;

	[SerializeField]
	private List<Transform> animationButtonsLeft;

	[Header("FX")]
	[SerializeField] private ParticleSystem fx_PrizeButton;
	[SerializeField] private ParticleSystem fx_BadgeButton;
	[SerializeField] private ParticleSystem fx_PiggyBank;
	
	// For those left buttons
	private List<float> leftButtonYAxis;
	/// <summary>
	/// Left buttons that have been shown at least once, kept sorted by priority. SortLeftButton
	/// places the i-th entry on leftButtonYAxis[i] and the bonus group on the next slot. Entries
	/// are only ever added in this class, never removed.
	/// </summary>
	private List<ButtonLocation> leftActivateButtons;

	// For those right buttons
	private List<float> rightButtonYAxis;
	/// <summary>
	/// Right-side counterpart, maintained by SortRightButton, which both adds and removes entries.
	/// </summary>
	private List<ButtonLocation> rightActiveButtons;

	/// <summary>
	/// Pairs a button with its ordering key; CompareButtonPriority sorts ascending, so a lower
	/// priority takes an earlier Y slot.
	/// </summary>
	private class ButtonLocation
	{
		public int priority;
		public Transform button;

		public ButtonLocation(int priority, Transform button)
		{
			this.priority = priority;
			this.button = button;
		}
	}


	/// <summary>
	/// Number of coin-income popup coroutines still waiting out their three seconds; the label is
	/// cleared only when this drops to zero or below.
	/// </summary>
	private int m_display_coin_income_counter = 0;
	/// <summary>
	/// Running sum of coins collected while any popup coroutine is pending, shown as the +N label.
	/// </summary>
	private int coinIncrementAmount;

	/// <summary>
	/// Debounce flag: while set, further piggy bank deposits do not replay the effect until
	/// ResetPiggyBankAddedFX runs.
	/// </summary>
	private bool isPiggyBankAddedFXShowing;

	/// <summary>
	/// True from the start of ShowOption until HideOption begins. It is set immediately rather than
	/// at tween end, so repeated clicks during the slide are ignored.
	/// </summary>
	private bool isOptionShowing = false;

	#region Cosmetic Animtion
	[Header("Cosmetic Animtion")]
	[SerializeField] private float showDuration = 0.5f;
	[SerializeField] private float showDelay = 0.04f;
	[SerializeField] private float hideDuration = 0.5f;
	[SerializeField] private float hideDelay = 0.04f;
	#endregion

	#region Accessors
	public WidgetPlayerResource WidgetPrimary {
		get {
			return widgetPrimary;
		}
	}

	public WidgetPlayerResource WidgetPremium {
		get {
			return widgetPremium;
		}
	}

	public BonusItemSlideInButton[] BonusButtons {
		get {
			return bonusButtons;
		}
	}

	public SkillButtonManager SkillButtonManager {
		get {
			return skillButtonManager;
		}
	}

	public Transform PrizeButtonLocation {
		get {
			return prizeButtonLocation;
		}
	}

	public Transform BadgeButtonLocation {
		get {
			return badgeButtonLocation;
		}
	}

	/// <summary>
	/// These accessors return localPosition, which is relative to each anchor's own parent, so
	/// callers must place things in that same parent space.
	/// </summary>
	public Vector3 LevelProgressLocation {
		get {
			return levelProgressLocation.localPosition;
		}
	}

	public Vector3 PrimaryCurrencyIconLocation {
		get {
			return primaryCurrencyIconLocation.localPosition;
		}
	}

	public Vector3 PremiumCurrencyIconLocation {
		get {
			return premiumCurrencyIconLocation.localPosition;
		}
	}

	public Vector3 PrimaryCurrencyLocation {
		get {
			return primaryCurrencyLocation.localPosition;
		}
	}

	public Vector3 ShakeButtonLocation {
		get {
			return shakeButtonLocation.localPosition;
		}
	}

	public Vector3 GiantCoinButtonLocation {
		get {
			return giantCoinButtonLocation.localPosition;
		}
	}

	public Vector3 CoinWallButtonLocation {
		get {
			return coinWallButtonLocation.localPosition;
		}
	}

	public Vector3 CoinShowerButtonLocation {
		get {
			return coinShowerButtonLocation.localPosition;
		}
	}

	public Vector3 DailyQuestButtonLcoation {
		get {
			return dailyQuestButtonLocation.localPosition;
		}
	}

	public Vector3 PiggyBankButtonLocation {
		get {
			return piggyBankButtonLocation.localPosition;
		}
	}

	public UIButton ButtonDailyQuest {
		get {
			return button_DailyQuest;
		}
	}

	public UIButton ButtonPiggyBank {
		get {
			return button_PiggyBank;
		}
	}

	public GUIDailyQuestButton GUIDailyQuestButton {
		get {
			return guiDailyQuestButton;
		}
	}

	/// <summary>
	/// Set true in GUIShowComplete and cleared at the start of HideGUIPopup.
	/// </summary>
	public bool IsShowingAnimationComplete { get; private set; }

	#endregion

	protected override void AttemptInitializeGUIPopup()
	{
		base.AttemptInitializeGUIPopup();

		// These static event subscriptions are not removed anywhere in this class, so running this
		// initialization again would add every handler a second time.
		CoinManager.on_coin_collected_event += on_coin_collected_listener;
		CoinTowerCreator.on_coin_tower_collected_event += on_coin_tower_collect_listener;

		RegenManager.on_regen_timer_update_event += UpdateRegenTimer;

		ShakeSystem.on_shake_points_changed_event += OnShakePointChangeEvent;
		ShakeSystem.on_shake_level_changed_event += OnShakeLevelChangeEvent;

		Progression.OnVipLevelChangeEvent += UpdateVipIcon;

		EventDelegate.Add(button_Shake.onClick, OnShakeButtonClick);
		EventDelegate.Add(button_Slot.onClick, OnSlotMachinePageButtonClick);
		EventDelegate.Add(button_VIP.onClick, OnVIPButtonClick);
		EventDelegate.Add(button_PrimaryCurrency.onClick, GUIManager.Instance.OnPrimaryCurrencyClick);
		EventDelegate.Add(button_PremiumCurrency.onClick, GUIManager.Instance.OnPremiumCurrencyClick);
		EventDelegate.Add(button_Level.onClick, OnLevelButtonClick);
		EventDelegate.Add(button_DailyQuest.onClick, OnDialyQuestButtonClick);
		EventDelegate.Add(button_Prize.onClick, OnPrizeButtonClick);
		EventDelegate.Add(button_Badge.onClick, OnBadgeButtonClick);
		EventDelegate.Add(button_PiggyBank.onClick, OnPiggyBankButtonClick);
		EventDelegate.Add(button_MachineTheme.onClick, OnMachineThemeButtonClick);
		EventDelegate.Add(button_OpenOption.onClick, ShowOption);
		EventDelegate.Add(button_CloseOption.onClick, HideOption);
		EventDelegate.Add(button_Anywhere.onClick, HideOption);

		EventDelegate.Add(button_RateUs.onClick, OnRateUSButtonClick);
		EventDelegate.Add(button_Setting.onClick, OnSettingButtonClick);
		EventDelegate.Add(button_LevelSecond.onClick, OnLevelButtonClick);
		EventDelegate.Add(button_Shop.onClick, OnShopButtonClick);

		levelProgressBar.Initialize();

		skillButtonManager.Initialize();

		SetPrizeQuestCountdownState(true);

		// The Y slots must be recorded before the Set…ButtonState calls below, because those call
		// SortLeftButton, which indexes this list. The slots are taken in the order daily quest,
		// prize, badge, machine theme, bonus group. That gives five slots for at most four sorted
		// buttons plus the bonus group.
		leftButtonYAxis = new List<float>();
		leftButtonYAxis.Add(button_DailyQuest.transform.localPosition.y);
		leftButtonYAxis.Add(button_Prize.transform.localPosition.y);
		leftButtonYAxis.Add(button_Badge.transform.localPosition.y);
		leftButtonYAxis.Add(button_MachineTheme.transform.localPosition.y);
		leftButtonYAxis.Add(leftBonusButtons.localPosition.y);

		leftActivateButtons = new List<ButtonLocation> ();

		// The right column starts with a single slot, the bonus button's own Y.
		rightButtonYAxis = new List<float>();
		rightButtonYAxis.Add(rightBonusButton.localPosition.y);

		rightActiveButtons = new List<ButtonLocation> ();

		// With tutorials on, the left buttons and the piggy bank are revealed by progress. The
		// daily quest button appears from level 3, prize and machine theme once the first prize
		// has been collected, badge when BadgeManager reports it unlocked, and piggy bank from
		// level 7. With tutorials off none of these calls run, and the buttons keep their scene
		// state.
		if (TutorialManager.TutorialsEnabled) {
			bool showDailyQuestButton = Progression.Instance.CurrentLevel >= 3;
			bool showPrizeButton = SavedDataManager.playerSave.firstTimeCollectPrize;
			bool showBadgeButton = Progression.Instance.CurrentLevel >= 6;
			bool showMachineThemButton = showPrizeButton;
			SetDailyQuestButtonState(showDailyQuestButton, false);
			SetPrizeButtonState(showPrizeButton, false);
			SetBadgeButtonState(!BadgeManager.Instance.IsLocked);
			SetMachineThemeButtonState(showMachineThemButton, false);

			bool showPigBankButton = Progression.Instance.CurrentLevel >= 7;
			SetPiggyBankButtonState(showPigBankButton, false);

			// When none of the four flags holds, the bonus group is put directly on the first
			// slot.
			if (!showDailyQuestButton && !showPrizeButton && !showBadgeButton && !showMachineThemButton)
			{
				leftBonusButtons.SetLocalPosY(leftButtonYAxis[0]);
			}
		}

		guiDailyQuestButton.Initialize();

		widgetPrimary.Actuate();
		widgetPremium.Actuate();

		PiggyBankManager.OnCoinAddedToPiggyBankEvent += ShowPiggyBankAddedFX;

		button_OpenOption.gameObject.SetActive(true);

		Progression.Instance.onCurrentLevelChangeEvent += OnCurrentLevelChangeListener;

		// The option panel starts closed: hidden, close sprite off, background transparent, and
		// the sliding container parked at Y 224. The container's parent is lined up on X with the
		// open button.
		optionPanel.gameObject.SetActive(false);

		sprite_Close.gameObject.SetActive(false);
		sprite_CloseBG.alpha = 0f;
		transform_Option.SetLocalPosY(224);

		transform_Option.transform.parent.SetLocalPosX(button_OpenOption.transform.localPosition.x);
	}

	private void OnShakeButtonClick()
	{
		ShakeSystem.Instance.shake_points_button_pressed_receiver();
	}

	/// <summary>
	/// The slot machine is locked below level 6 only while tutorials are enabled. Otherwise the
	/// page hides first, and the slot page opens in the hide-complete callback with ShowMainPage as
	/// its way back.
	/// </summary>
	private void OnSlotMachinePageButtonClick()
	{
		if (!TutorialManager.TutorialsEnabled || Progression.Instance.CurrentLevel >= 6)
		{
			HideGUIPopup(delegate ()
			{
				GUIManager.SlotMachinePage.Show(ShowMainPage);
			});

			FlurryAnalysis.Instance.LogMainButtonEvent("MainButton_Slot");

			// HideGUIPopup has already called HideOption, so this call returns at once because
			// isOptionShowing is already false.
			HideOption ();
		}
		else
		{
			GUIManager.MessageDialog.Show("Message", "Slot Machine Unlock 6.");
		}
	}

	/// <summary>
	/// The VIP dialog opens on top without hiding this page.
	/// </summary>
	private void OnVIPButtonClick()
	{

		GUIManager.VIPDialog.Show ();

		FlurryAnalysis.Instance.LogMainButtonEvent("MainButton_VIP");

		HideOption ();
	}

	/// <summary>
	/// Shared by the top level button and the second level button in the option panel.
	/// </summary>
	private void OnLevelButtonClick()
	{
		HideGUIPopup(delegate()
		{
			GUIManager.LevelPage.Show(ShowMainPage);
		});

		FlurryAnalysis.Instance.LogMainButtonEvent("MainButton_Level");
	}

	/// <summary>
	/// Waits a fixed 0.5 s after starting the hide, rather than using the hide callback, before
	/// opening the daily quest page. The prize, badge, piggy bank and machine theme buttons follow
	/// the same pattern.
	/// </summary>
	private void OnDialyQuestButtonClick()
	{
		HideGUIPopup();

		AK.Timer.Register(0.5f, delegate() {
			DailyQuestManager.Instance.OnShowDailyQuestPageReciever(ShowMainPage);
		});

		FlurryAnalysis.Instance.LogMainButtonEvent("MainButton_Quest");
	}

	private void OnPrizeButtonClick()
	{
		// Clicks are ignored while a mystery box animation is running, so the page is not hidden
		// in the middle of it.
		if (MysteryBoxManager.Instance.IsMysteryBoxAnimating)
			return;

		HideGUIPopup();

		AK.Timer.Register (0.5f, delegate() {
			GUIManager.PrizeCollectionPage.Show (ShowMainPage);
		});

		FlurryAnalysis.Instance.LogMainButtonEvent("MainButton_Prize");
	}

	private void OnBadgeButtonClick()
	{
		HideGUIPopup();

		AK.Timer.Register (0.5f, delegate() {
			GUIManager.BadgeCollectionPage.Show (ShowMainPage);
		});
	}

	/// <summary>
	/// Return callback handed to every page opened from here; passing true also shows the ad
	/// banner.
	/// </summary>
	private void ShowMainPage()
	{
		Show(true);
	}

	private void OnPiggyBankButtonClick()
	{
		HideGUIPopup();

		AK.Timer.Register(0.5f, delegate() {
			GUIManager.PiggyBankDialog.Show (ShowMainPage);
		});

		FlurryAnalysis.Instance.LogMainButtonEvent("MainButton_PiggyBank");
	}

	/// <summary>
	/// Does nothing when the piggy bank button is not active in the hierarchy, so a hidden button
	/// keeps whatever light state it had. Passing true plays the flow light; false stops it while
	/// its GameObject is briefly switched off and back on.
	/// </summary>
	public void UpdatePigDisplayState(bool useFlowLight)
	{
		if (!button_PiggyBank.gameObject.activeInHierarchy)
			return;
		
		piggyBankFlowLightCtrl.Initialize();
		
		if (useFlowLight)
		{
			piggyBankFlowLightCtrl.PlayFlow();
		}
		else
		{
			piggyBankFlowLightCtrl.gameObject.SetActive(false);
			piggyBankFlowLightCtrl.StopFlow();
			piggyBankFlowLightCtrl.gameObject.SetActive(true);
		}
	}

	private void OnMachineThemeButtonClick()
	{
		HideGUIPopup();
		
		AK.Timer.Register(0.5f, delegate() {
			GUIManager.MachineThemePage.Show (ShowMainPage);
		});

		FlurryAnalysis.Instance.LogMainButtonEvent("MainButton_MahcineTheme");
	}

	/// <summary>
	/// Refreshes the whole HUD from the managers each time the page is shown. Resetting the coin
	/// counter means any popup coroutines still pending will also see a value at or below zero and
	/// clear the label.
	/// </summary>
	public void Show(bool showBanner)
	{
		ShowInternal();

		if (showBanner)
			Platform.ShowAdsBanner();

		PendingRewardManager.Instance.HandlePendingRewards();

		UpdateVipIcon ();

		levelProgressBar.Show();

		m_display_coin_income_counter = 0;

		// Calls the shake handlers directly with the current values to sync the meter; the handler
		// ignores the transaction type.
		OnShakePointChangeEvent(ShakeSystem.Instance.GetShakeMeterPercent(), ShakeSystem.ShakePointsTransactionType.Debug);
		OnShakeLevelChangeEvent((int) ShakeSystem.Instance.CurrentShakeLevel);

		UpdateDailyQuestButtonState();
		UpdateAvailableTierCount();
		UpdateBadgeButtonState();

		// Subscribed on every Show and removed in GUIHideComplete, so resource updates are handled
		// only between a show and the next completed hide.
		PlayerStats.on_player_resource_changed_event += OnPlayerResourcesChangedListener;

		levelProgressBar.Actuate();

		UpdatePigDisplayState(PiggyBankManager.Instance.IsFull);

		UpdateSlotHint();

		RefreshCachedThemeCount(MachineManager.CurrentMachine.CachedButNotShowedThemeCount);
	}

	/// <summary>
	/// The chest badge and button animation follow the chest count. The timer object is shown only
	/// once all quests are completed, whatever the chest count.
	/// </summary>
	public void UpdateDailyQuestButtonState()
	{
		if (DailyQuestManager.Instance.AvailableChest > 0)
		{
			gameobject_availabelChest.SetActive(true);
			anim_DailyButton.enabled = true;
			label_ChestCount.text = DailyQuestManager.Instance.AvailableChest.ToString();
		}
		else
		{
			gameobject_availabelChest.SetActive(false);
			anim_DailyButton.enabled = false;
		}

		gameobject_DailyQuestTimer.SetActive(DailyQuestManager.Instance.AreQuestsCompleted);
	}

	public void UpdateBadgeButtonState()
	{
		if (BadgeManager.Instance.AvailableChest > 0)
		{
			gameobject_availabelChestBadge.SetActive(true);
			label_ChestCountBadge.text = BadgeManager.Instance.AvailableChest.ToString();
		}
		else
		{
			gameobject_availabelChestBadge.SetActive(false);
		}
	}

	/// <summary>
	/// Count badge on the prize button; zero or negative counts hide it.
	/// </summary>
	public void UpdateAvailableTierCount()
	{
		int numberOFTier = PrizeManager.Instance.NumTierAvailableCollection;

		if (numberOFTier > 0)
		{
			gameobject_PrizeQuestCount.SetActive(true);
			label_PrizeQuestCount.text = numberOFTier.ToString();
		}
		else
		{
			gameobject_PrizeQuestCount.SetActive(false);
		}
	}

	/// <summary>
	/// Passing true hides the limited-prize countdown and false shows it; initialization starts it
	/// hidden.
	/// </summary>
	public void SetPrizeQuestCountdownState(bool isExpired)
	{
		gameobject_LimitedPrizeCountdown.SetActive(!isExpired);
	}

	public void UpdateLimitedPrizeQuestTimerRemaining(string timeRemaining)
	{
		label_LimitedPrizeCountdown.text = timeRemaining.ToString();
	}

	/// <summary>
	/// Clears the show-complete flag before the base hide starts and closes the option panel, so
	/// every page switch from here also retracts the panel.
	/// </summary>
	public override void HideGUIPopup(Action onHideCompleteCallback = null)
	{
		IsShowingAnimationComplete = false;

		base.HideGUIPopup(onHideCompleteCallback);

		HideOption ();
	}

	protected override void GUIShowComplete()
	{
		base.GUIShowComplete();

		IsShowingAnimationComplete = true;

	}

	private void GUIShowComplete_ForAnimation()
	{
		GUIShowComplete();

	}

	/// <summary>
	/// Pairs with the subscription made in Show.
	/// </summary>
	protected override void GUIHideComplete()
	{
		base.GUIHideComplete();

		PlayerStats.on_player_resource_changed_event -= OnPlayerResourcesChangedListener;
	}

	private void GUIHideComplete_ForAnimation()
	{
		GUIHideComplete();
		
	}

	private void on_coin_collected_listener(Coin coin, int coins_earned, bool rescued_from_gutter)
	{
		pop_up_coin_income(coins_earned);
	}

	private void on_coin_tower_collect_listener(int coin_amount)
	{
		pop_up_coin_income(coin_amount);
	}

	private void pop_up_coin_income(int amount)
	{
		StartCoroutine(pop_up_coin_income_coroutine(amount));
	}

	/// <summary>
	/// Each collection adds to a shared total and schedules its own 3 s expiry; the label clears
	/// only when the last pending popup expires. Example: 5 coins at t=0 and 3 at t=1 show +5, then
	/// +8. At t=3 the counter drops to 1 and +8 stays; at t=4 it reaches 0 and the label empties.
	/// </summary>
	IEnumerator pop_up_coin_income_coroutine(int amount)
	{
		m_display_coin_income_counter++;
		this.coinIncrementAmount += amount;
		label_CoinIncrement.text = "+" + this.coinIncrementAmount;

		yield return new WaitForSeconds(3);
		
		m_display_coin_income_counter--;

		if(m_display_coin_income_counter <= 0)
		{
			this.coinIncrementAmount = 0;
			label_CoinIncrement.text = string.Empty;
		}
	}

	/// <summary>
	/// A time of -1 empties the bar; otherwise the bar fills as the remaining time falls. Example:
	/// OnlineRegenRate 60 and time 15 give 1 - 15/60 = 0.75. The float cast keeps the division from
	/// truncating to 0.
	/// </summary>
	private void UpdateRegenTimer(int time)
	{
		if (time == -1)
		{
			onlineRegenProgress.value = 0;
		}
		else
		{  
			float value = 1 - (float)time / RegenManager.Instance.OnlineRegenRate;
			onlineRegenProgress.value = value;
		}
	}

	private void OnShakePointChangeEvent(float percent, ShakeSystem.ShakePointsTransactionType shakeChangeType)
	{
		sprite_shakePinterMeter.fillAmount = percent;
	}

	/// <summary>
	/// Levels 1 to 3 switch on progressively more particle effects, and level 3 also shows the full
	/// sprite. Any other level, including 0, turns all five effects off. The full sprite is cleared
	/// first, so only level 3 leaves it on.
	/// </summary>
	private void OnShakeLevelChangeEvent(int shakeLevel)
	{
		sprite_shakePinterMeter.spriteName = shake_bar_sprite[shakeLevel];

		sprite_Full.gameObject.SetActive(false);
		if (shakeLevel == 1)
		{
			shakeParticles[0].gameObject.SetActive(true);
			shakeParticles[1].gameObject.SetActive(false);
			shakeParticles[2].gameObject.SetActive(false);
			shakeParticles[3].gameObject.SetActive(false);
			shakeParticles[4].gameObject.SetActive(false);
		}
		else if (shakeLevel == 2)
		{
			shakeParticles[0].gameObject.SetActive(false);
			shakeParticles[1].gameObject.SetActive(true);
			shakeParticles[2].gameObject.SetActive(false);
			shakeParticles[3].gameObject.SetActive(false);
			shakeParticles[4].gameObject.SetActive(true);

		}
		else if (shakeLevel == 3)
		{
			shakeParticles[0].gameObject.SetActive(false);
			shakeParticles[1].gameObject.SetActive(true);
			shakeParticles[2].gameObject.SetActive(true);
			shakeParticles[3].gameObject.SetActive(true);
			shakeParticles[4].gameObject.SetActive(true);

			sprite_Full.gameObject.SetActive(true);
		}
		else
		{
			shakeParticles[0].gameObject.SetActive(false);
			shakeParticles[1].gameObject.SetActive(false);
			shakeParticles[2].gameObject.SetActive(false);
			shakeParticles[3].gameObject.SetActive(false);
			shakeParticles[4].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Only slot machine spin changes are handled; the label and hint are read from saved data, not
	/// from delta.
	/// </summary>
	private void OnPlayerResourcesChangedListener(PlayerResourceType playerResourceType, int delta, PlayerResourceChangeType change_type)
	{
		if (playerResourceType == PlayerResourceType.SlotMachineSpins) {
			label_slotSpinsCount.text = SavedDataManager.playerCoreData.slotMachineSpins.ToString ();

			UpdateSlotHint ();
		}
	}

	/// <summary>
	/// Slides active buttons to local X 0 with a staggered OutBack ease; an inactive button is
	/// skipped without using up a delay step. Example: with showDelay 0.04 and the second list
	/// entry inactive, the first and third entries start at 0 s and 0.04 s.
	/// </summary>
	private void ShowAnimation_Cosmetic()
	{
		int counter = 0;

		for(int i = 0; i < animationButtonsRight.Count; i++)
		{
			if(animationButtonsRight[i].gameObject.activeInHierarchy)
			{
				animationButtonsRight[i].DOLocalMoveX(0, showDuration, false).SetDelay(showDelay * counter).SetEase(Ease.OutBack);
				counter++;
			}
		}

		counter = 0;

		for(int i = 0; i < animationButtonsLeft.Count; i++)
		{
			if(animationButtonsLeft[i].gameObject.activeInHierarchy)
			{
				animationButtonsLeft[i].DOLocalMoveX(0, showDuration, false).SetDelay(showDelay * counter).SetEase(Ease.OutBack);
				counter++;
			}
		}
	}

	/// <summary>
	/// Mirrors the show animation. Each list is walked from the end so the last button leaves
	/// first; right buttons move to X 200 and left ones to X -200 with InBack.
	/// </summary>
	private void HideAnimation_Cosmetic()
	{
		int counter = 0;

		for(int i = animationButtonsRight.Count - 1; i >= 0; i--)
		{
			if(animationButtonsRight[i].gameObject.activeInHierarchy)
			{
				animationButtonsRight[i].DOLocalMoveX(200, hideDuration, false).SetDelay(hideDelay * counter).SetEase(Ease.InBack);
				counter++;			
			}
		}

		counter = 0;

		for(int i = animationButtonsLeft.Count - 1; i >= 0; i--)
		{
			if(animationButtonsLeft[i].gameObject.activeInHierarchy)
			{
				animationButtonsLeft[i].DOLocalMoveX(-200, hideDuration, false).SetDelay(hideDelay * counter).SetEase(Ease.InBack);
				counter++;
			}
		}
	}

	private void UpdateVipIcon()
	{
		sprite_vipIcon.spriteName = Progression.Instance.CurrentVIPData.icon;
	}

	public void UpdateQuestTimeRemaining(string timeRemaining)
	{
		label_DailyQuestTimeRemaining.text = timeRemaining.ToString();
	}

	/// <summary>
	/// Reactivates the GameObject if needed, then hands the hierarchy to
	/// GameHelper.ChangeChildLayer with layer 5; DeactuatePopup does the same with layer 17. Each
	/// one also forwards to the daily quest button.
	/// </summary>
	protected override void ActivePopup()
	{
		if (!gameObject.activeInHierarchy) {
			gameObject.SetActive (true);
		}

		GameHelper.ChangeChildLayer(transform, 5);
		guiDailyQuestButton.OnActivate();
	}
	
	protected override void DeactuatePopup()
	{
		GameHelper.ChangeChildLayer(transform, 17);
		guiDailyQuestButton.OnDeactivate();
	}

	/// <summary>
	/// An animated show of an already active button returns early, so the slide and tutorial do not
	/// replay. A show registers the button with SortLeftButton at priority 1, while a hide only
	/// deactivates it. The slide runs from X -200 to 0 in 0.3 s on unscaled time and then offers
	/// the daily quest tutorial.
	/// </summary>
	public void SetDailyQuestButtonState(bool show, bool doAnimation = false)
	{
		if (show && doAnimation)
		{
			if (button_DailyQuest.gameObject.activeSelf)
				return;
		}

		if (show)
		{
			SortLeftButton(button_DailyQuest.transform, 1);
		}

		button_DailyQuest.gameObject.SetActive(show);

		if (show && doAnimation)
		{
			button_DailyQuest.transform.SetLocalPosX(-200);
			button_DailyQuest.transform.DOLocalMoveX(0, 0.3f, false).OnComplete(ShowDailyQuestButtonTutorial).SetUpdate(true);
		}
	}

	/// <summary>
	/// Works like the daily quest setter at priority 2, but it has no early return, so an animated
	/// show of an active button replays the slide. No tutorial follows.
	/// </summary>
	public void SetPrizeButtonState(bool show, bool doAnimation = false)
	{
		if (show)
		{
			SortLeftButton(button_Prize.transform, 2);
		}

		button_Prize.gameObject.SetActive(show);

		if (show && doAnimation)
		{
			button_Prize.transform.SetLocalPosX(-200);
			button_Prize.transform.DOLocalMoveX(0, 0.3f, false);
		}
	}

	/// <summary>
	/// Priority 3 in the left column; no tutorial on completion.
	/// </summary>
	public void SetBadgeButtonState(bool show, bool doAnimation = false)
	{
		if (show && doAnimation)
		{
			if (button_Badge.gameObject.activeSelf)
				return;
		}

		if (show)
		{
			SortLeftButton(button_Badge.transform, 3);
		}

		button_Badge.gameObject.SetActive(show);

		if (show && doAnimation)
		{
			button_Badge.transform.SetLocalPosX(-200);
			button_Badge.transform.DOLocalMoveX(0, 0.3f, false);
		}
	}

	/// <summary>
	/// Priority 5; the gap after 3 does not matter, because only relative order decides the slot.
	/// </summary>
	public void SetMachineThemeButtonState(bool show, bool doAnimation = false)
	{
		if (show && doAnimation)
		{
			if (button_MachineTheme.gameObject.activeSelf)
				return;
		}

		if (show)
		{
			SortLeftButton(button_MachineTheme.transform, 5);
		}

		button_MachineTheme.gameObject.SetActive(show);

		if (show && doAnimation)
		{
			button_MachineTheme.transform.SetLocalPosX(-200);
			button_MachineTheme.transform.DOLocalMoveX(0, 0.3f, false);
		}
	}

	/// <summary>
	/// Refreshes the flow light before changing visibility, so the refresh is skipped while the
	/// button is still inactive. The piggy bank is not part of the left column sort. An animated
	/// show scales it from 0 to 1 with a bounce on unscaled time, then offers its tutorial.
	/// </summary>
	public void SetPiggyBankButtonState(bool show, bool doAnimation = false)
	{
		UpdatePigDisplayState(PiggyBankManager.Instance.IsFull);

		if (show && doAnimation)
		{
			if (button_PiggyBank.gameObject.activeSelf)
				return;
		}

		button_PiggyBank.gameObject.SetActive(show);

		if (show && doAnimation)
		{
			button_PiggyBank.transform.transform.localScale = Vector3.zero;
			button_PiggyBank.transform.DOScale(1, 0.5f).SetEase(Ease.OutBounce).OnComplete(ShowPiggyBankTutorial).SetUpdate(true);
		}
	}

	/// <summary>
	/// Adds the button once, re-sorts by priority and reassigns slots from the recorded Y list,
	/// then parks the bonus group on the next free slot. Example: with prize (2) and badge (3)
	/// active, prize takes slot 0, badge slot 1 and the bonus group slot 2. With all four left
	/// buttons registered, the bonus group uses slot 4, the last recorded Y.
	/// </summary>
	private void SortLeftButton(Transform newTransform, int targetIndex)
	{
		if (!leftActivateButtons.Exists(b => b.button == newTransform))
			leftActivateButtons.Add(new ButtonLocation(targetIndex, newTransform));
		leftActivateButtons.Sort(CompareButtonPriority);

		for (int i = 0; i < leftActivateButtons.Count; i++)
		{
			leftActivateButtons[i].button.SetLocalPosY(leftButtonYAxis[i]);
		}

		leftBonusButtons.SetLocalPosY (leftButtonYAxis [leftActivateButtons.Count]);
	}

	/// <summary>
	/// Finds any existing entry for the button, adds one when asked to and none exists, or removes
	/// it when told not to keep it. It then re-sorts and repositions like the left version, with
	/// the bonus button on the slot after the last active one.
	/// </summary>
	private void SortRightButton(Transform newTransform, int targetIndex , bool addToActiveList)
	{
		ButtonLocation oldLocation = null;
		for (int i = 0; i < rightActiveButtons.Count; i++)
		{
			if (rightActiveButtons[i].button == newTransform)
			{
				oldLocation = rightActiveButtons[i];
			}
		}

		if (addToActiveList)
		{
			if (oldLocation == null)
			{
				rightActiveButtons.Add(new ButtonLocation(targetIndex, newTransform));
			}
		}
		else
		{
			if (oldLocation != null)
				rightActiveButtons.Remove(oldLocation);
		}
			
		rightActiveButtons.Sort(CompareButtonPriority);

		for (int i = 0; i < rightActiveButtons.Count; i++)
		{
			rightActiveButtons[i].button.SetLocalPosY(rightButtonYAxis[i]);
		}

		rightBonusButton.SetLocalPosY(rightButtonYAxis[rightActiveButtons.Count]);
	}

	/// <summary>
	/// Sorts ascending by priority. Ties have no guaranteed order, because List.Sort is not stable.
	/// </summary>
	private int CompareButtonPriority(ButtonLocation b1, ButtonLocation b2)
	{
		return b1.priority.CompareTo(b2.priority);
	}

	/// <summary>
	/// Shown only if the tutorial manager has no record of it. Showing it also marks the login
	/// quest completed and closes the option panel.
	/// </summary>
	private void ShowDailyQuestButtonTutorial()
	{
		if (!TutorialManager.Instance.get_has_been_shown(TutorialManager.DailyQuestTutorial))
		{
			TutorialManager.Instance.show_tutorial(TutorialManager.DailyQuestTutorial, null);
			DailyQuestManager.Instance.SetLoginQuestCompleted();
			HideOption ();
		}
	}
	
	private void ShowPiggyBankTutorial()
	{
		if (!TutorialManager.Instance.get_has_been_shown(TutorialManager.PiggyBankTutorial))
		{
			TutorialManager.Instance.show_tutorial(TutorialManager.PiggyBankTutorial, null);
			HideOption ();
		}
	}

	public void ShowCollectPrizeFX()
	{
		fx_PrizeButton.Play();
	}

	public void ShowCollectBadgeFX()
	{
		fx_BadgeButton.Play();
	}

	/// <summary>
	/// Plays the deposit effect and turns it toward 60 degrees on Z over 1.5 s. Further deposits
	/// within the next second are ignored; after that, ResetPiggyBankAddedFX stops the effect and
	/// restores the rotation.
	/// </summary>
	private void ShowPiggyBankAddedFX()
	{
		if (!isPiggyBankAddedFXShowing)
		{
			fx_PiggyBank.Play();
			fx_PiggyBank.transform.DOLocalRotate(new Vector3(0, 0, 60), 1.5f);

			AK.Timer.Register(1.0f, ResetPiggyBankAddedFX);

			isPiggyBankAddedFXShowing = true;
		}
	}

	private void ResetPiggyBankAddedFX()
	{
		fx_PiggyBank.Stop();
		fx_PiggyBank.transform.localRotation = Quaternion.identity;
		isPiggyBankAddedFXShowing = false;
	}

	private void OnRateUSButtonClick()
	{
		HideOption ();
		Platform.Rating ();
	}

	private void OnSettingButtonClick()
	{
		HideOption ();
		GUIManager.OptionDialog.Show ();
	}

	private void OnShopButtonClick()
	{
		HideOption ();
		GUIManager.ShopDialog.Show (ShopDataType.Free);
	}

	/// <summary>
	/// Opens the panel by sliding the container to Y 29 over 0.3 s. The panel sits at depth -1
	/// during the slide and switches to 1 once it reaches Y 29. The open button is disabled, and
	/// the close and anywhere buttons stay hidden until the slide completes, so the close controls
	/// cannot be used mid-slide.
	/// </summary>
	private void ShowOption()
	{
		if (isOptionShowing)
			return;

		sprite_Close.gameObject.SetActive (true);
		DOTween.To(() => sprite_CloseBG.alpha, x => sprite_CloseBG.alpha = x, 1, 0.2f).SetEase(Ease.OutBack);

		optionPanel.depth = -1;
		optionPanel.gameObject.SetActive (true);
		button_OpenOption.enabled = false;
		button_CloseOption.gameObject.SetActive (false);
		button_Anywhere.gameObject.SetActive (false);
		transform_Option.DOLocalMoveY (29, 0.3f).OnUpdate(delegate() {
				if (transform_Option.localPosition.y <= 29)
				{
					optionPanel.depth = 1;
				}
		}
		).OnComplete (delegate() {
			button_CloseOption.gameObject.SetActive (true);
			button_Anywhere.gameObject.SetActive (true);
		}
		).SetEase(optionPanelOutEase);

		UpdateSlotButtonSate ();
		isOptionShowing = true;
		UpdateSlotHint ();
	}

	/// <summary>
	/// Closes the panel by sliding the container to Y 600; only when the slide completes is the
	/// panel deactivated and the open button re-enabled. isOptionShowing is cleared immediately, so
	/// the slot hint can reappear at once and a second call returns early.
	/// </summary>
	public void HideOption()
	{
		if (!isOptionShowing)
			return;

		sprite_Close.gameObject.SetActive (false);
		DOTween.To(() => sprite_CloseBG.alpha, x => sprite_CloseBG.alpha = x, 0, 0.2f);

		optionPanel.depth = -1;
		button_OpenOption.enabled = false;
		button_CloseOption.gameObject.SetActive (false);
		button_Anywhere.gameObject.SetActive (false);
		float destination = 600;
		transform_Option.DOLocalMoveY (destination, 0.3f).SetEase(optionPanelInEase)
		.OnComplete (delegate() {
			optionPanel.gameObject.SetActive (false);
			button_OpenOption.enabled = true;
		}
		);
		isOptionShowing = false;
		UpdateSlotHint ();
	}

	/// <summary>
	/// Keeps the slot lock and hint in step with level changes.
	/// </summary>
	void OnCurrentLevelChangeListener(int currentLevel)
	{
		UpdateSlotButtonSate ();
		UpdateSlotHint ();
	}

	/// <summary>
	/// Below level 6 the lock sprite shows and the spin badge is hidden. From level 6 the badge
	/// shows only when there are spins, and only then is the count label rewritten.
	/// </summary>
	private void UpdateSlotButtonSate()
	{
		bool reachUnlockLevel = Progression.Instance.CurrentLevel >= 6;

		sprite_SlotLock.gameObject.SetActive (!reachUnlockLevel);

		if (reachUnlockLevel)
		{
			bool hasSpins = SavedDataManager.playerCoreData.slotMachineSpins > 0;
			if (hasSpins) {
				label_slotSpinsCount.text = SavedDataManager.playerCoreData.slotMachineSpins.ToString ();
			}
			gameobject_SlotAvailable.SetActive (hasSpins);
		}
		else
		{
			gameobject_SlotAvailable.SetActive (false);
		}
	}

	/// <summary>
	/// The hint is always hidden while the option panel is open; otherwise it needs level 6 and at
	/// least one spin.
	/// </summary>
	private void UpdateSlotHint()
	{
		if (isOptionShowing) {
			sprite_SlotHint.gameObject.SetActive (false);
			return;
		}

		bool reachUnlockLevel = Progression.Instance.CurrentLevel >= 6;
		if (reachUnlockLevel) {
			bool hasSpins = reachUnlockLevel && SavedDataManager.playerCoreData.slotMachineSpins > 0;
			sprite_SlotHint.gameObject.SetActive (hasSpins);
		} else {
			sprite_SlotHint.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// The count label shows only for positive counts.
	/// </summary>
	public void RefreshCachedThemeCount(int themeCount)
	{
		label_CachedThemeCount.gameObject.SetActive(themeCount > 0);
		if (themeCount > 0) {
			label_CachedThemeCount.text = themeCount.ToString();
		}
	}

	/// <summary>
	/// ContextMenu entries let these checks be run from the component's menu in the Unity editor.
	/// Each builds a MainPageTest, and the multi-step ones run as coroutines on this page.
	/// </summary>
	[ContextMenu("03_TestShowRightBonusButton")]
	private void TestShowRightBonusButton()
	{
		MainPageTest test = new MainPageTest ();

		test.TestShowRightBonusButton ();
	}

	[ContextMenu("04_TestHideRightBonusButton")]
	private void TestHideRightBonusButton()
	{
		MainPageTest test = new MainPageTest ();

		test.TestHideRightBonusButton ();
	}

	[ContextMenu("05_TestShowActiveBoostButtonThenShowRightBonus")]
	private void TestShowActiveBoostButtonThenShowRightBonus()
	{
		MainPageTest test = new MainPageTest ();

		StartCoroutine (test.TestShowActiveBoostButtonThenShowRightBonus ());
	}
	
	[ContextMenu("06_TestShowRightBonusThenShowActiveBoostButton")]
	private void TestShowRightBonusThenShowActiveBoostButton()
	{
		MainPageTest test = new MainPageTest ();

		StartCoroutine (test.TestShowRightBonusThenShowActiveBoostButton ());
	}

	[ContextMenu("07_TestHideActiveBoostButtonThenHideRightBonus")]
	private void TestHideActiveBoostButtonThenHideRightBonus()
	{
		MainPageTest test = new MainPageTest ();

		StartCoroutine (test.TestHideActiveBoostButtonThenHideRightBonus ());
	}
	
	[ContextMenu("08_TestHideRightBonusThenHideActiveBoostButton")]
	private void TestHideRightBonusThenHideActiveBoostButton()
	{
		MainPageTest test = new MainPageTest ();

		StartCoroutine (test.TestHideRightBonusThenHideActiveBoostButton ());
	}
}
