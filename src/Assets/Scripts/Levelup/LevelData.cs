/*
 * Holds one level's reward data: gold, cash, VIP points, a chest and two parameters, plus
 * per-VIP-tier extra gold and cash and a pig_gold value. ExtraCoin and ExtraCash read the player's
 * saved VIP level each time they are read and return the matching tier field. ToString gives a
 * short text summary of the record.
 */
using System;
using UnityEngine;
using SGF;

public class LevelData
{
    public int id;
    public int level_min;
    public int reward_gold;
    public int reward_cash;
    public int reward_vippoint;
    public string reward_chest;
    public float parameter_a;
    public float parameter_b;

    public int v1_gold;
    public int v2_gold;
    public int v3_gold;
    public int v4_gold;
    public int v5_gold;
    public int v6_gold;
    public int v7_gold;
    public int v1_cash;
    public int v2_cash;
    public int v3_cash;
    public int v4_cash;
    public int v5_cash;
    public int v6_cash;
    public int v7_cash;

    public int pig_gold;

    public int ExtraCoin
    {
        get
        {
            // VIP level 0 maps to v1_gold and so on up to level 6, which maps to v7_gold. For
            // example, level 3 returns v4_gold, and any other level, including a negative one,
            // returns 0; ExtraCash below follows the same mapping with the cash fields.
            switch (SavedDataManager.playerCoreData.vipLevel)
            {
                case 0:
                    return v1_gold;
                case 1:
                    return v2_gold;
                case 2:
                    return v3_gold;
                case 3:
                    return v4_gold;
                case 4:
                    return v5_gold;
                case 5:
                    return v6_gold;
                case 6:
                    return v7_gold;
                default:
                    return 0;
           }
        }
    }

    public int ExtraCash
    {
        get
        {
            switch (SavedDataManager.playerCoreData.vipLevel)
            {
                case 0:
                    return v1_cash;
                case 1:
                    return v2_cash;
                case 2:
                    return v3_cash;
                case 3:
                    return v4_cash;
                case 4:
                    return v5_cash;
                case 5:
                    return v6_cash;
                case 6:
                    return v7_cash;
                default:
                    return 0;
            }
        }
    }
    public override String ToString()
    { 
        // Only id, level_min, reward_gold and reward_vippoint appear in the text.
        return String.Format( "id: " + id + "; level_min: " + level_min + "; reward_gold: " + reward_gold + "; reward_vippoint: " + reward_vippoint ); 
    }
}
