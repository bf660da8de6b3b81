/// <summary>
/// Shop tabs and the "type" column of the ShopData table.
/// </summary>
public enum ShopDataType
{
	Cash,
	Coin,
	Free,
	Investment,
	Boosts,
}
