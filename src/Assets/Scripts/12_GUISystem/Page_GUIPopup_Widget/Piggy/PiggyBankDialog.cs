/*
 * Shows the piggy bank popup: the saved amount with a coin or cash icon, the break price, the
 * reward list and fill-level decorations. It also pays out the pending rewards stored in the save
 * data. Show hides the ad banner and fills the display; UpdatePiggyBankDisplay calls UpdateReward,
 * which maps each resource reward to its item's transform in rewardFlyoffStartLocationDic.
 * GiveReward pays out at once through InternalGiveReward, or after a delay through DelayFlyoff,
 * which also starts flyoff animations. In both paths PlayerStats receives every pending entry and
 * the pending dictionary is then cleared. SetLockState disables the buttons and escape while a
 * payout runs; a flyoff timer or DelayFlyoff releases the lock.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System.Collections;

public class PiggyBankDialog : GUIPopup
{
	[SerializeField]
	private UISprite sprite_CoinIcon;
	[SerializeField]
	private UILabel label_SavedCoinAmount;
	[SerializeField]
	private UIButton button_Break;
	[SerializeField]
	private UILabel label_Price;
	[SerializeField]
	private RewardItem[] rewardItems;
	[SerializeField]
	private UIGrid rewardGrid;
	[SerializeField]
	private UIButton button_Help;
	[SerializeField]
	private Transform helpContent;
	[SerializeField]
	private GUITipsWindow tipsWindow;
	[SerializeField]
	private UIButton button_PrimaryCurrency;
	[SerializeField]
	private UIButton button_PremiumCurrency;
	[SerializeField]
	private ParticleSystem coinBlastFX;
	[SerializeField]
	private ParticleSystem cashBlastFX;
	[SerializeField]
	private Transform coinFlyoffStartLocation;
	[SerializeField]
	[Header("Player Resource Widget")]
	private WidgetPlayerResource widgetPrimary;
	[SerializeField]
	private WidgetPlayerResource widgetPremium;
	[SerializeField]
	private WidgetPlayerResource widgetGiantCoin;
	[SerializeField]
	private WidgetPlayerResource widgetCoinWall;
	[SerializeField]
	private WidgetPlayerResource widgetCoinShower;
	[Header("Coin Decoration")]
	[SerializeField]
	private GameObject mediumAmountCoin;
	[SerializeField]
	private GameObject largeAmountCoin;
	[SerializeField]
	private GameObject mediumAmountCash;
	[SerializeField]
	private GameObject largeAmountCash;

	/// <summary>
	/// Maps a resource type to the reward item its flyoff starts from. It is rebuilt by
	/// UpdateReward and emptied when the popup finishes hiding.
	/// </summary>
	private Dictionary<PlayerResourceType, Transform> rewardFlyoffStartLocationDic;

	protected override void AttemptInitializeGUIPopup ()
	{
		base.AttemptInitializeGUIPopup ();

		EventDelegate.Add (button_Break.onClick, MSingletonMonoBehaviour<PiggyBankManager>.Instance.OnBreakSavingPigButtonClick);

		// The back button starts at zero scale; GUIShowComplete_ForAnimation bounces it in and
		// GUIHideComplete_ForAnimation sets it back to zero.
		backButton.transform.localScale = Vector3.zero;

		EventDelegate.Add (button_PrimaryCurrency.onClick, MSingletonMonoBehaviour<GUIManager>.Instance.OnPrimaryCurrencyClick);
		EventDelegate.Add (button_PremiumCurrency.onClick, MSingletonMonoBehaviour<GUIManager>.Instance.OnPremiumCurrencyClick);

		// Fix FX layering
		NGUITools.SetLayer(coinBlastFX.gameObject, 5);
		NGUITools.SetLayer(cashBlastFX.gameObject, 20);
	}

	/// <summary>
	/// Turns panel alpha back to 1 after ShowInternal, then refreshes all labels and rewards before
	/// the tips window is actuated. onHide is passed through to ShowInternal.
	/// </summary>
	public void Show (System.Action onHide = null)
	{
		Platform.HideAdsBanner ();
		ShowInternal (onHide);
		panel.alpha = 1.0f;
		UpdatePiggyBankDisplay ();

		tipsWindow.Actuate ();
	}

	/// <summary>
	/// Shows the ad banner again only when the page underneath is MainPage. It re-enables the main
	/// camera that GUIShowComplete turned off.
	/// </summary>
	public override void HideGUIPopup (System.Action onHideComplete = null)
	{
		if(GUIPage.CurrentPage is MainPage) {
			Platform.ShowAdsBanner ();
		}

		base.HideGUIPopup (onHideComplete);

		GUIManager.MainCamera.enabled = true;
	}

	/// <summary>
	/// The label text is set first because its width decides where the icon goes. With a 120-wide
	/// label the icon goes to x = -65 and the label is moved right by half the icon's width.
	/// </summary>
	public void UpdatePiggyBankDisplay ()
	{
		label_SavedCoinAmount.text = string.Format (" {0:N0}", MSingletonMonoBehaviour<PiggyBankManager>.Instance.CurrentSavedAmount);

		sprite_CoinIcon.spriteName = MSingletonMonoBehaviour<PiggyBankManager>.Instance.isCoinPiggy ? "piggy_coin" : "piggy_cash";
		sprite_CoinIcon.MakePixelPerfect ();

		sprite_CoinIcon.transform.SetLocalPosX (-label_SavedCoinAmount.width / 2f - 5);
		label_SavedCoinAmount.transform.SetLocalPosX (sprite_CoinIcon.width / 2f);

		UpdateReward ();

		var canBreak = MSingletonMonoBehaviour<PiggyBankManager>.Instance.CurrentSavedAmount > 0;

		// A VIP piggy_bank value at or above the next pig level makes the break free. With
		// piggy_bank 3: at savingPigLevel 2, 3 >= 3 gives "Free"; at level 3, 3 >= 4 fails and the
		// dollar price is shown.
		if (MSingletonMonoBehaviour<Progression>.Instance.CurrentVIPData.piggy_bank >= SavedDataManager.playerCoreData.savingPigLevel + 1) {

			label_Price.text = "Free";

		} else {

			label_Price.text = "Break $" + MSingletonMonoBehaviour<PiggyBankManager>.Instance.CurrentPigData.dollor_price;

		}

		// An empty bank overrides either price text, so this check must come after the price
		// branch.
		if (!canBreak) {
			label_Price.text = MSingletonMonoBehaviour<PiggyBankManager>.Instance.isCoinPiggy ? "No Coins!" : "No Cash!";
		}

		var isFull = MSingletonMonoBehaviour<PiggyBankManager>.Instance.IsFull;
		var isCoin = MSingletonMonoBehaviour<PiggyBankManager>.Instance.isCoinPiggy;
		// The decorations depend on type and fill: at most one coin or cash decoration is on. Full
		// shows the large one; half but not full shows the medium one; otherwise neither is shown.
		largeAmountCoin.SetActive (isCoin && isFull);
		mediumAmountCoin.SetActive (isCoin && !isFull && MSingletonMonoBehaviour<PiggyBankManager>.Instance.IsHalf); 
		largeAmountCash.SetActive (!isCoin && isFull);
		mediumAmountCash.SetActive (!isCoin && !isFull && MSingletonMonoBehaviour<PiggyBankManager>.Instance.IsHalf);


	}

	protected override void GUIShowComplete ()
	{
		base.GUIShowComplete ();

		ActuateWidget ();

		// The main camera stays off while the popup is fully shown.
		GUIManager.MainCamera.enabled = false;
	}


	protected override void GUIHideComplete ()
	{
		// Clears the reward items, widgets and the flyoff map, then asks PendingRewardManager to
		// handle any rewards queued while the popup was open.
		base.GUIHideComplete ();

		for (int i = 0; i < rewardItems.Length; i++) {
			rewardItems [i].Deactuate ();
		}

		DeactuateWidget ();

		MSingletonMonoBehaviour<PendingRewardManager>.Instance.HandlePendingRewards ();

		rewardFlyoffStartLocationDic.Clear ();
	}

	/// <summary>
	/// Uses only as many item slots as the current pig has rewards. For example, 2 rewards with 4
	/// items activates items 0 and 1 and hides 2 and 3. Each shown item is deactuated before it is
	/// actuated with new data.
	/// </summary>
	public void UpdateReward ()
	{
		if (rewardFlyoffStartLocationDic == null) {
			rewardFlyoffStartLocationDic = new Dictionary<PlayerResourceType, Transform> ();
		} else {
			rewardFlyoffStartLocationDic.Clear ();
		}

		for (var i = 0; i < rewardItems.Length; i++) {
			if (i < MSingletonMonoBehaviour<PiggyBankManager>.Instance.CurrentPigData.Rewards.Count) {
				rewardItems [i].Deactuate ();
				rewardItems [i].gameObject.SetActive (true);
				rewardItems [i].Actuate (MSingletonMonoBehaviour<PiggyBankManager>.Instance.CurrentPigData.Rewards [i]);

				if (MSingletonMonoBehaviour<PiggyBankManager>.Instance.CurrentPigData.Rewards [i].reward_type == ChestRewardType.PlayerResource) {
					// RewardID must be a PlayerResourceType name or Enum.Parse throws. Two
					// resource rewards of the same type make Add throw on the duplicate key.
					var reward_player_resource_type = (PlayerResourceType)System.Enum.Parse (typeof(PlayerResourceType), MSingletonMonoBehaviour<PiggyBankManager>.Instance.CurrentPigData.Rewards [i].RewardID);
					rewardFlyoffStartLocationDic.Add (reward_player_resource_type, rewardItems [i].transform);
				}
			} else {
				rewardItems [i].gameObject.SetActive (false);
			}
		}

		rewardGrid.repositionNow = true;
	}

	/// <summary>
	/// Runs the normal show completion, then bounces the back button from zero to full scale over
	/// 0.5 s.
	/// </summary>
	void GUIShowComplete_ForAnimation ()
	{
		GUIShowComplete ();
		backButton.transform.DOScale (1.0f, 0.5f).SetEase (Ease.OutBounce);
	}

	void GUIHideComplete_ForAnimation ()
	{
		GUIHideComplete ();
		backButton.transform.localScale = Vector3.zero;
	}

	public void PlayBlastFX (bool isCoinPiggy)
	{
		if (isCoinPiggy) {
			coinBlastFX.Play ();
		} else {
			cashBlastFX.Play ();
		}
	}

	/// <summary>
	/// Pays out SavedDataManager.playerSave.pendingRewardPlayerResource. A null dictionary only
	/// logs and returns, leaving every lock and widget unchanged.
	/// </summary>
	public void GiveReward (bool doAnimation)
	{
		if (SavedDataManager.playerSave.pendingRewardPlayerResource == null) {
			Debug.Log ("Pending Player Resourcs Dictionary is Empty!");
			return;
		}

		var rewardDelay = 0f;

		// Move the right hand side widget on if there is any of them
		foreach (var reward in SavedDataManager.playerSave.pendingRewardPlayerResource) {
			if (reward.Key == PlayerResourceType.RaiseWallCount) {
				widgetCoinWall.transform.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutBack);
				// The 0.5 s delay matches the widget slide-in, so flyoffs begin after the target
				// widget has arrived. It stays 0 when no helper reward is pending.
				rewardDelay = 0.5f;
			} else if (reward.Key == PlayerResourceType.CoinShowerCount) {
				widgetCoinShower.transform.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutBack);
				rewardDelay = 0.5f;
			} else if (reward.Key == PlayerResourceType.DropGiantCount) {
				widgetGiantCoin.transform.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutBack);
				rewardDelay = 0.5f;
			}
		}

		// If animation before providing the reward, delay the flyoff
		if (doAnimation) {
			StartCoroutine (DelayFlyoff(rewardDelay));
		} else {
			InternalGiveReward ();
		}

		// The lock is set in the same call, while the coroutine waits at least one frame before it
		// can unlock. A popup that is inactive in the hierarchy is not locked.
		if (this.gameObject.activeInHierarchy) {
			SetLockState (true);
		}
	}

	/// <summary>
	/// Credits every pending entry to PlayerStats with the PiggyBank change type, then empties the
	/// pending dictionary so the same rewards cannot be paid twice.
	/// </summary>
	private void InternalGiveReward() {
		// Provide all the reward at once
		foreach (var reward in SavedDataManager.playerSave.pendingRewardPlayerResource) {
			MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount (reward.Key, reward.Value, PlayerResourceChangeType.PiggyBank);
		}

		SavedDataManager.playerSave.pendingRewardPlayerResource.Clear ();
	}

	/// <summary>
	/// Currency flyoffs start at the shared coin location; other types start at their reward item
	/// only if UpdateReward mapped them. Entries with neither are credited without animation.
	/// </summary>
	IEnumerator DelayFlyoff(float delay) { 
		yield return new WaitForSeconds (delay);

		var didFlyoff = false;

		foreach (var reward in SavedDataManager.playerSave.pendingRewardPlayerResource) {
			MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount (reward.Key, reward.Value, PlayerResourceChangeType.PiggyBank);

			// Handle Flyoff animation
			if (reward.Key == PlayerResourceType.PrimaryCurrency || reward.Key == PlayerResourceType.PremiumCurrency) { 
				DoFlyoffAnimation (reward, coinFlyoffStartLocation);
				didFlyoff = true;
			} else if (rewardFlyoffStartLocationDic.ContainsKey (reward.Key)) { 
				DoFlyoffAnimation (reward, rewardFlyoffStartLocationDic [reward.Key]);
				didFlyoff = true;
			} 
		}

		SavedDataManager.playerSave.pendingRewardPlayerResource.Clear ();

		// When any flyoff ran, its own timer in DoFlyoffAnimation unlocks the buttons, so this
		// unlock covers only the no-animation case.
		if (!didFlyoff) {
			SetLockState (false);
		}
	}

	/// <summary>
	/// Helper counts and DashPoint fly a single icon with no text, whatever the amount; the three
	/// helper counts also use the linear mode. A type with no target widget keeps flyOffDelay at 0,
	/// so only the 0.5 s unlock timer runs.
	/// </summary>
	void DoFlyoffAnimation(KeyValuePair<PlayerResourceType, int> reward, Transform startLocation) {
		WidgetPlayerResource targetWidget = null;
		int flyOffAmoumt = reward.Value;

		if(reward.Key == PlayerResourceType.PrimaryCurrency) {
			targetWidget = widgetPrimary;
		} else if (reward.Key == PlayerResourceType.PremiumCurrency) {
			targetWidget = widgetPremium;
		} else if (reward.Key == PlayerResourceType.RaiseWallCount) {
			targetWidget = widgetCoinWall;
		} else if (reward.Key == PlayerResourceType.DropGiantCount) {
			targetWidget = widgetGiantCoin;
		} else if (reward.Key == PlayerResourceType.CoinShowerCount) {
			targetWidget = widgetCoinShower;
		}

		float flyOffDelay = 0;
		var isFlyOffAnimeted = reward.Key != PlayerResourceType.RaiseWallCount && reward.Key != PlayerResourceType.CoinShowerCount && reward.Key != PlayerResourceType.DropGiantCount && reward.Key != PlayerResourceType.DashPoint;
		if (reward.Key == PlayerResourceType.RaiseWallCount || 
			reward.Key == PlayerResourceType.CoinShowerCount || 
			reward.Key == PlayerResourceType.DropGiantCount || 
			reward.Key == PlayerResourceType.DashPoint) {
			flyOffAmoumt = 1;
		}

		var useheavyVersion = false; 
		if (reward.Key == PlayerResourceType.RaiseWallCount || 
			reward.Key == PlayerResourceType.CoinShowerCount || 
			reward.Key == PlayerResourceType.DropGiantCount) {
			useheavyVersion = true;
		}

		if (targetWidget != null) {
			// The returned delay sets when the helper widget slides back out to x = 200 and when
			// the buttons unlock, both 0.5 s after it.
			flyOffDelay = MSingletonMonoBehaviour<FlyoffManager>.Instance.ShowResourceFlyOffs (reward.Key, flyOffAmoumt, 
				targetWidget, delay: 0, start: startLocation, show_text: isFlyOffAnimeted, 
				is_premium_currency: reward.Key == PlayerResourceType.PremiumCurrency, 
				justLinear: useheavyVersion);
		}

		if (reward.Key == PlayerResourceType.CoinShowerCount) {
			GameHelperCD.wait_to_call (this, () => {
				widgetCoinShower.transform.DOLocalMoveX(200, 0.5f).SetEase(Ease.OutBack);
			}, flyOffDelay + 0.5f);
		} else if (reward.Key == PlayerResourceType.RaiseWallCount) {
			GameHelperCD.wait_to_call (this, () => {
				widgetCoinWall.transform.DOLocalMoveX(200, 0.5f).SetEase(Ease.OutBack);
			}, flyOffDelay + 0.5f);
		} else if (reward.Key == PlayerResourceType.DropGiantCount) {
			GameHelperCD.wait_to_call (this, () => {
				widgetGiantCoin.transform.DOLocalMoveX(200, 0.5f).SetEase(Ease.OutBack);
			}, flyOffDelay + 0.5f);
		}

		AK.Timer.Register (flyOffDelay + 0.5f, () => {
			SetLockState (false);
		});
	}


	void ActuateWidget ()
	{
		widgetPrimary.Actuate ();
		widgetPremium.Actuate ();
		widgetGiantCoin.Actuate ();
		widgetCoinWall.Actuate ();
		widgetCoinShower.Actuate ();
	}

	void DeactuateWidget ()
	{
		widgetPrimary.Deactuate ();
		widgetPremium.Deactuate ();
		widgetGiantCoin.Deactuate ();
		widgetCoinWall.Deactuate ();
		widgetCoinShower.Deactuate ();
	}

	/// <summary>
	/// Sets the escape lock and the five buttons' enabled state together, so they always flip
	/// together.
	/// </summary>
	void SetLockState (bool isLock) {
		GUIManager.LockEscapeButton = isLock;

		button_Break.enabled = !isLock;
		backButton.enabled = !isLock;
		button_Help.enabled = !isLock;

		button_PrimaryCurrency.enabled = !isLock;
		button_PremiumCurrency.enabled = !isLock;
	}
}
