/*
 * Decides when to offer a giant-coin video and keeps a one-time display flag in the player save.
 * Awake loads the flag, the FTUE condition and is_force_show_active read it, and bonus_shown sets
 * and saves it, so after the first showing the onboarding force stays off in later sessions.
 */
using UnityEngine;
using System.Collections.Generic;
using Session;

public class BonusTestGiantCoinVideo : BonusTest 
{
	/// <summary>
	/// Key in the player save holding the display flag, read in Awake and written in bonus_shown.
	/// </summary>
	private const string HAS_DISPLAYED_ONCE_SAVE_KEY = "BonusTestGiantCoinVideo.DisplayedOnce";

	private bool m_has_displayed_once;

	protected override void Awake()
	{
		base.Awake();

		// Loaded once here; afterwards the flag changes only in bonus_shown.
		m_has_displayed_once = SavedDataManager.playerSave.get_bool(HAS_DISPLAYED_ONCE_SAVE_KEY);
	} 

	public override List<ShowConditionalInfo> generate_show_conditionals()
	{
		// The FTUE lambda is the only one that can return true, when onboarding is enabled and the
		// flag is unset; otherwise it returns null and never blocks.
		return new List<ShowConditionalInfo>()
        {
			new ShowConditionalInfo
			(
				"Has Internet",
				"NetworkStateManager.isConnected",
				() => Platform.CheckNetworkAccess()? (bool?)null : false
			),
			new ShowConditionalInfo
			(
				"Video Cached",
				"IncentiveManager.Instance.IsCachedVideoAvailable",
				() => IncentiveManager.Instance.IsCachedVideoAvailable? (bool?)null : false
			),
			new ShowConditionalInfo
			(
				"FTUE Display Enabled",
				"IncentiveManager.Instance.IsVideoOnboardingEnabled AND m_has_displayed_once == false - WILL FORCE SHOW IF THIS IS TRUE",
				() => (IncentiveManager.Instance.IsVideoOnboardingEnabled && m_has_displayed_once == false)? true : (bool?)null
			),
			new ShowConditionalInfo
			(
				"Cooldown Expired",
				"IsCooldownExpired",
				() => IsCooldownExpired? (bool?)null : false
			),
			new ShowConditionalInfo
			(
				"Toast Placement Available",
				"IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.Toast)",
				() => IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.SkillToast)? (bool?)null : false
			),
			new ShowConditionalInfo
			(
				"Min Items on Field",
				"(num_prizes + num_puzzles + num_coins) > ABVariables.TOAST_GIANT_COIN_MIN_ITEMS.Value (\"Toast.GiantCoin.MinItems\")",
				() =>
				{ 
					// Example: 3 prizes, 2 puzzles and 10 coins make 15, which gets null only if
					// bonusTestData.value is 14 or less.
					int num_prizes = ItemStorage.Instance.count_items("Prize");
					int num_puzzles = ItemStorage.Instance.count_items("Puzzle");
					int num_coins = ItemStorage.Instance.NumCoinsOnBoard;

					return (num_prizes + num_puzzles + num_coins > bonusTestData.value)? (bool?)null : false;
				}
			)
        };
	}

	public override bool is_force_show_active()
	{
		return IncentiveManager.Instance.IsVideoOnboardingEnabled && m_has_displayed_once == false;
	}

	public override void bonus_shown()
	{
		m_has_displayed_once = true;
		SavedDataManager.playerSave.set_bool(HAS_DISPLAYED_ONCE_SAVE_KEY, m_has_displayed_once);
	}
}
