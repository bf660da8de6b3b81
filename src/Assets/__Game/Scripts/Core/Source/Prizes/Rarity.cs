using System;

// Bit filter. PrizeManager keys its prize lists by (int)PrizeLineType | (int)Rarity,
// so these bits must not overlap the PrizeLineType bits.
[Flags]
public enum Rarity
{
    None = 0,
    Common = 1,
    Uncommon = 2,
    Rare = 4,
    SuperRare = 8,
}
