using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

public class PrizeTests
{
	const string Row = "GUIManager/prizeCollectionPage/grid/collectionItem";
	static readonly string[] CollectCameraPrizes = Enumerable.Range(1, 4).Select(i => $"trigger Prize200{i}(Clone) DetectorCollection").ToArray();

	// Drops and collects coins three at a time (more at once brings the coin attack tutorial): each round fills the
	// special coin meter a step; every other round spawns a special, the first of them a prize.
	static string[] Play(int rounds) => Enumerable.Range(0, rounds).SelectMany(_ => new[]
	{
		"tap CoinDropButton", "tap CoinDropButton", "tap CoinDropButton",
		"trigger Coin1005(Clone) DetectorCollection", "trigger Coin1005(Clone) DetectorCollection", "trigger Coin1005(Clone) DetectorCollection",
		"wait 1.2",
	}).ToArray();

	static string[] Commands(params object[] parts) => parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();

	// A returning player's cash and Camera toys, as the game keeps them in its PlayerPrefs.
	static void SetPrefs(Game game, params (string key, int value)[] values)
	{
		string path = Path.Combine(game.DataPath, "playerprefs.json");
		JsonNode prefs = JsonNode.Parse(File.ReadAllText(path));
		foreach ((string key, int value) in values)
			prefs[key] = new JsonObject { ["Type"] = "int", ["Value"] = value.ToString() };
		File.WriteAllText(path, prefs.ToJsonString());
	}

	static int Pref(Game game, string key) =>
		int.Parse((string)JsonNode.Parse(File.ReadAllText(Path.Combine(game.DataPath, "playerprefs.json")))[key]?["Value"] ?? "0");

	static int Label(string screen, string label) => int.Parse(Regex.Matches(screen, Regex.Escape(label) + @": (\d+)").Last().Groups[1].Value);

	static string[] FirstPrizeCollected() => Commands(Play(2), CollectCameraPrizes, "wait 2", "click button_Prize", "wait 1");

	// A prize spawned by play counts into its line; the page lists the lines; with its toys and the cash a tier
	// upgrade raises the line's upgrade; the line's prizes bought for cash land on the board; a toy sells for coins.
	[Fact]
	public void Prizes_fill_a_line_that_is_upgraded_bought_and_sold()
	{
		using var game = new Game();
		string first = game.Run(Commands(FirstPrizeCollected(), "show", $"click {Row}/button_Upgrade", "quit"));
		Assert.Equal(1, Enumerable.Range(0, 4).Sum(i => Pref(game, "collectable.Camera." + i)));
		Assert.Contains("grid/collectionItem/label_UpgradeDescription: Coin every 60s -> 50s", first);
		Assert.Contains("grid/collectionItem(Clone)/label_UnlockLevel: Level 4 Unlock", first);
		Assert.Contains("This collection can not be upgraded yet.", first);

		SetPrefs(game, ("PlayerCoreData::Premium", 20), ("collectable.Camera.0", 1), ("collectable.Camera.1", 1), ("collectable.Camera.2", 1), ("collectable.Camera.3", 1));
		string second = game.Run(Commands("wait 1", "click GUIManager/welcomeBakcDialog/backButton", "wait 1", "click button_Prize", "wait 1",
			$"click {Row}/button_Upgrade", "wait 2", "show", $"click {Row}/button_Purchase", "wait 1", "show",
			"click GUIManager/prizeOfferDialog/button_Purchase", "wait 4", "show", "click GUIManager/prizeCollectionPage/backButton", "wait 4",
			CollectCameraPrizes, "wait 2", "click button_Prize", "wait 2", "show", $"click {Row}/prizes3", "wait 3", "show", "quit"));
		string[] screens = second.Split("> show");
		Assert.Contains("grid/collectionItem/label_UpgradeDescription: Coin every 50s -> 40s", screens[1]);
		Assert.Equal(15, Label(screens[1], "widgetPremium/m_label"));
		Assert.Contains("label_Price: 10", screens[2]);
		Assert.Equal(5, Label(screens[3], "widgetPremium/m_label"));
		Assert.DoesNotContain("no object Prize200", second);
		Assert.Contains("prizes0/label_Amount: [0cff00]2/2[-]", screens[4]);
		Assert.Contains("prizes3/label_Amount: [0cff00]2/1[-]", screens[4]);
		Assert.Contains("prizes3/label_Amount: [0cff00]1/1[-]", screens[5]);
		Assert.Equal(Label(screens[4], "widgetPrimary/m_label") + 20, Label(screens[5], "widgetPrimary/m_label"));
		Assert.Equal(1, Pref(game, "collectable.Camera.3"));
	}

