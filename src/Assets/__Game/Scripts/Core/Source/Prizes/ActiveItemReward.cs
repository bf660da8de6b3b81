using UnityEngine;

// The reward an item on the board gives from its data row (ItemData, PrizeData or BadgeData): on collection the coins,
// XP, spins and cash; into the gutter the shake points that fill the shake meter.
public class ActiveItemReward : Active
{
    protected override void activate(ItemCollectable item)
    {
        Coin coin = item as Coin;
        Prize prize = item as Prize;
        Badge badge = item as Badge;

        if (Trigger == TriggerType.OnGutter)
        {
            int shake_points = coin != null && coin.ItemData != null ? coin.ItemData.rwd_shake_points
                : prize != null && prize.PrizeData != null ? prize.PrizeData.rwd_shake_points
                : badge != null && badge.BadgeData != null ? badge.BadgeData.rwd_shake_points : 0;
            ShakeSystem.Instance.add_shake_points(shake_points, coin != null ? ShakeSystem.ShakePointsTransactionType.GutterCoin : ShakeSystem.ShakePointsTransactionType.GutterPrize);
            return;
        }

        PlayerStats stats = PlayerStats.Instance;
        if (coin != null && coin.ItemData != null)
        {
            stats.AddAmount(PlayerResourceType.PrimaryCurrency, coin.ItemData.RewardCoinCount, PlayerResourceChangeType.CoinDrop, item.DataID);
            stats.AddAmount(PlayerResourceType.XP, coin.ItemData.RewardXP, PlayerResourceChangeType.CoinDrop, item.DataID);
            stats.AddAmount(PlayerResourceType.SpinWheelSpins, coin.ItemData.rwd_spins, PlayerResourceChangeType.CoinDrop, item.DataID);
            stats.AddAmount(PlayerResourceType.SlotMachineSpins, coin.ItemData.rwd_slots, PlayerResourceChangeType.CoinDrop, item.DataID);
            stats.AddAmount(PlayerResourceType.PremiumCurrency, coin.ItemData.rwd_premium, PlayerResourceChangeType.CoinDrop, item.DataID);
        }
        else if (prize != null && prize.PrizeData != null)
        {
            stats.AddAmount(PlayerResourceType.PrimaryCurrency, prize.PrizeData.RewardCoinCount, PlayerResourceChangeType.CoinDrop, item.DataID);
            stats.AddAmount(PlayerResourceType.XP, prize.PrizeData.RewardXPCount, PlayerResourceChangeType.CoinDrop, item.DataID);
        }
        else if (badge != null && badge.BadgeData != null)
        {
            stats.AddAmount(PlayerResourceType.PrimaryCurrency, badge.BadgeData.rwd_primary, PlayerResourceChangeType.CoinDrop, item.DataID);
            stats.AddAmount(PlayerResourceType.XP, badge.BadgeData.rwd_xp, PlayerResourceChangeType.CoinDrop, item.DataID);
        }
    }
}
