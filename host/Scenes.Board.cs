// Scene "Main": what the board's jobs need beyond the filling of references: the lights of the machine's special-coin
// meter, the icons that fly to the counters (CollectResourcesManager) and the video reward slots.
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	static partial void SetUpBoard(GameObject gui)
	{
		// The special-coin meter on the machine: ten lights that fill as coins are collected.
		Machine machine = ((MachineManager.MachineData[])BoardField(Object.FindObjectOfType<MachineManager>(), "machineDatas"))[0].prefab;
		MachineIndicator special = (MachineIndicator)BoardField(machine, "specialCoinIndicator");
		Set(special, "indicatorType", MachineIndicator.IndicatorType.Special);
		Items<MeshRenderer>(special, "progressIndicator", 10);
		Set(special, "decoration", Enumerable.Range(0, 10).Select(i => Child(special.gameObject, "decoration" + i)).ToArray());

		// The icons that spread out and fly to a counter, one kind a resource (an icon sprite under a root).
		CollectResourcesManager collect = Object.FindObjectOfType<CollectResourcesManager>();
		foreach (string config in new[] { "coinConfig", "cashConfig", "raiseWallConfig", "coinShowerConfig", "dropGiantConfig", "spinWheelConfig", "dashPointConfig", "xpConfig" })
		{
			GameObject icon = EngineHost.CreatePrefab("Collect" + config.Replace("Config", ""));
			Child(icon, "icon").AddComponent<UISprite>();
			Set(collect, config, new CollectConfig { Prefab = icon, minSpreadOutRotation = new Vector3(0f, 0f, -30f), maxSpreadOutRotation = new Vector3(0f, 0f, 30f) });
		}

		// The video reward of the not-enough-coin dialog: the reward and its double (shared with other video rewards).
		IncentiveRewardDialog videoReward = gui.GetComponentInChildren<IncentiveRewardDialog>(true);
		if (BoardField(videoReward, "rewardItemNormal") is RewardItemNormal[] { Length: 0 })
			Items<RewardItemNormal>(videoReward, "rewardItemNormal", 2);
	}

	// Reads a serialized field (private fields of base classes too).
	static object BoardField(object target, string field)
	{
		for (System.Type t = target.GetType(); ; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null)
				return f.GetValue(target);
		}
	}
}