	// A tier upgrade without enough cash is refused and spends nothing.
	[Fact]
	public void Tier_upgrade_is_refused_without_enough_cash()
	{
		using var game = new Game();
		game.Run(Commands(FirstPrizeCollected(), "quit"));
		SetPrefs(game, ("PlayerCoreData::Premium", 3), ("collectable.Camera.0", 1), ("collectable.Camera.1", 1), ("collectable.Camera.2", 1));
		string output = game.Run("wait 1", "click GUIManager/welcomeBakcDialog/backButton", "wait 1", "click button_Prize", "wait 1",
			$"click {Row}/button_Upgrade", "wait 1", "show", "quit");
		Assert.Contains("Not enough cash.", output);
		Assert.Contains("grid/collectionItem/label_UpgradeDescription: Coin every 60s -> 50s", output);
		Assert.Equal(3, Pref(game, "PlayerCoreData::Premium"));
	}

	// With few coins left the quest chest shortcut opens the log-in quest's chest; its rewards are parked as
	// pending when it opens, and what the player did not tap through is paid when the next start shows the main page.
	[Fact]
	public void Chest_rewards_are_pending_and_paid_on_the_next_start()
	{
		using var game = new Game();
		string first = game.Run(Commands(Enumerable.Repeat("tap CoinDropButton", 41).ToArray(), "wait 1",
			"click GUIManager/mainPage/guiDailyQuestButton/button_Chest", "wait 2", "show",
			"click GUIManager/chestReawrdDialog/button_Anywhere", "wait 2", "show", "quit"));
		Assert.Contains("widgetPrimary/m_label: 4", first);
		Assert.Contains("[screen] popup chestReawrdDialog", first);
		Assert.Contains("label_RemainRewardsCount: 3", first);
		Assert.Contains("rewardItem/label_Description: 30 Coins", first);

		string second = game.Run("wait 1", "show", "quit");
		Assert.Equal(34, Label(second, "widgetPrimary/m_label"));
		Assert.Equal(10, Pref(game, "PlayerCoreData::DashPoints"));
		Assert.Equal(1, Pref(game, "PlayerCoreData::RaiseWallCount") + Pref(game, "PlayerCoreData::CoinShowerCount"));
	}

