public enum SlotLightType
{
    Normal,
    Spining,
    Win,
}
