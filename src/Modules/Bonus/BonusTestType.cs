// One value per bonus offer rule (BonusTest subclass): key of the BonusTestData table.
public enum BonusTestType
{
    FreeCoins,
    FreeCoins_Shop,
    FreePremiumCurrency,
    FreeToy,
    Piggy_Bank,
    BadgeSpawn,
    SpecialOffer,
    WelcomePack,
    PrizeBox,
    PrizeBoxVideo,
    PrizelineUnlocked,
    GiantCoinVideo,
    CoinWallVideo,
    CoinShowerVideo,
    Upgrade,
    DailyQuests,
}
