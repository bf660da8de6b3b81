/*
 * Configures one machine variant. It decides which special coin or prize appears each time a
 * special spawn fires and shows the result on a shared spawn-indicator material. Init fills
 * m_coin_list from the serialized prefabs; every later lookup searches that list. Choosing a coin
 * uses either the rubber-banded RandomCoinSelector, seeded by
 * init_default_rubber_banding_coin_weights, or a plain weighted pick. spawn_special cycles a saved
 * counter so that one spawn in three tries a prize first. The special-coin listener tracks a saved
 * premium-coin cooldown and triggers a premium-coin conversion when it allows one.
 */
using System.Collections.Generic;
using UnityEngine;

public class MachineOriginal : Machine
{
	[Header("Coin Prefabs")]
	[SerializeField]
	private Coin m_premium_coin_prefab;

	[SerializeField]
	private Coin m_wall_coin_prefab;

	[SerializeField]
	private Coin m_silver_coin_prefab;

	[SerializeField]
	private Coin m_silver_burst_prefab;

	[SerializeField]
	private Coin m_reward_giant_prefab;

	[SerializeField]
	private Coin m_shower_coin_prefab;

	[SerializeField]
	private Coin m_giant_coin_prefab;

	[SerializeField]
	private Coin m_slot_spin_coin_prefab;

	[SerializeField]
	private Coin m_gift_coin_prefab;

	[SerializeField]
	private Coin m_xp_15_prefab;

	[SerializeField]
	private Coin m_instant_boost_speed_dozer_prefab;

	[SerializeField]
	private Coin m_instant_boost_giant_coin_shower_prefab;

	[SerializeField]
	private Coin m_instant_boost_mega_push_with_coin_wave_prefab;

	[SerializeField]
	private Coin m_instant_boost_jackpot_sequence_prefab;

	[SerializeField]
	private Coin m_reward_tower_prefab;

	[SerializeField]
	private Material spawnSpecialMaterial;

	/// <summary>
	/// Set while a premium-coin conversion has been requested but its spawn has not yet been
	/// reported back. It stops the cooldown from counting meanwhile.
	/// </summary>
	private bool spawnPremiumCurrencyInProgress;

	[Header("Debug")]
	[SerializeField]
	private string debug_SpawnCoin;

	public override void Init(float barrier_duration)
	{
		base.Init(barrier_duration);
		// Order matters: get_coin_prefab_from_type returns the first entry whose ids match, so
		// default coins take priority over the specials added after them.
		m_coin_list = new List<Coin>();
		m_coin_list.AddRange(m_default_coin_prefab);
		m_coin_list.Add(m_giant_coin_prefab);
		m_coin_list.Add(m_reward_giant_prefab);
		m_coin_list.Add(m_premium_coin_prefab);
		m_coin_list.Add(m_shower_coin_prefab);
		m_coin_list.Add(m_silver_coin_prefab);
		m_coin_list.Add(m_silver_burst_prefab);
		m_coin_list.Add(m_wall_coin_prefab);
		m_coin_list.Add(m_xp_15_prefab);
		m_coin_list.Add(m_slot_spin_coin_prefab);
		m_coin_list.Add(m_gift_coin_prefab);
		m_coin_list.Add(m_instant_boost_speed_dozer_prefab);
		m_coin_list.Add(m_instant_boost_giant_coin_shower_prefab);
		m_coin_list.Add(m_instant_boost_mega_push_with_coin_wave_prefab);
		m_coin_list.Add(m_instant_boost_jackpot_sequence_prefab);
		m_coin_list.Add(m_reward_tower_prefab);
		// Starting material state; ResetSpecialSpawnIndicator restores _WaveScale to this same 3.
		spawnSpecialMaterial.SetFloat("_WaveScale", 3f);
		spawnSpecialMaterial.SetFloat("_ExcludeIndex", -1f);
	}

	protected override void init_default_rubber_banding_coin_weights()
	{
		string[] item_ids = new string[9]
		{
			m_shower_coin_prefab.GroupId,
			m_premium_coin_prefab.GroupId,
			m_gift_coin_prefab.GroupId,
			m_reward_giant_prefab.GroupId,
			m_silver_coin_prefab.GroupId,
			m_silver_burst_prefab.GroupId,
			m_wall_coin_prefab.GroupId,
			m_xp_15_prefab.GroupId,
			m_slot_spin_coin_prefab.GroupId
		};
		// Only these nine group ids take part in rubber-banded selection, with base weights read
		// under the "CoinWeights" key.
		RandomCoinSelector.init_default_weights(item_ids, "CoinWeights");
		// The XP group starts with no bonus weight. The rubber-banded path later sets its
		// multiplier to the number of XP coin types available.
		RandomCoinSelector.set_bonus_multiplier(m_xp_15_prefab.GroupId, 0f);
	}

