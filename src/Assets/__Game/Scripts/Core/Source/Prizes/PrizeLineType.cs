using System;

// Bit filter, combined with Rarity into one int key by PrizeManager: bits above the Rarity bits.
[Flags]
public enum PrizeLineType
{
    Prize = 16,
    Treasure = 32,
}
