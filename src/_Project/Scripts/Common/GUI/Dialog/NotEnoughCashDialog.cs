/*
 * Popup for a player who lacks premium currency. It offers a rewarded video for a fixed cash
 * amount, the shop's cash tab, or the welcome pack offer. Show sets the panel depth, scales the
 * window in and chooses which buttons appear. It also subscribes to the welcome pack purchase
 * event, which HideGUIPopup unsubscribes, so a purchase made while the dialog is open closes it.
 * Video results arrive through one-shot Platform callbacks set by RegisterVideoListener. Success,
 * failure and skip all clear them, and only success hides this dialog and opens the reward dialog.
 */
using DG.Tweening;
using UnityEngine;
using WCFUtil;

public class NotEnoughCashDialog : GUIPopup
{
	#region Component
	[SerializeField] private UILabel label_FreeCashAmount;

	[SerializeField] private UIButton button_FreeCash;
	[SerializeField] private UIButton button_Shop;
	[SerializeField] private UIButton button_WelcomePack;

	[SerializeField] private GameObject mask;

	[Header("Animation")]
	[SerializeField] private Transform window;//To Scale the Window
	#endregion

	/// <summary>
	/// Set by Show. It decides whether the shop button switches the already open shop dialog to
	/// cash or opens the shop fresh.
	/// </summary>
	private bool callFromShopDialog;

	#region Override
	protected override void AttemptInitializeGUIPopup()
	{
		base.AttemptInitializeGUIPopup();

		EventDelegate.Add(button_FreeCash.onClick, OnWatchVideoForFreeCashButtonClick);
		EventDelegate.Add(button_Shop.onClick, OnShopButtonClick);
		EventDelegate.Add(button_WelcomePack.onClick, OnWelcomePackButtonClick);
	}
	#endregion

	#region Public
	public void Show(bool callFromShopDialog = false)
	{
		// Opened from the shop, the panel gets depth 29 instead of 26. In NGUI a higher depth
		// draws on top.
		panel.depth = callFromShopDialog ? 29 : 26;
		this.callFromShopDialog = callFromShopDialog;
		ShowInternal();
		Platform.ShowAdsBanner();

		// The welcome pack button turns the mask off while the offer dialog is open, so it is
		// switched back on here if it was left off.
		if(!mask.activeInHierarchy)
		{
			mask.SetActive(true);
		}

		window.localScale = Vector3.zero;//Init Scale is 0, then to grow up
		window.DOScale(1f, .4f).SetEase(Ease.OutBack);

		// The label shows the same constant that OnVideoSuccessListener later passes to the reward
		// dialog.
		int amount = Constant.VideoReward.FREE_CASH_A;
		label_FreeCashAmount.text = amount.ToString();

		UpdateButtonsDisplay();
		OfferPackManager.WelcomePack.OnPurchaseSuccessEvent += OnWelcomePackPurchaseSuccessListener;
	}

	public override void HideGUIPopup(System.Action onHideComplete = null)
	{
		//To Shrink the Window
		window.DOScale(0f, .3f).SetEase(Ease.InBack).OnComplete(() =>
		{
			base.HideGUIPopup(onHideComplete);
		});

		// The unsubscribe happens at once rather than after the shrink tween, so a purchase during
		// the hide animation does not trigger another hide.
		OfferPackManager.WelcomePack.OnPurchaseSuccessEvent -= OnWelcomePackPurchaseSuccessListener;
	}

	private void OnWatchVideoForFreeCashButtonClick()
	{
		Debug.Log("NotEnoughCashDialog [Register] Video Listener");
		RegisterVideoListener();
		MSingletonMonoBehaviour<IncentiveManager>.Instance.show_incentivized(IncentVideoPlacement.FreePremium, null, "Ads_Reward_NoCash");
	}

	private void OnShopButtonClick()
	{
		// From the shop, this dialog switches the shop to its cash tab and closes to reveal it.
		// Otherwise it opens the shop and stays open.
		if(callFromShopDialog)
		{
			GUIManager.ShopDialog.OnCashButtonClick();
			HideGUIPopup();
		}
		else
		{
			GUIManager.ShopDialog.Show(ShopDataType.Cash);
		}
	}
	#endregion
	#region listenre
	private void RegisterVideoListener()
	{
		// These handlers are assigned with =, not +=, so they replace any one-shot handlers set
		// earlier by another dialog.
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
		Debug.Log("NotEnoughCashDialog Execute [Success] Listener");
		FlurryAnalysis.Instance.LogADsIncentiveSuccessEvent("Ads_Reward_NoCashSuccess");
		HideGUIPopup();
		int amount = Constant.VideoReward.FREE_CASH_A;
		GUIManager.IncentiveRewardDialog.Show(PlayerResourceType.PremiumCurrency, amount);
		ClearVideoListener();
	}

	private void OnVideoFailedListener()
	{
		Debug.Log("NotEnoughCashDialog Execute [Fail] Listener");
		ClearVideoListener();
	}

	private void OnVideoSkipListener()
	{
		Debug.Log("NotEnoughCashDialog Execute [Skip] Listener");
		ClearVideoListener();
	}
	#endregion
	#region helper
	/// <summary>
	/// If the video placement is enabled, exactly one of the video and welcome pack buttons shows.
	/// The welcome pack stands in whenever no video is ready, without checking IsAvailable, and the
	/// shop button sits at y -149. If the placement is disabled, the welcome pack shows only when
	/// available. The shop then sits at -149 below it, or at -77 when it is the only button left.
	/// </summary>
	private void UpdateButtonsDisplay()
	{
		if(IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.FreePremium))
		{
			bool isVideoAvailable = Platform.IsVideoAdsReady();
			button_WelcomePack.gameObject.SetActive(!isVideoAvailable);
			button_FreeCash.gameObject.SetActive(isVideoAvailable);
			button_Shop.transform.SetLocalPosY(-149f);
		}
		else
		{
			bool welcomePackAvailable = OfferPackManager.WelcomePack.IsAvailable();
			button_WelcomePack.gameObject.SetActive(welcomePackAvailable);
			button_FreeCash.gameObject.SetActive(false);
			button_Shop.transform.SetLocalPosY(welcomePackAvailable ? -149f : -77f);
		}
	}

	private void OnWelcomePackButtonClick()
	{
		// The mask is hidden while the offer dialog is open and is restored by the close callback
		// passed to it.
		mask.gameObject.SetActive(false);
		GUIManager.OfferPackDialog.Show(OfferPackManager.WelcomePack, () =>
		{
			mask.gameObject.SetActive(true);
		});
	}

	private void OnWelcomePackPurchaseSuccessListener()
	{
		HideGUIPopup();
	}
	#endregion
}
