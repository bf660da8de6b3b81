public static class GameSaveKeys
{
	public enum Ids
	{
		Undefined,
	}
}
