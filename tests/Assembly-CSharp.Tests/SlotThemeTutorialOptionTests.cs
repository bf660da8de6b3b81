using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using SGF;
using Xunit;

public class SlotThemeTutorialOptionTests
{
	// The slot page is refused below level 6; at level 6 (the level saved in the player's PlayerPrefs, as a returning
	// player at that level has it) a spin uses the spin, the reels stop on a table result and its win is paid; out of spins,
	// the video tutorial's video gives one spin, which the next spin uses. Out of spins while the slot's video placement
	// cools down, Spin buys a spin for 7 cash; with 3 cash it is refused and opens the not-enough-cash dialog, whose video
	// gives 4 cash: then Spin buys the spin.
	[Fact]
	public void Slot_opens_at_level_6_and_spins_pay_what_the_reels_show()
	{
		using var game = new Game();
		string locked = game.Run("click GUIManager/mainPage/button_Slot", "wait 1", "show", "quit");
		Assert.Contains("label_Description: Slot Machine Unlock 6.", locked);
		Assert.DoesNotContain("page: slotMachinePage", locked);

		SetPref(game, "PlayerCoreData::Level", 6);
		string output = game.Run("wait 1", "click GUIManager/welcomeBakcDialog/backButton", "wait 1",
			"click GUIManager/mainPage/button_Slot", "wait 2", "show",
			"click TutorialManager/SpinWheelSpinTutorial(Clone)/button", "wait 5", "show",
			"click TutorialManager/SpinWheelVideoTutorial(Clone)/button", "wait 1", "show",
			"click GUIManager/incentiveRewardDialog/button_Collect", "wait 2", "show",
			"click GUIManager/slotMachinePage/button_Spin", "wait 5", "show",
			"click GUIManager/slotMachinePage/button_Spin", "wait 5", "show", "quit");
		string[] shows = output.Split("> show").Skip(1).ToArray();
		Assert.Contains("tutorial SpinWheelSpinTutorial(Clone)", shows[0]);
		Assert.Equal("1", Label(shows[0], "widgetSlotSpins/m_label"));

		int skills = 0;
		// the last click spins only if the spin before won a spin
		var spins = new List<(string, string)> { (shows[0], shows[1]), (shows[3], shows[4]) };
		if (Label(shows[4], "widgetSlotSpins/m_label") == "1")
			spins.Add((shows[4], shows[5]));
		foreach ((string before, string after) in spins)
		{
			string[] reels = Regex.Matches(after, @"_slotBar\d/.*label_Symbol: (\w+)").Select(m => m.Groups[1].Value).ToArray();
			Assert.Equal(3, reels.Length);
			bool same = reels.Distinct().Count() == 1;
			int coins = same ? (reels[0] == "coin" ? 50 : 0) : reels.Count(r => r == "coin") == 2 ? 15 : 5;
			Assert.True(same || reels.Distinct().Count() == 3 || reels.Count(r => r == "coin") == 2, string.Join(",", reels));
			Assert.Equal(int.Parse(Label(before, "widgetPrimary/m_label")) + coins, int.Parse(Label(after, "widgetPrimary/m_label")));
			Assert.Equal(int.Parse(Label(before, "widgetPremium/m_label")) + (same && reels[0] == "cash" ? 2 : 0), int.Parse(Label(after, "widgetPremium/m_label")));
			Assert.Equal(same && reels[0] == "slot", Label(after, "widgetSlotSpins/m_label") == "1");
			skills += same && new[] { "guard", "huge", "blast" }.Contains(reels[0]) ? 1 : 0;
		}
		if (Label(shows[1], "widgetSlotSpins/m_label") == null)
		{
			Assert.Contains("tutorial SpinWheelVideoTutorial(Clone)", shows[1]);
			Assert.Contains("[Android] internalShowVideoAds()", output);
			Assert.Contains("rewardItemNormal0/label_RewardAmount: 1", shows[2]);
			Assert.Equal("1", Label(shows[3], "widgetSlotSpins/m_label"));
		}
		JsonNode prefs = Prefs(game);
		Assert.Equal(skills, new[] { "RaiseWallCount", "DropGiantCount", "CoinShowerCount" }.Sum(key => int.Parse((string)prefs["PlayerCoreData::" + key]["Value"])));

		// the slot's video was just shown (its cooldown runs); no spins, 3 cash
		string savePath = Path.Combine(game.DataPath, "PlayerSave.data");
		var save = PBSerializer.NDeserialize<SavedDataManager.PlayerSave>(File.ReadAllBytes(savePath));
		save.string_save_data["Incentivized::SlotSpins::LastShownDate"] = DateTime.Now.ToBinary().ToString();
		File.WriteAllBytes(savePath, PBSerializer.NSerialize(save));
		SetPref(game, "PlayerCoreData::SlotSpins", 0);
		SetPref(game, "PlayerCoreData::Premium", 3);
		string cash = game.Run("wait 1", "click GUIManager/welcomeBakcDialog/backButton", "wait 1", "click GUIManager/mainPage/button_Slot", "wait 2",
			"click GUIManager/slotMachinePage/button_Spin", "wait 1", "show",
			"click GUIManager/notEnoughCashDialog/button_FreeCash", "wait 2", "click GUIManager/incentiveRewardDialog/button_Collect", "wait 2",
			"click GUIManager/slotMachinePage/button_Spin", "wait 1", "show", "quit");
		shows = cash.Split("> show").Skip(1).ToArray();
		Assert.Contains("Not enough cash.", cash);
		Assert.Contains("[screen] popup notEnoughCashDialog", shows[0]);
		Assert.Equal(("3", "0"), (Label(shows[0], "widgetPremium/m_label"), Label(shows[0], "widgetSlotSpins/m_label")));
		Assert.Equal(("0", "1"), (Label(shows[1], "widgetPremium/m_label"), Label(shows[1], "widgetSlotSpins/m_label")));
		Assert.Equal(1, cash.Split("internalShowVideoAds()").Length - 1);
	}

