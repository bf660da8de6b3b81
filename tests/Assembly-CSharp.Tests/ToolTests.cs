using System.Collections.Generic;
using System.Text.Json.Nodes;
using Xunit;

public class ToolTests
{
	// The debugger's windows: the statistics count the play, a cheat acts on the game, the special-coin rows drop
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

	// In scene "Test" TestTest opens the daily bonus after the fake loading: today's day pays once, a second press
	// that day pays nothing; a day later day 1 is refused and day 2 pays. R opens the rate dialog, Escape closes it, and
	// with no window open shows the exit dialog. Rate is kept in the player's save; nothing throws before the quit.
	[Fact]
	public void Doodle_daily_bonus_pays_each_days_reward_once()
	{
		using var game = new Game { Scene = "Test" };
		string output = game.Run("show", "click bonusItemPrefab(Clone)", "wait 1", "key D", "wait 1", "click bonusItemPrefab(Clone)", "wait 1",
			"key R", "wait 1", "show", "key Escape", "wait 1", "show", "key Escape", "wait 1", "show", "quit");
		string[] screens = output.Split("> show");
		Assert.Contains("[screen]   itemRoot/bonusItemPrefab(Clone)/day/Label: DAY  1", screens[1]);
		Assert.Contains("---bonus dialog init: -1", screens[1]);
		Assert.Contains("[screen] popup dialogRate", screens[2]);
		Assert.DoesNotContain("[screen] popup", screens[3]);
		Assert.Contains("[screen] popup dialogExit", screens[4]);
		string path = Path.Combine(game.DataPath, "playerprefs.json");
		JsonNode prefs = JsonNode.Parse(File.ReadAllText(path));
		Assert.Equal("100", (string)prefs["UserCoins"]["Value"]);

		prefs["BonusTime"]["Value"] = (long.Parse((string)prefs["BonusTime"]["Value"]) - 24 * 3600).ToString();
		File.WriteAllText(path, prefs.ToJsonString());
		string dayTwo = game.Run("click bonusItemPrefab(Clone)[1]", "wait 1", "key D", "wait 1", "click bonusItemPrefab(Clone)[2]", "wait 1",
			"key R", "wait 1", "click dialogRate/buttonRate", "wait 1", "key Escape", "wait 1", "click dialogExit/buttonClose", "wait 1", "quit");
		Assert.Equal("225", (string)JsonNode.Parse(File.ReadAllText(path))["UserCoins"]["Value"]);
		Assert.Contains("[Android] internalRating()", dayTwo);
		Assert.DoesNotContain("Exception", output.Remove(output.LastIndexOf("> quit")) + dayTwo.Remove(dayTwo.LastIndexOf("> quit")));
		Assert.True(SkillTests.ReadSave(game).rateClicked);
	}

	// The prize-quest config is kept in the save through protobuf as the save sets it out.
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

	// TestPlatform's buttons in scene "Main" reach the ad platform: banner shown and hidden, an interstitial, a rewarded
	// video whose callback arrives and that the game counts; a button the panel does not draw is refused.
	[Fact]
	public void Ad_test_panel_buttons_reach_the_ad_platform()
	{
		using var game = new Game();
		string output = game.Run("wait 1", "click TestPlatform/Show BannerAds", "click TestPlatform/Hide BannerAds", "click TestPlatform/Show FulllScreenAds",
			"click TestPlatform/Show VideoAds", "wait 1", "click TestPlatform/Show Nope", "quit");
		string panel = output.Substring(output.IndexOf("> click"));
		Assert.Contains("[Android] internalShowAdsBanner()", panel);
		Assert.Contains("[Android] internalHideAdsBanner()", panel);
		Assert.Contains("internalShowAdsInterstitial(): interstitial shown and closed", panel);
		Assert.Contains("Platform Video Ads [Closed] CallBack", panel);
		Assert.Contains("DailyQuest: complete \"Watch videos\"", panel);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("[host] no button TestPlatform/Show Nope", panel);
	}
}
