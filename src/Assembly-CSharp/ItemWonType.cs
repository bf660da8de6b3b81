public enum ItemWonType
{
	DropGiant,
	RaiseWall,
	CoinShower,
	SlotSpins,
	Jackport,
}
