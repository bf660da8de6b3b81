// Scene "Main": the slot machine page (reel symbols, stop animations, pay table, show/hide animations), the machine theme
// page (its theme tile), the tutorial prompts and the first-play spawns, as the scene and its prefabs hold them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static partial void SetUpSlotsAndOptions(GameObject gui)
	{
		// A page's Animator: states "Show" and "Hide", whose clips end with the page's animation events.
		void ShowHideAnimation(Component page)
		{
			AnimationClip show = new AnimationClip { name = "Show", length = 0.5f };
			show.AddEvent(new AnimationEvent { functionName = "GUIShowComplete_ForAnimation", time = 0.5f });
			AnimationClip hide = new AnimationClip { name = "Hide", length = 0.5f };
			hide.AddEvent(new AnimationEvent { functionName = "GUIHideComplete_ForAnimation", time = 0.5f });
			page.gameObject.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { show, hide } };
		}

		SlotMachinePage slot = gui.GetComponentInChildren<SlotMachinePage>(true);
		// The symbols of a reel, in order (each one once: SlotMachinePage.symbolToIndex), and the reels' stop animations:
		// [0] the plain stop, [1..3] the last reel's stops picked by WEIGHTS_*_SYMBOLS.
		SlotSymbol[] symbols = { SlotSymbol.coin, SlotSymbol.cash, SlotSymbol.slot, SlotSymbol.guard, SlotSymbol.huge, SlotSymbol.blast, SlotSymbol.jackpot };
		Set(slot, "barSymbols", symbols);
		string[] stops = { "SlotBarStop", "SlotBarStopSlow", "SlotBarStopTease", "SlotBarStopLong" };
		float[] lengths = { 0.5f, 0.8f, 1.2f, 1.6f };
		slot.endAnimationsNames = stops;
		Set(slot, "slotBarAnimationClips", stops.Select((name, i) => new AnimationClip { name = name, length = lengths[i] }).ToArray());
		// The symbols' art, here a label naming the symbol (templates: the reels show copies).
		foreach (SlotSymbol symbol in symbols)
		{
			GameObject art = slot.GetSlotSymbol(symbol, false);
			Child(art, "label_Symbol").AddComponent<UILabel>().text = symbol.ToString();
			art.SetActive(false);
		}
		// The pay table's first row is the template itself, in the grid.
		Set(slot, "itemTemplate", SceneChild<PayTableItem>(slot.transform.Find("grid"), "payTableItem"));
		ShowHideAnimation(slot);

		MachineThemePage themes = gui.GetComponentInChildren<MachineThemePage>(true);
		// The first theme tile is the template itself, in the grid; its parts as the editor's ComponentAutoBindTool binds them
		// (the "selected" frame and the lock art here a label each).
		GameObject tile = Child(themes.transform.Find("grid").gameObject, "themeItem");
		GameObject selected = Child(tile, "Selected"), locked = Child(tile, "Lock");
		Child(selected, "label_Selected").AddComponent<UILabel>().text = "Selected";
		Child(locked, "label_Locked").AddComponent<UILabel>().text = "Locked";
		Set(tile.AddComponent<ComponentAutoBindTool>(), "m_BindComs", new List<Component>
		{
			tile.AddComponent<UIButton>(), tile.AddComponent<UICenterOnClickConstrain>(), selected.transform,
			Child(tile, "Texture_Theme").AddComponent<UITexture>(), locked.transform,
			Child(tile, "Label_UnlockLevel").AddComponent<UILabel>(), Child(tile, "Sprite_Title").AddComponent<UISprite>(),
		});
		EngineHost.Fill(tile);
		Set(themes, "themeItemPrefab", tile);
		ShowHideAnimation(themes);

		// The tutorial prompts: prefabs the manager instantiates, each kept as done under its save key; they pause the game
		// while shown.
		TutorialManager tutorials = Object.FindObjectOfType<TutorialManager>();
		void Prompt<T>(string field, bool mainScreenOnly = false, SkillVideoTutorial.SkillTutorialType skill = default) where T : TutorialPrompt
		{
			Object.DestroyImmediate(tutorials.transform.Find(field).gameObject);
			string name = char.ToUpperInvariant(field[0]) + field.Substring(1);
			T prompt = EngineHost.CreatePrefab(name, typeof(T)).GetComponent<T>();
			prompt.SaveKey = "Tutorial." + name;
			prompt.MainScreenNoDialogsOnly = mainScreenOnly;
			if (prompt is SkillVideoTutorial)
				Set(prompt, "skillTutorialType", skill);
			Set(tutorials, field, prompt);
		}
		Prompt<NotEnoughCoinTutorial>("notEnoughCoinTutorial");
		Prompt<CoinAttackTutorial>("coinAttackTutorial", true);
		Prompt<ShakeSystemTutorial>("shakeSystemTutorial", true);
		Prompt<SkillVideoTutorial>("giantCoinVideoTutorial", true, SkillVideoTutorial.SkillTutorialType.DropGiant);
		Prompt<SkillVideoTutorial>("coinWallVideoTutorial", true, SkillVideoTutorial.SkillTutorialType.RaiseWall);
		Prompt<SkillVideoTutorial>("coinShowerVideoTutorial", true, SkillVideoTutorial.SkillTutorialType.CoinShower);
		Prompt<DailyQuestTutorial>("dailyQuestTutorial", true);
		Prompt<SlotSpinTutorial>("spinWheelSpinTutorial");
		Prompt<SlotSpinVideoTutorial>("spinWheelVideoTutorial");
		Prompt<PiggyBankTutorial>("piggyBankTutorial", true);

		// The first-play prizes: the first prize of the first prize lines (the first-play coins: see Scenes.Offers.cs).
		FTUESpawnManager ftue = Object.FindObjectOfType<FTUESpawnManager>();
		Collection[] lines = Object.FindObjectOfType<PrizeManager>().Collections ?? new Collection[0];
		Set(ftue, "m_prize_list", lines.Where(line => line.ItemPrefabs != null && line.ItemPrefabs.Length > 0).Take(2).Select(line => line.ItemPrefabs[0]).ToList());
	}
}