	public override Coin get_random_special_coin_prefab(bool update_weights)
	{
		if (SpecialCoinRubberBandingEnabled)
		{
			return get_random_special_coin_prefab_rubberbanded(update_weights);
		}
		// Starts a new list so the serialized m_special_coin_types is not modified by the
		// additions below.
		List<Coin> list = new List<Coin>(m_special_coin_types);
		list.AddRange(get_available_xp_coin_types());
		list.Add(m_silver_burst_prefab);
		if (MachineManager.CurrentMachine.get_coin_wall_status() == CoinWall.WallState.FullyLowered)
		{
			list.Add(m_wall_coin_prefab);
		}
		if (GUIManager.SlotMachinePage.IsUnlocked)
		{
			list.Add(m_slot_spin_coin_prefab);
		}
		if (MSingletonMonoBehaviour<Progression>.Instance.CurrentVIPData.bonus_coin)
		{
			list.Add(m_instant_boost_speed_dozer_prefab);
		}
		if (MSingletonMonoBehaviour<Progression>.Instance.CurrentVIPData.megapush_coin)
		{
			list.Add(m_instant_boost_mega_push_with_coin_wave_prefab);
		}
		Coin random_weighted_entry = WeightedObjectHelper.get_random_weighted_entry(list);
		if (random_weighted_entry == null)
		{
			return null;
		}
		return random_weighted_entry;
	}

	private Coin get_random_special_coin_prefab_rubberbanded(bool update_weights)
	{
		List<Coin> available_xp_coin_types = get_available_xp_coin_types();
		RandomCoinSelector.enable_item(m_premium_coin_prefab.GroupId, CanSpawnPremiumCurrencyCoin);
		// Each enable_item call is made before every pick, so eligibility follows the current
		// feature state rather than the state at Init.
		RandomCoinSelector.enable_item(m_wall_coin_prefab.GroupId, FeaturePrerequisite.are_feature_prerequisites_met(m_wall_coin_prefab.gameObject));
		RandomCoinSelector.enable_item(m_xp_15_prefab.GroupId, available_xp_coin_types.Count > 0);
		// The more XP coin types are unlocked, the heavier the XP group. With 3 available, the
		// multiplier is 3.
		RandomCoinSelector.set_bonus_multiplier(m_xp_15_prefab.GroupId, available_xp_coin_types.Count);
		string chosen_group_id = RandomCoinSelector.choose_item(update_weights);
		if (chosen_group_id == m_xp_15_prefab.GroupId)
		{
			// The selector works at group level, so a concrete XP prefab is then picked from the
			// available XP types.
			Coin random_coin_from_list = Machine.get_random_coin_from_list(available_xp_coin_types);
			if (!(random_coin_from_list != null))
			{
				return null;
			}
			return random_coin_from_list;
		}
		return get_coin_prefab_from_type(chosen_group_id);
	}

	public override Coin get_coin_prefab_from_type(string group_id, string item_id = null)
	{
		if (m_coin_list.is_null_or_empty())
		{
			return null;
		}
		// Maps alias names to group ids. XP names also set a fixed item id, replacing any item_id
		// that was passed in. For example, "XP50" becomes group "XP" with item "50".
		switch (group_id)
		{
		case "Gold":
			group_id = "Basic";
			break;
		case "Orange":
			group_id = "Gift";
			break;
		case "Teal":
			group_id = "Wall";
			break;
		case "XP15":
			group_id = "XP";
			item_id = "15";
			break;
		case "XP30":
			group_id = "XP";
			item_id = "30";
			break;
		case "XP50":
			group_id = "XP";
			item_id = "50";
			break;
		case "XP75":
			group_id = "XP";
			item_id = "75";
			break;
		case "XP100":
			group_id = "XP";
			item_id = "100";
			break;
		case "XP125":
			group_id = "XP";
			item_id = "125";
			break;
		case "XP150":
			group_id = "XP";
			item_id = "150";
			break;
		case "XP200":
			group_id = "XP";
			item_id = "200";
			break;
		}
		int count = m_coin_list.Count;
		for (int i = 0; i < count; i++)
		{
			Coin coin = m_coin_list[i];
			// A null or empty item_id matches any item in the group, so the first coin of that
			// group in m_coin_list is returned.
			if (coin.GroupId == group_id && (string.IsNullOrEmpty(item_id) || coin.ItemId == item_id))
			{
				return coin;
			}
		}
		return null;
	}

