/// <summary>
/// Why a player resource changed (passed to PlayerStats.AddAmount and its change event).
/// </summary>
public enum PlayerResourceChangeType
{
	Debug,
	IncentiveAd,
	Compensation,
	CoinDrop,
	TradeIn,
	DailyQuest,
	RegenOffline,
	RegenOnline,
	OfferPack,
	CoinTower,
	BonusEvery12Hours,
	UnlockPrizeLineTier,
	SlotMachine,
	InAppPurchase,
	Levelup,
	PiggyBank,
	PendingReward,
	BoostPurchase,
	ActivateBonusItem,
	FreeCoinFromNotEnoughCoinDialog,
	FreeCoinFromExitDialog,
}
