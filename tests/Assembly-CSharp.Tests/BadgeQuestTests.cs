using System.Text.RegularExpressions;
using Xunit;

public class BadgeQuestTests
{
	// Drops a coin and collects one, n times: each coin collected gives 1 XP and counts for the quests.
	static IEnumerable<string> Play(int n)
	{
		for (int i = 0; i < n; i++)
		{
			yield return "tap CoinDropButton";
			yield return "trigger Coin1005(Clone) DetectorCollection";
		}
	}

	// The level-up dialog of the level just reached, collected.
	static readonly string[] CollectLevelUp = { "wait 1", "click GUIManager/levelUpDialog/button_collect", "wait 2" };

	// Level 3 shows the daily-quest tutorial: its button opens the quest page, which is closed.
	static readonly string[] DismissDailyQuestTutorial =
		{ "click TutorialManager/DailyQuestTutorial(Clone)/button", "wait 1", "click GUIManager/dailyQuestPage/backButton", "wait 1" };

	// A badge item is named after its prefab, Badge_<Theme>_NN; the spawned piece is random, so all nine are tried.
	static IEnumerable<string> CollectEgyptBadges()
	{
		for (int i = 1; i <= 9; i++)
			yield return "trigger Badge_Egypt_0" + i + " DetectorCollection";
	}

	// Taps through the chest reward dialog: a reward a tap (a tap counts once the last reward has arrived), then closes it.
	static IEnumerable<string> OpenChest()
	{
		for (int i = 0; i < 6; i++)
		{
			yield return "click GUIManager/chestReawrdDialog/button_Anywhere";
			yield return "wait 2";
		}
	}

	static int Count(string text, string part)
	{
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}

	static int Number(string text, string label)
	{
		return int.Parse(Regex.Match(text, Regex.Escape(label) + @": (\d+)").Groups[1].Value);
	}

	// At level 5 the spawn timer spawns the first badge; collected, it is a piece of the Egypt theme with its stars,
	// shown on the badge page and in the theme dialog; buying a spawn is refused without enough cash and, at the lower
	// price of a shorter remaining time, spawns a badge and restarts the timer.
	[Fact]
	public void Badges_spawn_are_collected_into_their_theme_and_can_be_bought()
	{
		using var game = new Game();
		// the debugger's cheat raises the level four times; each level-up dialog is collected (5 cash in all), level 3 shows
		// the daily-quest tutorial, level 5 the VIP and rate prompts: the badge waits until they are closed
		string[] levelUp = new[] { "click Debugger/Coin Pusher/Cheat/Increase Level" }.Concat(CollectLevelUp).ToArray();
		string first = game.Run(levelUp.Concat(levelUp).Concat(DismissDailyQuestTutorial).Concat(levelUp).Concat(levelUp).Concat(new[]
		{
			"click GUIManager/vipDialog/backButton", "click GUIManager/ratePrerequisiteDialog/negativeButton", "wait 3", "quit",
		}).ToArray());
		Assert.Contains("Player_level, Level5", first);
		Assert.Contains("BadgeRate, BadgeSpawn_Egypt, spawn", first);

		string output = game.Run(new[] { "wait 1", "click GUIManager/welcomeBakcDialog/backButton", "wait 1" }
			.Concat(CollectEgyptBadges())
			.Concat(new[]
			{
				"click GUIManager/mainPage/button_Badge", "wait 2", "show",
				"click GUIManager/badgeCollectionPage/grid/badgeThemeTemplate/button", "wait 2", "show",
				"click GUIManager/badgeThemeDialog/backButton", "wait 1",
				"click GUIManager/badgeCollectionPage/button_Purchase", "wait 1",
				"click GUIManager/badgePurchaseConfirmDialog/button_Purchase", "wait 1", "show",
				"click GUIManager/shopDialog/backButton", "wait 310", "show",
				"click GUIManager/badgePurchaseConfirmDialog/button_Purchase", "wait 2", "show",
				"click GUIManager/mainPage/button_Badge", "wait 2", "show", "quit",
			}).ToArray());
		string[] screens = output.Split("[screen] page: ");

		// the piece survived the restart on the board and was collected into the theme
		Assert.Contains("BadgeRate, BadgeSpawn_Egypt, collect", output);
		string page = screens[1];
		Assert.Contains("grid/badgeThemeTemplate/label_progress: 1/9", page);
		Assert.InRange(Number(page, "widgetBadgeStars/m_label"), 1, 5);
		Assert.Contains("label_PurchasePrice: 6", page);
		Assert.Contains("Unlocks at | Level 10", page);

		string dialog = screens[2];
		Assert.Contains("popup badgeThemeDialog", dialog);
		Assert.Contains("label_Reward: Complete the set to win | [ffd200]200 Coins[-] [00ee11]5 Cash[-]", dialog);
		Assert.Equal(1, Count(dialog, "label_Count: x1"));
		Assert.Equal(8, Count(dialog, "label_Count: x0"));

		// not enough cash: the shop opens instead, nothing is spent
		string refused = screens[3];
		int cash = Number(page, "widgetPremium/m_label");
		Assert.True(cash < 6, "cash " + cash);
		Assert.Contains("popup shopDialog", refused);
		Assert.Equal(cash, Number(refused, "widgetPremium/m_label"));

		// with less than 10 minutes left the spawn costs 4
		Assert.Contains("label_Price: 4", screens[4]);
		Assert.Contains("Cash_Consumption_Route, Cash_Badge_4", output);
		Assert.Contains("BadgeRate, BadgeSpawn_Egypt, spawn", output.Substring(output.LastIndexOf("> click GUIManager/badgePurchaseConfirmDialog/button_Purchase")));
		Assert.Equal(cash - 4, Number(screens[5], "widgetPremium/m_label"));
		// the timer started over: 15 minutes left, the top price again
		Assert.Matches(@"label_Countdown: 14:5\d", screens[6]);
		Assert.Contains("label_PurchasePrice: 6", screens[6]);
	}

