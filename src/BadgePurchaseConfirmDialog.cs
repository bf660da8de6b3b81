/*
 * Confirms buying a badge with premium currency and shows the current price from the badge
 * manager. While the badge manager is not locked, Show sets the price label at once and then keeps
 * refreshing it through a timer that HideGUIPopup cancels. Both tweens use unscaled time through
 * SetUpdate(true). A purchase goes through only when the balance covers the price; otherwise the
 * cash shop opens instead.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class BadgePurchaseConfirmDialog : GUIPopup {
	
	[SerializeField]
	UILabel label_Price;
	[SerializeField]
	UIButton button_Purchase;

	[SerializeField]
	[Header("Animation")]
	Transform window;

	AK.Timer purchaseButtonUpdateTimer;
	Action purchaseSuccessEvent;

	protected override void AttemptInitializeGUIPopup ()
	{
		base.AttemptInitializeGUIPopup ();
		EventDelegate.Add (button_Purchase.onClick, OnPurcahseButtonClick);
	}

	public void Show(Action onHide = null, Action onPurchaseSucceEvent = null)
	{
		purchaseSuccessEvent = onPurchaseSucceEvent;

		ShowInternal(onHide);
		window.localScale = Vector3.zero;
		window.DOScale(1f, 0.4f).SetEase(Ease.OutBack).SetUpdate (true);

		//if it's locked or it's already openned, don't bother repeatly update it
		if (!MSingletonMonoBehaviour<BadgeManager>.Instance.IsLocked) {
			UpdatePurchaseButtonDisplay ();
			purchaseButtonUpdateTimer = AK.Timer.Register (1, () => {
				UpdatePurchaseButtonDisplay ();
			}, null, true, false, null);
		}
	}

	public override void HideGUIPopup (System.Action onHideComplete = null)
	{
		AK.Timer.Cancel (purchaseButtonUpdateTimer);
		//reset it to zero scale
		window.DOScale(0, 0.3f).SetEase(Ease.InBack).SetUpdate (true).OnComplete(()=>{
			base.HideGUIPopup(onHideComplete);
		});
	}

	void OnPurcahseButtonClick(){
		int price = MSingletonMonoBehaviour<BadgeManager>.Instance.GetCurrentPurchasePrice();
		// A balance equal to the price is enough. For example, a price of 10 with 10 held debits
		// the balance to 0, starts the badge spawn routine, restarts its spawn timer, logs the
		// price, invokes the success callback and closes the dialog.
		if (SavedDataManager.playerCoreData.premiumCurrencyAmount >= price) {
			//Deduct money
			MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount (PlayerResourceType.PremiumCurrency, -price, PlayerResourceChangeType.Debug);
			//Open badge
			MSingletonMonoBehaviour<BadgeManager>.Instance.LaunchBadgeSpawnRoutine ();
			MSingletonMonoBehaviour<BadgeManager>.Instance.BadgeSpawnTimer.init_new_timer ();
			MSingletonNormal<FlurryAnalysis>.Instance.LogCashEvent ("Cash_Badge_" + price);

			//callback
			if (purchaseSuccessEvent != null)
				purchaseSuccessEvent ();

			HideGUIPopup ();
		} else {
			GUIManager.ShopDialog.Show (ShopDataType.Cash);
		}
	}

	void UpdatePurchaseButtonDisplay(){
		label_Price.text = MSingletonMonoBehaviour<BadgeManager>.Instance.GetCurrentPurchasePrice ().ToString();
	}
}