	private List<Coin> get_available_xp_coin_types()
	{
		List<Coin> list = new List<Coin>();
		foreach (Coin m_coin in m_coin_list)
		{
			if (m_coin.IsCategoryXpCoin && FeaturePrerequisite.are_feature_prerequisites_met(m_coin.gameObject))
			{
				list.Add(m_coin);
			}
		}
		return list;
	}

	protected override void on_spawn_special_listener()
	{
		spawn_special();
	}

	/// <summary>
	/// Length of the saved drop-counter cycle; see prizeSpawnRequirement.
	/// </summary>
	private int specialDropCycle => 3;

	/// <summary>
	/// Counter value at which a prize is attempted before a coin.
	/// </summary>
	private int prizeSpawnRequirement => 2;

	[ContextMenu("Debug Spawn Special")]
	public override void spawn_special()
	{
		// Any coin outside the Basic, Silver and Seasonal groups counts as special, including Red
		// coins, which are also counted separately.
		int specialCoinsOnField = 0;
		int redCoinsOnField = 0;
		foreach (ItemCollectable item in MSingletonMonoBehaviour<ItemStorage>.Instance.CollectablesOnField)
		{
			if (item.SystemId == "Coin")
			{
				if (item.GroupId != "Basic" && item.GroupId != "Silver" && item.GroupId != "Seasonal")
				{
					specialCoinsOnField++;
				}
				if (item.GroupId == "Red")
				{
					redCoinsOnField++;
				}
			}
		}
		// The upgrade property is the cap on special coins already on the field. At or under the
		// cap, a real special may spawn; above it, the fallback is Silver.
		bool canSpawnSpecial = specialCoinsOnField <= MSingletonMonoBehaviour<Progression>.Instance.GetUpgradePropertyByType(UpgradeType.SpecialCoinOnFieldExtra);
		int dropCounter = SavedDataManager.playerSave.specialDropCounter;
		// The counter is taken modulo the cycle before use. Starting from 0, successive calls
		// store 1, then 2, then on the third call try a prize and store 0.
		dropCounter %= specialDropCycle;
		Prize prize = null;
		if (dropCounter == prizeSpawnRequirement)
		{
			prize = MSingletonMonoBehaviour<PrizeManager>.Instance.spawn_random_prize_within_limits(Identifier);
			if (prize != null)
			{
				UpdateSpecialSpawnDisplay((ItemCollectable)prize);
			}
		}
		// A prize attempt that returns null falls through to coin spawning, so that turn still
		// produces a coin.
		if (prize == null)
		{
			Coin coin = null;
			int currentCoinIndex = MSingletonMonoBehaviour<FTUESpawnManager>.Instance.CurrentCoinIndex;
			FTUECoinSpawn next_coin = MSingletonMonoBehaviour<FTUESpawnManager>.Instance.get_next_coin();
			// A pending first-time-user coin overrides normal selection and converts the coin
			// nearest its scripted spawn point.
			if (next_coin != null && next_coin.Coin != null)
			{
				coin = CoinConverter.convert_closest_coin_to_specific_special(next_coin.SpawnPoint, next_coin.Coin.gameObject, log_data: true, Coin.CoinSpawnType.FTUE, currentCoinIndex);
				UpdateSpecialSpawnDisplay(next_coin.Coin);
			}
			else
			{
				Coin specialPrefab = null;
				if (canSpawnSpecial)
				{
					int giantRewardCoinThreshold = 60;
					// With more than 60 coins on the board and no Red coin on the field, the giant
					// reward coin is forced instead of a random special.
					specialPrefab = ((MSingletonMonoBehaviour<ItemStorage>.Instance.NumCoinsOnBoard > giantRewardCoinThreshold && redCoinsOnField <= 0) ? m_reward_giant_prefab : get_random_special_coin_prefab(update_weights: true));
				}
				else
				{
					specialPrefab = get_coin_prefab_from_type("Silver");
				}
				coin = CoinConverter.convert_random_coin_to_specific_special(specialPrefab.gameObject, log_data: true);
				UpdateSpecialSpawnDisplay(specialPrefab);
			}
			if (coin != null && coin.ItemData != null && MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel <= 49)
			{
				MSingletonNormal<FlurryAnalysis>.Instance.LogSpawnSpecialCoin(coin.ItemData.name, MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel);
			}
		}
		// The counter advances and is saved after every call, whatever was spawned.
		dropCounter++;
		dropCounter %= specialDropCycle;
		SavedDataManager.playerSave.specialDropCounter = dropCounter;
		if (MSingletonMonoBehaviour<AppMain>.Instance.turnOnStatistic)
		{
			MSingletonMonoBehaviour<PerformanceTracker>.Instance.specialOccurCount++;
		}
	}

