/*
 * Manages the piggy bank: coins are saved into a pig, and breaking it grants the saved amount plus
 * the pig's chest rewards, then moves on to the next pig. The saved level indexes
 * DataManager.pigDataList. Levels 0 and 1 hold primary currency with a cap scaled by level data;
 * later levels hold premium currency with a fixed cap. Breaking is free when the VIP tier's
 * piggy_bank value covers the level; otherwise it goes through platform billing. Both paths end in
 * the purchase listener.
 */
using UnityEngine;

public class PiggyBankManager : Module<PiggyBankManager> {

	public int CurrentUpperBound
	{
		get
		{
			// For example, pig_gold 1000 and gold 1.5 give a cap of 1500; cash pigs use cash
			// unchanged.
			return isCoinPiggy
				? Mathf.RoundToInt(Progression.Instance.CurrentLevelData.pig_gold * CurrentPigData.gold)
				: CurrentPigData.cash;
		}
	}

	public int CurrentSavedAmount
	{
		get { return SavedDataManager.playerCoreData.savedCoinAmount; }
		private set { SavedDataManager.playerCoreData.savedCoinAmount = value; }
	}

	public  PigData CurrentPigData
	{
		get
		{
			// The getter also writes the clamped level back to the save, so an out-of-range saved
			// level is corrected on read.
			SavedDataManager.playerCoreData.savingPigLevel =
				Mathf.Clamp(SavedDataManager.playerCoreData.savingPigLevel, 0, DataManager.pigDataList.Count - 1);
			return DataManager.pigDataList[SavedDataManager.playerCoreData.savingPigLevel];
		}
	}

	public bool IsFull { get { return CurrentSavedAmount >= CurrentUpperBound; } }

	/// <summary>
	/// Float comparison: a cap of 1501 needs at least 751 saved coins.
	/// </summary>
	public bool IsHalf { get { return CurrentSavedAmount >= CurrentUpperBound * 0.5f; } }

	public bool IsUnlocked
	{
		get
		{
			return Progression.Instance.CurrentLevel >= 7;
		}
	}

	public bool isCoinPiggy { get { return SavedDataManager.playerCoreData.savingPigLevel < 2; } }

	protected override void AttemptToInitialize()
	{
		base.AttemptToInitialize ();
		for (int i = 0; i < DataManager.pigDataList.Count; i++) {	
			DataManager.pigDataList[i].Initialzie();		
		}

		Platform.Instance.RegisterOnPurchaseListener(OnPurchaseSuccessListener);
	}

	[SerializeField]
	private int debuAddAmount = 200;

	
	public static event System.Action OnCoinAddedToPiggyBankEvent;
	
	/// <summary>
	/// When the pig is full, the amount is dropped. Below the cap it is added whole and can pass
	/// the cap: 1400 + 200 = 1600 against 1500. The event and the display update run in both cases.
	/// </summary>
	public void AddCoinToSavingPig(int amount) {
		if (IsFull == false) {
			CurrentSavedAmount += amount;
		}
		if (OnCoinAddedToPiggyBankEvent != null) {
			OnCoinAddedToPiggyBankEvent();
		}

		GUIManager.MainPage.UpdatePigDisplayState(IsFull);
	}
	
	public void OnBreakSavingPigButtonClick()
	{
		if (PiggyBankManager.Instance.CurrentSavedAmount == 0)
		{
			return;
		}

		// With piggy_bank 2, levels 0 and 1 break without payment.
		if (Progression.Instance.CurrentVIPData.piggy_bank >= SavedDataManager.playerCoreData.savingPigLevel + 1)
		{
			OnPurchaseSuccessListener(CurrentPigData.product_id);
		}
		else
		{
			if (Platform.CheckNetworkAccess() == false)
			{
				ToastHelper.Instance.ShowToast("6");
				return;
			}

			Platform.Billing(CurrentPigData.product_id);

			// In the editor or in test mode, success is simulated right after billing.
			if (Application.isEditor || AppMain.Instance.testMode)
			{
				Platform.Instance.OnPurchaseSuccess(CurrentPigData.product_id);
			}
		}
	}
	
	void OnPurchaseSuccessListener(string skuID)
	{
		// Only the current pig's product counts, so other SKUs are ignored here.
		if (skuID != CurrentPigData.product_id)
		{
			return;
		}

		BonusItemSlideInButtonsManager.Instance.hide_bonus_button_immediate("PiggyBank");


		// The reward is given before the level increment so it comes from the pig just broken. At
		// the last level the level does not move, and that pig is reused.
		GiveReward();
		GUIManager.PiggyBankDialog.PlayBlastFX(isCoinPiggy);

		if (SavedDataManager.playerCoreData.savingPigLevel < DataManager.pigDataList.Count - 1)
		{
			SavedDataManager.playerCoreData.savingPigLevel += 1;
		}
		
		GUIManager.PiggyBankDialog.UpdateReward ();
		
		GUIManager.MainPage.UpdatePigDisplayState(IsFull);
		FlurryAnalysis.Instance.LogPiggyBankRechargeEvent("Recharge_"+skuID);
		GUIManager.PiggyBankDialog.UpdatePiggyBankDisplay ();
	}

	/// <summary>
	/// Adds the saved amount to the pending reward for the pig's currency, creating the entry if it
	/// is missing. It then clears the saved amount and saves each of the pig's chest rewards.
	/// </summary>
	private void GiveReward()
	{

		//  get gold			

			if (isCoinPiggy) {
				if (SavedDataManager.playerSave.pendingRewardPlayerResource.ContainsKey (PlayerResourceType.PrimaryCurrency)) {
					SavedDataManager.playerSave.pendingRewardPlayerResource [PlayerResourceType.PrimaryCurrency] += CurrentSavedAmount;
				} else {
					SavedDataManager.playerSave.pendingRewardPlayerResource.Add (PlayerResourceType.PrimaryCurrency, CurrentSavedAmount);
				}
			} else {
				if (SavedDataManager.playerSave.pendingRewardPlayerResource.ContainsKey (PlayerResourceType.PremiumCurrency)) {
					SavedDataManager.playerSave.pendingRewardPlayerResource [PlayerResourceType.PremiumCurrency] += CurrentSavedAmount;
				} else {
					SavedDataManager.playerSave.pendingRewardPlayerResource.Add (PlayerResourceType.PremiumCurrency, CurrentSavedAmount);
				}
			}
			CurrentSavedAmount = 0;

		//give reward
			for (int i = 0; i < CurrentPigData.Rewards.Count; i++)
			{
				CurrentPigData.Rewards[i].SaveReward();
			}

			GUIManager.PiggyBankDialog.GiveReward(GUIManager.PiggyBankDialog.gameObject.activeInHierarchy);
	}

	[ContextMenu("Debug Add to piggy bank")]
	private void DebugAddToSavingPig()
	{
		AddCoinToSavingPig(debuAddAmount);
	}



}
