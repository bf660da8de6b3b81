using UnityEngine;
using Xunit;

public class ShopTests
{
	// A player at level 7, where the piggy bank opens, with three coins in the pig: a first session guttering three coins,
	// then the save of a returning level-7 player.
	static void SavePigAndReachLevel7(Game game)
	{
		game.Run("tap CoinDropButton", "trigger Coin1005(Clone) DetectorGutter", "tap CoinDropButton", "trigger Coin1005(Clone) DetectorGutter",
			"tap CoinDropButton", "trigger Coin1005(Clone) DetectorGutter", "quit");
		string path = Path.Combine(game.DataPath, "playerprefs.json");
		var prefs = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(path));
		prefs["PlayerCoreData::Level"]["Value"] = "7";
		File.WriteAllText(path, prefs.ToJsonString());
	}

	// Guttered coins are saved in the pig; the dialog shows them and the break price; breaking goes to billing, which
	// does not pay, so the pig keeps its coins.
	[Fact]
	public void Piggy_bank_saves_guttered_coins_and_breaking_goes_to_billing()
	{
		using var game = new Game();
		SavePigAndReachLevel7(game);
		string output = game.Run("click GUIManager/mainPage/button_PiggyBank", "wait 2", "show",
			"click GUIManager/piggyBankDialog/button_Break", "wait 2", "show", "quit");
		Assert.Contains("label_SavedCoinAmount:  3", output);
		Assert.Contains("label_Price: Break $1.99", output);
		Assert.Contains("rewardItems0/label_Description: Coin Wall", output);
		Assert.Contains("[Android] billing sku=pig_199: not paid", output);
		Assert.Equal(2, output.Split("label_SavedCoinAmount:  3").Length - 1);
	}

	// Cash packs go to billing (unpaid); a coin pack without the cash opens the not-enough-cash dialog; free coins once
	// per 12 hours, also after a restart; free cash for a video.
	[Fact]
	public void Shop_bills_cash_packs_refuses_coin_pack_without_cash_and_gives_free_coins_once()
	{
		using var game = new Game();
		string output = game.Run("click GUIManager/mainPage/button_PremiumCurrency", "wait 1",
			"click GUIManager/shopDialog/button_FreeCoin", "wait 3", "click GUIManager/shopDialog/button_FreeCoin", "wait 3",
			"click GUIManager/shopDialog/button_FreeCash", "wait 3", "show",
			"click GUIManager/shopDialog/cashItem0/button", "click GUIManager/shopDialog/cashItem5/button",
			"click GUIManager/shopDialog/coinItems0/button", "wait 1", "show", "quit");
		string claimed = output.Substring(output.IndexOf("> show"));
		Assert.Contains("widgetPrimary/m_label: 95", claimed);
		Assert.Contains("widgetPremium/m_label: 4", claimed);
		Assert.Contains("label_FreeCoinTimeRemaining: 11:59:", claimed);
		Assert.Contains("[Android] billing sku=cash_199: not paid", output);
		Assert.Contains("[Android] billing sku=cash_9999: not paid", output);
		string refused = output.Substring(output.LastIndexOf("> show"));
		Assert.Contains("[screen] popup notEnoughCashDialog", refused);
		Assert.Contains("widgetPremium/m_label: 4", refused);

		string again = game.Run("wait 2", "click GUIManager/mainPage/button_PrimaryCurrency", "wait 1",
			"click GUIManager/shopDialog/button_FreeCoin", "wait 3", "show", "quit");
		Assert.Contains("widgetPrimary/m_label: 95", again);
		Assert.Contains("label_FreeCoinTimeRemaining: 11:59:", again);
	}

	// The skill pack without the cash sends the player to the shop; the welcome pack goes to billing, which does not pay.
	[Fact]
	public void Skill_pack_needs_cash_and_welcome_pack_goes_to_billing()
	{
		using var game = new Game();
		string output = game.Run("key U", "wait 1", "show", "click GUIManager/offerPackDialog/button_Purchase", "wait 1", "show",
			"click GUIManager/shopDialog/backButton", "wait 3", "click GUIManager/offerPackDialog/backButton", "wait 1",
			"key I", "wait 1", "click GUIManager/offerPackDialog/button_Purchase", "wait 2", "show", "quit");
		Assert.Contains("skillPack/countdown:", output);
		string refused = output.Substring(output.IndexOf("> click GUIManager/offerPackDialog/button_Purchase"));
		Assert.Contains("[screen] popup shopDialog", refused);
		Assert.Contains("[Android] billing sku=welcomepack_999: not paid", output);
		string last = output.Substring(output.LastIndexOf("> show"));
		Assert.Contains("welcomePack/countdown:", last);
		Assert.Contains("widgetPrimary/m_label: 45", last);
		Assert.Contains("widgetPremium/m_label: 0", last);
	}

	// Paid purchases: with the billing stand-in set to pay (this test's own call), the game runs in this process on a save at
	// level 7 with 3 coins in the pig. Cash packs deliver cash and VIP points (enough for VIP 2);
	// a coin pack is bought with cash at the VIP bonus; the skill pack is bought with cash; the welcome pack is delivered; the
	// pig breaks free at VIP 2, its rewards fly off and the dialog closes by Escape and its back button.
	[Fact]
	public void Paid_purchases_deliver_cash_packs_coin_pack_offer_packs_and_a_free_pig()
	{
		using var game = new Game();
		SavePigAndReachLevel7(game);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", game.DataPath);
		TextWriter console = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		// the engine keeps the first save folder it was asked for: no other test may have run game code in this process
		Assert.Equal(game.DataPath, Application.persistentDataPath);
		Scenes.Register();
		EngineHost.LoadScene("Loading");
		for (int i = 0; i < 3000 && EngineHost.CurrentScene != "Main"; i++)
			EngineHost.Step();
		EngineHost.Run(3f);
		AndroidActivityStandIn.PayPurchases = true;
		PlayerStats stats = MSingletonMonoBehaviour<PlayerStats>.Instance;
		int coins = stats.GetAmount(PlayerResourceType.PrimaryCurrency);
		int cash = stats.GetAmount(PlayerResourceType.PremiumCurrency);
		int walls = stats.GetAmount(PlayerResourceType.RaiseWallCount);
		int showers = stats.GetAmount(PlayerResourceType.CoinShowerCount);
		int vipAdded = 0;
		PlayerStats.on_player_resource_changed_event += (type, delta, reason) => vipAdded += type == PlayerResourceType.VIPPoints ? delta : 0;

		Click("GUIManager/mainPage/button_PremiumCurrency");
		Click("GUIManager/shopDialog/cashItem5/button");
		Click("GUIManager/shopDialog/cashItem0/button");
		Assert.Equal(cash + 1400 + 20, stats.GetAmount(PlayerResourceType.PremiumCurrency));
		Assert.Equal(100 + 2, vipAdded);
		Assert.True(SavedDataManager.playerCoreData.vipLevel >= 2);

		Click("GUIManager/shopDialog/coinItems1/button");
		int pack = Mathf.RoundToInt(MSingletonMonoBehaviour<Progression>.Instance.CurrentVIPData.coin_packages * 300);
		Assert.True(pack > 300, "the VIP bonus");
		Assert.Equal(cash + 1420 - 50, stats.GetAmount(PlayerResourceType.PremiumCurrency));
		Assert.Equal(coins + pack, stats.GetAmount(PlayerResourceType.PrimaryCurrency));
		Click("GUIManager/shopDialog/backButton");

		Key(KeyCode.U);
		Click("GUIManager/offerPackDialog/button_Purchase");
		Assert.Equal(cash + 1370 - 30, stats.GetAmount(PlayerResourceType.PremiumCurrency));
		Assert.Equal(walls + 3, stats.GetAmount(PlayerResourceType.RaiseWallCount));
		Key(KeyCode.I);
		Click("GUIManager/offerPackDialog/button_Purchase");
		Assert.Equal(cash + 1340 + 100, stats.GetAmount(PlayerResourceType.PremiumCurrency));
		Assert.Equal(coins + pack + 500, stats.GetAmount(PlayerResourceType.PrimaryCurrency));

		Click("GUIManager/mainPage/button_PiggyBank");
		Assert.Equal("Free", EngineHost.FindPath("GUIManager/piggyBankDialog/label_Price").GetComponent<UILabel>().text);
		Click("GUIManager/piggyBankDialog/button_Break");
		Assert.Equal(coins + pack + 500 + 3, stats.GetAmount(PlayerResourceType.PrimaryCurrency));
		Assert.Equal(0, MSingletonMonoBehaviour<PiggyBankManager>.Instance.CurrentSavedAmount);
		// its flyoffs end: the pig's wall and shower are given, nothing is left pending for the next start, the dialog unlocks
		Assert.Equal(walls + 3 + 1, stats.GetAmount(PlayerResourceType.RaiseWallCount));
		Assert.Equal(showers + 3 + 1, stats.GetAmount(PlayerResourceType.CoinShowerCount));
		Assert.Empty(SavedDataManager.playerSave.pendingRewardPlayerResource);
		Key(KeyCode.Escape);
		Assert.DoesNotContain(GUIManager.PiggyBankDialog, GUIPopup.PopupStack);
		Click("GUIManager/mainPage/button_PiggyBank");
		Click("GUIManager/piggyBankDialog/backButton");
		Assert.DoesNotContain(GUIManager.PiggyBankDialog, GUIPopup.PopupStack);
		EngineHost.Quit();
		Console.SetOut(console);
		Assert.Contains("[Android] billing sku=cash_9999: paid", log.ToString());
		Assert.Contains("[Android] billing sku=welcomepack_999: paid", log.ToString());
		Assert.DoesNotContain("sku=pig_", log.ToString());
	}

	static void Click(string path)
	{
		GameObject go = EngineHost.FindPath(path);
		Assert.True(go.activeInHierarchy, path + " is not shown");
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		EngineHost.Run(3f);
	}

	static void Key(KeyCode key)
	{
		EngineHost.QueueKeyDown(key);
		EngineHost.Run(3f);
	}
}
