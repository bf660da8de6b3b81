/*
 * Sets up one coin shop entry with its amount, price, click callback and VIP bonus. The VIP icon
 * and bonus percent are refreshed at once and again whenever the VIP level changes.
 */
using UnityEngine;
using System;

public class ShopCoinItem : MonoBehaviour
{
	#region Property

	[SerializeField] private UILabel label_CoinAmount;

	[SerializeField] private UISprite sprite_Icon;

	[SerializeField] private UILabel label_Price;

	[SerializeField] private UISprite sprite_CashIcon;

	[SerializeField] private UIButton button;

	[SerializeField] private UISprite sprite_VipIcon;

	[SerializeField] private UILabel label_VipExtraCoinPercent;

	#endregion Property

	public void Initialize(ShopData shopData, Action<int> onClick)
	{
		label_CoinAmount.text = shopData.coinData.coinAmount.ToString ();
		label_Price.text = shopData.coinData.price.ToString();

		// Pushes the price label and the cash icon apart from the centre, each by half the other's
		// width plus 5. For example, an icon 30 wide puts the label at x = 20.
		label_Price.transform.SetLocalPosX(sprite_CashIcon.width / 2f + 5f);
		sprite_CashIcon.transform.SetLocalPosX(-label_Price.width / 2f - 5f);

		EventDelegate.Add(button.onClick, () => 
		{ 
			onClick(shopData.coinData.iconIndex);
		});

		UpdateVipBenefit();
		Progression.OnVipLevelChangeEvent += OnVipLevelChangeEvent;
	}

	private void OnVipLevelChangeEvent()
	{
		UpdateVipBenefit();
	}

	/// <summary>
	/// Reads the current VIP data each time it is called, so it reflects whatever level applies
	/// when the event fires.
	/// </summary>
	private void UpdateVipBenefit()
	{
		sprite_VipIcon.spriteName = Progression.Instance.CurrentVIPData.icon;
		// coin_packages is treated as a fraction. For example, 0.15 is shown as "15%".
		label_VipExtraCoinPercent.text = Progression.Instance.CurrentVIPData.coin_packages * 100f + "%";
	}
}
