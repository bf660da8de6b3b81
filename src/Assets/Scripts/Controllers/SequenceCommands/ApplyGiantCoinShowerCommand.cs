/*
 * Plays the giant coin shower collect effect, then clears its saved pending entry and triggers the
 * InstantBoostGiantCoinShower boost. The command is done once that boost deactivates.
 */
using System.Collections.Generic;
using UnityEngine;

public class ApplyGiantCoinShowerCommand : ICommand, ISequenceCommand
{
    public ApplyGiantCoinShowerCommand()
    {

    }

    public bool IsDone { get; private set; }

    public void Excute()
    {
        IsDone = false;
        SpecialCollectEffectManager.Instance.Show(Constant.SpecialCollectEffect.GIANT_COIN_SHOWER_PATH, OnCollectEffectHide);
    }

    private void OnCollectEffectHide()
    {
        SavedDataManager.playerSave.pendingCommands.Remove((int)SpectralReelState.SpecialMode.GiantCoinShower);
        InstantBoostGiantCoinShower giant_coin_shower = 
            (InstantBoostGiantCoinShower)BoostManager.get_boost(BoostType.InstantBoostGiantCoinShower);
        // IsDone is set only through the boost's deactivate action, so if get_boost finds no
        // boost, the command stays not done.
        if (giant_coin_shower != null)
        {
            giant_coin_shower.trigger();
            giant_coin_shower.set_on_deactivate_action(OnCommandComplete);
        }
    }

    private void OnCommandComplete()
    {
        IsDone = true;
    }

    public void Reset()
    {
        IsDone = false;
    }
}
