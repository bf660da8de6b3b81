// Scene "Main": what the board's jobs need beyond the filling of references: the lights of the machine's special-coin
// meter and the icons that fly to the counters (CollectResourcesManager, PerspectiveChestManager, FlyoffManager).
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static partial void SetUpBoard(GameObject gui)
	{
		// The special-coin meter on the machine: ten lights that fill as coins are collected.
		MachineIndicator special = Get<MachineIndicator>(MachinePrefab.GetComponent<Machine>(), "specialCoinIndicator");
		Set(special, "indicatorType", MachineIndicator.IndicatorType.Special);
		Items<MeshRenderer>(special, "progressIndicator", 10);
		Set(special, "decoration", Enumerable.Range(0, 10).Select(i => Child(special.gameObject, "decoration" + i)).ToArray());

		// The icons that spread out and fly to a counter, one kind a resource (an icon sprite under a root); the 3D chest's
		// coins and cash fly the same way.
		CollectResourcesManager collect = Object.FindObjectOfType<CollectResourcesManager>();
		foreach (string config in new[] { "coinConfig", "cashConfig", "raiseWallConfig", "coinShowerConfig", "dropGiantConfig", "spinWheelConfig", "dashPointConfig", "xpConfig" })
			Set(collect, config, FlyingIcons("Collect" + config.Replace("Config", "")));
		PerspectiveChestManager chest = Object.FindObjectOfType<PerspectiveChestManager>();
		Set(chest, "coinConfig", FlyingIcons("ChestCoin"));
		Set(chest, "cashConfig", FlyingIcons("ChestCash"));

		// The flyoffs that carry a dialog's rewards to its counters: a prefab a resource, and how many fly at once.
		FlyoffManager flyoffs = Object.FindObjectOfType<FlyoffManager>();
		foreach (string name in new[] { "PremiumCurrency", "PrimaryCurrency", "WheelToken", "GiantCoin", "DashPoint", "CoinWall", "CoinShower", "XP" })
			Set(flyoffs, "flyOff" + name, new ResourceID { ID = "Flyoff/" + name });
		Set(flyoffs, "m_spawn_delay", 0.1f);
		Set(flyoffs, "m_count_max", 10);
		Set(flyoffs, "m_total_resource_max", 30);
		Set(flyoffs, "m_global_max", 40);
	}

	static CollectConfig FlyingIcons(string name)
	{
		GameObject icon = EngineHost.CreatePrefab(name);
		Child(icon, "icon").AddComponent<UISprite>();
		return new CollectConfig { Prefab = icon, minSpreadOutRotation = new Vector3(0f, 0f, -30f), maxSpreadOutRotation = new Vector3(0f, 0f, 30f) };
	}
}
