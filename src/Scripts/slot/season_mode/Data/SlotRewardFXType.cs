public enum SlotRewardFXType
{
    SmallAmountCoin,
    MediumAmountCoin,
    LargeAmountCoin,
    SmallAmountCash,
    LargeAmountCash,
}