	public override Coin handle_basic_coin_landing_conversion(Coin landed_coin)
	{
		Coin result = landed_coin;
		if (can_change_basic_to_silver_on_landing())
		{
			result = CoinConverter.convert_coin_to_special(landed_coin, get_coin_prefab_from_type("Silver").gameObject, log_data: true, Coin.CoinSpawnType.SilverBonus);
		}
		return result;
	}

	protected override void on_silver_bonus_listener()
	{
		CoinConverter.convert_random_coin_to_specific_special(get_coin_prefab_from_type("Silver").gameObject, log_data: true);
	}

	protected override void on_special_coin_spawned_listener(string coin_type, string coin_group, Coin.CoinSpawnType spawn_type)
	{
		base.on_special_coin_spawned_listener(coin_type, coin_group, spawn_type);
		if (coin_type == "PremiumCurrency")
		{
			// A premium spawn resets the cooldown and ends the pending state that was set below.
			PremiumCoinCooldown = 0;
			spawnPremiumCurrencyInProgress = false;
		}
		else if (!spawnPremiumCurrencyInProgress)
		{
			// Each non-premium special spawn adds one to the cooldown, unless a premium conversion
			// is still pending.
			PremiumCoinCooldown++;
			if (CanSpawnPremiumCurrencyCoin)
			{
				if (MSingletonMonoBehaviour<AppMain>.Instance.turnOnStatistic)
				{
					MSingletonMonoBehaviour<PerformanceTracker>.Instance.cashOccurCount++;
				}
				// Set before converting so later special spawns do not count or request another
				// premium coin until the premium spawn is reported.
				spawnPremiumCurrencyInProgress = true;
				CoinConverter.convert_random_coin_to_specific_special(m_premium_coin_prefab.gameObject, log_data: true);
			}
		}
		// Saved after every special spawn, including when the value is unchanged.
		SavedDataManager.playerSave.premiumCoinCooldown = PremiumCoinCooldown;
	}

	public override void UpdateSpecialSpawnDisplay(ItemCollectable item)
	{
		base.UpdateSpecialSpawnDisplay(item);
		int value = 0;
		// Prizes are keyed by GroupId and other items by DataID. Any key not listed leaves value
		// at 0.
		if (item is Prize)
		{
			switch (item.GroupId)
			{
			case "Camera":
				value = 13;
				break;
			case "Car":
				value = 0;
				break;
			case "Ring":
				value = 10;
				break;
			case "Gyro":
				value = 8;
				break;
			case "Pinata":
				value = 7;
				break;
			case "Lipstick":
				value = 2;
				break;
			case "Dagger":
				value = 3;
				break;
			case "Plane":
				value = 9;
				break;
			case "Lighter":
				value = 1;
				break;
			case "Guitar":
				value = 4;
				break;
			case "Hat":
				value = 23;
				break;
			case "Marmot":
				value = 5;
				break;
			}
		}
		else
		{
			switch (item.DataID)
			{
			case "1003":
				value = 11;
				break;
			case "1009":
				value = 16;
				break;
			case "1014":
				value = 17;
				break;
			case "1015":
				value = 18;
				break;
			case "1007":
				value = 19;
				break;
			case "1012":
				value = 24;
				break;
			case "1011":
				value = 25;
				break;
			case "1010":
				value = 26;
				break;
			case "1016":
				value = 27;
				break;
			case "1008":
				value = 6;
				break;
			case "1030":
				value = 30;
				break;
			}
		}
		// _WaveScale is set to 0 together with an offset from the tables above;
		// ResetSpecialSpawnIndicator sets the scale back to 3.
		spawnSpecialMaterial.SetFloat("_WaveScale", 0f);
		spawnSpecialMaterial.SetFloat("_WaveOffset", value);
	}

	public override void ResetSpecialSpawnIndicator()
	{
		spawnSpecialMaterial.SetFloat("_WaveScale", 3f);
	}

	[ContextMenu("Debug Spawn Coin")]
	private void DebugSpawnCoin()
	{
		// Spawns the prefab named in debug_SpawnCoin at a random spawn transform and tags it with
		// the RewardedChest spawn type.
		GameObject coinPrefabByID = MachineManager.CurrentMachine.GetCoinPrefabByID(debug_SpawnCoin);
		ItemCollectable component = Coin.spawn(coinPrefabByID, MachineManager.CurrentMachine.get_random_transform().position, Quaternion.identity, Coin.CoinSpawnType.RewardedChest).GetComponent<ItemCollectable>();
	}
}
