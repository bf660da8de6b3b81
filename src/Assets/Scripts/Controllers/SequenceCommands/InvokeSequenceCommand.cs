/*
 * Runs sequence commands one at a time and mirrors each queued command into the saved
 * pendingCommands list so it can be rebuilt later. Initialize must run before AddCommand or
 * Update, because it creates the queue. Each frame, Update waits for AppMain's ready flag, then
 * starts the next queued command once the current one reports IsDone. Each command removes its own
 * saved entry when it acts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SequenceCommandInvoker
{
    private Queue<ISequenceCommand> sequenceCommandQueue;
    /// <summary>
    /// Stays set after the command finishes; completion is read through its IsDone flag.
    /// </summary>
    private ISequenceCommand currentCommand;

    public SequenceCommandInvoker()
    {

    }

    /// <summary>
    /// False both before any command has started and after the current one is done, even while more
    /// are still queued.
    /// </summary>
    public bool HasCommandExcuting { get { return currentCommand != null && !currentCommand.IsDone;} }

    public void Initialize()
    {
        sequenceCommandQueue = new Queue<ISequenceCommand>();
    }

    /// <summary>
    /// Rebuilds commands from the saved mode ids, dropping unknown ids, then re-adds them through
    /// AddCommand so the saved list matches the queue. For example, saved [CoinTower, 99, Jackpot]
    /// becomes two queued commands and a saved list of [CoinTower, Jackpot].
    /// </summary>
    public void LoadPendingCommand()
    {
        List<ISequenceCommand> commands = new List<ISequenceCommand>();
        for (int i = 0; i < SavedDataManager.playerSave.pendingCommands.Count; i++)
        {
            switch((SpectralReelState.SpecialMode)SavedDataManager.playerSave.pendingCommands[i])
            {
                case SpectralReelState.SpecialMode.CoinTower:
                    commands.Add(new ApplyCoinTowerCommand());
                    break;

                case SpectralReelState.SpecialMode.GiantCoinShower:
                    commands.Add(new ApplyGiantCoinShowerCommand());
                    break;

                case SpectralReelState.SpecialMode.Jackpot:
                    commands.Add(new ApplyJackportCommand());
                    break;

                case SpectralReelState.SpecialMode.MegaPusher:
                    commands.Add(new ApplyMegaPushCommand());
                    break;

                default:
                    break;
            }
        }

        // Clearing before re-adding stops AddCommand from writing each saved entry twice.
        SavedDataManager.playerSave.pendingCommands.Clear();

        for (int i = 0; i < commands.Count; i++)
        {
            AddCommand(commands[i]);
        }
    }

    public void Update()
    {
        if (!AppMain.Instance.IsReadyToExcuteInterrupt)
            return;
        
        // At most one command is dequeued per frame, and it starts executing in that same frame.
        if (sequenceCommandQueue.Count > 0)
        {
            if (currentCommand == null || currentCommand.IsDone)
            {
                currentCommand = sequenceCommandQueue.Dequeue();
                currentCommand.Excute();
            }
        }
    }

    /// <summary>
    /// Only the four known command types write a saved entry; any other ISequenceCommand is queued
    /// but not persisted.
    /// </summary>
    public void AddCommand(ISequenceCommand sequenceCommand)
    {
        sequenceCommandQueue.Enqueue(sequenceCommand);
        if (sequenceCommand is ApplyCoinTowerCommand)
        {
            SavedDataManager.playerSave.pendingCommands.Add((int)SpectralReelState.SpecialMode.CoinTower);
        }
        else if (sequenceCommand is ApplyGiantCoinShowerCommand)
        {
            SavedDataManager.playerSave.pendingCommands.Add((int)SpectralReelState.SpecialMode.GiantCoinShower);
        }
        else if (sequenceCommand is ApplyJackportCommand)
        {
            SavedDataManager.playerSave.pendingCommands.Add((int)SpectralReelState.SpecialMode.Jackpot);
        }
        else if (sequenceCommand is ApplyMegaPushCommand)
        {
            SavedDataManager.playerSave.pendingCommands.Add((int)SpectralReelState.SpecialMode.MegaPusher);
        }
    }
}
