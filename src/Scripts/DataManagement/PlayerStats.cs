using System;
using SGF;

/// <summary>
/// The player's resource amounts. Each amount lives where the save keeps it: the PlayerCoreData field,
/// the PlayerSave field, Progression (XP, VIP points) or the save's int store for the rest.
/// Every change goes through AddAmount (a negative amount spends) and raises on_player_resource_changed_event.
/// </summary>
public class PlayerStats : MSingletonMonoBehaviour<PlayerStats>
{
	private const string SAVE_KEY_PREFIX = "PlayerStats.";

	/// <summary>(resource, delta, reason) after every change of an amount.</summary>
	public static event Action<PlayerResourceType, int, PlayerResourceChangeType> on_player_resource_changed_event;

	/// <summary>True once the player spent his last coin, until coins come back (or the exit dialog logs it).</summary>
	public bool RecordNoCoinAction { get; set; }

	public int GetAmount(PlayerResourceType type)
	{
		SavedDataManager.PlayerCoreData core = SavedDataManager.playerCoreData;
		SavedDataManager.PlayerSave save = SavedDataManager.playerSave;

		switch (type)
		{
			case PlayerResourceType.DashPoint:			return core.dashPoints;
			case PlayerResourceType.PrimaryCurrency:	return core.primaryCurrencyAmount;
			case PlayerResourceType.PremiumCurrency:	return core.premiumCurrencyAmount;
			case PlayerResourceType.XP:					return MSingletonMonoBehaviour<Progression>.Instance.CurrentXP;
			case PlayerResourceType.UpgradePoint:		return save.upgradePoints;
			case PlayerResourceType.RaiseWallCount:		return core.raiseWallCount;
			case PlayerResourceType.CoinShowerCount:	return core.coinShowerCount;
			case PlayerResourceType.DropGiantCount:		return core.dropGiantCount;
			case PlayerResourceType.SpinWheelSpins:		return save.spinWheelSpins;
			case PlayerResourceType.VIPPoints:			return core.vipPoints;
			case PlayerResourceType.SpinWheelPrizes:	return save.spinWheelPrizes;
			case PlayerResourceType.QuestTokens:		return save.questTokens;
			case PlayerResourceType.ScratchOffTokens:	return core.scratchOffTokens;
			case PlayerResourceType.SlotMachineSpins:	return core.slotMachineSpins;
			case PlayerResourceType.BadgeStars:			return core.badgStars;
			case PlayerResourceType.CraftingItemCommon:	return core.craftingItemCommon;
			case PlayerResourceType.LotteryTokens:		return core.lotteryTokens;
			case PlayerResourceType.Invalid:			return 0;
			default:									return save.get_int(SAVE_KEY_PREFIX + type, 0);
		}
	}

	public bool HasAmount(PlayerResourceType type, int amount)
	{
		return GetAmount(type) >= amount;
	}

	/// <summary>Adds amount (negative = spend) of a resource. source and id name what caused it (shop item, bonus...).</summary>
	public void AddAmount(PlayerResourceType type, int amount, PlayerResourceChangeType reason, string source = null, string id = null)
	{
		if (type == PlayerResourceType.Invalid || amount == 0)
		{
			return;
		}

		switch (type)
		{
			case PlayerResourceType.XP:
				MSingletonMonoBehaviour<Progression>.Instance.add_xp(amount, false);
				break;
			case PlayerResourceType.VIPPoints:
				MSingletonMonoBehaviour<Progression>.Instance.AddToVIPPoints(amount);
				break;
			default:
				SetAmount(type, GetAmount(type) + amount);
				break;
		}

		this.Log(string.Format("{0} {1:+#;-#} ({2}{3}{4}) = {5}", type, amount, reason,
			source != null ? ", " + source : "", id != null ? ", " + id : "", GetAmount(type)));

		if (type == PlayerResourceType.PrimaryCurrency)
		{
			TrackNoCoinAction(amount, reason);
		}

		if (on_player_resource_changed_event != null)
		{
			on_player_resource_changed_event(type, amount, reason);
		}
	}

	private void SetAmount(PlayerResourceType type, int value)
	{
		SavedDataManager.PlayerCoreData core = SavedDataManager.playerCoreData;
		SavedDataManager.PlayerSave save = SavedDataManager.playerSave;

		switch (type)
		{
			case PlayerResourceType.DashPoint:			core.dashPoints = value; break;
			case PlayerResourceType.PrimaryCurrency:	core.primaryCurrencyAmount = value; break;
			case PlayerResourceType.PremiumCurrency:	core.premiumCurrencyAmount = value; break;
			case PlayerResourceType.UpgradePoint:		save.upgradePoints = value; break;
			case PlayerResourceType.RaiseWallCount:		core.raiseWallCount = value; break;
			case PlayerResourceType.CoinShowerCount:	core.coinShowerCount = value; break;
			case PlayerResourceType.DropGiantCount:		core.dropGiantCount = value; break;
			case PlayerResourceType.SpinWheelSpins:		save.spinWheelSpins = value; break;
			case PlayerResourceType.SpinWheelPrizes:	save.spinWheelPrizes = value; break;
			case PlayerResourceType.QuestTokens:		save.questTokens = value; break;
			case PlayerResourceType.ScratchOffTokens:	core.scratchOffTokens = value; break;
			case PlayerResourceType.SlotMachineSpins:	core.slotMachineSpins = value; break;
			case PlayerResourceType.BadgeStars:			core.badgStars = value; break;
			case PlayerResourceType.CraftingItemCommon:	core.craftingItemCommon = value; break;
			case PlayerResourceType.LotteryTokens:		core.lotteryTokens = value; break;
			default:									save.set_int(SAVE_KEY_PREFIX + type, value); break;
		}
	}

	/// <summary>Running out of coins starts a no-coin record; the change that brings coins back ends it.</summary>
	private void TrackNoCoinAction(int amount, PlayerResourceChangeType reason)
	{
		if (amount < 0 && SavedDataManager.playerCoreData.primaryCurrencyAmount <= 0 && !RecordNoCoinAction)
		{
			RecordNoCoinAction = true;
			FlurryAnalysis.Instance.LogFistNoCounCounter();
			FlurryAnalysis.Instance.LogEveryTimeNoCounCounter();
		}
		else if (amount > 0 && RecordNoCoinAction)
		{
			RecordNoCoinAction = false;
			FlurryAnalysis.Instance.LogFirstNoCoinAction(reason);
			FlurryAnalysis.Instance.LogEveryTimeNoCoinAction(reason);
		}
	}
}
