using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the mega push collect effect, then clears the saved MegaPusher entry and triggers the
/// InstantBoostMegaPushWithCoinWave boost. The command counts as done only when that boost
/// deactivates.
/// </summary>
public class ApplyMegaPushCommand : ICommand, ISequenceCommand
{
    public ApplyMegaPushCommand()
    {

    }

    public bool IsDone { get; private set; }

    public void Excute()
    {
        IsDone = false;
        SpecialCollectEffectManager.Instance.Show(Constant.SpecialCollectEffect.MEGA_PUSHER_PATH, OnCollectEffectHide);
    }

    private void OnCollectEffectHide()
    {
        SavedDataManager.playerSave.pendingCommands.Remove((int)SpectralReelState.SpecialMode.MegaPusher);
        InstantBoostMegaPushWithCoinWave megaPush = 
            (InstantBoostMegaPushWithCoinWave)BoostManager.get_boost(BoostType.InstantBoostMegaPushWithCoinWave);
        if (megaPush != null)
        {
            megaPush.trigger();
            megaPush.set_on_deactivate_action(OnCommandComplete);
        }
    }

    public void Reset()
    {
        IsDone = false;
    }

    private void OnCommandComplete()
    {
        IsDone = true;
    }
}
