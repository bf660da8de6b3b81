// Scene "Main": the machine "RedBrick" that MachineManager loads, as its prefab holds it: the board (drop zone, walls,
// plow), the coin prefabs with their ItemData ids, the start layout and the bonus-offer timers.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	const int ItemLayer = 9;

	// MachineOriginal's coin prefab fields: data id (ItemData), group id, item id.
	static readonly (string field, string id, string group, string item)[] Coins =
	{
		("m_giant_coin_prefab", "1001", "Giant", "Giant"),
		("m_reward_giant_prefab", "1014", "Red", "Red"),
		("m_premium_coin_prefab", "1008", "Dollar", "Dollar"),
		("m_shower_coin_prefab", "1009", "Blue", "Blue"),
		("m_silver_coin_prefab", "1010", "Silver", "Silver"),
		("m_silver_burst_prefab", "1011", "SilverBurst", "SilverBurst"),
		("m_wall_coin_prefab", "1003", "Wall", "Teal"),
		("m_xp_15_prefab", "1015", "XP", "15"),
		("m_slot_spin_coin_prefab", "1016", "Slots", "Slots"),
		("m_gift_coin_prefab", "1007", "Gift", "Orange"),
		("m_instant_boost_speed_dozer_prefab", "1012", "Speed", "Speed"),
		("m_instant_boost_giant_coin_shower_prefab", "1002", "GiantShower", "GiantShower"),
		("m_instant_boost_mega_push_with_coin_wave_prefab", "1026", "MegaPush", "MegaPush"),
		("m_instant_boost_jackpot_sequence_prefab", "1006", "Jackpot", "Jackpot"),
		("m_reward_tower_prefab", "1017", "Tower", "Tower"),
	};

	// The machine prefab: the other areas add their parts of the machine to it.
	static GameObject MachinePrefab;

	static void SetUpMachine()
	{
		GameObject machine = MachinePrefab = EngineHost.CreatePrefab("RedBrick", typeof(MachineOriginal));
		MachineOriginal original = machine.GetComponent<MachineOriginal>();
		Set(original, "identifier", "RedBrick");
		Set(original, "m_has_shake_meter", true);
		Set(original, "m_default_coin_prefab", new[] { CoinPrefab("1005", "Basic", "Gold", "Gold") });
		foreach (var coin in Coins)
			Set(original, coin.field, CoinPrefab(coin.id, coin.group, coin.item, coin.group == "Giant" ? "Giant" : coin.item));

		GameObject dropZone = Child(machine, "CoinDropButton");
		dropZone.AddComponent<BoxCollider>();
		CoinDropButton button = dropZone.AddComponent<CoinDropButton>();
		Child(dropZone, "m_drop_zone_front").transform.position = new Vector3(0f, 0f, -1f);
		Child(dropZone, "m_drop_zone_back").transform.position = new Vector3(0f, 0f, 1f);
		Set(original, "coinDropButtons", new[] { button });
		Set(original, "walls", new[] { Child(machine, "WallLeft").AddComponent<CoinWall>(), Child(machine, "WallRight").AddComponent<CoinWall>() });
		// The theme's parts are placed at these (the editor-made ComponentAutoBindTool bindings).
		Set(machine.AddComponent<ComponentAutoBindTool>(), "m_BindComs", new[] { "WallLeft", "WallRight", "Plow", "Body", "JackpotEffectLocation" }
			.Select(name => (Component)(machine.transform.Find(name) ?? Child(machine, name).transform)).ToList());

		// The coins that lie on the board of a new machine.
		Set(original, "m_basic_coin_layout_data", Enumerable.Range(0, 6).Select(i => LayoutCoin(new Vector3(i * 0.2f - 0.5f, 0f, 0.5f))).ToArray());

		// The bonus offers (BonusTest rules), one timer a side of the screen.
		foreach (BonusToastPlacement placement in new[] { BonusToastPlacement.Left, BonusToastPlacement.Right })
		{
			GameObject timer = Child(machine, "BonusTestTimer" + placement);
			Set(timer.AddComponent<BonusTestTimer>(), "m_toast_placement", placement);
		}
		foreach (BonusTestType type in Enum.GetValues(typeof(BonusTestType)))
		{
			GameObject holder = machine.transform.Find(Array.IndexOf(Enum.GetValues(typeof(BonusTestType)), type) % 2 == 0 ? "BonusTestTimerLeft" : "BonusTestTimerRight").gameObject;
			Set(Child(holder, type.ToString()).AddComponent(BonusTestClass(type)), "bonusTestType", type);
		}
		foreach (BonusTestTimer timer in machine.GetComponentsInChildren<BonusTestTimer>())
			Set(timer, "bonusTests", timer.GetComponentsInChildren<BonusTest>());
		EngineHost.Fill(machine);
		// One physic material a friction level (FRICTION_LEVEL_PER_TOTAL_COINS).
		foreach (Friction friction in machine.GetComponentsInChildren<Friction>(true))
			Set(friction, "m_gameplay_balance_physic_materials", Enumerable.Range(0, 5).Select(i => new PhysicMaterial("Friction" + i)).ToArray());

		MachineManager.MachineData data = new MachineManager.MachineData();
		data.id = "RedBrick";
		data.prefab = original;
		Set(UnityEngine.Object.FindObjectOfType<MachineManager>(), "machineDatas", new[] { data });
	}

	static Type BonusTestClass(BonusTestType type)
	{
		switch (type)
		{
			case BonusTestType.FreeCoins_Shop: return typeof(BonustestFreeCoinsShop);
			case BonusTestType.Piggy_Bank: return typeof(BonusTestPiggyBank);
			case BonusTestType.WelcomePack: return typeof(BonusTestWelcomPack);
			default: return Type.GetType("BonusTest" + type + ", Assembly-CSharp");
		}
	}

	static Coin CoinPrefab(string id, string group, string item, string type)
	{
		GameObject prefab = EngineHost.CreatePrefab("Coin" + id, typeof(Rigidbody), typeof(BoxCollider), typeof(MeshCollider), typeof(Coin));
		prefab.layer = ItemLayer;
		Coin coin = prefab.GetComponent<Coin>();
		Set(coin, "m_data_id", id);
		Set(coin, "m_system_id", "Coin");
		Set(coin, "m_group_id", group);
		Set(coin, "m_item_id", item);
		Set(coin, "m_type", type);
		Rewards(prefab);
		return coin;
	}

	// What an item pays: on collection its reward, into the gutter its shake points.
	static void Rewards(GameObject item)
	{
		Set(item.AddComponent<ActiveItemReward>(), "m_trigger_type", Active.TriggerType.OnCollection);
		Set(item.AddComponent<ActiveItemReward>(), "m_trigger_type", Active.TriggerType.OnGutter);
	}

	static ItemCollectableSaveData LayoutCoin(Vector3 position)
	{
		ItemCollectableSaveData data = (ItemCollectableSaveData)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(ItemCollectableSaveData));
		Set(data, "m_system_id", "Coin");
		Set(data, "m_group_id", "Basic");
		Set(data, "m_item_id", "Gold");
		Set(data, "m_position", position);
		Set(data, "m_rotation", Vector3.zero);
		return data;
	}
}
