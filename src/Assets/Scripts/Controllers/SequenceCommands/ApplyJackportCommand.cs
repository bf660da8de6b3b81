/*
 * Plays the jackpot collect effect, then clears the saved Jackpot entry and triggers the
 * InstantBoostJackpotSequence boost. It shows the machine's jackpot effect and finishes when the
 * boost deactivates.
 */
using System.Collections.Generic;
using UnityEngine;

public class ApplyJackportCommand : ICommand, ISequenceCommand
{
    public ApplyJackportCommand()
    {

    }

    public bool IsDone { get; private set; }

    public void Excute()
    {
        IsDone = false;
        SpecialCollectEffectManager.Instance.Show(Constant.SpecialCollectEffect.JACKPORT_PATH, OnCollectEffectHide);
    }

    private void OnCollectEffectHide()
    {
        SavedDataManager.playerSave.pendingCommands.Remove((int)SpectralReelState.SpecialMode.Jackpot);
        InstantBoostJackpotSequence jackpot = (InstantBoostJackpotSequence)BoostManager.get_boost(BoostType.InstantBoostJackpotSequence);
        if (jackpot != null)
        {
            jackpot.trigger();
            // The machine jackpot effect is shown only when the boost was found and triggered.
            MachineManager.CurrentMachine.ShowJackportEffect();
            jackpot.set_on_deactivate_action(OnCommandComplete);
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
