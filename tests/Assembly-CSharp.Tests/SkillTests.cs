using System.Text.Json.Nodes;
using Xunit;

public class SkillTests
{
	const string Skills = "GUIManager/mainPage/skillButtonManager/";
	const string CloseWelcomeBack = "click GUIManager/welcomeBakcDialog/backButton";

	// The giant coin from stock drops a giant coin whose landing shakes the board, the walls from stock rise for their
	// 30 s, the shower is bought for 10 cash; with 5 cash left a second shower is refused.
	[Fact]
	public void Skill_buttons_use_stock_then_cash_and_act_on_the_board()
	{
		using var game = new Game();
		game.Run("quit");
		EditSave(game, save => { save.skillCoinCollected = true; save.PlayerPrevLevelXp = 1000; },
			("Level", 2), ("Premium", 15), ("DropGiantCount", 1), ("RaiseWallCount", 1), ("CoinShowerCount", 0));

		string output = game.Run("wait 2", CloseWelcomeBack, "wait 1", "click RedBrick(Clone)/WallLeft",
			"click " + Skills + "skill_dropGiant/button", "wait 2", "trigger Coin1001(Clone) CoinLandingTrigger",
			"trigger Coin1001(Clone) DetectorCollection", "wait 1",
			"click " + Skills + "skill_raiseWall/button", "wait 2", "show", "click RedBrick(Clone)/WallLeft", "wait 30",
			"click RedBrick(Clone)/WallLeft",
			"click " + Skills + "skill_coinShower/button", "wait 3", "show",
			"click " + Skills + "skill_coinShower/button", "wait 1", "show", "quit");

		string[] walls = output.Split("> click RedBrick(Clone)/WallLeft");
		Assert.Contains("WallLeft is not shown", walls[1]);
		Assert.Contains("[Handheld] Vibrate", walls[1]);
		Assert.Contains("skill_dropGiant/lable_availableAmount: 0", walls[1]);
		Assert.Contains("skill_raiseWall/lable_availableAmount: 0", walls[1]);
		Assert.DoesNotContain("is not shown", walls[2]);
		Assert.Contains("WallLeft is not shown", walls[3]);
		Assert.Contains("widgetPremium/m_label: 5", walls[3]);
		Assert.Contains("Not enough cash.", walls[3]);
		Assert.Contains("popup notEnoughCashDialog", walls[3]);
		// The giant coin was dropped and collected; the shower's coins lie on the board.
		Assert.True(ReadSave(game).get_int("ItemStorage.NumCollectables.RedBrick", 0) >= 6 + 10, output);
	}

	// Boost coins collected from the board queue their sequences (overlay, then the boost); quit in the middle, the
	// rest runs after the restart: the mega push, the giant coin shower (its giant coins), the coin tower. A timed boost
	// doubles the shake points, is extended for 8 cash in the active boost dialog and still runs after the restart; the
	// bonus mode ends after its time.
	[Fact]
	public void Boost_coins_run_their_sequences_and_timed_boosts_survive_a_restart()
	{
		using var game = new Game();
		game.Run("quit");
		EditSave(game, save =>
		{
			save.PlayerPrevLevelXp = 1000;
			string[] coins = { "Jackpot", "MegaPush", "GiantShower", "Tower", "Speed" };
			for (int i = 0; i < coins.Length; i++)
				save.string_save_data["RedBrick.Item[0" + i + "].GroupID"] = save.string_save_data["RedBrick.Item[0" + i + "].ItemID"] = coins[i];
			save.string_save_data["TimedBoostMultiplierShakePoints.EndTime"] = DateTime.Now.AddMinutes(10).ToBinary().ToString();
			save.string_save_data["TimedBoostBonusMode.EndTime"] = DateTime.Now.AddMinutes(1).ToBinary().ToString();
		}, ("Level", 10), ("Premium", 15));

		string first = game.Run("wait 2", CloseWelcomeBack, "wait 1", "show",
			"trigger Coin1006(Clone) DetectorCollection", "wait 1.5", "trigger Coin1026(Clone) DetectorCollection", "wait 1.5",
			"trigger Coin1002(Clone) DetectorCollection", "wait 1.5", "trigger Coin1017(Clone) DetectorCollection",
			"trigger Coin1012(Clone) DetectorCollection", "trigger Coin1005(Clone) DetectorGutter",
			"click GUIManager/mainPage/activeBoostButton",
			"click GUIManager/activeBoostDialog/grid/guiTimedBoostTemplate(Clone)/button_Purchase", "wait 0.5", "show", "quit");
		Assert.Contains("activeBoostButton/label_ActiveBoostCount: 2", first);
		Assert.Contains("guiTimedBoostTemplate(Clone)/label_DisplayName: Shake Boost", first);
		Assert.Contains("widgetPremium/m_label: 7", first);
		Assert.Matches("guiTimedBoostTemplate\\(Clone\\)/label_TimeRemaining: 39:", first);
		Assert.Equal("2", Prefs(game, "PlayerCoreData::ShakePoint"));
		// The jackpot has started; the mega push, the giant coin shower and the tower wait in the save.
		Assert.Equal(new[] { 1, 2, 3 }, ReadSave(game).pendingCommands);

		string second = game.Run("wait 2", CloseWelcomeBack, "wait 70", "show", "trigger Coin1001(Clone) DetectorCollection", "quit");
		Assert.Contains("activeBoostButton/label_ActiveBoostCount: 1", second);
		Assert.Matches("activeBoostButton/label_TimeRemaining: 3\\d:", second);
		Assert.DoesNotContain("no object Coin1001(Clone)", second);
		Assert.Empty(ReadSave(game).pendingCommands ?? new List<int>());
		Assert.Equal("3", Prefs(game, "CoinTowerState"));
	}

