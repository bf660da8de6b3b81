using System.Collections.Generic;
using Xunit;

public class ToolTests
{
	// J26: the debugger's windows: the statistics count the play, a cheat acts on the game, the special-coin rows drop
	// their coins (tower 1017, giant coin shower 1002, jackpot 1006), an unknown row is refused.
	[Fact]
	public void Debugger_windows_count_play_and_cheats_act()
	{
		using var game = new Game();
		string output = game.Run("tap CoinDropButton", "wait 1", "trigger Coin1005(Clone) DetectorCollection", "wait 1",
			"click Debugger/Coin Pusher/Player Behaviour", "click Debugger/Coin Pusher/Cheat/Clear Currency", "show",
			"click Debugger/Coin Pusher/Cheat/Coin Tower", "click Debugger/Coin Pusher/Cheat/Giant Coin Shower",
			"click Debugger/Coin Pusher/Cheat/Jackport", "wait 1", "trigger Coin1017(Clone) DetectorGutter",
			"trigger Coin1002(Clone) DetectorGutter", "trigger Coin1006(Clone) DetectorGutter",
			"click Debugger/Coin Pusher/Cheat/Nope", "quit");
		Assert.Contains("[debugger] 投币数量：1", output);
		Assert.Contains("[debugger] 金币收集数量：1", output);
		Assert.Contains("widgetPrimary/m_label: 0", output);
		Assert.Contains("[host] no row Debugger/Coin Pusher/Cheat/Nope", output);
		Assert.DoesNotContain("no object", output);
	}

	// J27: TestTest's keys open the Doodle dialogs; today's daily bonus pays once and the dialog closes; Escape dismisses.
	[Fact]
	public void Doodle_daily_bonus_pays_the_days_reward_once()
	{
		using var game = new Game();
		string output = game.Run("key D", "wait 1", "show", "click dialogDailyBonus/itemRoot/bonusItemPrefab(Clone)", "wait 1",
			"key D", "wait 1", "key Escape", "wait 1", "key R", "wait 1", "show", "quit");
		Assert.Contains("itemRoot/bonusItemPrefab(Clone)/day/Label: DAY  1", output);
		Assert.Contains("---bonus dialog init: 0", output);
		Assert.Contains("---bonus dialog init: -1", output);
		Assert.Contains("[screen] popup dialogRate", output);
		string prefs = File.ReadAllText(Path.Combine(game.DataPath, "playerprefs.json"));
		Assert.Matches("\"UserCoins\": \\{\\s*\"Type\": \"int\",\\s*\"Value\": \"100\"", prefs);
	}

	// J28: the prize-quest config is kept in the save through protobuf as the save sets it out.
	[Fact]
	public void Prize_quest_config_round_trips_through_the_save()
	{
		var save = new SavedDataManager.PlayerSave();
		save.prizeQuestConfig = new List<PrizeQuestConfig>
		{
			new PrizeQuestConfig { prizeQuestType = PrizeQuestType.Owned, iconID = "2003", currentState = PrizeQuestState.Delivering,
				questTargets = new[] { new KeyValuePair<string, int>("2001", 2), new KeyValuePair<string, int>("2002", 1) },
				questStartTime = 638000000000000000, duration = 3600, index = 2, deliveryStartTime = 638000000100000000 },
		};
		var back = SGF.PBSerializer.NDeserialize<SavedDataManager.PlayerSave>(SGF.PBSerializer.NSerialize(save));
		PrizeQuestConfig config = Assert.Single(back.prizeQuestConfig);
		Assert.Equal(save.prizeQuestConfig[0].ToString(), config.ToString());
		Assert.Equal(PrizeQuestState.Delivering, config.currentState);
		Assert.Equal(("2003", 638000000000000000L, 3600, 2, 638000000100000000L), (config.iconID, config.questStartTime, config.duration, config.index, config.deliveryStartTime));
	}
}
