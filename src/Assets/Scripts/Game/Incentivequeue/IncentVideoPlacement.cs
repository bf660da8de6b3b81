// Where a rewarded video is offered: IncentVideoData rows, IncentiveManager.show_incentivized, video-complete listeners.
public enum IncentVideoPlacement
{
    Invalid,
    Global,
    Debug,
    FreePrimary,
    FreePremium,
    MysteryBox,
    SkillToast,
    SlotSpins,
    Toast,
    PrizelineSpawn,
    BonusDialog,
}
