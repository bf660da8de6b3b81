// The build's scene list, as the scene files would hold it: scene "Loading" and scene "Main" with the root objects that
// the game reaches by .Instance, FindObjectOfType or GameObject.Find and that no code creates, and the values the scene
// sets beyond the engine stand-in's filling of references (arrays of popups, the machine prefab with its coins, ...);
// scene "Test" with the first commit's test driver TestTest (Scenes.Test.cs).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	// The managers and singletons of scene "Main": one root object each, named after its type.
	static readonly Type[] Managers =
	{
		typeof(AppMain), typeof(PlayerStats), typeof(StateScript), typeof(LogoffTimeTracking), typeof(PopupManager),
		typeof(ResourceManager), typeof(SpawnPoolManager), typeof(ServiceLocator), typeof(PendingRewardManager),
		typeof(Progression), typeof(PiggyBankManager), typeof(BonusSystem), typeof(PrizeManager),
		typeof(RegenManager), typeof(IncentivizedInfo), typeof(ShakeSystem), typeof(BadgeManager),
		typeof(SpecialCollectEffectManager), typeof(CoinDropSystem), typeof(MachineManager), typeof(CoinTowerCreator),
		typeof(TutorialManager), typeof(OfferPackManager), typeof(IncentiveManager), typeof(FTUESpawnManager),
		typeof(IAPManager), typeof(ChestManager), typeof(DailyQuestManager), typeof(TimeManager),
		typeof(BonusItemSlideInButtonsManager), typeof(CollectResourcesManager), typeof(RewardBoxManager),
		typeof(PerspectiveChestManager), typeof(FlyoffManager), typeof(ItemStorage), typeof(CoinManager),
		typeof(MysteryBoxManager), typeof(CoinBonusSystem), typeof(EarthquakeSystem), typeof(PrizelineSpawnEffect),
		typeof(CoinEffectGiant), typeof(CoinEffectGift), typeof(CoinEffectWave), typeof(BonusItemsManager),
		typeof(BonusItemsSale), typeof(EffectManager), typeof(ToastHelper), typeof(PerformanceTracker),
		typeof(MusicManager), typeof(SoundManager), typeof(UIManagerBase), typeof(UIEventManager),
		typeof(Platform), typeof(InputManager), typeof(DetectorCollection), typeof(DetectorGutter), typeof(TestPlatform),
	};

	// The boosts BoostManager finds among its children, with the type each is set to.
	static readonly (Type, BoostType)[] Boosts =
	{
		(typeof(InstantBoostGiantCoinShower), BoostType.InstantBoostGiantCoinShower),
		(typeof(InstantBoostJackpotSequence), BoostType.InstantBoostJackpotSequence),
		(typeof(InstantBoostMegaPushWithCoinWave), BoostType.InstantBoostMegaPushWithCoinWave),
		(typeof(InstantBoostSpeedDozer), BoostType.InstantBoostSpeedDozer),
		(typeof(TimedBoostBonusMode), BoostType.TimedBoostBonusMode),
		(typeof(TimedBoostMultiplier), BoostType.TimedBoostMultiplierShakePoints),
		(typeof(TimedBoostOfflineRegen), BoostType.CorePropertyBoost),
	};

	public static void Register()
	{
		EngineHost.RegisterScene("Loading", () => new GameObject("Loading").AddComponent<Loading>());
		EngineHost.RegisterScene("Main", BuildMain, SetUpMain);
		EngineHost.RegisterScene("Test", BuildTest);
	}

	static void BuildMain()
	{
		new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
		GameObject uiCamera = new GameObject("UI Camera");
		uiCamera.AddComponent<Camera>();
		uiCamera.AddComponent<UICamera>();
		GameObject gui = new GameObject("GUIManager");
		gui.AddComponent<UIRoot>();
		gui.AddComponent<GUIManager>();
		foreach (Type type in Managers)
			new GameObject(type.Name).AddComponent(type);
		GameObject.Find("DetectorCollection").AddComponent<BoxCollider>().isTrigger = true;
		GameObject.Find("DetectorGutter").AddComponent<BoxCollider>().isTrigger = true;
		GameObject boosts = new GameObject("BoostManager");
		boosts.AddComponent<BoostManager>();
		foreach ((Type type, BoostType boostType) in Boosts)
			Set(Child(boosts, type.Name).AddComponent(type), "m_type", boostType);
		GameObject debugger = new GameObject("Debugger");
		debugger.AddComponent<DebuggerComponent>();
		debugger.AddComponent<CustomDebugger>();
	}

	static void SetUpMain()
	{
		GameObject gui = GameObject.Find("GUIManager");
		Set(gui.GetComponent<GUIManager>(), "nguiCamera", GameObject.Find("UI Camera").GetComponent<Camera>());
		Set(gui.GetComponent<GUIManager>(), "allPopups", gui.GetComponentsInChildren<GUIPopup>(true));
		Set(UnityEngine.Object.FindObjectOfType<TutorialManager>(), "tutorialEnable", true);
		Set(UnityEngine.Object.FindObjectOfType<ChestManager>(), "chestDisplayPrefabs", new[] { ChestDisplay(1, false), ChestDisplay(2, true) });
		// Each counter widget shows the resource its name says.
		foreach (WidgetPlayerResource widget in gui.GetComponentsInChildren<WidgetPlayerResource>(true))
			Set(widget, "m_resource_type", WidgetResource(widget.name.ToLowerInvariant()));
		gui.GetComponentInChildren<LoadingCosmetic>(true).gameObject.AddComponent<UIPanel>();
		MainPage main = gui.GetComponentInChildren<MainPage>(true);
		Items<ParticleSystem>(main, "shakeParticles", 5);
		BonusItemSlideInButton[] slideIns = Items<BonusItemSlideInButton>(main, "bonusButtons", 2);
		Set(slideIns[0], "m_toast_placement", BonusToastPlacement.Left);
		Set(slideIns[1], "m_toast_placement", BonusToastPlacement.Right);
		ShopDialog shop = gui.GetComponentInChildren<ShopDialog>(true);
		Items<ShopCashItem>(shop, "cashItem", 6);
		Items<ShopCoinItem>(shop, "coinItems", 3);
		Items<Transform>(shop, "coinLcoations", 3);
		BadgeThemeDialog badgeTheme = gui.GetComponentInChildren<BadgeThemeDialog>(true);
		Set(badgeTheme, "badgeThemeBoardTemplate", SceneChild<GUIBadgeThemeBoard>(badgeTheme, "badgeThemeBoard"));
		Items<Transform>(badgeTheme, "indicators", 3);
		Set(badgeTheme, "clipsShaders", new[] { new Shader(), new Shader() });
		Set(UnityEngine.Object.FindObjectOfType<DetectorGutter>(), "m_on_gutter_particle_prefab", EngineHost.CreatePrefab("GutterParticle", typeof(ParticleSystem)));
		SetUpMachine();
		SetUpBoard(gui);
		SetUpProgress(gui);
		SetUpSkills(gui);
		SetUpPrizes(gui);
		SetUpBadgesAndQuests(gui);
		SetUpShop(gui);
		SetUpOffers(gui);
		SetUpSlotsAndOptions(gui);
		SetUpTools(gui);
	}

	// What each area of the game adds to the scene (Scenes.<Area>.cs).
	static partial void SetUpBoard(GameObject gui);
	static partial void SetUpProgress(GameObject gui);
	static partial void SetUpSkills(GameObject gui);
	static partial void SetUpPrizes(GameObject gui);
	static partial void SetUpBadgesAndQuests(GameObject gui);
	static partial void SetUpShop(GameObject gui);
	static partial void SetUpOffers(GameObject gui);
	static partial void SetUpSlotsAndOptions(GameObject gui);
	static partial void SetUpTools(GameObject gui);

	static PlayerResourceType WidgetResource(string name)
	{
		if (name.Contains("premium") || name.Contains("cash")) return PlayerResourceType.PremiumCurrency;
		if (name.Contains("primary") || name.Contains("coinshower")) return name.Contains("primary") ? PlayerResourceType.PrimaryCurrency : PlayerResourceType.CoinShowerCount;
		if (name.Contains("coinwall")) return PlayerResourceType.RaiseWallCount;
		if (name.Contains("giantcoin")) return PlayerResourceType.DropGiantCount;
		if (name.Contains("coin")) return PlayerResourceType.PrimaryCurrency;
		if (name.Contains("dashpoint")) return PlayerResourceType.DashPoint;
		if (name.Contains("badgestars")) return PlayerResourceType.BadgeStars;
		return PlayerResourceType.SlotMachineSpins;
	}

	// The 3D chest models: 1 the chest, 2 the suitcase.
	static ChestDisplay ChestDisplay(int id, bool suitcase)
	{
		ChestDisplay display = EngineHost.CreatePrefab("ChestDisplay" + id, typeof(ChestDisplay)).GetComponent<ChestDisplay>();
		Set(display, "id", id);
		Set(display, "isSuitCase", suitcase);
		return display;
	}

	// An array of the scene's items: a child object each, named after the field, holding a T.
	static T[] Items<T>(Component owner, string field, int count) where T : Component
	{
		T[] items = new T[count];
		for (int i = 0; i < count; i++)
			items[i] = SceneChild<T>(owner, field + i);
		Set(owner, field, items);
		return items;
	}

	// A child object of the scene holding a T, its references filled.
	static T SceneChild<T>(Component owner, string name) where T : Component
	{
		GameObject item = Child(owner.gameObject, name);
		T component = item.GetComponent<T>() ?? item.AddComponent<T>();
		EngineHost.Fill(item);
		return component;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	// Writes a serialized field, as the scene file does (private fields of base classes too).
	static void Set(object target, string field, object value)
	{
		FieldInfo f = FieldOf(target, field);
		f.SetValue(target, value is Array a && f.FieldType.IsArray && a.GetType() != f.FieldType ? Convert(a, f.FieldType.GetElementType()) : value);
	}

	// Reads a serialized field: what the filling or the scene gave it.
	static T Get<T>(object target, string field)
	{
		return (T)FieldOf(target, field).GetValue(target);
	}

	static FieldInfo FieldOf(object target, string field)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null)
				return f;
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	static Array Convert(Array source, Type element)
	{
		Array result = Array.CreateInstance(element, source.Length);
		Array.Copy(source, result, source.Length);
		return result;
	}
}
