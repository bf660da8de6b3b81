/*
 * Static lookup tables and resource paths. Boost maps an int-cast BoostType to a BoostDataMapping
 * built from two or three string ids. SpecialCollectEffect holds the paths that the Apply*Command
 * classes pass to SpecialCollectEffectManager.Show. VideoReward holds a single integer setting.
 * All fields are public static and not readonly, so any code can reassign them.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public static class Constant
{
    public static class Boost
    {
        /// <summary>
        /// Keys are BoostType values cast to int, so lookups must cast the same way. A repeated key
        /// in this initializer would throw when the type initializes. Entries pass either two or
        /// three ids to BoostDataMapping.
        /// </summary>
        public static Dictionary<int, BoostDataMapping> BOOST_TYPE_TO_DATA_ID = new Dictionary<int, BoostDataMapping>()
        {
            { (int)BoostType.CorePropertyBoost , new BoostDataMapping("1001", "1002") },
            { (int)BoostType.CorePropertyBoostVideo , new BoostDataMapping("1002", "1006") },
            { (int)BoostType.SocialBoost , new BoostDataMapping("1003", "1007") },
            { (int)BoostType.SocialBoostVideo , new BoostDataMapping("1004", "1012") },
            { (int)BoostType.InstantBoostGiantCoinShower , new BoostDataMapping("2001", "1027", "morekeys") },
            { (int)BoostType.InstantBoostCoinTower , new BoostDataMapping("2002", "bx_bonus", "offline") },
            { (int)BoostType.InstantBoostEarthquake , new BoostDataMapping("2003", "1029", "shake") },
            { (int)BoostType.InstantBoostJackpotSequence , new BoostDataMapping("2004", "1028", "rarekey") },
            { (int)BoostType.InstantBoostMegaPushWithCoinWave , new BoostDataMapping("2005", "1026", "bonustime") },
            { (int)BoostType.TimedBoostBonusMode , new BoostDataMapping("1005", "1002") },
            { (int)BoostType.TimedBoostMultiplierShakePoints , new BoostDataMapping("1006", "1029") },
            { (int)BoostType.InstantBoostSpeedDozer , new BoostDataMapping("2006", "1012") },
        };
    }

    /// <summary>
    /// Each path is handed unchanged to SpecialCollectEffectManager.Show by the matching Apply
    /// command; JACKPORT_PATH is used by ApplyJackportCommand.
    /// </summary>
    public static class SpecialCollectEffect
    {
        public static string COIN_TOWER_PATH            = "SpecialCollectEffect/Effect_CoinTower";
        public static string GIANT_COIN_SHOWER_PATH     = "SpecialCollectEffect/Effect_GiantCoinShower";
        public static string JACKPORT_PATH              = "SpecialCollectEffect/Effect_JackpotCoin";
        public static string MEGA_PUSHER_PATH           = "SpecialCollectEffect/Effect_MegaPushCoin";
    }
    //-------------------------
    // VideoReward
    //-------------------------
    public static class VideoReward
    {
        public static int FREE_CASH_A = 4;
    }
}
