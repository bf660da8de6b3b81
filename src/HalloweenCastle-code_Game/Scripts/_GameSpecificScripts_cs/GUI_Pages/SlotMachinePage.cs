/*
 * Runs a three-bar slot machine page. A spin press spends slot spins, or when the player is out of
 * spins it opens a rewarded video or buys a spin with premium currency. The three bars then start
 * with staggered delays, and 0.3 s later a weighted result is drawn from the data list and each
 * bar is told which symbol to land on. Bars stop in the order 3, 2, 1, and each stop calls
 * SlotBarAnimComplete, which starts the next bar's end animation. The last stop starts a coroutine
 * that waits for isReadyToProcessSpinResult, then pays out: small rewards are credited at once,
 * while large coin or cash wins wait behind a Collect button. SpinComplete unlocks the machine and
 * HUD again, and the flags isActive, spinning and spinCompleted carry the state between these
 * callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AK;
using DG.Tweening;

public class SlotMachinePage : GUIPage
{
	#region Events

	/// <summary>
	/// Raised only when a press actually starts a paid spin, not for presses that are ignored or
	/// redirected to video or purchase.
	/// </summary>
	public event System.Action OnSpinButtonClicked;
	/// <summary>
	/// Static; raised at the start of SpinComplete, before the machine is reactivated.
	/// </summary>
	public static event System.Action OnSpinComplete;
	/// <summary>
	/// Static; raised first in activateWinSequence, before any reward is granted or shown.
	/// </summary>
	public static event System.Action OnGiveRewardEvent;

	#endregion

	#region Const Data

	// non identical
	// Coin 32, Cash 32, spin 32, guard 4
	public static readonly int[] WEIGHTS_NON_IDENTICAL_SYMBOLS = new int[] { 32, 32, 32, 4 };

	// identical
	// Coin 28, Cash 28, spin 28, guard 16
	public static readonly int[] WEIGHTS_IDENTICAL_SYMBOLS = new int[] { 28, 28, 28, 16 };

	#endregion

	#region SerializeFields

	/// <summary>
	/// Symbol order on every bar. Its enum values are copied into barSymbolsIndex for bar setup,
	/// and symbolToIndex searches it to turn a result symbol into a bar position.
	/// </summary>
	[SerializeField]
	private SlotSymbol[] barSymbols;

	/// <summary>
	/// Searched by clip name in GetSlotBarAnimationLength.
	/// </summary>
	[SerializeField]
	private AnimationClip[] slotBarAnimationClips;

	/// <summary>
	/// Bar 3 starts first and stops first; bar 1 starts last and stops last (see StartSpin and
	/// SlotBarAnimComplete).
	/// </summary>
	public SlotBarManager _slotBar1;

	public SlotBarManager _slotBar2;

	public SlotBarManager _slotBar3;

	/// <summary>
	/// Entry 0 is the end animation for bars 3 and 2. Bar 1 uses an index drawn from the weight
	/// arrays, so this needs at least as many entries as those arrays have weights (four).
	/// </summary>
	public string[] endAnimationsNames;

	[SerializeField]
	private Transform rewardLocation;

	[SerializeField]
	private UISprite sprite_VideoSign;

	/// <summary>
	/// go_Available and go_Purchase are always toggled as a pair by UpdateSpinButtonState; Purchase
	/// shows only when the player is out of spins and no video placement is available.
	/// </summary>
	[SerializeField]
	private GameObject go_Available;

	[SerializeField]
	private GameObject go_Purchase;

	[Header("Buttons")]
	[SerializeField]
	private UIButton button_Spin;

	[SerializeField]
	private UIButton button_PrimaryCurrency;

	[SerializeField]
	private UIButton button_PremiumCurrency;

	/// <summary>
	/// Filled from slotPurchasePrice during initialisation.
	/// </summary>
	[SerializeField]
	private UILabel label_SlotSpinPurchasePrice;
	
	/// <summary>
	/// Hidden at initialisation; shown only for large coin or cash wins, whose reward is credited
	/// when it is pressed.
	/// </summary>
	[SerializeField]
	private UIButton button_Collect;

	[SerializeField]
	private UISprite sprite_CollectButton;

	/// <summary>
	/// These objects are what GetSlotSymbol returns for each symbol.
	/// </summary>
	[Header("Slot Symbol")]
	[SerializeField]
	private GameObject slotSymbol_Coin;

	[SerializeField]
	private GameObject slotSymbol_Cash;

	[SerializeField]
	private GameObject slotSymbol_SlotSpin;

	[SerializeField]
	private GameObject slotSymbol_Guard;

	[SerializeField]
	private GameObject slotSymbol_Huge;

	[SerializeField]
	private GameObject slotSymbol_Blast;

	[SerializeField]
	private GameObject slotSymbol_Jackpot;

	[Header("Player Resource Widget")]
	[SerializeField]
	private WidgetPlayerResource widgetPrimary;

	[SerializeField]
	private WidgetPlayerResource widgetPremium;

	[SerializeField]
	private WidgetPlayerResource widgetSlotSpins;

	/// <summary>
	/// Exposed as local positions through SpinButtonLocation and VideoButtonLocation.
	/// </summary>
	[Header("Tutorial Location")]
	[SerializeField]
	private Transform spinButtonLocation;

	[SerializeField]
	private Transform videoButtonLocation;

	[Header("Paytable")]
	[SerializeField]
	private UIGrid grid;

	/// <summary>
	/// The template itself becomes the first pay table row; the other rows are copies of it
	/// parented to grid.
	/// </summary>
	[SerializeField]
	private PayTableItem itemTemplate;

	/// <summary>
	/// Moved under the pay table row of the last win, and hidden again when the next spin starts.
	/// </summary>
	[SerializeField]
	private ParticleSystem fx_lastWinRewardOutline;

	/// <summary>
	/// Scaled up and faded out by ShowAddSlotSpinFX each time spins are added.
	/// </summary>
	[Header("Cosmetic Effect")]
	[SerializeField]
	private UISprite sprite_SlotCountBackground;

	[Header("Light")]
	[SerializeField]
    private GameObject light_TopSpining;

	[SerializeField]
    private GameObject light_TopWin;

	[SerializeField]
    private GameObject light_SpiningSlotBar01;

	[SerializeField]
	private GameObject light_SpiningSlotBar02;

	[SerializeField]
    private GameObject light_SpiningSlotBar03;

	[SerializeField]
    private GameObject light_CompleteSlotBar01;

	[SerializeField]
    private GameObject light_CompleteSlotBar02;

	[SerializeField]
    private GameObject light_CompleteSlotBar03;

	[SerializeField]
    private GameObject light_CenterWin;

	/// <summary>
	/// Set together with the GameObject lights in SetSlotLight.
	/// </summary>
	[SerializeField]
	private SlotMeshLight slotMeshLoght;

	#endregion

	#region Data

	private float timeSinceButtonPress;

	private bool spinButtonClicked;

	/// <summary>
	/// Auto makes OnSpinBtnClicked ignore presses, StartHalf marks a press that was rejected, and
	/// StartFull marks a press that started a spin.
	/// </summary>
	private ButtonState spinButtonState = ButtonState.Idle;

	private bool[] slorBar_Spinning = new bool[3];

	/// <summary>
	/// False from StartSpin until SpinComplete; the video-ready listener offers the video tutorial
	/// only while this is true.
	/// </summary>
	private bool spinCompleted = true;

	/// <summary>
	/// Public; WaitToActivateWinSequence polls it every frame, so outside code can hold back the
	/// payout by setting it to false.
	/// </summary>
	public bool isReadyToProcessSpinResult = true;

	/// <summary>
	/// Set when the result is drawn; read later by the win sequence and by the Collect button.
	/// </summary>
	private SlotResultData currentWinResult;

	/// <summary>
	/// Cleared when the last bar stops and set again by Activate; presses while it is false never
	/// start a spin.
	/// </summary>
	private bool isActive;

	/// <summary>
	/// True from StartSpin until bar 0 reports its stop.
	/// </summary>
	private bool spinning;

	/// <summary>
	/// Spins spent per press, and also the minimum needed to spin. With 1, each press costs one
	/// spin.
	/// </summary>
	private int betState = 1;

	// Slot spin purchase price
	private int slotPurchasePrice = 7;

	private bool spinAnimationEnded;

	private float giveRewardDelay = 0.3f;
	private float preparDuration = 0.5f;
	private float fadeoutWidgetPlayerResourcesDelay = 2f;

	/// <summary>
	/// A single WaitForSeconds(1), created at initialisation and reused by every
	/// CheckSlotIncentVideoAvailable loop.
	/// </summary>
	private YieldInstruction yield_wait;
	/// <summary>
	/// Index i holds the row for DataManager.slotResultDataList[i]; ActivateRewardOutline relies on
	/// this ordering.
	/// </summary>
	private List<PayTableItem> payTableItems;
	private int[] barSymbolsIndex;
	private bool isBackButtonClicked;
	/// <summary>
	/// The two fly-effect positions are computed on the first collect and then reused.
	/// </summary>
	private bool isCoinsFlyFXPosInitialized;
	private Vector3 coinsFlyFXPos;
	private Vector3 cashFlyFXPos;

	#endregion

	#region CONSTRUCTORS

	public SlotMachinePage() { }

	#endregion

	#region Properties

	/// <summary>
	/// True from level 6 upward; for example, level 5 gives false.
	/// </summary>
	public bool IsUnlocked
	{
		get { return Progression.Instance.CurrentLevel >= 6; }
	}

	public Vector3 SpinButtonLocation
	{
		get { return spinButtonLocation.localPosition; }
	}

	public Vector3 VideoButtonLocation
	{
		get { return videoButtonLocation.localPosition; }
	}

	public UIButton ButtonSpin
	{
		get { return button_Spin; }
	}

	#endregion

	protected override void AttemptInitializeGUIPopup()
	{
		base.AttemptInitializeGUIPopup();
		// barSymbolsIndex has to be built before createSlotSymbolsObject below, which hands it to
		// the bars.
		if (barSymbols != null)
		{
			barSymbolsIndex = new int[barSymbols.Length];

			for (int i = 0; i < barSymbols.Length; ++i) {
				barSymbolsIndex[i] = (int)barSymbols[i];
			}
		}

		// Hide Back Button
		backButton.transform.localScale = Vector3.zero;

		// Spin presses go through OnSpinBtnClicked; both currency buttons stop the looping effects
		// before handing off to GUIManager.
		EventDelegate.Add( button_Spin.onClick, OnSpinBtnClicked );

		EventDelegate.Add( button_PrimaryCurrency.onClick, delegate
		{
			EffectManager.Instance.DeactivateLoopFX();
			GUIManager.Instance.OnPrimaryCurrencyClick();
		} );

		EventDelegate.Add( button_PremiumCurrency.onClick, delegate
		{
			EffectManager.Instance.DeactivateLoopFX();
			GUIManager.Instance.OnPremiumCurrencyClick();
		} );


		// Symbols must be set up on the bars before setRandomSlotState picks a starting symbol for
		// each.
		createSlotSymbolsObject();

		setRandomSlotState();
		
		// Called without the video tutorial check, so the machine starts active and the HUD starts
		// unlocked.
		Activate();

		// Initialize Data 
		for( int i = 0; i < DataManager.slotResultDataList.Count; ++i ) 
		{
			// Every result entry is initialised before the pay table rows below read them.
			DataManager.slotResultDataList[i].Initialize();
		}
		
		// The video-ready and resource-change listeners keep the spin button's look in step with
		// ad availability and the spin count.
		Platform.OnVideoAdsReadyEvent += OnVideoAdsReadyListener;
		PlayerStats.on_player_resource_changed_event += on_player_resource_changed_listener;

		// initialize pay table
		payTableItems = new List<PayTableItem>();

		// The template row gets false for the second argument, as does every copy at an index
		// divisible by 6 (6, 12, ...).
		itemTemplate.Initialize(DataManager.slotResultDataList[0], false);
		payTableItems.Add(itemTemplate);

		for(int i = 1; i < DataManager.slotResultDataList.Count; ++i)
		{
			PayTableItem copyItem = NGUITools.AddChild( grid.gameObject, itemTemplate.gameObject ).GetComponent<PayTableItem>();
			copyItem.Initialize( DataManager.slotResultDataList[i], (i % 6) != 0 );

			payTableItems.Add(copyItem);
		}

		// Asks the grid to lay out the newly added rows.
		grid.repositionNow = true;

		// All lights start off; SetSlotLight and the bar callbacks switch them on later.
		light_TopSpining.SetActive(false);
		light_TopWin.SetActive(false);
		light_SpiningSlotBar01.SetActive(false);
		light_SpiningSlotBar02.SetActive(false);
		light_SpiningSlotBar03.SetActive(false);
		light_CompleteSlotBar01.SetActive(false);
		light_CompleteSlotBar02.SetActive(false);
		light_CompleteSlotBar03.SetActive(false);
		light_CenterWin.SetActive(false);

		slotMeshLoght.SetLight(SlotLightType.Normal);

		// One-second wait used by CheckSlotIncentVideoAvailable.
		yield_wait = new WaitForSeconds(1);

		label_SlotSpinPurchasePrice.text = slotPurchasePrice.ToString();

		// The Collect button is wired here but stays hidden until a large win.
		EventDelegate.Add( button_Collect.onClick, OnCollectJackportRewardButtonClick );
		button_Collect.gameObject.SetActive(false);
	}

	/// <summary>
	/// Locks the HUD while the page opens and refreshes the spin button for the current spin count.
	/// The spin button stays disabled until the spin tutorial has been seen; otherwise
	/// ShowSpinWheelButtonTutorial enables it.
	/// </summary>
	public void Show( System.Action onHide )
	{
		ActuateWidget();
		ShowInternal(onHide);
		SetHUDState(true);

		panel.alpha = 1f;

		UpdateSpinButtonState(!PlayerHasEnoughSpins());

		button_Spin.enabled = TutorialManager.Instance.get_has_been_shown(TutorialManager.SpinWheelSpinTutorial);

		isBackButtonClicked = false;
	}

	/// <summary>
	/// Does nothing while a tutorial is showing. Otherwise it marks the page as leaving, so late
	/// video-ready callbacks are ignored, and turns the main camera back on before hiding.
	/// </summary>
	public override void HideGUIPopup( System.Action onHideCompleteCallback = null )
	{
		if (TutorialManager.Instance.IsTutorialShowing) {
			return;
		}
		
		isBackButtonClicked = true;

		// enable main camera
		GUIManager.MainCamera.enabled = true;

		base.HideGUIPopup(onHideCompleteCallback);
	}

	/// <summary>
	/// Clears the looping effects and resets the lights so the next opening starts plain.
	/// </summary>
	protected override void GUIHideComplete()
	{
		base.GUIHideComplete();

		EffectManager.Instance.DeactivateLoopFX();
		SetSlotLight(SlotLightType.Normal);
	}

	private void ActuateWidget()
	{
		widgetPrimary.Actuate();
		widgetPremium.Actuate();
		widgetSlotSpins.Actuate();
	}

	private void DeactuateWidget()
	{
		widgetPrimary.Deactuate();
		widgetPremium.Deactuate();
		widgetSlotSpins.Deactuate();
	}

	/// <summary>
	/// Turns off the main camera while the page covers the screen, then bounces the back button in
	/// from zero scale and runs the tutorial check once that tween ends. The tween ignores
	/// Time.timeScale.
	/// </summary>
	private void GUIShowComplete_ForAnimation()
	{
		GUIShowComplete();

		// disable main camera
		GUIManager.MainCamera.enabled = false;

		backButton.transform.DOScale(1, 0.5f).SetEase(Ease.OutBounce).OnComplete( ShowSpinWheelButtonTutorial ).SetUpdate(true);
	}

	/// <summary>
	/// Puts the back button back to zero scale so the next show can bounce it in again.
	/// </summary>
	private void GUIHideComplete_ForAnimation()
	{
		GUIHideComplete();

		backButton.transform.localScale = Vector3.zero;

		DeactuateWidget();
	}

	/// <summary>
	/// Compares the saved spin count with betState; for example, 0 spins with betState 1 gives
	/// false.
	/// </summary>
	private bool PlayerHasEnoughSpins()
	{
		int spinAmount = betState;

		return SavedDataManager.playerCoreData.slotMachineSpins >= spinAmount;
	}
	
	// the slot spin button only act on first touch
	// after click the button, until complete the spin,
	// ignore on press
	public void OnSpinBtnClicked()
	{
		if( spinButtonState == ButtonState.Auto ) return;

		timeSinceButtonPress = 0;

		// Presses while the machine is inactive or already spinning only record StartHalf and
		// spend nothing.
		if( !isActive || spinning )
		{
			spinButtonState = ButtonState.StartHalf;
			return;
		}

		if( PlayerHasEnoughSpins() )
		{
			spinButtonState = ButtonState.StartFull;
			spinButtonClicked = true;

			if( OnSpinButtonClicked != null ) OnSpinButtonClicked();

			EffectManager.Instance.DeactivateLoopFX();
			SetSlotLight(SlotLightType.Spining);

			spinSlot();
		}
		else
		{
			// Out of spins: a rewarded video is offered if its placement is available, otherwise
			// one spin is bought with premium currency. Neither starts a spin by itself.
			if (IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.SlotSpins)) {
				OnVideoButtonClickListener();
			} else {
				OnPurchaseButtonClick();
			}
		}
	}
	
	// new spin
	public void spinSlot()
	{
		fx_lastWinRewardOutline.gameObject.SetActive(false);
		
		StartSpin();
		
		int spinAmount = betState;
		
		PlayerStats.Instance.AddAmount(PlayerResourceType.SlotMachineSpins, -spinAmount, PlayerResourceChangeType.Debug );
		
		// fake initial request
		MonoBehaviourProxy.ExecuteAfterDelay(
			0.3f,
			delegate{
				OnSpinResultReceived();
			}
		);
	}
	
	// receive result, the slot will continue spin,
	// until all result retrieved.
	private void OnSpinResultReceived()
	{		
		// Only entries whose times value is at most the number of spins drawn so far can win. For
		// example, an entry with times 5 first becomes eligible on the sixth draw.
		List<SlotResultData> results = new List<SlotResultData>();
		for (int i = 0; i < DataManager.slotResultDataList.Count; ++i) {
			if (DataManager.slotResultDataList[i].times <=  SavedDataManager.playerSave.slotSpinTimes) {
				results.Add(DataManager.slotResultDataList[i]);
			}
		}

		SlotResultData result = WeightedObjectHelper.get_random_weighted_entry(results);
		SlotSymbol[] symbols = result.GetSlotSymbol();
		// The three symbols are handed over in order; StopOnResult maps them onto the bars in
		// reverse.
		StopOnResult(new SlotSymbol3(symbols[0], symbols[1], symbols[2]));

		currentWinResult = result;
		// The counter goes up after the pick, so a draw never widens its own pool.
		++SavedDataManager.playerSave.slotSpinTimes;
	}

	/// <summary>
	/// Bars start 0 s, 0.15 s and 0.3 s apart (bar 3, then 2, then 1), and each bar's spinning
	/// light turns on through its callback.
	/// </summary>
	public void StartSpin()
	{
		SetHUDState(true);

		spinAnimationEnded = false;
		spinning = true;
		spinCompleted = false;

		// spin 3
		_slotBar3.ActivateSpin(0, delegate {
			light_SpiningSlotBar03.SetActive(true);
		});

		// spin 2 with slight delay
		_slotBar2.ActivateSpin(0.15f, delegate {
			light_SpiningSlotBar02.SetActive(true);
		});

		// spin 1 with slight delay
		_slotBar1.ActivateSpin(0.3f, delegate {
			light_SpiningSlotBar01.SetActive(true);
		});
	}

	/// <summary>
	/// isLock true disables the back and currency buttons and blocks the escape key; false reverses
	/// both.
	/// </summary>
	private void SetHUDState(bool isLock)
	{
		backButton.enabled = !isLock;
		button_PremiumCurrency.enabled = !isLock;
		button_PrimaryCurrency.enabled = !isLock;
		GUIManager.LockEscapeButton = isLock;
	}

	/// <summary>
	/// Passes true to Activate so the video tutorial can appear between spins.
	/// </summary>
	public void SpinComplete()
	{
		if (OnSpinComplete != null) {
			OnSpinComplete ();
		}

		Activate (true);

		spinCompleted = true;
	}

	/// <summary>
	/// Returns null for none and for any symbol not listed.
	/// </summary>
	public GameObject GetSlotSymbol(SlotSymbol symbol, bool blured)
	{
		if (!blured) {
		switch( symbol )
		{
			case SlotSymbol.none: 		return null;
			case SlotSymbol.coin: 		return slotSymbol_Coin;
			case SlotSymbol.cash: 		return slotSymbol_Cash;
			case SlotSymbol.slot: 		return slotSymbol_SlotSpin;		
			case SlotSymbol.guard:  	return slotSymbol_Guard;
			case SlotSymbol.huge:  		return slotSymbol_Huge;
			case SlotSymbol.blast:  	return slotSymbol_Blast;
			case SlotSymbol.jackpot:  	return slotSymbol_Jackpot;
		}
		} else {
		switch( symbol )
		{
			case SlotSymbol.none: 		return null;
			case SlotSymbol.coin: 		return slotSymbol_Coin;
			case SlotSymbol.cash: 		return slotSymbol_Cash;
			case SlotSymbol.slot: 		return slotSymbol_SlotSpin;		
			case SlotSymbol.guard:  	return slotSymbol_Guard;
			case SlotSymbol.huge:  		return slotSymbol_Huge;
			case SlotSymbol.blast:  	return slotSymbol_Blast;
			case SlotSymbol.jackpot:  	return slotSymbol_Jackpot;
		}
		}
		return null;
	}
	
	// active/deactive the slot machine
	public void Activate(bool checkVideoTutorial = false)
	{
		isActive = true;

		SetHUDState(false);

		if (checkVideoTutorial) {
			CheckVideoTutorial();
		}
	}
	
	public void Deactivate()
	{
		isActive = false;
	}
	
	// from slot bar animation event
	// 2->1->0
	public void SlotBarAnimComplete( int barID )
	{
		// Bar 3 stopped: switch its light from spinning to complete, then stop bar 2 with the
		// default end animation.
		if( barID == 2 )
		{
			// 2 -> 1
			light_SpiningSlotBar03.SetActive(false);
			light_CompleteSlotBar03.SetActive(true);

			_slotBar2.EndSpin( endAnimationsNames[0] );
		}
		else if( barID == 1 )
		{
			// 1 -> 0
			light_SpiningSlotBar02.SetActive(false);
			light_CompleteSlotBar02.SetActive(true);

			// The weights for bar 1's end animation depend on whether bars 2 and 3 landed on the
			// same index. The fourth weight is 16 of 100 when they match and 4 of 100 when they do
			// not.
			var weights = _slotBar2.ResultSymbolIndex == _slotBar3.ResultSymbolIndex ? WEIGHTS_IDENTICAL_SYMBOLS : WEIGHTS_NON_IDENTICAL_SYMBOLS;
			
			int randomIndex = Utility.GetWeightedRandomSelection(weights);
			
			_slotBar1.EndSpin( endAnimationsNames[randomIndex] );
		}
		else if( barID == 0 )
		{
			// over
			light_SpiningSlotBar01.SetActive(false);
			light_CompleteSlotBar01.SetActive(true);

			// Last bar stopped: the machine stays inactive until SpinComplete, so presses during
			// the payout are ignored.
			spinning = false;
			
			Deactivate();

			StartCoroutine(WaitToActivateWinSequence());
		}
	}

	private IEnumerator WaitToActivateWinSequence()
	{
		// Waits one frame before flagging the end, then holds until the payout is allowed.
		yield return null;
		
		spinAnimationEnded = true;

		while(!isReadyToProcessSpinResult)
		{
			yield return null;
		}

		activateWinSequence(currentWinResult);
		yield return null;
	}

	private void activateWinSequence( SlotResultData winResult )
	{
		if (OnGiveRewardEvent != null) {
			OnGiveRewardEvent();
		}

		// Result ids are treated as 1-based positions in the pay table, so id 1 highlights row 0.
		ActivateRewardOutline(winResult.id-1);

		Deactivate();

		bool shouldPlayWinSlotLight = false;

		// give reward
		if ( winResult.reward_type == ChestRewardType.PlayerResource ) 
		{
			var playerResource = DataManager.GetPlayerResourceDataByID(winResult.reward_id);
			// Large coin and cash wins are not credited here; OnCollectJackportRewardButtonClick
			// credits them when Collect is pressed.
			if (winResult.reward_fx_type != SlotRewardFXType.LargeAmountCoin
				&&  winResult.reward_fx_type != SlotRewardFXType.LargeAmountCash) {
				PlayerStats.Instance.AddAmount(playerResource.id, winResult.reward_value, PlayerResourceChangeType.SlotMachine);
			}

			switch( playerResource.id )
			{
				case PlayerResourceType.PrimaryCurrency:
				{
					var isLarge = winResult.reward_fx_type == SlotRewardFXType.LargeAmountCoin;
					EffectManager.Instance.ActivateCoinStack(CurrencyWonType.Coin, isLarge);

					if (!isLarge) {
						CollectResourcesManager.Instance.CollectResources(
							PlayerResourceType.PrimaryCurrency,
							winResult.reward_value,
							Vector3.zero,
							GUIManager.UIRoot.transform.InverseTransformPoint(widgetPrimary.FlyoffDestination.position),
							widgetPrimary,
							true,
							null,
							5
						);

						// Small win: coins fly to the widget and the machine unlocks after 1.5 s.
						// Large win: the Collect button appears after 0.5 s, and SpinComplete
						// waits for that press.
						AK.Timer.Register(1.5f, SpinComplete);
					} else {
						AK.Timer.Register(0.5f, ShowCollectButton);
					}

					shouldPlayWinSlotLight = isLarge;
				}
					
					break;

				case PlayerResourceType.PremiumCurrency:
				{				
					var isLarge = winResult.reward_fx_type == SlotRewardFXType.LargeAmountCash;
					EffectManager.Instance.ActivateCoinStack(CurrencyWonType.Cash, isLarge);

					if (!isLarge) {					
						CollectResourcesManager.Instance.CollectResources(
							PlayerResourceType.PremiumCurrency,
							winResult.reward_value,
							Vector3.zero,
							GUIManager.UIRoot.transform.InverseTransformPoint(widgetPremium.FlyoffDestination.position),
							widgetPremium,
							true,
							null,
							5
						);

						AK.Timer.Register(1.5f, SpinComplete);
					} else {
						AK.Timer.Register(0.5f, ShowCollectButton);
					}

					shouldPlayWinSlotLight = isLarge;
				}
					break;

				// Item and spin rewards were already credited above; these cases only play an
				// effect and unlock after 1.5 s.
				case PlayerResourceType.RaiseWallCount:
					EffectManager.Instance.ActivateSlotItemWonEffect(ItemWonType.RaiseWall);
					MonoBehaviourProxy.ExecuteAfterDelay(1.5f, SpinComplete);
					break;

				case PlayerResourceType.CoinShowerCount:
					EffectManager.Instance.ActivateSlotItemWonEffect(ItemWonType.CoinShower);
					MonoBehaviourProxy.ExecuteAfterDelay(1.5f, SpinComplete);
					break;

				case PlayerResourceType.DropGiantCount:
					EffectManager.Instance.ActivateSlotItemWonEffect(ItemWonType.DropGiant);
					MonoBehaviourProxy.ExecuteAfterDelay(1.5f, SpinComplete);
					break;

				case PlayerResourceType.SlotMachineSpins:
					EffectManager.Instance.ActivateSlotItemWonEffect(ItemWonType.SlotSpins);
					// Won spins also trigger the add-spin effect on the counter.
					MonoBehaviourProxy.ExecuteAfterDelay(1.5f, delegate {
						SpinComplete();
						ShowAddSlotSpinFX();
					});
					break;
			}  
		}
		else if( winResult.reward_type == ChestRewardType.Coin)
		{
			shouldPlayWinSlotLight = true;
			EffectManager.Instance.ActivateSlotItemWonEffect(ItemWonType.Jackport);
			// Coin-type rewards are added to pendingRewardCoin under reward_id, and repeat wins
			// are summed; for example, 100 pending plus a 50 win gives 150.
			if (SavedDataManager.playerSave.pendingRewardCoin.ContainsKey(winResult.reward_id)) {
				SavedDataManager.playerSave.pendingRewardCoin[winResult.reward_id] += winResult.reward_value;
			} else {
				SavedDataManager.playerSave.pendingRewardCoin.Add(winResult.reward_id, winResult.reward_value);
			}

			MonoBehaviourProxy.ExecuteAfterDelay(1.5f, SpinComplete);
		}

		// After 1 s the win light comes on for large and coin-type rewards; every other case goes
		// back to normal lighting.
		if (shouldPlayWinSlotLight) {
			MonoBehaviourProxy.ExecuteAfterDelay(1f, delegate {
				SetSlotLight(SlotLightType.Win);
			});
		} else {
			MonoBehaviourProxy.ExecuteAfterDelay(1f, delegate {
				SetSlotLight(SlotLightType.Normal);
			} );
		}
	}

	public void StopOnResult ( SlotSymbol3 symbols )
	{
		// The order is reversed: symbol3 lands on bar 1 and symbol1 on bar 3.
		int index1 = symbolToIndex(symbols.symbol3);
		int index2 = symbolToIndex(symbols.symbol2);
		int index3 = symbolToIndex(symbols.symbol1);
		
		_slotBar1.SetResultSymbol(index1);
		_slotBar2.SetResultSymbol(index2);
		_slotBar3.SetResultSymbol(index3);
		
		// Only bar 3 is stopped here; bars 2 and 1 are stopped in turn by SlotBarAnimComplete.
		_slotBar3.EndSpin(endAnimationsNames[0]);
	}
	
	// all in the barSymbols is different
	private int symbolToIndex( SlotSymbol symbol )
	{
		// The scan starts at a random offset and wraps around. For example, with 8 symbols and
		// shift 5 it checks 5, 6, 7, 0, ..., 4. If the symbol is absent it returns 0.
		int shift = UnityEngine.Random.Range (0, barSymbols.Length);
		for( int i = 0; i < barSymbols.Length; ++i )
		{
			int idx = (i + shift) % barSymbols.Length;
			if( barSymbols[idx] == symbol ) return idx;
		}
		
		return 0;
	}
	
	// collection the slot symbols and assign to slot bar
	private void createSlotSymbolsObject()
	{
		// One helper instance is shared by all three bars.
		SlotBarHelperBase helper = new NGUISlotBarHelper();
		
		// call all three slot bar to setup the slot symbols
		_slotBar1.SetUpSymbols( barSymbolsIndex, helper );
		_slotBar2.SetUpSymbols( barSymbolsIndex, helper );
		_slotBar3.SetUpSymbols( barSymbolsIndex, helper );
	}
	
	private void setRandomSlotState()
	{
		// Random.Range with int bounds excludes the maximum, so every index from 0 to Length-1 can
		// be picked.
		_slotBar1.SetSymbolByIndex( UnityEngine.Random.Range(0, barSymbols.Length) );
		_slotBar2.SetSymbolByIndex( UnityEngine.Random.Range(0, barSymbols.Length) );
		_slotBar3.SetSymbolByIndex( UnityEngine.Random.Range(0, barSymbols.Length) );
	}

	public float GetSlotBarAnimationLength(string name)
	{
		// Returns the length in seconds of the first clip with a matching name, or 0 when none
		// matches.
		for (int i = 0; i < slotBarAnimationClips.Length; ++i) {
			if (slotBarAnimationClips[i].name == name) {
				return slotBarAnimationClips[i].length;
			}
		}
		return 0;
	}

	private void OnVideoButtonClickListener()
	{
		// Shows a toast and stops if no video is ready.
		if (!Platform.IsVideoAdsReady()) {
			ToastHelper.Instance.ShowToast("8");
			return;
		}

		// The one-shot listeners are registered before the video is requested so its outcome is
		// caught.
		RegisterVideoListener();
		if (IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.SlotSpins)) {
			IncentiveManager.Instance.show_incentivized(IncentVideoPlacement.SlotSpins,
			                                            null,
			                                            "Ads_Reward_Slot");
		}
	}

	private void RegisterVideoListener()
	{
		// These assignments replace any earlier handlers, and each handler clears all three so
		// only one outcome is handled.
		Platform.OnVideoAdsFailEventOnce = OnVideoFailedListener;
		Platform.OnVideoAdsSuccessEventOnce = OnVideoSuccessListener;
		Platform.OnVideoAdsSkippedEventOnce = OnVideoSkipListener;
	}

	private void ClearVideoListener()
	{
		Platform.OnVideoAdsFailEventOnce = null;
		Platform.OnVideoAdsSuccessEventOnce = null;
		Platform.OnVideoAdsSkippedEventOnce = null;
	}

	private void OnVideoSuccessListener()
	{
		ClearVideoListener();
		
		// The dialog presents one slot spin, and closing it plays the add-spin effect.
		GUIManager.IncentiveRewardDialog.Show(PlayerResourceType.SlotMachineSpins, 
		                                      1, 
		                                      onHide: ShowAddSlotSpinFX,
		                                      isDoubleReward:false);

		// flurry
		FlurryAnalysis.Instance.LogADsIncentiveSuccessEvent("Ads_Reward_SlotSuccess");
		// Refreshes the button for the current spin count.
		UpdateSpinButtonState(!PlayerHasEnoughSpins());
	}

	private void OnVideoFailedListener()
	{
		ClearVideoListener();
	}

	private void OnVideoSkipListener()
	{
		ClearVideoListener();
	}

	public void UpdateSpinButtonState(bool isOutOfSpin)
	{
		// Out of spins with a video placement: the spin counter is replaced by the video sign,
		// grey until an ad is ready. Out of spins without one: the purchase view shows. Not out of
		// spins: the counter comes back.
		if (isOutOfSpin) {
			if (IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.SlotSpins)) {
				widgetSlotSpins.gameObject.SetActive(false);
				sprite_VideoSign.gameObject.SetActive(true);
				sprite_VideoSign.color = Platform.IsVideoAdsReady() ? Color.white : Color.gray;
				
				go_Available.SetActive(true);
				go_Purchase.SetActive(false);
			} else {
				go_Available.SetActive(false);
				go_Purchase.SetActive(true);

				// Checks every second until a video placement opens or the player has spins, then
				// refreshes the button state.
				StartCoroutine(CheckSlotIncentVideoAvailable());
			}
		} else {
			widgetSlotSpins.gameObject.SetActive(true);
			sprite_VideoSign.gameObject.SetActive(false);

			go_Available.SetActive(true);
			go_Purchase.SetActive(false);
		}
	}

	private void OnVideoAdsReadyListener()
	{
		// Ignored once the page is leaving; otherwise it brightens a visible video sign and offers
		// the tutorial only between spins.
		if (isBackButtonClicked) return;

		if (sprite_VideoSign.gameObject.activeInHierarchy) {
			sprite_VideoSign.color = Color.white;
			if (spinCompleted) {
				CheckVideoTutorial();
			}
		}
	}

	private void on_player_resource_changed_listener(PlayerResourceType resource_type, int delta, PlayerResourceChangeType change_type)
	{
		// Reacts to any non-zero change in spins, including the debit in spinSlot, so the button
		// updates right after each press.
		if (resource_type == PlayerResourceType.SlotMachineSpins && delta != 0) {
			UpdateSpinButtonState(!PlayerHasEnoughSpins());
		}
	}

	private void ShowSpinWheelButtonTutorial()
	{
		// First visit: shows the spin tutorial and enables the spin button disabled in Show. The
		// tutorial's callback unlocks the buttons but keeps the escape key locked.
		if (!TutorialManager.Instance.get_has_been_shown(TutorialManager.SpinWheelSpinTutorial)) {
            TutorialManager.Instance.show_tutorial( 
				TutorialManager.SpinWheelSpinTutorial, 
				delegate { 
				SetHUDState( false );
				GUIManager.LockEscapeButton = true;
			});

			button_Spin.enabled = true;

			return;
		}

		// If no video tutorial is shown, the HUD is unlocked here; otherwise the tutorial's
		// callback unlocks it.
		if(!CheckVideoTutorial())
		{
			SetHUDState(false);
		}
	}

	private bool CheckVideoTutorial()
	{
		// Needs all three conditions: the video tutorial not yet seen, the video sign visible, and
		// an ad ready. Returns whether the tutorial was shown.
		if (!TutorialManager.Instance.get_has_been_shown(TutorialManager.SpinWheelVideoTutorial)
			&& sprite_VideoSign.gameObject.activeInHierarchy
			&& Platform.IsVideoAdsReady()
			)
		{
			TutorialManager.Instance.show_tutorial(
				TutorialManager.SpinWheelVideoTutorial,
				delegate {
				SetHUDState(false);
			});

			return true;
		}

		return false;
	}

	/// <summary>
	/// Spining leaves the per-bar complete lights as they are; Normal and Win turn them off. The
	/// per-bar spinning lights are switched only in SlotBarAnimComplete.
	/// </summary>
	private void SetSlotLight(SlotLightType lightType)
	{
		slotMeshLoght.SetLight(lightType);

		switch(lightType)
		{
			case SlotLightType.Normal:
				light_CenterWin.SetActive(false);
				light_TopWin.SetActive(false);
				light_TopSpining.SetActive(false);
				light_CompleteSlotBar01.SetActive(false);
				light_CompleteSlotBar02.SetActive(false);
				light_CompleteSlotBar03.SetActive(false);
				break;

			case SlotLightType.Spining:
				light_CenterWin.SetActive(false);
				light_TopWin.SetActive(false);
				light_TopSpining.SetActive(true);
				break;

			case SlotLightType.Win:
				light_CenterWin.SetActive(true);
				light_TopWin.SetActive(true);
				light_TopSpining.SetActive(false);
				light_CompleteSlotBar01.SetActive(false);
				light_CompleteSlotBar02.SetActive(false);
				light_CompleteSlotBar03.SetActive(false);
				break;
		}
	}

	private void OnPurchaseButtonClick()
	{
		// For example, 10 premium at price 7 leaves 3 and adds one spin; with less than 7 a toast
		// is shown and nothing changes.
		if (SavedDataManager.playerCoreData.premiumCurrencyAmount >= slotPurchasePrice) {

			PlayerStats.Instance.AddAmount(PlayerResourceType.PremiumCurrency, -slotPurchasePrice, PlayerResourceChangeType.InAppPurchase);
			PlayerStats.Instance.AddAmount(PlayerResourceType.SlotMachineSpins, 1, PlayerResourceChangeType.IncentiveAd);

			ShowAddSlotSpinFX();

		} else {
			ToastHelper.Instance.ShowToast("2");
		}
	}

	private void ShowAddSlotSpinFX()
	{		
		// Resets the background so the effect replays from full size and full alpha, then scales
		// it to 3 while fading it to 0 over 1 s.
		sprite_SlotCountBackground.transform.localScale = Vector3.one;
		sprite_SlotCountBackground.alpha = 1;

		sprite_SlotCountBackground.transform.DOScale(3f, 1f).SetUpdate(true);
		DOTween.To(() => sprite_SlotCountBackground.alpha, x => sprite_SlotCountBackground.alpha = x, 0, 1f);
	}

	private IEnumerator CheckSlotIncentVideoAvailable()
	{
		while(!IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.SlotSpins) 
			&& !PlayerHasEnoughSpins())
			yield return yield_wait;

		UpdateSpinButtonState(!PlayerHasEnoughSpins());
	}


	private void ActivateRewardOutline(int index)
	{
		// Reparents the outline effect under the winning row so it highlights that row.
		fx_lastWinRewardOutline.transform.SetParent(payTableItems[index].transform);
		fx_lastWinRewardOutline.transform.reset_locals();
		fx_lastWinRewardOutline.gameObject.SetActive(true);
	}

	private void ShowCollectButton()
	{
		// Restores the alpha and enabled state left by HideCollectButton, then bounces the button
		// in from zero scale.
		sprite_CollectButton.alpha = 1;
		button_Collect.enabled = true;
		button_Collect.gameObject.SetActive(true);
		button_Collect.transform.localScale = Vector3.zero;
		button_Collect.transform.DOScale(1, 0.5f).SetEase(Ease.OutBounce).SetUpdate(true);
	}

	private void HideCollectButton()
	{
		// Fades the sprite over 1 s, then deactivates the button; this tween ignores
		// Time.timeScale.
		DOTween.To(() => sprite_CollectButton.alpha, x => sprite_CollectButton.alpha = x, 0, 1f)
				.OnComplete(delegate {
					button_Collect.gameObject.SetActive(false);
				})
				.SetUpdate(true);
	}

	private void OnCollectJackportRewardButtonClick()
	{
		// Credits a pending large win. The button is disabled at once so a second press cannot
		// credit it again, and the flyoff text appears after 2 s.
		if (currentWinResult.reward_type == ChestRewardType.PlayerResource) {
			InitializesCoinsFlyFXPos();
			var playerResource = DataManager.GetPlayerResourceDataByID(currentWinResult.reward_id);
			PlayerStats.Instance.AddAmount(playerResource.id, currentWinResult.reward_value, PlayerResourceChangeType.SlotMachine);

			switch( playerResource.id )
			{
				case PlayerResourceType.PrimaryCurrency:
					EffectManager.Instance.ActivateSlotCoinsThrowEffect(CurrencyWonType.Coin, coinsFlyFXPos.x);
					string primaryStr = (currentWinResult.reward_value >= 0 ? "+" : "-") + currentWinResult.reward_value.ToString();
					AK.Timer.Register(2, ()=> FlyoffManager.Instance.ShowText(widgetPrimary, primaryStr, 5));

					break;
				case PlayerResourceType.PremiumCurrency:
					EffectManager.Instance.ActivateSlotCoinsThrowEffect(CurrencyWonType.Cash, cashFlyFXPos.x);
					string cashStr = (currentWinResult.reward_value >= 0 ? "+" : "-") + currentWinResult.reward_value.ToString();
					AK.Timer.Register(2, ()=> FlyoffManager.Instance.ShowText(widgetPremium, cashStr, 5));
					break;
			}

			button_Collect.enabled = false;
			HideCollectButton();
			// The machine unlocks 2.5 s after collecting, once the effects have played.
			AK.Timer.Register(2.5f, SpinComplete);
		}
	}

	private void InitializesCoinsFlyFXPos()
	{
		if (isCoinsFlyFXPosInitialized) return;
		// Offsets are in GUIManager's local space: 195 units right of the coin widget and 7 units
		// left of the cash widget. Only the x values are used.
		coinsFlyFXPos = GUIManager.Instance.transform.InverseTransformPoint (widgetPrimary.transform.position) + Vector3.right * 195f;
		cashFlyFXPos = GUIManager.Instance.transform.InverseTransformPoint (widgetPremium.transform.position) + Vector3.left * 7f;
		isCoinsFlyFXPosInitialized = true;
	}
}
