// Saved as a number in LevelUpRewardInfo (protobuf): keep the order.
public enum ChestRewardType
{
    Coin,
    Prize,
    PlayerResource,
    Badge,
    Key,
}
