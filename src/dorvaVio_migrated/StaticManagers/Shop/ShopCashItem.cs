/*
 * Sets up one cash shop entry from ShopData. It is filled only for Cash entries; any other type
 * logs an error and leaves the item unset.
 */
using UnityEngine;
using System;

public class ShopCashItem : MonoBehaviour
{
	#region Property

	[SerializeField] private UILabel label_CashAmount;

	[SerializeField] private UISprite sprite_VipIcon;

	[SerializeField] private UILabel Label_VipPoints;

	[SerializeField] private UISprite sprite_CashIcon;

	[SerializeField] private UILabel label_Price;

	[SerializeField] private UIButton button;

	#endregion Property

	public void Initialzie(ShopData shopData, Action<int> onClick)
	{
		if (shopData.type != ShopDataType.Cash)
		{
			Debug.LogError(string.Format("IAP type is not valid CurrentType: {0} TargetType: {1}", shopData.type, ShopDataType.Cash));
			return;
		}

		label_CashAmount.text = shopData.cashData.cashAmount.ToString();
		Label_VipPoints.text = shopData.cashData.vipPointsAmount.ToString();
		// The label shows "$ " followed by dollor_price.
		label_Price.text = "$ " + shopData.dollor_price;

		// On click, the cash data's icon index is passed to the caller's callback.
		EventDelegate.Add(button.onClick, () =>
		{
			onClick(shopData.cashData.iconIndex);
		});
	}
}