	// The theme page lists the themes with their unlock levels; a locked theme is refused; at level 6 (saved level)
	// the level-5 theme is chosen, the machine changes to it when the page closes, and the choice is saved. The theme button
	// shows once a prize was collected: the test gives the save that flag. Each theme drawing loads (a blank placeholder).
	[Fact]
	public void Theme_page_lists_themes_by_level_and_the_chosen_theme_is_used_and_saved()
	{
		using var game = new Game();
		game.Run("quit");
		string savePath = Path.Combine(game.DataPath, "PlayerSave.data");
		var save = PBSerializer.NDeserialize<SavedDataManager.PlayerSave>(File.ReadAllBytes(savePath));
		save.firstTimeCollectPrize = true;
		File.WriteAllBytes(savePath, PBSerializer.NSerialize(save));
		string[] choose = { "wait 1", "click GUIManager/welcomeBakcDialog/backButton", "wait 1", "click GUIManager/mainPage/button_MachineTheme",
			"wait 2", "show", "click GUIManager/machineThemePage/grid/themeItem(Clone)", "wait 1", "show",
			"click GUIManager/machineThemePage/backButton", "wait 2", "quit" };

		string level1 = game.Run(choose);
		Assert.Contains("grid/themeItem/Selected/label_Selected: Selected", level1);
		Assert.Equal(new[] { "1", "5", "10", "20" }, Regex.Matches(level1.Split("> show")[1], @"Required level (\d+)").Select(m => m.Groups[1].Value));
		Assert.Equal(3, Regex.Matches(level1.Split("> show")[2], "label_Locked: Locked").Count);
		Assert.DoesNotContain("themeItem(Clone)/Selected", level1);
		Assert.Equal("1", (string)Prefs(game)["PlayerCoreDta::UsedThemeID"]["Value"]);

		SetPref(game, "PlayerCoreData::Level", 6);
		string level6 = game.Run(choose);
		Assert.Equal(2, Regex.Matches(level6.Split("> show")[1], "label_Locked: Locked").Count);
		Assert.Contains("grid/themeItem(Clone)/Selected/label_Selected: Selected", level6.Split("> show")[2]);
		Assert.Contains("[Android] flurryLogEventMap(MachineTheme, FirstUse, Pirate)", level6);
		Assert.Equal("2", (string)Prefs(game)["PlayerCoreDta::UsedThemeID"]["Value"]);

		string again = game.Run("wait 1", "click GUIManager/welcomeBakcDialog/backButton", "wait 1", "click GUIManager/mainPage/button_MachineTheme", "wait 2", "show", "quit");
		Assert.Contains("grid/themeItem(Clone)/Selected/label_Selected: Selected", again);
		Assert.DoesNotContain("Machine theme drawing is null", level1 + level6 + again);
	}

