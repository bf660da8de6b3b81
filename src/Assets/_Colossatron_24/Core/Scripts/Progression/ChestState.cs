public enum ChestState
{
    NormalClose,
    NormalOpen,
    ClipClose,
    ClipOpen,
    ClaimedOpen,
    Open,
}
