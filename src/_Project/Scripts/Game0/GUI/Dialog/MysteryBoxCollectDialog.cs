/*
 * Presents the current mystery box reward and lets the player take it as is, or double it by
 * watching a rewarded video or paying a fixed premium price. Show picks between the video and
 * purchase buttons from the placement setting and cached video availability. Close, video success
 * and purchase all end in GiveReward, which saves the reward with multiplier 1 or 2, clears
 * MysteryBoxManager.CurrentReward and hides. Pending rewards are handled on hide for a single
 * reward, but only after the reward dialog closes for a doubled one.
 */
using System;
using Core.AnalyticsDispatcher;
using UnityEngine;

public class MysteryBoxCollectDialog : GUIPopup
{
	#region Component
	[SerializeField] private RewardItem rewardItem;

	[SerializeField] private UIButton videoButton;
	[SerializeField] private UIButton closeButton;

	[SerializeField] private UILabel label_Price;
	[SerializeField] private UIButton purchaseButton;

	[SerializeField] private UIInvisibleWidget dummyWidget;
	#endregion

	/// <summary>
	/// True after a doubled reward, so HideGUIPopup leaves pending rewards to the reward dialog's
	/// callback. GiveReward resets it to false for a single reward.
	/// </summary>
	private bool delayPendingRewardSpawn;
	/// <summary>
	/// Premium cost of doubling. The label is written from it only during initialization.
	/// </summary>
	private int purchasePrice = 7;

	public UIInvisibleWidget DummyWidget
	{
		get{ return dummyWidget; }
	}
	#region Override
	protected override void AttemptInitializeGUIPopup()
	{
		base.AttemptInitializeGUIPopup();

		label_Price.text = purchasePrice.ToString();

		EventDelegate.Add(videoButton.onClick, OnDoubleVideoButtonClick);
		EventDelegate.Add(closeButton.onClick, OnConfirmButtonClick);
		EventDelegate.Add(purchaseButton.onClick, OnPurchaseButtonClick);
	}
	#endregion

	#region public
	public void Show(Action onHide)
	{
		GUIManager.LockEscapeButton = true;
		Platform.ShowAdsBanner();
		ShowInternal(onHide);
		// Deactuate runs before Actuate so the previous box's item is cleared.
		rewardItem.Deactuate();

		rewardItem.Actuate(MSingletonMonoBehaviour<MysteryBoxManager>.Instance.CurrentReward);

		if(IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.PrizelineSpawn))
		{
			// When the placement is on, video shows if a cached video is ready and purchase shows
			// otherwise. When it is off, only purchase appears.
			bool isAvailable = MSingletonMonoBehaviour<IncentiveManager>.Instance.IsCachedVideoAvailable;
			videoButton.gameObject.SetActive(isAvailable);
			purchaseButton.gameObject.SetActive(!isAvailable);
		}
		else
		{
			videoButton.gameObject.SetActive(false);
			purchaseButton.gameObject.SetActive(true);
		}
	}

	public override void HideGUIPopup(Action onHideComplete = null)
	{
		GUIManager.LockEscapeButton = false;
		rewardItem.Deactuate();
		base.HideGUIPopup(onHideComplete);

		if(!delayPendingRewardSpawn)
		{
			MSingletonMonoBehaviour<PendingRewardManager>.Instance.HandlePendingRewards();
		}
	}
	#endregion

	#region private
	private void OnDoubleVideoButtonClick()
	{
		RegisterVideoListener();
		MSingletonMonoBehaviour<IncentiveManager>.Instance.show_incentivized(IncentVideoPlacement.PrizelineSpawn, null, "Ads_Reward_MysteryBox");
	}

	private void RegisterVideoListener()
	{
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
		FlurryAnalysis.Instance.LogADsIncentiveSuccessEvent("Ads_Reward_MysteryBoxSuccess");
		GiveReward(true);
		ClearVideoListener();
	}

	private void GiveReward(bool isDouble)
	{
		if(isDouble)
		{
			GUIManager.IncentiveRewardDialog.ShowMysteryBoxReward(true, () =>
			{
				MSingletonMonoBehaviour<PendingRewardManager>.Instance.HandlePendingRewards();
			});
		}
		// The multiplier is 2 for video or purchase and 1 for close. CurrentReward is read before
		// it is set to null, so a second GiveReward for the same box would find no reward.
		MSingletonMonoBehaviour<MysteryBoxManager>.Instance.CurrentReward.SaveReward(isDouble ? 2 : 1);
		MSingletonMonoBehaviour<MysteryBoxManager>.Instance.CurrentReward = null;
		// This is set before HideGUIPopup because HideGUIPopup reads it.
		delayPendingRewardSpawn = isDouble;
		HideGUIPopup();
	}

	private void OnVideoFailedListener()
	{
		ClearVideoListener();
		// The dialog stays open after a failure, so the player can still close or purchase.
		MSingletonMonoBehaviour<ToastHelper>.Instance.ShowToast("8");
	}

	private void OnVideoSkipListener()
	{
		ClearVideoListener();
	}

	private void GUIShowComplete_ForAnimation()
	{
		GUIShowComplete();
	}

	private void OnConfirmButtonClick()
	{
		GiveReward(false);
	}

	private void OnPurchaseButtonClick()
	{
		if(SavedDataManager.playerCoreData.premiumCurrencyAmount >= purchasePrice)
		{
			// The price is deducted under change type Debug, then the doubled reward is given.
			// Without enough currency, the shop's cash tab opens and this dialog stays open.
			MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(PlayerResourceType.PremiumCurrency, -purchasePrice, PlayerResourceChangeType.Debug, null, null);
			GiveReward(true);
		}
		else
		{
			GUIManager.ShopDialog.Show(ShopDataType.Cash);
		}
	}

	private void GUIHideComplete_ForAnimation()
	{
		GUIHideComplete();
	}
	#endregion
}