	// On a first play the coin-attack prompt shows on the first coin attack and is dismissed by a tap, is not shown again,
	// and, the level-2 reward collected and every coin spent, the out-of-coins prompt shows in its turn; both are saved as
	// done. The first special coins follow the game's FTUE script (FTUESpawnSystem.SpecialCoinScript): a wall coin ("Teal"),
	// then a giant coin ("Red").
	[Fact]
	public void First_play_prompts_show_once_each_and_the_first_specials_follow_the_ftue_list()
	{
		using var game = new Game();
		string[] attack = Enumerable.Repeat("trigger Coin1005(Clone) DetectorCollection", 4).Append("wait 3").ToArray();
		var commands = new List<string> { "wait 1" };
		commands.AddRange(Enumerable.Repeat("tap CoinDropButton", 12));
		commands.Add("wait 1");
		commands.AddRange(attack);
		commands.AddRange(new[] { "show", "wait 1", "click TutorialManager/button_Screen", "wait 1", "show" });
		commands.AddRange(attack);
		commands.AddRange(attack);
		commands.AddRange(new[] { "show", "click GUIManager/levelUpDialog/button_collect", "wait 2" });
		commands.AddRange(Enumerable.Repeat("tap CoinDropButton", 80));
		commands.AddRange(new[] { "wait 2", "show", "wait 1", "click TutorialManager/button_Screen", "wait 1", "quit" });
		string output = game.Run(commands.ToArray());
		string[] shows = output.Split("> show").Skip(1).ToArray();

		Assert.Contains("tutorial CoinAttackTutorial(Clone)", shows[0]);
		Assert.DoesNotContain("[screen] tutorial", shows[1]);
		Assert.DoesNotContain("[screen] tutorial", shows[2]);
		Assert.Contains("popup notEnoughCoinDialog", shows[3]);
		Assert.Contains("tutorial NotEnoughCoinTutorial(Clone)", shows[3]);
		Assert.Equal(new[] { "Wall Coin", "Giant Skill Coin" }, Regex.Matches(output, @"SpawnSpecialCoin, ([^,]+),").Select(m => m.Groups[1].Value).Take(2));

		var save = PBSerializer.NDeserialize<SavedDataManager.PlayerSave>(File.ReadAllBytes(Path.Combine(game.DataPath, "PlayerSave.data")));
		Assert.Equal(1, save.int_save_data["Tutorial.CoinAttackTutorial"]);
		Assert.Equal(1, save.int_save_data["Tutorial.NotEnoughCoinTutorial"]);
		Assert.True(save.int_save_data["FTUESpawnManager.CoinIndexKey"] >= 2);
	}

	// The options dialog turns music, sound, vibration and notifications off; after a restart they are still off
	// (the notification toggle turns them back on).
	[Fact]
	public void Options_toggle_music_sound_vibration_notifications_and_are_kept()
	{
		using var game = new Game();
		string first = game.Run("wait 1", "click GUIManager/mainPage/button_Setting", "wait 1", "show",
			"click GUIManager/optionDialog/button_Music", "click GUIManager/optionDialog/button_Sound",
			"click GUIManager/optionDialog/button_Vibration", "click GUIManager/optionDialog/button_Notifications",
			"click GUIManager/optionDialog/backButton", "wait 1", "quit");
		Assert.Contains("popup optionDialog", first);
		Assert.Contains("[Android] setNotificationStatus(False)", first);
		string savePath = Path.Combine(game.DataPath, "PlayerSave.data");
		var save = PBSerializer.NDeserialize<SavedDataManager.PlayerSave>(File.ReadAllBytes(savePath));
		Assert.False(save.musicON || save.sfxON || save.vibrationON);

		string second = game.Run("wait 1", "click GUIManager/welcomeBakcDialog/backButton", "wait 1", "click GUIManager/mainPage/button_Setting", "wait 1",
			"click GUIManager/optionDialog/button_Notifications", "quit");
		Assert.Contains("[Android] setNotificationStatus(True)", second);
		save = PBSerializer.NDeserialize<SavedDataManager.PlayerSave>(File.ReadAllBytes(savePath));
		Assert.False(save.musicON || save.sfxON || save.vibrationON);
	}

	static string Label(string show, string path)
	{
		Match match = Regex.Match(show, Regex.Escape(path) + ": (.*)");
		return match.Success ? match.Groups[1].Value.Trim() : null;
	}

	static JsonNode Prefs(Game game) => JsonNode.Parse(File.ReadAllText(Path.Combine(game.DataPath, "playerprefs.json")));

	// The returning player's saved PlayerPrefs, with one value changed.
	static void SetPref(Game game, string key, int value)
	{
		JsonNode prefs = Prefs(game);
		prefs[key] = new JsonObject { ["Type"] = "int", ["Value"] = value.ToString() };
		File.WriteAllText(Path.Combine(game.DataPath, "playerprefs.json"), prefs.ToJsonString());
	}
}