	// The day's quests come from QuestData group 1; play advances them (drops, coins, a coin attack, a video); a
	// completed quest's chest is claimed once, its dash points count, its advance stage follows; an unfinished quest
	// refuses; the progress survives restarts; the middle dash chest opens at 75 of the page's 150 dash points.
	[Fact]
	public void Daily_quests_advance_with_play_and_their_chests_fill_the_dash_points()
	{
		using var game = new Game();
		string first = game.Run(new[] { "wait 1" }
			.Concat(Enumerable.Repeat("tap CoinDropButton", 5))
			.Concat(Enumerable.Repeat("trigger Coin1005(Clone) DetectorCollection", 5))
			.Concat(new[] { "wait 2", "click TutorialManager/button_Screen" })
			.Concat(Play(5)).Concat(CollectLevelUp).Concat(Play(20)).Concat(CollectLevelUp).Concat(DismissDailyQuestTutorial)
			.Concat(Play(20)).Append("wait 2").Append("quit").ToArray());
		Assert.Contains("DailyQuest: day 1, quest group 1, 10 quests", first);
		Assert.Contains("DailyQuest: complete \"Log in to the game\" 1/1", first);
		Assert.Contains("DailyQuest: complete \"Get a Coin Attack\" 1/1", first);
		Assert.Contains("DailyQuest: complete \"Drop coins on the board\" 20/20", first);
		Assert.Contains("DailyQuest: complete \"Collect coins\" 50/50", first);

		string second = game.Run(new[]
			{
				"wait 1", "click GUIManager/welcomeBakcDialog/button_FreeCoin", "wait 3", "click GUIManager/welcomeBakcDialog/backButton",
				"click GUIManager/mainPage/button_DailyQuest", "wait 2", "show",
				"click GUIManager/dailyQuestPage/grid/questItemTemplate/button_Chest", "wait 2",
			}
			.Concat(OpenChest())
			.Concat(new[]
			{
				"click GUIManager/mainPage/button_DailyQuest", "wait 2",
				"click GUIManager/dailyQuestPage/grid/questItemTemplate/button_Chest", "wait 2", "show",
				"click GUIManager/dailyQuestPage/grid/questItemTemplate(Clone)/button_Chest", "wait 2",
			})
			.Concat(OpenChest())
			.Concat(new[]
			{
				"click GUIManager/mainPage/button_DailyQuest", "wait 3",
				"click GUIManager/dailyQuestPage/grid/questItemTemplate(Clone)/button_Chest", "wait 1", "show", "quit",
			}).ToArray());
		string[] screens = second.Split("[screen] page: ");
		Assert.Contains("DailyQuest: complete \"Watch videos\" 1/1", second);
		// progress kept over the restart
		Assert.Contains("questItemTemplate(Clone)/label_QuestProgress: 20/20", screens[1]);
		Assert.Contains("questItemTemplate(Clone)/label_QuestProgress: 50/50", screens[1]);
		Assert.Contains("widgetDashPoint/m_label: 0/150", screens[1]);
		// the login chest paid its 10 dash points; claimed, it does not open again
		Assert.Contains("widgetDashPoint/m_label: 10/150", screens[2]);
		Assert.StartsWith("dailyQuestPage", screens[2]);
		Assert.DoesNotContain("popup chestReawrdDialog", screens[2]);
		// the drop quest's chest paid 10 more and the quest went on to its advance stage, not complete yet
		Assert.Contains("widgetDashPoint/m_label: 20/150", screens[3]);
		Assert.Contains("questItemTemplate(Clone)/label_QuestProgress: 20/60", screens[3]);
		Assert.Contains("This quest is not complete yet.", second);

		string third = game.Run(new[] { "wait 1", "click GUIManager/welcomeBakcDialog/backButton" }
			.Concat(Play(10)).Concat(CollectLevelUp).Concat(Play(35))
			.Concat(new[]
			{
				"click GUIManager/mainPage/button_DailyQuest", "wait 2", "show",
				"click GUIManager/dailyQuestPage/grid/questItemTemplate(Clone)/button_Chest", "wait 2",
			})
			.Concat(OpenChest())
			.Concat(new[]
			{
				"click GUIManager/mainPage/button_DailyQuest", "wait 2", "show",
				"click GUIManager/dailyQuestPage/dashPointItem/button_ChestMid", "wait 1",
				"click Debugger/Coin Pusher/Cheat/增加80点DailyDashPoint", "wait 1",
				"click GUIManager/dailyQuestPage/dashPointItem/button_ChestEnd", "wait 1", "show",
				"click GUIManager/dailyQuestPage/dashPointItem/button_ChestMid", "wait 2",
			})
			.Concat(OpenChest()).Append("show").Append("quit").ToArray());
		screens = third.Split("[screen] page: ");
		Assert.Contains("questItemTemplate(Clone)/label_QuestProgress: 60/60", screens[1]);
		// the advance chest paid 20: 40 dash points are short of the middle chest (75 of the page's 150)
		Assert.Contains("widgetDashPoint/m_label: 40/150", screens[2]);
		Assert.Contains("dashPointItem/label_FirstStageTarget: 75", screens[2]);
		Assert.Contains("dashPointItem/label_SecondStageTarget: 150", screens[2]);
		int coins = Number(screens[2], "widgetPrimary/m_label"), cash = Number(screens[2], "widgetPremium/m_label");
		Assert.StartsWith("dailyQuestPage", screens[3]);
		Assert.DoesNotContain("popup chestReawrdDialog", screens[3]);
		// 120 reach the middle chest (DashPointData 1: chest 71), which pays 100 coins and 3 cash; the end chest stays shut
		Assert.Contains("widgetDashPoint/m_label: 120/150", screens[3]);
		Assert.Equal(coins + 100, Number(screens[4], "widgetPrimary/m_label"));
		Assert.Equal(cash + 3, Number(screens[4], "widgetPremium/m_label"));
	}
}
