public enum PrizeQuestType
{
    NotOwned,
    Owned,
}
