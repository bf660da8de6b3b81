/// <summary>
/// The player's resources. DashPoint is 1: Chest.GenerateDashPointReward names it by its number ("1").
/// </summary>
public enum PlayerResourceType
{
	Invalid = 0,
	DashPoint = 1,
	PrimaryCurrency,
	PremiumCurrency,
	XP,
	UpgradePoint,
	RaiseWallCount,
	CoinShowerCount,
	DropGiantCount,
	SpinWheelSpins,
	VIPPoints,
	SpinWheelPrizes,
	QuestTokens,
	SeasonalPoints,
	ScratchOffTokens,
	CraftingItemSpecialEvent,
	SlotMachineSpins,
	BadgeStars,
	CraftingItemCommon,
	LotteryTokens,
}
