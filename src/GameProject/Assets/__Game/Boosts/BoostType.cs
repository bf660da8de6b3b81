public enum BoostType
{
    Invalid,
    CorePropertyBoost,
    CorePropertyBoostVideo,
    SocialBoost,
    SocialBoostVideo,
    TimedBoostBonusMode,
    TimedBoostMultiplierShakePoints,
    InstantBoostSpeedDozer,
    InstantBoostMegaPushWithCoinWave,
    InstantBoostGiantCoinShower,
    InstantBoostCoinTower,
    InstantBoostEarthquake,
    InstantBoostJackpotSequence,
}
