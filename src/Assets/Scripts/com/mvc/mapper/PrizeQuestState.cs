public enum PrizeQuestState
{
    InProgress,
    Delivering,
    Complete,
}