	// Fifty coins spent (six of them collected back, too few XP for a level-up dialog) bring the mystery box; collected,
	// it opens its dialog with a reward that a video doubles. While no video is ready (30 s after one was shown, here the
	// welcome back's video for coins) the dialog offers the double for 7 cash instead: paid by a returning player with 7
	// cash, then refused at the next box (less than 7 cash left): the shop opens over the dialog. That third box of the day
	// reaches the limit: no box comes on the next start.
	[Fact]
	public void Mystery_box_from_spent_coins_gives_a_reward_doubled_by_a_video_or_cash()
	{
		using var game = new Game();
		string output = game.Run(Commands(Play(2), Enumerable.Repeat("tap CoinDropButton", 44).ToArray(),
			"trigger MysteryBox(Clone) DetectorCollection", "wait 3", "show",
			"click GUIManager/mysteryBoxCollectDialog/videoButton", "wait 3", "click GUIManager/incentiveRewardDialog/button_Collect", "wait 3", "show", "quit"));
		string[] screens = output.Split("> show");
		Assert.Contains("[screen] popup mysteryBoxCollectDialog", screens[1]);
		Assert.Contains("internalShowVideoAds(): rewarded video shown", output);
		Assert.DoesNotContain("popup mysteryBoxCollectDialog", screens[2]);
		int walls = 0, showers = 0;
		AssertDoubled(screens[1], screens[2], 0, ref walls, ref showers);
		Assert.Equal(walls, Pref(game, "PlayerCoreData::RaiseWallCount"));
		Assert.Equal(showers, Pref(game, "PlayerCoreData::CoinShowerCount"));

		SetPrefs(game, ("PlayerCoreData::Primary", 100), ("PlayerCoreData::Premium", 7));
		string[] spend = Enumerable.Repeat("tap CoinDropButton", 50).Append("trigger MysteryBox(Clone) DetectorCollection").Append("wait 3").ToArray();
		string cash = game.Run(Commands("wait 1", "click GUIManager/welcomeBakcDialog/button_FreeCoin", "wait 3",
			"click GUIManager/incentiveRewardDialog/button_Collect", "wait 3",
			spend, "show", "click GUIManager/mysteryBoxCollectDialog/purchaseButton", "wait 1", "click GUIManager/incentiveRewardDialog/button_Collect", "wait 3", "show",
			spend, "click GUIManager/mysteryBoxCollectDialog/purchaseButton", "wait 1", "show", "quit"));
		screens = cash.Split("> show");
		Assert.Contains("[screen] popup mysteryBoxCollectDialog", screens[1]);
		Assert.DoesNotContain("popup mysteryBoxCollectDialog", screens[2]);
		AssertDoubled(screens[1], screens[2], 7, ref walls, ref showers);
		Assert.Equal(walls, Pref(game, "PlayerCoreData::RaiseWallCount"));
		Assert.Equal(showers, Pref(game, "PlayerCoreData::CoinShowerCount"));
		Assert.Equal(1, cash.Split("internalShowVideoAds()").Length - 1);
		Assert.DoesNotContain("is not shown", cash);
		// the next box: the shop opens over the dialog, nothing is spent
		Assert.Contains("[screen] popup mysteryBoxCollectDialog", screens[3]);
		Assert.Contains("[screen] popup shopDialog", screens[3]);
		Assert.Equal(Label(screens[2], "widgetPremium/m_label"), Label(screens[3], "widgetPremium/m_label"));

		// three boxes collected today reach the day's limit: the next start spends as many coins, and no box comes
		SetPrefs(game, ("PlayerCoreData::Primary", 100));
		string capped = game.Run(Commands("wait 1", "click GUIManager/welcomeBakcDialog/backButton", "wait 1", spend, "quit"));
		Assert.Contains("[host] no object MysteryBox(Clone)", capped);
	}

	// The reward shown in the mystery box dialog, drawn at random from chest 2, paid twice (for the price in cash): coins and
	// cash are checked on the counters, coin walls and showers counted for the save.
	static void AssertDoubled(string dialog, string after, int price, ref int walls, ref int showers)
	{
		string reward = Regex.Match(dialog, @"rewardItem/label_Description: (.+)").Groups[1].Value.Trim();
		Match amount = Regex.Match(reward, @"^(\d+) (\w+)");
		int twice = 2 * (amount.Success ? int.Parse(amount.Groups[1].Value) : 1);
		string name = amount.Success ? amount.Groups[2].Value : reward;
		Assert.Equal(Label(dialog, "widgetPrimary/m_label") + (name.StartsWith("Coins") ? twice : 0), Label(after, "widgetPrimary/m_label"));
		Assert.Equal(Label(dialog, "widgetPremium/m_label") - price + (name.StartsWith("Cash") ? twice : 0), Label(after, "widgetPremium/m_label"));
		walls += name.StartsWith("Coin Wall") ? twice : 0;
		showers += name.StartsWith("Coin Shower") ? twice : 0;
	}
}
