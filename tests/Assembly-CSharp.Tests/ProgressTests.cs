using System.Text.Json.Nodes;
using Xunit;

public class ProgressTests
{
	// n coins dropped and falling into the collection detector (1 XP each), three a second so that no coin attack starts.
	static IEnumerable<string> Collect(int n)
	{
		for (int i = 0; i < n; i += 3)
		{
			for (int j = i; j < Math.Min(n, i + 3); j++)
				yield return "tap CoinDropButton";
			for (int j = i; j < Math.Min(n, i + 3); j++)
				yield return "trigger Coin1005(Clone) DetectorCollection";
			yield return "wait 1.1";
		}
	}

	static string[] Steps(params object[] steps)
	{
		return steps.SelectMany(s => s as IEnumerable<string> ?? new[] { (string)s }).ToArray();
	}

	static string Prefs(Game game) { return Path.Combine(game.DataPath, "playerprefs.json"); }

	static void SetPref(Game game, string key, Func<string, string> value)
	{
		JsonNode prefs = JsonNode.Parse(File.ReadAllText(Prefs(game)));
		prefs[key]["Value"] = value((string)prefs[key]["Value"]);
		File.WriteAllText(Prefs(game), prefs.ToJsonString());
	}

	// The player was away: the saved logoff time (DateTime.ToBinary) moved back by that many seconds, and the last
	// regen calculation with it.
	static void Away(Game game, int seconds)
	{
		string logoff = null;
		SetPref(game, "LogoffTimeTracking::LogoffTime", v => logoff = DateTime.FromBinary(long.Parse(v)).AddSeconds(-seconds).ToBinary().ToString());
		SavedDataManager.PlayerSave save = LoadSave(game);
		save.LastRegenCalculationTime = logoff;
		File.WriteAllBytes(Path.Combine(game.DataPath, "PlayerSave.data"), SGF.PBSerializer.NSerialize(save));
	}

	static SavedDataManager.PlayerSave LoadSave(Game game)
	{
		return SGF.PBSerializer.NDeserialize<SavedDataManager.PlayerSave>(File.ReadAllBytes(Path.Combine(game.DataPath, "PlayerSave.data")));
	}

	// XP from coins raises the level at LevelData's thresholds (10, 20, 30, then 45 XP); each level-up dialog is
	// collected before play goes on, which pays the row's reward; the VIP points of level 5 raise VIP 0 -> 1 and open the
	// VIP dialog; level 5 opens the rate prompt and rating goes to Android; the level page shows the level.
	[Fact]
	public void Levels_up_pay_rewards_raise_vip_and_ask_for_a_rating_at_level_5()
	{
		using var game = new Game();
		string output = game.Run(Steps(
			Collect(10), "wait 1", "show", "click GUIManager/levelUpDialog/button_collect", "wait 2", "show",
			Collect(20), "wait 1", "click GUIManager/levelUpDialog/button_collect", "wait 2",
			"click TutorialManager/DailyQuestTutorial(Clone)/button", "wait 1", "click GUIManager/dailyQuestPage/backButton", "wait 1",
			Collect(30), "wait 1", "click GUIManager/levelUpDialog/button_collect", "wait 2",
			Collect(45), "wait 1", "show", "click GUIManager/levelUpDialog/button_collect", "wait 2", "show",
			"click GUIManager/vipDialog/backButton", "click GUIManager/ratePrerequisiteDialog/affirmativeButton", "wait 1",
			"click GUIManager/rateDialog/button_Confirm", "wait 1", "click GUIManager/mainPage/button_Level", "wait 1", "show", "quit"));

		string[] screens = output.Split("> show");
		Assert.Contains("label_level: 2", screens[1]);
		Assert.Contains("label_CoinAmount: 20", screens[1]);
		Assert.Contains("widgetPrimary/m_label: 65", screens[2]);   // 45 + 20 reward (each coin collected was one dropped)
		Assert.Contains("widgetPremium/m_label: 1", screens[2]);
		Assert.Contains("label_level: 5", screens[3]);
		Assert.Contains("label_CoinAmount: 40", screens[3]);
		Assert.Contains("popup vipDialog", screens[4]);
		Assert.Contains("label_vipName: VIP 1", screens[4]);
		Assert.Contains("label_vipPoints: 0/50", screens[4]);
		Assert.Contains("grid/1/label_name: VIP 1 Benefits", screens[4]);
		Assert.Contains("widgetPremium/m_label: 5", screens[4]);      // 1 + 1 + 1 + 2 cash
		Assert.Contains("popup ratePrerequisiteDialog", screens[4]);
		Assert.Contains("[Android] internalRating()", output);
		Assert.Contains("page levelPage", screens[5]);
		Assert.Contains("label_Level: 5", screens[5]);
		Assert.Contains("label_NextLevelXP:  0/60", screens[5]);
		Assert.True(LoadSave(game).rateClicked);
	}

