// Scene "Main", skills and boosts: the skill buttons of the main page (giant coin, coin walls, coin shower), each on the
// resource it spends; on the machine RedBrick, the heights its coin walls rise between, the board's landing trigger (a giant
// coin landing sets off the earthquake) and what its boost coins start; the active boost dialog and the main page's button
// to it; the coin wave's layout and the coins of the coin tower.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static partial void SetUpSkills(GameObject gui)
	{
		SkillButtonManager skills = gui.GetComponentInChildren<SkillButtonManager>(true);
		Set(skills.SkillDropGiant, "resourcesType", PlayerResourceType.DropGiantCount);
		Set(skills.SkillRaiseWall, "resourcesType", PlayerResourceType.RaiseWallCount);
		Set(skills.SkillCoinShower, "resourcesType", PlayerResourceType.CoinShowerCount);

		GameObject machine = MachinePrefab;
		foreach (CoinWall wall in machine.GetComponentsInChildren<CoinWall>(true))
		{
			Set(wall, "m_inactive_position_y", -0.4f);
			Set(wall, "m_active_position_y", 0f);
		}
		GameObject landing = Child(machine, "CoinLandingTrigger");
		landing.AddComponent<BoxCollider>().isTrigger = true;
		Set(landing.AddComponent<CoinLandingTrigger>(), "fx_GiantCoinLanding", EngineHost.CreatePrefab("GiantCoinLandingFX", typeof(ParticleSystem)));
		EngineHost.Fill(landing);

		// What each boost coin starts when it is collected.
		MachineOriginal original = machine.GetComponent<MachineOriginal>();
		foreach (var (field, boost) in BoostCoins)
		{
			Coin coin = Get<Coin>(original, field);
			Active active = coin.gameObject.AddComponent<ActiveBoost>();
			Set(active, "m_trigger_type", Active.TriggerType.OnCollection);
			Set(active, "m_boost_type", boost);
		}

		// The active boost dialog (a row a timed boost: the template and its copies) and the main page's button that opens it.
		GameObject dialogObject = Child(gui, "activeBoostDialog");
		ActiveBoostDialog dialog = dialogObject.AddComponent<ActiveBoostDialog>();
		UIGrid grid = Child(dialogObject, "grid").AddComponent<UIGrid>();
		Set(dialog, "grid", grid);
		Set(dialog, "guiTimedBoostTemplate", Child(grid.gameObject, "guiTimedBoostTemplate").AddComponent<GUITimedBoostItem>());
		EngineHost.Fill(dialogObject);
		GameObject buttonObject = Child(gui.GetComponentInChildren<MainPage>(true).gameObject, "activeBoostButton");
		buttonObject.AddComponent<UIButton>();
		Set(buttonObject.AddComponent<GUIActiveBoostButton>(), "activeBoostDialog", dialog);
		EngineHost.Fill(buttonObject);
		Set(gui.GetComponent<GUIManager>(), "allPopups", gui.GetComponentsInChildren<GUIPopup>(true));

		// The coin wave: a row of coins held in the air over the back of the board, then let fall.
		Set(Object.FindObjectOfType<CoinEffectWave>(), "m_coin_wave_object_data", Enumerable.Range(0, 8)
			.Select(i => new CoinEffectWave.CoinWaveObjectData(new Vector3(i * 0.3f - 1.05f, 0.6f, 1.2f), Quaternion.identity)).ToList());
		// The coins the coin tower is built of (plain models: the coins that fall off are counted, the others become board coins).
		Set(Object.FindObjectOfType<CoinTowerCreator>(), "coinPrefab", EngineHost.CreatePrefab("TowerCoin", typeof(Rigidbody), typeof(BoxCollider)));
	}

	// MachineOriginal's boost coin prefabs and the boost each starts.
	static readonly (string, BoostType)[] BoostCoins =
	{
		("m_instant_boost_speed_dozer_prefab", BoostType.InstantBoostSpeedDozer),
		("m_instant_boost_giant_coin_shower_prefab", BoostType.InstantBoostGiantCoinShower),
		("m_instant_boost_mega_push_with_coin_wave_prefab", BoostType.InstantBoostMegaPushWithCoinWave),
		("m_instant_boost_jackpot_sequence_prefab", BoostType.InstantBoostJackpotSequence),
		("m_reward_tower_prefab", BoostType.InstantBoostCoinTower),
	};
}
