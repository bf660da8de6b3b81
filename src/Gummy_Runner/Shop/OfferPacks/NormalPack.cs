/*
 * A pack bought with premium currency: when the balance covers the price it deducts the price and
 * grants the rewards, and otherwise it opens the cash shop.
 */
using UnityEngine;

public class NormalPack : OfferPack
{
    [SerializeField]
    private int price;

    public override void LaunchPurchase()
    {
        if (SavedDataManager.playerCoreData.premiumCurrencyAmount >= price)
        {
            base.LaunchPurchase();
            PlayerStats.Instance.AddAmount(PlayerResourceType.PremiumCurrency, -price, PlayerResourceChangeType.Debug, null);
            GiveReward();
        }
        else
        {
            GUIManager.ShopDialog.Show(ShopDataType.Cash);
        }
    }
}
