using Xunit;

public class OfferTests
{
	static IEnumerable<string> Repeat(int times, params string[] commands) => Enumerable.Repeat(commands, times).SelectMany(c => c);

	static SavedDataManager.PlayerSave Save(Game game)
	{
		return SGF.PBSerializer.NDeserialize<SavedDataManager.PlayerSave>(File.ReadAllBytes(Path.Combine(game.DataPath, "PlayerSave.data")));
	}

	static string Between(string output, string from, string to)
	{
		int start = output.IndexOf(from);
		return output.Substring(start, output.IndexOf(to, start + from.Length) - start);
	}

	// 30 s without a touch show an interstitial (none earlier, none while the shop is open); the exit dialog's coins
	// for a video (offered 180 s after the start) play the video, the reward dialog pays once on collect (also when tapped
	// twice while it closes), and the placement counts the view in the save.
	[Fact]
	public void Idle_interstitial_and_a_rewarded_video_paid_by_the_reward_dialog()
	{
		using var game = new Game();
		string output = game.Run(new[] { "wait 1", "tap CoinDropButton", "wait 29", "wait 2", "click GUIManager/mainPage/button_Shop", "wait 40", "key Escape", "wait 1", "wait 110" }
			.Concat(Repeat(43, "tap CoinDropButton"))
			.Concat(new[] { "wait 1", "key Escape", "wait 1", "show", "click GUIManager/exitDialogWithFreeCoin/btn_FreeCoinVideo", "wait 2",
				"click GUIManager/incentiveRewardDialog/button_Collect", "click GUIManager/incentiveRewardDialog/button_Collect", "wait 2", "show",
				"quit" }).ToArray());
		Assert.DoesNotContain("ShowInterstitial", Between(output, "> wait 29", "> wait 2"));
		Assert.Contains("ShowInterstitial", Between(output, "> wait 2", "> click"));
		Assert.DoesNotContain("ShowInterstitial", Between(output, "> wait 40", "> key Escape"));
		Assert.Contains("btn_FreeCoinVideo/label_freeCoinVideoAmount: 30", output);
		Assert.Contains("rewarded video shown, watched to the end", output);
		string paid = output.Substring(output.IndexOf("> click GUIManager/incentiveRewardDialog/button_Collect"));
		Assert.Contains("widgetPrimary/m_label: 34", paid);
		SavedDataManager.PlayerSave save = Save(game);
		Assert.Equal(1, save.get_int("Incentivized::FreePrimary::FrequencyCapTimesShown"));
		Assert.Equal(1, save.get_int("Incentivized::GlobalFrequencyCapTimesShown"));
	}