	// The slot's jackpot pays jackpot coins (1006) into the pending rewards: on the next start they drop on the
	// board, and one collected runs the jackpot sequence.
	[Fact]
	public void Slot_jackpot_coins_drop_from_the_pending_rewards_and_run_the_jackpot()
	{
		using var game = new Game();
		game.Run("quit");
		EditSave(game, save => { save.PlayerPrevLevelXp = 1000; save.pendingRewardCoin = new Dictionary<string, int> { ["1006"] = 2 }; });

		string output = game.Run("wait 2", CloseWelcomeBack, "wait 3", "trigger Coin1006(Clone) DetectorCollection", "wait 3",
			"trigger Coin1006(Clone) DetectorCollection", "quit");
		Assert.DoesNotContain("Exception", output);
		Assert.DoesNotContain("no object", output);
		Assert.Empty(ReadSave(game).pendingRewardCoin ?? new Dictionary<string, int>());
		// The first jackpot has run its overlay and started; the second waits for it.
		Assert.Equal(new[] { 0 }, ReadSave(game).pendingCommands);
	}

	// 330 shake points pay for a small shake (325); the next press is refused; a coin into the gutter adds a point.
	[Fact]
	public void Shake_spends_shake_points_and_is_refused_without_them()
	{
		using var game = new Game();
		game.Run("quit");
		EditSave(game, save => { }, ("ShakePoint", 330));

		string output = game.Run("wait 2", CloseWelcomeBack, "wait 1", "click GUIManager/mainPage/button_Shake", "wait 1",
			"click GUIManager/mainPage/button_Shake", "trigger Coin1005(Clone) DetectorGutter", "quit");

		string[] presses = output.Split("> click GUIManager/mainPage/button_Shake");
		Assert.DoesNotContain("Not enough shake points.", presses[1]);
		Assert.Contains("Not enough shake points.", presses[2]);
		Assert.Equal("6", Prefs(game, "PlayerCoreData::ShakePoint"));
	}

	// A returning player: the save the first session left, edited to what the test starts from (PlayerSave.data and the
	// player's core counters in the PlayerPrefs file).
	static void EditSave(Game game, Action<SavedDataManager.PlayerSave> edit, params (string key, int value)[] core)
	{
		SavedDataManager.PlayerSave save = ReadSave(game);
		edit(save);
		using (FileStream file = File.Create(Path.Combine(game.DataPath, "PlayerSave.data")))
			ProtoBuf.Serializer.Serialize(file, save);
		string prefsPath = Path.Combine(game.DataPath, "playerprefs.json");
		JsonObject prefs = JsonNode.Parse(File.ReadAllText(prefsPath)).AsObject();
		foreach ((string key, int value) in core)
			prefs["PlayerCoreData::" + key] = new JsonObject { ["Type"] = "int", ["Value"] = value.ToString() };
		File.WriteAllText(prefsPath, prefs.ToJsonString());
	}

	internal static SavedDataManager.PlayerSave ReadSave(Game game)
	{
		using FileStream file = File.OpenRead(Path.Combine(game.DataPath, "PlayerSave.data"));
		return ProtoBuf.Serializer.Deserialize<SavedDataManager.PlayerSave>(file);
	}

	static string Prefs(Game game, string key)
	{
		return JsonNode.Parse(File.ReadAllText(Path.Combine(game.DataPath, "playerprefs.json")))[key]?["Value"]?.GetValue<string>();
	}
}
