/*
 * Creates one named float bonus, GiantCoinRewardPrizeSpawnDistanceMultiplier, during
 * AttemptToInitialize, gives it a lookup table of 13 entries, gathers it into m_bonuses and then
 * loads the saved bonus levels.
 */
using UnityEngine;
using SelveVioHelpers;

public class BonusSystem : Module<BonusSystem> 
{
    public Bonus<float> GiantCoinRewardPrizeSpawnDistanceMultiplier { get; private set; }


    public int NumBonusesUnlocked { get; private set; }

    private void InitBonusLookupTables()
    {
        this.GiantCoinRewardPrizeSpawnDistanceMultiplier.LookupTable = new float[13];
    }

    private void InitInternal()
    {
        // The bonus must be constructed before InitBonusLookupTables runs, because that method
        // assigns its table.
        this.GiantCoinRewardPrizeSpawnDistanceMultiplier = new Bonus<float>("GiantCoinRewardPrizeSpawnDistanceMultiplier");
        InitBonusLookupTables();

        this.m_bonuses = new NamedValueBase[]
        {
            this.GiantCoinRewardPrizeSpawnDistanceMultiplier
        };
    }

    protected override void AttemptToInitialize()
    {
        base.AttemptToInitialize();
        InitInternal();
        LoadAllBonusLevels();
    }

    private void LoadAllBonusLevels()
    {
        
    }

    private void SaveAllBonusLevels()
    {
        
    }

    private void calc_bonuses_unlocked_listener(int level)
    {
    
    }

    private NamedValueBase[] m_bonuses;
}