	// While playing a coin comes every 60 s up to the limit of 50 (46; 3 coins of the start layout collected: 49; 50);
	// after 2 hours away the welcome back offers the offline coins (one a 120 s, up to the limit: 11) and, above 10, a video
	// doubles them.
	[Fact]
	public void Coins_regenerate_to_the_limit_and_welcome_back_doubles_the_offline_coins_by_video()
	{
		using var game = new Game();
		string first = game.Run(Steps("wait 65", "show", Enumerable.Repeat("trigger Coin1005(Clone) DetectorCollection", 3), "wait 125", "show", Enumerable.Repeat("tap CoinDropButton", 11), "wait 1", "show", "quit"));
		string[] screens = first.Split("> show");
		Assert.Contains("widgetPrimary/m_label: 46", screens[1]);
		Assert.Contains("widgetPrimary/m_label: 50", screens[2]);
		Assert.Contains("widgetPrimary/m_label: 39", screens[3]);

		Away(game, 7200);
		string second = game.Run("wait 1", "show", "click GUIManager/welcomeBakcDialog/button_DoubleCoin", "wait 1", "show",
			"click GUIManager/incentiveRewardDialog/button_Collect", "wait 2", "show", "quit");
		screens = second.Split("> show");
		Assert.Contains("popup welcomeBakcDialog", screens[1]);
		Assert.Contains("label_RegAmount: 11", screens[1]);
		Assert.Contains("label_regen_limit: 50 Coins", screens[1]);
		Assert.Contains("[Android] internalShowVideoAds()", second);
		Assert.Contains("rewardItemNormal1/label_RewardAmount: 11", screens[2]);
		Assert.Contains("widgetPrimary/m_label: 61", screens[3]);
	}

	// X3 costs 10 cash: refused without them (the dialog stays, nothing paid), paid with them.
	[Fact]
	public void Welcome_back_triple_is_refused_without_ten_cash_and_paid_with_them()
	{
		using var game = new Game();
		game.Run(Steps(Enumerable.Repeat("tap CoinDropButton", 10), "quit"));
		Away(game, 7200);
		string refused = game.Run("wait 1", "click GUIManager/welcomeBakcDialog/button_TriplePurchase", "wait 1", "show", "quit");
		Assert.Contains("Not enough cash.", refused);
		Assert.Contains("popup welcomeBakcDialog", refused);
		Assert.Contains("popup notEnoughCashDialog", refused);
		Assert.Contains("widgetPrimary/m_label: 35", refused);

		Away(game, 7200);
		SetPref(game, "PlayerCoreData::Premium", v => "12");
		string paid = game.Run("wait 1", "click GUIManager/welcomeBakcDialog/button_TriplePurchase", "wait 2", "show", "quit");
		Assert.Contains("widgetPrimary/m_label: 80", paid);   // 35 + 3 x 15
		Assert.Contains("widgetPremium/m_label: 2", paid);
	}

	// Quit saves coins, cash, XP, level and the coins on the board; a new start restores them.
	[Fact]
	public void Quit_saves_the_player_and_a_new_start_restores_it()
	{
		using var game = new Game();
		game.Run(Steps(Collect(12), "wait 1", "click GUIManager/levelUpDialog/button_collect", "wait 4", "quit"));
		JsonNode prefs = JsonNode.Parse(File.ReadAllText(Prefs(game)));
		Assert.Equal("2", (string)prefs["PlayerCoreData::Level"]["Value"]);
		Assert.Equal("2", (string)prefs["PlayerCoreData::XP"]["Value"]);
		Assert.Equal("65", (string)prefs["PlayerCoreData::Primary"]["Value"]);   // 45 - 12 + 12 + 20
		Assert.Equal("1", (string)prefs["PlayerCoreData::Premium"]["Value"]);
		int onBoard = LoadSave(game).get_int("ItemStorage.NumCollectables.RedBrick");
		Assert.True(onBoard > 0);

		string second = game.Run("wait 1", "click GUIManager/welcomeBakcDialog/backButton", "wait 1", "click GUIManager/mainPage/button_Level", "wait 1", "show", "quit");
		Assert.Contains("label_Level: 2", second);
		Assert.Contains("label_NextLevelXP:  2/20", second);
		Assert.Contains("widgetCoin/m_label: 65", second);
		Assert.Contains("widgetCash/m_label: 1", second);
		Assert.Equal(onBoard, LoadSave(game).get_int("ItemStorage.NumCollectables.RedBrick"));
	}

	// A save of version 3.8_A or 3.3_A with upgrade levels is migrated once: the
	// update-compensation dialog pays (upgrade 13 at 3, 15 and 14 at 2: 6 + 6 + 6 cash; upgrade 4 at 1: 20 coins).
	[Theory]
	[InlineData("3.8_A")]
	[InlineData("3.3_A")]
	public void Old_save_is_migrated_and_compensated_once(string version)
	{
		using var game = new Game();
		game.Run("quit");
		SavedDataManager.PlayerSave save = LoadSave(game);
		save.version = version;
		save.playerUpgradeLevelNoGC[13] = 3;
		save.playerUpgradeLevelNoGC[15] = 2;
		save.playerUpgradeLevelNoGC[14] = 2;
		save.playerUpgradeLevelNoGC[4] = 1;
		File.WriteAllBytes(Path.Combine(game.DataPath, "PlayerSave.data"), SGF.PBSerializer.NSerialize(save));
		JsonNode prefs = JsonNode.Parse(File.ReadAllText(Prefs(game)));
		prefs.AsObject().Remove("IsNewPlayerV6.9");
		File.WriteAllText(Prefs(game), prefs.ToJsonString());

		string migrated = game.Run("wait 1", "click GUIManager/welcomeBakcDialog/backButton", "wait 2", "show",
			"click GUIManager/updateCompensationDialog/button_Collect", "wait 2", "show", "quit");
		Assert.Contains("Last Version: " + version, migrated);
		string[] screens = migrated.Split("> show");
		Assert.Contains("popup updateCompensationDialog", screens[1]);
		Assert.Contains("label_Cash: 18", screens[1]);
		Assert.Contains("label_Coin: 20", screens[1]);
		Assert.Contains("widgetPrimary/m_label: 65", screens[2]);
		Assert.Contains("widgetPremium/m_label: 18", screens[2]);

		string again = game.Run("wait 1", "click GUIManager/welcomeBakcDialog/backButton", "wait 2", "show", "quit");
		Assert.Contains("Last Version: 6.9_A", again);
		Assert.DoesNotContain("updateCompensationDialog", again);
	}
}
