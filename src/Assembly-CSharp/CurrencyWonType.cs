public enum CurrencyWonType
{
	Coin,
	Cash,
}
