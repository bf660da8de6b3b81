/*
 * Shows a resource reward as an icon plus an amount. Each listed resource type picks its sprite
 * name. CraftingItemCommon hides the icon and shows the key object instead.
 */
using UnityEngine;

public class RewardItemNormal : MonoBehaviour
{
	#region Property

	[SerializeField] private UISprite sprite_RewardIcon;

	[SerializeField] private UILabel label_RewardAmount;

	[SerializeField] private GameObject commonKey;

	#endregion Property

	#region Process

	public void UpdateDisplay(PlayerResourceType resourcesTyep, int amount)
	{
		// Both are reset on every call, so a reused item does not keep the key from an earlier
		// display. A type not listed keeps the previous sprite name.
		sprite_RewardIcon.enabled = true;
		commonKey.SetActive(false);

    	if (resourcesTyep == PlayerResourceType.PrimaryCurrency)
    	{
    		sprite_RewardIcon.spriteName = "bx_coin";
    	}
    	else if (resourcesTyep == PlayerResourceType.PremiumCurrency)
    	{
    		sprite_RewardIcon.spriteName = "bx_cash";
    	}
    	else if (resourcesTyep == PlayerResourceType.SlotMachineSpins)
    	{
    		sprite_RewardIcon.spriteName = "slot_7_icon";
    	}
    	else if (resourcesTyep == PlayerResourceType.CraftingItemCommon)
    	{
    		sprite_RewardIcon.enabled = false;
    		commonKey.SetActive(true);
    	}
    	else if (resourcesTyep == PlayerResourceType.LotteryTokens)
    	{
    		sprite_RewardIcon.spriteName = "img_lottery";
    	}

    	// Resizes the sprite to match the sprite name just chosen.
    	sprite_RewardIcon.MakePixelPerfect();
    	label_RewardAmount.text = amount.ToString();
  }
	#endregion Process
}
