/// <summary>
/// Upgrade (perk) ids. The numbers are the keys of playerSave.playerUpgradeLevelNoGC and of the
/// "UpgradeWithResources.N" save keys (PrizeManager moves 4, 13, 14, 15 and 23), in the order of the skill icons.
/// </summary>
public enum UpgradeType
{
	CoinDouble = 1,
	PrizesGiveMoreXP = 2,
	SpecialCoinExtraXP = 3,
	XPCoinExtraXP = 4,
	DailyQuestExtraCoin = 5,
	CoinsTurnIntoSilverCoins = 6,
	SpecialCoinAppearFrequency = 7,
	MegaCoinHitPower = 8,
	GiantCoinExtraPrize = 9,
	CoinShowerExtraCoin = 10,
	CoinWallsTimeLimit = 11,
	ShakePower = 12,
	OfflineCoinsRegenRate = 13,
	OnlineCoinsRegenRate = 14,
	CoinRegenLimit = 15,
	PremiumCoinAppearMoreOften = 16,
	MysteryBoxAppearMoreOften = 17,
	PrizeCountOnField = 18,
	SpecialCoinOnFieldExtra = 19,
	SpecialCoinExtraCoin = 20,
	SilverBurst = 21,
	BuffCountLimit = 23,
}
