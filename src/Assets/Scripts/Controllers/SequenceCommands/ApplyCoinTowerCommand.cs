/*
 * A sequence command that shows the coin tower. If a tower already exists, it redisplays it and
 * finishes at once. Otherwise it first plays the coin tower collect effect, and it is done only
 * when DisplayCoinTower invokes the callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class ApplyCoinTowerCommand : ICommand, ISequenceCommand
{
    public ApplyCoinTowerCommand()
    {

    }

    public bool IsDone { get; private set; }

    public void Excute()
    {
        IsDone = false;
        if (CoinTowerCreator.Instance.CurrentHasCoinTower)
        {
            ExcuteImmediately();
        }
        else
        {
            SpecialCollectEffectManager.Instance.Show(Constant.SpecialCollectEffect.COIN_TOWER_PATH, OnCollectEffectHide);
        }
    }

    private void OnCollectEffectHide()
    {
        // List.Remove drops only the first CoinTower entry, the one
        // SequenceCommandInvoker.AddCommand wrote. Until this runs, that entry stays in the saved
        // list that LoadPendingCommand reads back.
        SavedDataManager.playerSave.pendingCommands.Remove((int)SpectralReelState.SpecialMode.CoinTower);
        CoinTowerCreator.Instance.DisplayCoinTower(OnCommandComplete);
    }

    private void ExcuteImmediately()
    {
        SavedDataManager.playerSave.pendingCommands.Remove((int)SpectralReelState.SpecialMode.CoinTower);
        CoinTowerCreator.Instance.DisplayCoinTower();
        OnCommandComplete();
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