	// Once the skill buttons are unlocked (first wall coin, level 2) and 30 s have passed, the rules offer free cash
	// (cash <= 2) and, once, a giant coin on the skill button with its tutorial; the free cash is taken for a video and paid.
	// A video takes 30 s to load after one was shown: meanwhile the free coins of the shop are offered, whose button opens the
	// shop; claimed there, the offer goes. The free-cash placement used, the welcome pack is offered; a special coin by a
	// gutter offers coin walls, taken for a video; the skill-video placement used, the skill pack is offered, and a special
	// coin by the plow brings no shower offer.
	[Fact]
	public void Bonus_offers_slide_in_when_their_rules_hold_and_give_their_item_for_a_video()
	{
		using var game = new Game();
		string output = game.Run(new[] { "wait 1" }
			.Concat(Repeat(12, "tap CoinDropButton"))
			.Concat(new[] { "wait 2" })
			.Concat(Repeat(2, "trigger Coin1005(Clone) DetectorCollection", "trigger Coin1005(Clone) DetectorCollection", "wait 1.5",
				"trigger Coin1005(Clone) DetectorCollection", "trigger Coin1005(Clone) DetectorCollection", "wait 1.5"))
			.Concat(new[] { "trigger Coin1003(Clone) DetectorCollection", "wait 1.5",
				"click GUIManager/levelUpDialog/button_collect", "wait 20", "show", "click TutorialManager/button_Screen", "wait 1",
				"click GUIManager/mainPage/leftBonusButtons/FreePremiumCurrency/m_button/button_watchVideo", "wait 1", "show",
				"click GUIManager/incentiveRewardDialog/button_Collect", "wait 16", "show",
				"click GUIManager/mainPage/rightBonusButton/FreeCoinsShop/m_button/button", "wait 1", "show",
				"click GUIManager/shopDialog/button_FreeCoin", "wait 3", "click GUIManager/shopDialog/backButton", "wait 14",
				"trigger Coin1014(Clone) GutterTrackerLeft", "wait 6", "show",
				"click GUIManager/mainPage/skillButtonManager/skill_raiseWall/button", "wait 7", "show", "wait 23",
				"trigger Coin1014(Clone) PlowTracker", "wait 6", "show", "quit" }).ToArray());

		string offered = output.Substring(output.IndexOf("> click GUIManager/levelUpDialog/button_collect"));
		string[] shows = offered.Split("> show");
		Assert.Contains("leftBonusButtons/FreePremiumCurrency/m_button/label_Offer: Free cash for a video", shows[1]);
		Assert.Contains("rightBonusButton/GiantCoinVideo/m_button/label_Offer: A giant coin for a video", shows[1]);
		Assert.Contains("[screen] tutorial GiantCoinVideoTutorial(Clone)", shows[1]);
		Assert.Contains("grid_NormalReward/rewardItemNormal0/label_RewardAmount: 4", shows[2]);
		Assert.Contains("widgetPremium/m_label: 5", shows[3]);
		Assert.Contains("rightBonusButton/FreeCoinsShop/m_button/label_Offer: Free coins in the shop", shows[3]);
		Assert.Contains("[screen] popup shopDialog", shows[4]);
		Assert.DoesNotContain("FreeCoinsShop/m_button/label_Offer", shows[5]);
		Assert.Contains("rightBonusButton/WelcomePack/m_button/label_Offer: Welcome pack offer", shows[5]);
		Assert.Contains("leftBonusButtons/CoinWallVideo/m_button/label_Offer: Coin walls for a video", shows[5]);
		Assert.Contains("PushEvent_Wall_ADSuccess", shows[5]);
		Assert.Contains("leftBonusButtons/SpecialOffer/m_button/label_Offer: Skill pack offer", shows[6]);
		Assert.DoesNotContain("CoinShowerVideo", shows[7]);
		SavedDataManager.PlayerSave save = Save(game);
		Assert.Equal(1, save.get_int("Incentivized::FreePremium::FrequencyCapTimesShown"));
		Assert.Equal(1, save.get_int("Incentivized::SkillToast::FrequencyCapTimesShown"));
	}

	// Escape on the main page opens the exit dialog (only the game's), and on a popup closes it; with fewer than 5
	// coins within 180 s of the start or of a video the exit dialog gives 10 free coins; its yes quits the game.
	[Fact]
	public void Escape_opens_the_exit_dialog_or_free_coins_with_few_coins_and_closes_popups()
	{
		using var game = new Game();
		string output = game.Run(new[] { "wait 1", "key Escape", "wait 1", "show", "key Escape", "wait 1", "show" }
			.Concat(Repeat(42, "tap CoinDropButton"))
			.Concat(new[] { "wait 2", "key Escape", "wait 1", "show", "click GUIManager/exitDialogWithFreeCoin/btn_FreeCoin", "wait 2", "show",
				"key Escape", "wait 1", "click GUIManager/exitDialog/affirmativeButton", "show" }).ToArray());
		string[] screens = output.Split("> show");
		Assert.Contains("[screen] popup exitDialog", screens[1]);
		Assert.DoesNotContain("[screen] popup exitDialog", screens[2]);
		Assert.DoesNotContain("dialogExit", output);
		Assert.Contains("widgetPrimary/m_label: 3", screens[3]);
		Assert.Contains("btn_FreeCoin/label_freeCoinAmount: 10", screens[3]);
		Assert.DoesNotContain("btn_FreeCoinVideo", screens[3]);
		Assert.Contains("widgetPrimary/m_label: 13", screens[4]);
		Assert.Equal(5, screens.Length);
	}
}
