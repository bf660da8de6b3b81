/*
 * Owns the list of available machines and switches which one is active, creating each machine
 * instance the first time it is needed and reusing it afterward. LoadMachine shuts down the
 * previous machine and clears the coin pool before activating the new one. Once the new machine is
 * set, it raises onPostMachineSetEvent. The static accessors read the singleton's currentMachine,
 * so they report on whatever LoadMachine last selected.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class MachineManager : Module<MachineManager>
{
	[Serializable]
	public class MachineData
	{
		public string id;

		public Machine prefab;

		[NonSerialized]
		public Machine physicalObject;
	}

	[SerializeField]
	private MachineData[] machineDatas;

	private Machine currentMachine;

	public static bool IsMachineLoaded { get; private set; }

	public static bool HasCurrentMachine => CurrentMachine != null;

	public static Machine CurrentMachine => MSingletonMonoBehaviour<MachineManager>.Instance.currentMachine;

	public static string CurrentMachineIdentifier => (!HasCurrentMachine) ? "Unloaded" : CurrentMachine.Identifier;

	public static MachineNames CurrentMachineNameEnum
	{
		get
		{
			if (HasCurrentMachine)
			{
				return CurrentMachine.MachineNameEnum;
			}
			return MachineNames.Invalid;
		}
	}

	public static event Action<Machine, string> onPostMachineSetEvent;

	public static event Action onMachineCloseEvent;

	public void CloseMachine()
	{
		// currentMachine is not cleared, so HasCurrentMachine stays true after closing.
		IsMachineLoaded = false;
		if (currentMachine != null)
		{
			currentMachine.Shutdown();
		}
		if (MachineManager.onMachineCloseEvent != null)
		{
			MachineManager.onMachineCloseEvent();
		}
	}

	public void LoadMachine(string machineID, string loadSource)
	{
		// Held false for the whole switch so listeners can tell a load is in progress.
		IsMachineLoaded = false;
		Coin.clear_coin_pool();
		if (currentMachine != null)
		{
			currentMachine.Shutdown();
		}
		// The loop does not stop at a match, so with duplicate identifiers every match is created
		// and activated and the last one becomes current. If nothing matches, currentMachine keeps
		// its previous, already shut-down value.
		for (int i = 0; i < machineDatas.Length; i++)
		{
			if (machineID == machineDatas[i].prefab.Identifier)
			{
				if (machineDatas[i].physicalObject == null)
				{
					machineDatas[i].physicalObject = (UnityEngine.Object.Instantiate(machineDatas[i].prefab, Vector3.zero, Quaternion.identity) as Machine);
				}
				machineDatas[i].physicalObject.gameObject.SetActive(true);
				currentMachine = machineDatas[i].physicalObject;
			}
		}
		if (MachineManager.onPostMachineSetEvent != null)
		{
			MachineManager.onPostMachineSetEvent(currentMachine, loadSource);
		}
		// Set only after listeners have run, so they observe IsMachineLoaded as false.
		IsMachineLoaded = HasCurrentMachine;
	}

	protected override void AttemptToInitialize()
	{
		base.AttemptToInitialize();
		// Startup always loads the machine with this identifier, using "Load" as the source passed
		// to listeners.
		LoadMachine("RedBrick", "Load");
	}

	protected override void AttemptToTeardown()
	{
		base.AttemptToTeardown();
	}

	protected override void AttemptToActuate()
	{
		base.AttemptToActuate();
	}

	protected override void AttemptToDeactuate()
	{
		base.AttemptToDeactuate();
	}
}
