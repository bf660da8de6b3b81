// Names are lower case: SlotResultData parses them from the "group" column with Enum.Parse.
public enum SlotSymbol
{
    none,
    coin,
    cash,
    slot,
    guard,
    huge,
    blast,
    jackpot,
}
