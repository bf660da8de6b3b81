public enum BoostRarity
{
    Invalid,
    Common,
    Rare,
    Epic,
}
