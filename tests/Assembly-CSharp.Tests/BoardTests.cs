using SGF;
using Xunit;

public class BoardTests
{
	// A tap on the board drops a coin for one coin; the coin falling into the collection detector pays it back.
	[Fact]
	public void Tapped_coin_costs_one_and_pays_when_collected()
	{
		using var game = new Game();
		string output = game.Run("tap CoinDropButton", "wait 1", "show", "trigger Coin1005(Clone) DetectorCollection", "wait 2", "show", "quit");
		int dropped = output.IndexOf("widgetPrimary/m_label: 44");
		Assert.True(dropped > 0, output);
		Assert.Contains("widgetPrimary/m_label: 45", output.Substring(dropped));
		Assert.Contains("label_CoinIncrement: +1", output);
	}

	// With every coin spent a tap drops nothing and opens the not-enough-coin dialog, which offers coins for a video;
	// its shop button opens the shop. While the next video loads (30 s, here after the shop's free cash) the dialog offers
	// free coins instead (DetainmentData up to level 5: 10), paid only by their button, not on closing. Above level 15 (no
	// row) its video pays 20; while that video placement cools down it offers the welcome pack, whose purchase billing
	// refuses: the dialog stays, nothing is paid.
	[Fact]
	public void Out_of_coins_opens_the_dialog_whose_shop_video_free_coins_and_welcome_pack_buttons_work()
	{
		using var game = new Game();
		var commands = Enumerable.Repeat("tap CoinDropButton", 45).Concat(new[]
		{
			"wait 2", "tap CoinDropButton", "wait 2", "show",
			"click TutorialManager/button_Screen", "click GUIManager/notEnoughCoinDialog/button_Shop", "wait 1", "show",
			"click GUIManager/shopDialog/button_FreeCash", "wait 3", "click GUIManager/shopDialog/backButton", "wait 1", "show",
			"click GUIManager/notEnoughCoinDialog/backButton", "wait 1",
			"tap CoinDropButton", "wait 2", "click GUIManager/notEnoughCoinDialog/button_FreeCoin", "wait 3", "show", "quit",
		});
		string output = game.Run(commands.ToArray());
		string[] shows = output.Split("> show");

		Assert.Contains("widgetPrimary/m_label: 0", shows[1]);
		Assert.Contains("[screen] popup notEnoughCoinDialog", shows[1]);
		Assert.Contains("label_FreeCoinVideoAmount: 20", shows[1]);
		Assert.Contains("FreeCoinVideo_NotEnoughCoinDialog_Show", shows[0]);
		Assert.DoesNotContain("FreeCoin_NotEnoughCoinDialog_Show", shows[0]);
		Assert.Contains("[screen] popup shopDialog", shows[2]);
		// the shop's free cash took the loaded video: free coins; closed by its back button the dialog pays nothing (a tap
		// opens it again), its free-coin button pays 10
		Assert.Contains("widgetPremium/m_label: 4", shows[3]);
		Assert.Contains("FreeCoin_NotEnoughCoinDialog_Show", shows[3]);
		Assert.DoesNotContain("FreeCoinVideo_NotEnoughCoinDialog_Show", shows[3]);
		Assert.Contains("label_FreeCoinAmount: 10", shows[3]);
		Assert.Contains("widgetPrimary/m_label: 10", shows[4]);
		Assert.DoesNotContain("Exception", output);

		// a returning player at level 16 with no coins
		string path = Path.Combine(game.DataPath, "playerprefs.json");
		var prefs = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(path));
		prefs["PlayerCoreData::Level"]["Value"] = "16";
		prefs["PlayerCoreData::Primary"]["Value"] = "0";
		File.WriteAllText(path, prefs.ToJsonString());
		string pack = game.Run(new[] { "wait 1", "click GUIManager/welcomeBakcDialog/backButton", "wait 1",
			"tap CoinDropButton", "wait 2", "click GUIManager/notEnoughCoinDialog/button_FreeCoinVideo", "wait 3",
			"click GUIManager/incentiveRewardDialog/button_Collect", "wait 3", "show" }
			.Concat(Enumerable.Repeat("tap CoinDropButton", 20)).Concat(new[] {
			"wait 2", "tap CoinDropButton", "wait 2", "click GUIManager/notEnoughCoinDialog/button_WelcomePack", "wait 1", "show",
			"click GUIManager/offerPackDialog/button_Purchase", "wait 2", "click GUIManager/offerPackDialog/backButton", "wait 1", "show", "quit" }).ToArray());
		shows = pack.Split("> show");
		Assert.Contains("Ads_Reward_NoCoinSuccess", shows[0]);
		Assert.Contains("widgetPrimary/m_label: 20", shows[1]);
		Assert.Contains("[screen] popup offerPackDialog", shows[2]);
		Assert.Contains("welcomePack/countdown:", shows[2]);
		Assert.Contains("[Android] billing sku=welcomepack_999: not paid", pack);
		Assert.Contains("[screen] popup notEnoughCoinDialog", shows[3]);
		Assert.Contains("widgetPrimary/m_label: 0", shows[3]);
		Assert.DoesNotContain("NotEnoughCoinDialog_Show", shows[1] + shows[2]);   // neither free coins nor a video offered
	}

	// Coins collected together pay coins and XP, show "+N" and fill the special-coin meter, which spawns special
	// coins on the board; a coin in the gutter pays nothing; the board is saved on quit and back after a restart.
	[Fact]
	public void Collected_coins_pay_and_fill_the_meter_and_the_board_survives_a_restart()
	{
		using var game = new Game();
		var commands = Enumerable.Repeat("tap CoinDropButton", 8).Append("wait 1")
			.Concat(Enumerable.Repeat("trigger Coin1005(Clone) DetectorCollection", 5)).Append("wait 1.5").Append("show")
			.Append("click TutorialManager/button_Screen").Append("wait 1.5")
			.Concat(Enumerable.Repeat("trigger Coin1005(Clone) DetectorCollection", 2)).Append("wait 1.5")
			.Append("trigger Coin1005(Clone) DetectorGutter").Append("wait 1").Append("show").Append("quit");
		string[] shows = game.Run(commands.ToArray()).Split("> show");

		Assert.Contains("widgetPrimary/m_label: 42", shows[1]);
		Assert.Contains("label_CoinIncrement: +5", shows[1]);
		Assert.Contains("levelProgressBar/label_XP: 50%", shows[1]);
		Assert.Contains("widgetPrimary/m_label: 44", shows[2]);
		Assert.Contains("label_CoinIncrement: +7", shows[2]);

		// The 6 coins of the start layout + 8 dropped + 2 specials - 7 collected - 1 lost; the meter holds the points
		// of the last 2 coins.
		Assert.Equal(8, Board(game).int_save_data["ItemStorage.NumCollectables.RedBrick"]);
		Assert.Contains(Board(game).string_save_data, pair => pair.Key.EndsWith(".GroupID") && pair.Value != "Basic");
		Assert.Equal(23, Board(game).bonusCounter);

		string second = game.Run("wait 1", "click GUIManager/welcomeBakcDialog/backButton", "wait 1",
			"trigger Coin1005(Clone) DetectorCollection", "trigger Coin1005(Clone) DetectorCollection", "wait 1.5", "show", "quit");
		// The meter, back at 23, fills with 2 more coins and spawns a special coin: 8 - 2 + 1 on the board.
		Assert.Contains("widgetPrimary/m_label: 46", second);
		Assert.Contains("SpawnSpecialCoin", second);
		Assert.Equal(7, Board(game).int_save_data["ItemStorage.NumCollectables.RedBrick"]);
	}

	static SavedDataManager.PlayerSave Board(Game game)
	{
		return PBSerializer.NDeserialize<SavedDataManager.PlayerSave>(File.ReadAllBytes(Path.Combine(game.DataPath, "PlayerSave.data")));
	}

	// The shop's free coins fly to the coin counters, which count up to the new amount.
	[Fact]
	public void Free_coins_fly_to_the_counters_which_count_up()
	{
		using var game = new Game();
		string[] shows = game.Run("click GUIManager/mainPage/button_Shop", "wait 1", "click GUIManager/shopDialog/button_FreeCoin", "show",
			"wait 3", "show", "quit").Split("> show");

		Assert.DoesNotContain("m_label: 95", shows[1]);
		Assert.Contains("[screen] popup shopDialog", shows[2]);
		Assert.Equal(2, shows[2].Split("widgetPrimary/m_label: 95").Length - 1);
		Assert.DoesNotContain("Exception", string.Join("", shows));
	}
}
