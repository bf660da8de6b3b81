/*
 * Keeps player progress in two stores: a protobuf-serialized PlayerSave file under
 * Application.persistentDataPath, and a PlayerCoreData object whose fields live as PlayerPrefs
 * ints. LoadPlayerData must run first: it fills playerSave from the file, or creates, initializes
 * and writes a fresh one. It then builds playerCoreData, whose Load reads playerSave once through
 * TransferPlayerCoreData to seed PlayerPrefs. SavePlayerData writes the file and then PlayerPrefs.
 * PlayerSave also holds a string-keyed store in four dictionaries, with typed getters and setters
 * that encode bools, enums, dates, vectors, transforms and bit arrays as key suffixes over the
 * int, float and string maps.
 */
using UnityEngine;
using Debuger = SGF.Debuger;
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SGF;

public static class SavedDataManager
{
	/// <summary>
	/// Full path of the protobuf save file; LoadPlayerData, SavePlayerData and ClearPlayerSave all
	/// use this one path.
	/// </summary>
	private static readonly string playerSavePath = Application.persistentDataPath + "/PlayerSave.data";
	/// <summary>
	/// Set only by LoadPlayerData; null until it has run, so reads before loading get nothing.
	/// </summary>
	public static PlayerSave playerSave { get; private set; }
	/// <summary>
	/// Created and loaded at the end of LoadPlayerData, after playerSave exists, because its Load
	/// can read playerSave.
	/// </summary>
	public static PlayerCoreData playerCoreData { get; private set; }

	/// <summary>
	/// Mirrors part of PlayerSave as PlayerPrefs ints; each field is bound to a SaveKeys entry by
	/// index, and bools are stored as 1 or 0.
	/// </summary>
	public class PlayerCoreData
	{
		public int primaryCurrencyAmount;
		public int premiumCurrencyAmount;
		public int shakePoints;
		public int PlayerXp;
		public int PlayerLevel;
		public int dropGiantCount;
		public int coinShowerCount;
		public int raiseWallCount;
		public int vipLevel;
		public int vipPoints;
		public int dashPoints;
		public bool isDashPointFirstStageClaimed;
		public bool isDashPointSecondStageClaimed;
		public int savingPigLevel;
		public int savedCoinAmount;
		public int slotMachineSpins;
		public int badgStars;
		public bool isBadgStarsFirstStageClaimed;
		public bool isBadgStarsSecondStageClaimed;
		public int currentBaseBadgeStarsCount;
		public Dictionary<int, int> playerUpgradeLevelNoGC;
		public int currentPusherSpeedMultiplier;
		public int craftingItemCommon;
		public int craftingItemUncommon;
		public int craftingItemRare;
		public int craftingItemSuperRare;
		public int scratchOffTokens;
		public int lotteryTokens;
		public int usedThemeID;
		
		/// <summary>
		/// The 28 strings are the stored PlayerPrefs names and their positions are the indices Load
		/// and Save use. Reordering or editing any entry makes existing values unreadable, and new
		/// fields need a key appended here plus matching lines in Load and Save.
		/// </summary>
		private string[] SaveKeys = new string[]{
			"PlayerCoreData::Primary",
			"PlayerCoreData::Premium",
			"PlayerCoreData::ShakePoint",		
			"PlayerCoreData::XP",			
			"PlayerCoreData::Level",		
			"PlayerCoreData::DropGiantCount",
			"PlayerCoreData::CoinShowerCount",
			"PlayerCoreData::RaiseWallCount",
			"PlayerCoreData::VipLevel",
			"PlayerCoreData::VipPoints",		
			"PlayerCoreData::DashPoints",	
			"PlayerCoreData::DashFirstClaimed",	
			"PlayerCoreData::DashSecondClaimed",
			"PlayerCoreData::PiggyLevel",
			"PlayerCoreData::SavedCoinAmount",			
			"PlayerCoreData::SlotSpins",
			"PlayerCoreData::BadgeStars",
			"PlayerCoreData::BadgeFirstClaimed",
			"PlayerCoreData::BadgeSecondClaimed",
			"PlayerCoreData::CurrentBaseBadgeStarsCount",
			"PlayerCoreData::CurrentPusherSpeedMultiplier",
			"PlayerCoreData::craftingItemCommon",
			"PlayerCoreData::craftingItemUncommon",
			"PlayerCoreData::craftingItemRare",
			"PlayerCoreData::craftingItemSuperRare",
			"PlayerCoreData::ScratchOffTokens",
			"PlayerCoreData::LotteryTokens",
			"PlayerCoreDta::UsedThemeID",
		};
		
		/// <summary>
		/// Order matters here: defaults for absent keys are written first, then the one-time
		/// migration runs, and only then is every field read back from PlayerPrefs, so the fields
		/// always end up equal to the stored values.
		/// </summary>
		public void Load()
		{
			// Seeds one lottery token only when the key was never written, so an existing count,
			// even 0, is kept.
			if (!PlayerPrefs.HasKey(SaveKeys[26])) //LotteryTokens
			{
				lotteryTokens = 1;
				PlayerPrefs.SetInt(SaveKeys[26], lotteryTokens);
			}

			// Same first-run default for the theme: 1 is written only when the key is absent.
			if (!PlayerPrefs.HasKey(SaveKeys[27])) //UsedThemeID
			{
				usedThemeID = 1;
				PlayerPrefs.SetInt(SaveKeys[27], usedThemeID);
			}

			// Runs before the reads below so that values copied from playerSave are already in
			// PlayerPrefs when they are read back.
			TransferPlayerCoreData();
			
			// A missing key reads as 0 for every field; the two keys seeded above are the only
			// ones with a non-zero first-run value.
			primaryCurrencyAmount = PlayerPrefs.GetInt(SaveKeys[0],0);
			premiumCurrencyAmount = PlayerPrefs.GetInt(SaveKeys[1],0);
			shakePoints = PlayerPrefs.GetInt(SaveKeys[2],0);
			PlayerXp = PlayerPrefs.GetInt(SaveKeys[3],0);
			PlayerLevel = PlayerPrefs.GetInt(SaveKeys[4],0);
			dropGiantCount = PlayerPrefs.GetInt(SaveKeys[5],0);
			coinShowerCount = PlayerPrefs.GetInt(SaveKeys[6],0);
			raiseWallCount = PlayerPrefs.GetInt(SaveKeys[7],0);
			vipLevel = PlayerPrefs.GetInt(SaveKeys[8],0);
			vipPoints = PlayerPrefs.GetInt(SaveKeys[9],0);
			dashPoints = PlayerPrefs.GetInt(SaveKeys[10],0);
			// Any stored value other than 1 reads as false.
			isDashPointFirstStageClaimed = PlayerPrefs.GetInt(SaveKeys[11], 0) == 1;
			isDashPointSecondStageClaimed = PlayerPrefs.GetInt(SaveKeys[12],0) == 1;
			savingPigLevel = PlayerPrefs.GetInt(SaveKeys[13],0);
			savedCoinAmount = PlayerPrefs.GetInt(SaveKeys[14],0);
			slotMachineSpins = PlayerPrefs.GetInt(SaveKeys[15],0);
			badgStars = PlayerPrefs.GetInt(SaveKeys[16],0);
			isBadgStarsFirstStageClaimed = PlayerPrefs.GetInt(SaveKeys[17],0) == 1;
			isBadgStarsSecondStageClaimed = PlayerPrefs.GetInt(SaveKeys[18],0) == 1;
			currentBaseBadgeStarsCount = PlayerPrefs.GetInt(SaveKeys[19],0);
			currentPusherSpeedMultiplier = PlayerPrefs.GetInt(SaveKeys[20],0);
			craftingItemCommon = PlayerPrefs.GetInt(SaveKeys[21],0);
			craftingItemUncommon = PlayerPrefs.GetInt(SaveKeys[22],0);
			craftingItemRare = PlayerPrefs.GetInt(SaveKeys[23],0);
			craftingItemSuperRare = PlayerPrefs.GetInt(SaveKeys[24],0);
			scratchOffTokens = PlayerPrefs.GetInt(SaveKeys[25],0);
			lotteryTokens = PlayerPrefs.GetInt(SaveKeys[26],0);
			usedThemeID = PlayerPrefs.GetInt(SaveKeys[27],0);
		}
		
		/// <summary>
		/// One-time copy of the shared fields from SavedDataManager.playerSave into this object,
		/// followed by a full Save. It depends on playerSave being non-null, which LoadPlayerData
		/// guarantees by loading it first.
		/// </summary>
		public void TransferPlayerCoreData()
		{
			// PlayerPrefs flag marking that the copy is done; once set, later loads skip straight
			// to reading PlayerPrefs.
			string key = "TransferPlayerCoreData_v4.1";

			if (PlayerPrefs.HasKey(key))
				return;

			// The flag is set before copying, so an exception partway through would not cause a
			// second copy on the next load.
			PlayerPrefs.SetInt(key, 1);
			
			// Only the 20 fields that exist on PlayerSave are copied; pusher speed, crafting
			// items, scratch-off tokens, lottery tokens and theme keep whatever value this object
			// holds at this point.
			primaryCurrencyAmount = SavedDataManager.playerSave.primaryCurrencyAmount;
			premiumCurrencyAmount = SavedDataManager.playerSave.premiumCurrencyAmount;
			shakePoints = SavedDataManager.playerSave.shakePoints;
			PlayerXp = SavedDataManager.playerSave.PlayerXp;
			PlayerLevel = SavedDataManager.playerSave.PlayerLevel;
			dropGiantCount = SavedDataManager.playerSave.dropGiantCount;
			coinShowerCount = SavedDataManager.playerSave.coinShowerCount;
			raiseWallCount = SavedDataManager.playerSave.raiseWallCount;
			vipLevel = SavedDataManager.playerSave.vipLevel;
			vipPoints = SavedDataManager.playerSave.vipPoints;
			dashPoints = SavedDataManager.playerSave.dashPoints;
			isDashPointFirstStageClaimed = SavedDataManager.playerSave.isDashPointFirstStageClaimed;
			isDashPointSecondStageClaimed = SavedDataManager.playerSave.isDashPointSecondStageClaimed;
			savingPigLevel = SavedDataManager.playerSave.savingPigLevel;
			savedCoinAmount = SavedDataManager.playerSave.savedCoinAmount;
			slotMachineSpins = SavedDataManager.playerSave.slotMachineSpins;
			badgStars = SavedDataManager.playerSave.badgStars;
			isBadgStarsFirstStageClaimed = SavedDataManager.playerSave.isBadgStarsFirstStageClaimed;
			isBadgStarsSecondStageClaimed = SavedDataManager.playerSave.isBadgStarsSecondStageClaimed;
			currentBaseBadgeStarsCount = SavedDataManager.playerSave.currentBaseBadgeStarsCount;
			
			// Save writes all 28 keys from the current fields, including those not copied above,
			// so those get this object's present value: 0 unless set earlier in Load.
			Save();
		}

		/// <summary>
		/// Writes every field under its SaveKeys index, then flushes PlayerPrefs to disk.
		/// </summary>
		public void Save()
		{
			PlayerPrefs.SetInt(SaveKeys[0],primaryCurrencyAmount);
			PlayerPrefs.SetInt(SaveKeys[1],premiumCurrencyAmount);
			PlayerPrefs.SetInt(SaveKeys[2],shakePoints);
			PlayerPrefs.SetInt(SaveKeys[3],PlayerXp);
			PlayerPrefs.SetInt(SaveKeys[4],PlayerLevel);
			PlayerPrefs.SetInt(SaveKeys[5],dropGiantCount);
			PlayerPrefs.SetInt(SaveKeys[6],coinShowerCount);
			PlayerPrefs.SetInt(SaveKeys[7],raiseWallCount);
			PlayerPrefs.SetInt(SaveKeys[8],vipLevel);
			PlayerPrefs.SetInt(SaveKeys[9],vipPoints);
			PlayerPrefs.SetInt(SaveKeys[10],dashPoints);
			PlayerPrefs.SetInt(SaveKeys[11], isDashPointFirstStageClaimed ? 1 : 0);
			PlayerPrefs.SetInt(SaveKeys[12], isDashPointSecondStageClaimed ? 1 : 0);
			PlayerPrefs.SetInt(SaveKeys[13],savingPigLevel);
			PlayerPrefs.SetInt(SaveKeys[14],savedCoinAmount);
			PlayerPrefs.SetInt(SaveKeys[15], slotMachineSpins);
			PlayerPrefs.SetInt(SaveKeys[16], badgStars);
			PlayerPrefs.SetInt(SaveKeys[17], isBadgStarsFirstStageClaimed ? 1 : 0);
			PlayerPrefs.SetInt(SaveKeys[18], isBadgStarsSecondStageClaimed ? 1 : 0);
			PlayerPrefs.SetInt(SaveKeys[19],currentBaseBadgeStarsCount);
			PlayerPrefs.SetInt(SaveKeys[20],currentPusherSpeedMultiplier);
			PlayerPrefs.SetInt(SaveKeys[21], craftingItemCommon);
			PlayerPrefs.SetInt(SaveKeys[22], craftingItemUncommon);
			PlayerPrefs.SetInt(SaveKeys[23], craftingItemRare);
			PlayerPrefs.SetInt(SaveKeys[24], craftingItemSuperRare);
			PlayerPrefs.SetInt(SaveKeys[25],scratchOffTokens);
			PlayerPrefs.SetInt(SaveKeys[26],lotteryTokens);
			PlayerPrefs.SetInt(SaveKeys[27],usedThemeID);
			// Flushes PlayerPrefs to persistent storage right away instead of waiting for the
			// application to quit.
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Serialized with protobuf by PBSerializer; each ProtoMember number is the field's tag in
	/// stored files, so existing numbers must not be changed or reused for another field.
	/// </summary>
	[ProtoBuf.ProtoContract]
	public class PlayerSave
	{
		[ProtoBuf.ProtoMember(1)] public bool isFirstTimeInit;
		[ProtoBuf.ProtoMember(2)] public int primaryCurrencyAmount;
		[ProtoBuf.ProtoMember(3)] public int premiumCurrencyAmount;

		[ProtoBuf.ProtoMember(4)] public int CoinWallState;
		[ProtoBuf.ProtoMember(5)] public float CoinWallRemainingTime;
		[ProtoBuf.ProtoMember(6)] public float CoinWallNormalizedTime;

		[ProtoBuf.ProtoMember(7)] public int shakePoints;
		[ProtoBuf.ProtoMember(8)] public int PlayerXp;
		[ProtoBuf.ProtoMember(9)] public int PlayerLevel;
		[ProtoBuf.ProtoMember(10)] public int PlayerPrevLevelXp;
		[ProtoBuf.ProtoMember(11)] public int PlayerNextLevelXp;


		/** Energy Regen */
		[ProtoBuf.ProtoMember(12)] public string LastRegenCalculationTime;

		//CHARK WHEEL
		[ProtoBuf.ProtoMember(13)] public int spinWheelSpins;
		[ProtoBuf.ProtoMember(14)] public int questTokens;
		[ProtoBuf.ProtoMember(15)] public int spinWheelPrizes;

		//ENERGY COINS
		[ProtoBuf.ProtoMember(16)] public int specialDropCounter;

		//PREMIUM COINS
		[ProtoBuf.ProtoMember(17)] public int premiumCoinCooldown;

		[ProtoBuf.ProtoMember(18)] public int dropGiantCount;
		[ProtoBuf.ProtoMember(19)] public int coinShowerCount;
		[ProtoBuf.ProtoMember(20)] public int raiseWallCount;

		[ProtoBuf.ProtoMember(21)] public int vipLevel;
		[ProtoBuf.ProtoMember(22)] public int vipPoints;

		[ProtoBuf.ProtoMember(23)] public int dashPoints;
		[ProtoBuf.ProtoMember(24)] public bool isDashPointFirstStageClaimed;
		[ProtoBuf.ProtoMember(25)] public bool isDashPointSecondStageClaimed;

		[ProtoBuf.ProtoMember(26)] public int dayNumber;
		[ProtoBuf.ProtoMember(27)] public int upgradePoints;

		[ProtoBuf.ProtoMember(28)] public Dictionary<string, int> int_save_data;
		[ProtoBuf.ProtoMember(29)] public Dictionary<string, float> float_save_data;
		[ProtoBuf.ProtoMember(30)] public Dictionary<string, double> double_save_data;
		[ProtoBuf.ProtoMember(31)] public Dictionary<string, string> string_save_data;

		[ProtoBuf.ProtoMember(32)] public Dictionary<string, string[]> chestRewardsData;

		[ProtoBuf.ProtoMember(33)] public Dictionary<PlayerResourceType, int> pendingRewardPlayerResource;
		[ProtoBuf.ProtoMember(34)] public Dictionary<string, int> pendingRewardCoin;
		[ProtoBuf.ProtoMember(35)] public Dictionary<string, int> pendingRewardPrize;

		[ProtoBuf.ProtoMember(36)] public long freeCoinStartTime;
		[ProtoBuf.ProtoMember(37)] public bool isFreeCoinClaimed;

		[ProtoBuf.ProtoMember(38)] public Dictionary<UpgradeType, int> playerUpgradeLevel;

		[ProtoBuf.ProtoMember(39)] public Dictionary<string, int> collectedPrize;

		[ProtoBuf.ProtoMember(40)] public int prizeQuestIndex;
		[ProtoBuf.ProtoMember(41)] public List<PrizeQuestConfig> prizeQuestConfig;

		[ProtoBuf.ProtoMember(42)] public int savingPigLevel;
		[ProtoBuf.ProtoMember(43)] public int savedCoinAmount;

		[ProtoBuf.ProtoMember(44)] public bool sfxON;
		[ProtoBuf.ProtoMember(45)] public bool vibrationON;
		[ProtoBuf.ProtoMember(46)] public int bonusCounter;
		[ProtoBuf.ProtoMember(47)] public bool firstTimeCollectPrize;
		[ProtoBuf.ProtoMember(48)] public bool skillCoinCollected;
		[ProtoBuf.ProtoMember(49)] public bool skillButtonUnlocked;
		[ProtoBuf.ProtoMember(50)] public bool rateClicked;
		[ProtoBuf.ProtoMember(51)] public bool payedWithRealMoney;
		[ProtoBuf.ProtoMember(52)] public int slotMachineSpins;
		[ProtoBuf.ProtoMember(53)] public int slotSpinTimes;
		[ProtoBuf.ProtoMember(54)] public int badgStars;
		[ProtoBuf.ProtoMember(55)] public bool isBadgStarsFirstStageClaimed;
		[ProtoBuf.ProtoMember(56)] public bool isBadgStarsSecondStageClaimed;
		/// <summary>
		/// Also copied into PlayerCoreData by TransferPlayerCoreData.
		/// </summary>
		[ProtoBuf.ProtoMember(57)] public int currentBaseBadgeStarsCount;//save here which badge step we're on
		[ProtoBuf.ProtoMember(58)] public bool isFirstBadgeSpawned;

		[ProtoBuf.ProtoMember(59)] public int dailyPlayDuration;
		
		[ProtoBuf.ProtoMember(60)] public List<int> prizeToSpawn;

		[ProtoBuf.ProtoMember(64)] public bool musicON;
		[ProtoBuf.ProtoMember(65)] public string version;

		[ProtoBuf.ProtoMember(67)] public List<LevelUpRewardInfo> levelUpRewards;
		[ProtoBuf.ProtoMember(68)] public Dictionary<int, int> playerUpgradeLevelNoGC;

		[ProtoBuf.ProtoMember(69)] public Dictionary<string, int> pendingRewardKey;
		[ProtoBuf.ProtoMember(70)] public Dictionary<string, int> pendingRewardBadge;
		[ProtoBuf.ProtoMember(71)] public List<int> pendingCommands;
		
		/// <summary>
		/// Fills every null collection and backfills missing enum entries, so callers can use the
		/// dictionaries without null checks. It runs on a fresh save and after every
		/// deserialization, and is safe to repeat because each step acts only on null or missing
		/// entries.
		/// </summary>
		public void Initialize()
		{
			if (int_save_data == null)
			{
				int_save_data = new Dictionary<string, int>();
			}
			if (float_save_data == null)
			{
				float_save_data = new Dictionary<string, float>();
			}
			if (double_save_data == null)
			{
				double_save_data = new Dictionary<string, double>();
			}
			// A null string_save_data is taken as the sign of a brand-new save, so the gameplay
			// defaults below are applied only in that case and never override loaded values.
			if (string_save_data == null)
			{
				string_save_data = new Dictionary<string, string>();

				// Set default values
				primaryCurrencyAmount = 45;
				premiumCurrencyAmount = 0;
				CoinWallState = 3;
				// A default DateTime has zero ticks and unspecified kind, so its binary form and
				// this string are "0", which GetLastRegenCalculationTime turns back into the same
				// default DateTime.
				LastRegenCalculationTime = new DateTime().ToBinary().ToString();
				spinWheelSpins = 1;
				spinWheelPrizes = 0;
				slotMachineSpins = 1;
				specialDropCounter = 2;
				dropGiantCount = 0;
				coinShowerCount = 0;
				raiseWallCount = 0;
				vipLevel = 0;
				vipPoints = 0;
				freeCoinStartTime = 0;
				upgradePoints = 1;
				prizeQuestIndex = 0;
				sfxON = true;
				musicON = true;
				vibrationON = true;
				Platform.SetNotificationStatus(true);
			}
			if (chestRewardsData == null)
			{
				chestRewardsData = new Dictionary<string, string[]>();
			}
			if (pendingRewardCoin == null)
			{
				pendingRewardCoin = new Dictionary<string, int>();
			}
			if (pendingRewardPlayerResource == null)
			{
				pendingRewardPlayerResource = new Dictionary<PlayerResourceType, int>();
			}
			if (pendingRewardPrize == null)
			{
				pendingRewardPrize = new Dictionary<string, int>();
			}
			if (pendingRewardKey == null)
			{
				pendingRewardKey = new Dictionary<string, int>();
			}
			if (pendingRewardBadge == null)
			{
				pendingRewardBadge = new Dictionary<string, int>();
			}
			if (pendingCommands == null)
			{
				pendingCommands = new List<int>();
			}
			// Builds one entry at level 0 for every UpgradeType value; for a loaded dictionary it
			// adds only the enum values missing from it, so upgrades added to the enum later start
			// at 0 while saved levels stay.
			if (playerUpgradeLevel == null) {
				playerUpgradeLevel = new Dictionary<UpgradeType, int>();
				UpgradeType[] upgradeTypeArr = (UpgradeType[])System.Enum.GetValues(typeof(UpgradeType));
				for (int i = 0; i < upgradeTypeArr.Length; i++) {
					playerUpgradeLevel.Add(upgradeTypeArr[i], 0);
				}
			}
			else {
				UpgradeType[] upgradeTypeArr = (UpgradeType[])System.Enum.GetValues(typeof(UpgradeType));
				for (int i = 0; i < upgradeTypeArr.Length; i++) {
					if (!playerUpgradeLevel.ContainsKey(upgradeTypeArr[i])) {
						playerUpgradeLevel.Add(upgradeTypeArr[i], 0);
					}
				}
			}
			if (collectedPrize == null)
			{
				collectedPrize = new Dictionary<string, int>();
			}
			if (prizeQuestConfig == null)
			{
				prizeQuestConfig = new List<PrizeQuestConfig>();
			}
			if (prizeToSpawn == null)
			{
				prizeToSpawn = new List<int>();
			}
			if (levelUpRewards == null)
			{
				levelUpRewards = new List<LevelUpRewardInfo>();
			}

			// One-time migration guarded by a PlayerPrefs flag: copies the enum-keyed levels into
			// the int-keyed dictionary, clearing it first. Because the flag lives in PlayerPrefs
			// and not in the file, a deleted save file does not make this copy run again.
			if (!PlayerPrefs.HasKey("optimize_PlayerUpgradeLevel"))
			{
				PlayerPrefs.SetInt("optimize_PlayerUpgradeLevel",1);
				if (playerUpgradeLevelNoGC != null)
				{
					playerUpgradeLevelNoGC.Clear();
				}
				else
				{
					playerUpgradeLevelNoGC = new Dictionary<int, int>();
				}
				if (playerUpgradeLevel != null)
				{
					foreach (KeyValuePair<UpgradeType,int> kvp in playerUpgradeLevel)
					{
						// The duplicate check matters only if two enum members share one
						// underlying value; Add would otherwise throw.
						if (!playerUpgradeLevelNoGC.ContainsKey((int)kvp.Key))
						{
							playerUpgradeLevelNoGC.Add((int)kvp.Key, kvp.Value);
						}
					}
				}
			}
			
			// Same backfill as for playerUpgradeLevel, keyed by the enum's int value; after this
			// every UpgradeType has an entry, which GetPlayerUpgradeLevel relies on.
			if (playerUpgradeLevelNoGC == null) {
				playerUpgradeLevelNoGC = new Dictionary<int, int>();
				UpgradeType[] upgradeTypeArr = (UpgradeType[])System.Enum.GetValues(typeof(UpgradeType));
				for (int i = 0; i < upgradeTypeArr.Length; i++) {
					playerUpgradeLevelNoGC.Add((int)upgradeTypeArr[i], 0);
				}
			}
			else {
				UpgradeType[] upgradeTypeArr = (UpgradeType[])System.Enum.GetValues(typeof(UpgradeType));
				for (int i = 0; i < upgradeTypeArr.Length; i++) {
					if (!playerUpgradeLevelNoGC.ContainsKey((int)upgradeTypeArr[i])) {
						playerUpgradeLevelNoGC.Add((int)upgradeTypeArr[i], 0);
					}
				}
			}
		}
		/// <summary>
		/// Called by SavePlayerData before serializing; currently has no work to do.
		/// </summary>
		public void OnBeforeSerialize()
		{
		}		
		/// <summary>
		/// Called by LoadPlayerData right after deserializing so the loaded object gets the same
		/// guarantees as a fresh one.
		/// </summary>
		public void OnAfterDeserialize()
		{
			Initialize();
		}
		
		/// <summary>
		/// Returns a default DateTime when the stored string is not a long, or when
		/// DateTime.FromBinary rejects the value, which is logged; callers should treat that
		/// default as "never calculated".
		/// </summary>
		public DateTime GetLastRegenCalculationTime()
		{
			long result = 0;
			
			if (!long.TryParse (LastRegenCalculationTime, out result)) {
				return new DateTime();
			}
			
			try {
				return DateTime.FromBinary (result);
			} catch (Exception E) {
				DebugerExtension.Log (this, E.Message);
			}
			
			return new DateTime();
		}

		/// <summary>
		/// Bools live in int_save_data as 0 or 1; on read any non-zero int is true, so a stored 2
		/// reads as true.
		/// </summary>
		public bool get_bool(string save_key, bool default_value = false)
		{
			if (string.IsNullOrEmpty(save_key)) {
				if (MSingletonMonoBehaviour<AppMain>.Instance.ShowSavedDataLog) {
					DebugerExtension.Log(this, "SaveSystem: get_bool: save_key is invalid!");
				}
				return default_value;
			}
			return Convert.ToBoolean(get_int(save_key, Convert.ToInt32(default_value)));
		}

		/// <summary>
		/// A null or empty key and a missing key both return default_value; the AppMain log flag
		/// only controls whether the first case is logged.
		/// </summary>
		public int get_int(string save_key, int default_value = 0)
		{
			if (string.IsNullOrEmpty(save_key)) {
				if (MSingletonMonoBehaviour<AppMain>.Instance.ShowSavedDataLog) {
					DebugerExtension.Log(this, "SaveSystem: get_int: save_key is invalid!");
				}
				return default_value;
			}

			// Reads the dictionary directly, which assumes Initialize has run so int_save_data is
			// not null.
			int return_value = 0;
			if (int_save_data.TryGetValue(save_key, out return_value))
			{
				return return_value;
			}
			return default_value;
		}

		public float get_float(string save_key, float default_value = 0)
		{
			if (string.IsNullOrEmpty(save_key)) {
				if (MSingletonMonoBehaviour<AppMain>.Instance.ShowSavedDataLog) {
					DebugerExtension.Log(this, "SaveSystem: get_float: save_key is invalid!");
				}
				return default_value;
			}

			float return_value = 0;
			if (float_save_data.TryGetValue(save_key, out return_value))
			{
				return return_value;
			}
			return default_value;
		}

		public string get_string(string save_key, string default_value = "")
		{
			if (string.IsNullOrEmpty(save_key)) {
				if (MSingletonMonoBehaviour<AppMain>.Instance.ShowSavedDataLog) {
					DebugerExtension.Log(this, "SaveSystem: get_string: save_key is invalid!");
				}
				return default_value;
			}

			// A stored value is never null, because set_string turns null into an empty string; a
			// missing key still yields default_value, which can be null if the caller passes null.
			string return_value = null;
			if (string_save_data.TryGetValue(save_key, out return_value))
			{
				return return_value;
			}
			return default_value;
		}

		/// <summary>
		/// Stores true as 1 and false as 0 through set_int, sharing keys with the int store.
		/// </summary>
		public void set_bool(string save_key, bool save_value)
		{
			if (string.IsNullOrEmpty(save_key)) {
				if (MSingletonMonoBehaviour<AppMain>.Instance.ShowSavedDataLog) {
					DebugerExtension.Log(this, "SaveSystem: set_bool: save_key is invalid!");
				}
				return;
			}
			set_int(save_key, Convert.ToInt32(save_value));
		}

		public void set_int(string save_key, int save_value)
		{
			if (string.IsNullOrEmpty(save_key)) {
				if (MSingletonMonoBehaviour<AppMain>.Instance.ShowSavedDataLog) {
					DebugerExtension.Log(this, "SaveSystem: set_int: save_key is invalid!");
				}
				return;
			}
		
			// Writing an unchanged value returns early; a key seen for the first time is logged
			// when the AppMain flag is on, then added by the indexer, which also overwrites
			// existing keys.
			int current_value = 0;
			if (int_save_data.TryGetValue(save_key, out current_value))
			{
				if (current_value == save_value) { return; }
			}
			else
			{
				if (MSingletonMonoBehaviour<AppMain>.Instance.ShowSavedDataLog) {
					DebugerExtension.Log(this, string.Format("SaveSystem: set_int: New string KVP: {0}::{1}", save_key, save_value));
				}
			}
			int_save_data[save_key] = save_value;
		}

		/// <summary>
		/// A Vector3 is three float keys made by appending X, Y and Z to the base, each with its
		/// own default component; for example a base of "Coin" with the position suffix reads
		/// "CoinTX", "CoinTY" and "CoinTZ".
		/// </summary>
		public Vector3 get_vector3(string save_key_base, Vector3 default_value)
		{
			return new Vector3(get_float(save_key_base + "X", default_value.x), get_float(save_key_base + "Y", default_value.y), get_float(save_key_base + "Z", default_value.z));
		}

		/// <summary>
		/// Restores world position, world Euler rotation and local scale in that order; each part
		/// falls back separately to default_transform or, without one, to zero, zero and one.
		/// </summary>
		public void get_transform(string save_key_base, ref Transform transform, Transform default_transform = null)
		{
			get_position(save_key_base, ref transform, default_transform);
			get_rotation(save_key_base, ref transform, default_transform);
			get_scale(save_key_base, ref transform, default_transform);
		}

		public void get_position(string save_key_base, ref Transform transform, Transform default_transform = null)
		{
			if (transform == null)
			{
				if (MSingletonMonoBehaviour<AppMain>.Instance.ShowSavedDataLog) {
					DebugerExtension.Log(this, "SaveSystem: get_position: transform is invalid!");
				}
				return;
			}
			// With no default transform a missing position becomes the origin.
			transform.position = get_position(save_key_base, default_transform != null ? default_transform.position : Vector3.zero);
		}

		public Vector3 get_position(string save_key_base)
		{
			return get_position(save_key_base, Vector3.zero);
		}

		public Vector3 get_position(string save_key_base, Vector3 default_value)
		{
			return get_vector3(save_key_base + "T", default_value);
		}

		public void get_rotation(string save_key_base, ref Transform transform, Transform default_transform = null)
		{
			if (transform == null)
			{
				if (MSingletonMonoBehaviour<AppMain>.Instance.ShowSavedDataLog) {
					DebugerExtension.Log(this, "SaveSystem: get_rotation: transform is invalid!");
				}
				return;
			}
			// Rotation is stored as Euler angles in degrees, matching set_transform, which writes
			// rotation.eulerAngles.
			transform.eulerAngles = get_rotation(save_key_base, default_transform != null ? default_transform.rotation.eulerAngles : Vector3.zero);
		}

		public Vector3 get_rotation(string save_key_base)
		{
			return get_rotation(save_key_base, Vector3.zero);
		}

		public Vector3 get_rotation(string save_key_base, Vector3 default_value)
		{
			return get_vector3(save_key_base  + "R", default_value);
		}

		public void get_scale(string save_key_base, ref Transform transform, Transform default_transform = null)
		{
			if (transform == null)
			{
				if (MSingletonMonoBehaviour<AppMain>.Instance.ShowSavedDataLog) {
					DebugerExtension.Log(this, "SaveSystem: get_scale: transform is invalid!");
				}
				return;
			}
			// Scale falls back to Vector3.one rather than zero so a missing key does not collapse
			// the object.
			transform.localScale = get_scale(save_key_base, default_transform != null ? default_transform.localScale: Vector3.one);
		}

		public Vector3 get_scale(string save_key_base)
		{
			return get_scale(save_key_base, Vector3.one);
		}

		public Vector3 get_scale(string save_key_base, Vector3 default_value)
		{
			return get_vector3(save_key_base + "S", default_value);
		}

		public void set_float(string save_key, float save_value)
		{
			if (string.IsNullOrEmpty(save_key)) {
				if (MSingletonMonoBehaviour<AppMain>.Instance.ShowSavedDataLog) {
					DebugerExtension.Log(this, "SaveSystem: set_float: save_key is invalid!");
				}
				return;
			}
			
			// NaN and infinite values are rejected before comparing, so float_save_data never
			// holds them.
			if (float.IsNaN(save_value)) {
				if (MSingletonMonoBehaviour<AppMain>.Instance.ShowSavedDataLog) {
					DebugerExtension.Log(this, string.Format("SaveSystem: set_float: {0} save_value is NaN!", save_key));
				}
				return;
			}
			if (float.IsInfinity(save_value)) {
				if (MSingletonMonoBehaviour<AppMain>.Instance.ShowSavedDataLog) {
					DebugerExtension.Log(this, string.Format("SaveSystem: set_float: {0} save_value is infinity!", save_key));
				}
				return;
			}

			float current_value = 0;
			if (float_save_data.TryGetValue(save_key, out current_value))
			{
				// Exact float equality: only a bit-identical value skips the write.
				if (current_value == save_value) { return; }
			}
			else
			{
				if (MSingletonMonoBehaviour<AppMain>.Instance.ShowSavedDataLog) {
					DebugerExtension.Log(this, string.Format("SaveSystem: set_float: New string KVP: {0}::{1}", save_key, save_value));
				}
			}
			float_save_data[save_key] = save_value;
		}

		public void set_string(string save_key, string save_value)
		{
			if (string.IsNullOrEmpty(save_key)) {
				if (MSingletonMonoBehaviour<AppMain>.Instance.ShowSavedDataLog) {
					DebugerExtension.Log(this, "SaveSystem: set_string: save_key is invalid!");
				}
				return;
			}

			// Null is stored as an empty string so reads never return null for a key that exists.
			if (save_value == null) { save_value = string.Empty;  }
		
			string current_value = string.Empty;
			if (string_save_data.TryGetValue(save_key, out current_value))
			{
				if (current_value == save_value) { return; }
			}
			else
			{
				if (MSingletonMonoBehaviour<AppMain>.Instance.ShowSavedDataLog) {
					DebugerExtension.Log(this, string.Format("SaveSystem: set_string: New string KVP: {0}::{1}", save_key, save_value));
				}
			}
			string_save_data[save_key] = save_value;
		}

		/// <summary>
		/// Each component goes through set_float, so a NaN or infinite component is skipped on its
		/// own while the other components are still written.
		/// </summary>
		public void set_vector3(string save_key_base, Vector3 vector)
		{
			if (string.IsNullOrEmpty(save_key_base)) { return; }

			set_float(save_key_base + "X", vector.x);
			set_float(save_key_base + "Y", vector.y);
			set_float(save_key_base + "Z", vector.z);
		}

		/// <summary>
		/// Writes world position, world Euler angles and local scale under the T, R and S suffixes,
		/// the same keys get_transform reads.
		/// </summary>
		public void set_transform(string save_key_base, Transform transform)
		{
			if (transform == null || string.IsNullOrEmpty(save_key_base)) {
				return;
			}
			set_position(save_key_base, transform.position);
			set_rotation(save_key_base, transform.rotation.eulerAngles);
			set_scale(save_key_base, transform.localScale);
		}
		
		public void set_position(string save_key_base, Vector3 position)
		{
			if (string.IsNullOrEmpty(save_key_base)) {
				return;
			}
			set_vector3(save_key_base + "T", position);
		}
		
		public void set_rotation(string save_key_base, Vector3 rotation)
		{
			if (string.IsNullOrEmpty(save_key_base)) {
				return;
			}
			set_vector3(save_key_base + "R", rotation);
		}
		
		public void set_scale(string save_key_base, Vector3 scale)
		{
			if (string.IsNullOrEmpty(save_key_base)) {
				return;
			}
			set_vector3(save_key_base + "S", scale);
		}
		
		/// <summary>
		/// Stores an enum as its int value. The parse result is unboxed as int, so T must have int
		/// as its underlying type. Values with no single defined member, such as combined flags,
		/// are rejected with an error log and nothing is written.
		/// </summary>
		public void set_enum<T>(string save_key, T value) where T : struct, IConvertible
		{
			Type type = typeof(T);
			if (!(type.IsEnum)) {
				Debug.LogError(save_key + " is invalid!");
				return;
			}
			int intVal = (int)Enum.Parse(type, value.ToString());
			if (!Enum.IsDefined(type, intVal)) {
				Debug.LogError("Value is not defined in Enum: " + type.ToString());
				return;
			}
			set_int(save_key, intVal);
		}
		
		// T is a generic version of an enumerator (just an integer, but with a descriptive key string.
		// This method fetches the saved value by the given key or, if none exists, it uses the default value parameter.
		public T get_enum<T>(string save_key, T default_value = default(T)) where T : struct, IConvertible
		{
			Type type = typeof(T);
			if (!(type.IsEnum)) {
				Debug.LogError("SaveSystemHelper: Constructor: save_key is invalid!");
				return (default_value);
			}
			
			// The default must itself be a defined member, otherwise it is returned immediately
			// with an error log, without reading the store.
			int defaultIntVal = (int)Enum.Parse (type, default_value.ToString ());
			if (!Enum.IsDefined (type, defaultIntVal)) {
				Debug.LogError("SaveSystemHelper: Constructor: Default value is not defined in Enum: " + type.ToString());
				return (default_value);
			}
			
			int intVal = get_int(save_key, defaultIntVal);
			// A stored int that no longer matches a member, such as 7 when the enum stops at 5,
			// yields the default with an error log.
			if (!Enum.IsDefined(type, intVal)) {
				Debug.LogError ("SaveSystemHelper: Constructor: SaveSystemHelper starting up. Unable to convert int value to a " + type.ToString() + ": " + intVal + " , " + save_key);
				return (default_value);
			}
			return ((T)Enum.Parse(type, intVal.ToString()));
		}
		
		/// <summary>
		/// Dates are stored by set_date as the decimal string of DateTime.ToBinary. A missing key,
		/// a non-numeric string or a value FromBinary rejects all return default_date; the last
		/// case is logged.
		/// </summary>
		public DateTime get_date(string save_key, DateTime default_date = new DateTime())
		{
			if (string.IsNullOrEmpty(save_key)) {
				Debug.LogError("SaveSystemHelper: Constructor: save_key is invalid!");
				return (default_date);
			}
			
			// has_key checks all four dictionaries, but only string_save_data is read below; a key
			// held only in another dictionary makes get_string return the default string and so
			// default_date.
			if (!has_key(save_key, SaveKeyType.Other)) {
				return (default_date);
			}
			// Retrieve the key or fall back to the default value
			string serializedDate = get_string(save_key, default_date.ToBinary().ToString());
			
			// Attempt to parse the serialized DateTime
			long deserializedDate = 0;
			if (long.TryParse(serializedDate, out deserializedDate))
			{
				try {
					return DateTime.FromBinary(deserializedDate);
				} catch (Exception e) {
					Debug.LogError("SaveSystemHelper: Constructor: SaveSystemHelper starting up. Unable to get date from key, " + save_key + ": " + e.ToString());
				}
			}
			return (default_date);
		}
		
		public void set_date(string key, DateTime date)
		{
			// ToBinary keeps the DateTime kind together with the ticks, so get_date restores the
			// same kind.
			set_string(key, date.ToBinary().ToString());
		}
		
		/// <summary>
		/// Answers for composite layouts by checking every component key. Transform needs Position,
		/// Rotation and Scale; each of those is a Vector3 under the T, R or S suffix; a Vector3
		/// needs its X, Y and Z keys in any dictionary.
		/// </summary>
		public bool has_key(string save_key, SaveKeyType type = (SaveKeyType.Other))
		{
			if (string.IsNullOrEmpty(save_key)) {
				if (MSingletonMonoBehaviour<AppMain>.Instance.ShowSavedDataLog) {
					DebugerExtension.Log(this, "SaveSystem: has_key: save_key is invalid!");
				}
				return false;
			}
			
			switch (type)
			{
				case SaveKeyType.Other:
				{
					return (int_save_data.ContainsKey(save_key) || float_save_data.ContainsKey(save_key) || double_save_data.ContainsKey(save_key) || string_save_data.ContainsKey(save_key));
				}
				case SaveKeyType.BitArray:
				{
					// A bit array stores its length under base + "len" and its bits in 32-bit
					// chunks keyed base + "00", "01" and so on; 0.03125 is 1/32, so a length of 40
					// needs ceil(1.25) = 2 chunks, base00 and base01. A length of 0 or less counts
					// as absent.
					int bitArrayLength = get_int(save_key + "len", 0);
					if (bitArrayLength <= 0) { return false; }
					for (int i = 0; i < Mathf.CeilToInt(bitArrayLength * 0.03125f); i++)
					{
						if (!has_key((save_key + i.ToString("00")), SaveKeyType.Other)) {
							return false;
						}
					}
					return true;
				}
				case SaveKeyType.Vector3:
				{
					return (has_key(save_key + "X", SaveKeyType.Other) && has_key(save_key + "Y", SaveKeyType.Other) && has_key(save_key + "Z", SaveKeyType.Other));
				}
				case SaveKeyType.Transform:
				{
					return (has_key(save_key, SaveKeyType.Position) && has_key(save_key, SaveKeyType.Rotation) && has_key(save_key, SaveKeyType.Scale));
				}
				case SaveKeyType.Position:
				{
					return has_key(save_key + "T", SaveKeyType.Vector3);
				}
				case SaveKeyType.Rotation:
				{
					return has_key(save_key + "R", SaveKeyType.Vector3);
				}
				case SaveKeyType.Scale:
				{
					return has_key(save_key + "S", SaveKeyType.Vector3);
				}
			}
			// Reached only for a SaveKeyType value with no case above.
			return false;
		}

		/// <summary>
		/// Removes keys in the same layouts has_key understands; removing a key that is not present
		/// does nothing, so deleting twice is harmless.
		/// </summary>
		public void delete_key(string save_key, SaveKeyType type = (SaveKeyType.Other))
		{
			if (string.IsNullOrEmpty(save_key)) {
				if (MSingletonMonoBehaviour<AppMain>.Instance.ShowSavedDataLog) {
					DebugerExtension.Log(this, "SaveSystem: delete_key: save_key is invalid!");
				}
				return;
			}

			switch (type)
			{
				case SaveKeyType.Other:
				{
					// remove the key from each of the save arrays
					int_save_data.Remove(save_key);
					float_save_data.Remove(save_key);
					double_save_data.Remove(save_key);
					string_save_data.Remove(save_key);
					break;
				}
				case SaveKeyType.BitArray:
				{
					// The length is read before anything is deleted because it drives the chunk
					// loop; the length key itself is removed last for the same reason.
					int bitArrayLength = get_int(save_key + "len", 0);
					if (bitArrayLength <= 0) { return; }
					for (int i = 0; i < Mathf.CeilToInt(bitArrayLength * 0.03125f); i++)
					{
						delete_key((save_key + i.ToString("00")), SaveKeyType.Other);
					}
					delete_key(save_key + "len", SaveKeyType.Other);
					break;
				}
				case SaveKeyType.Vector3:
				{
					delete_key(save_key + "X", SaveKeyType.Other);
					delete_key(save_key + "Y", SaveKeyType.Other);
					delete_key(save_key + "Z", SaveKeyType.Other);
					break;
				}
				case SaveKeyType.Transform:
				{
					delete_key(save_key, SaveKeyType.Position);
					delete_key(save_key, SaveKeyType.Rotation);
					delete_key(save_key, SaveKeyType.Scale);
					break;
				}
				case SaveKeyType.Position:
				{
					delete_key(save_key + "T", SaveKeyType.Vector3);
					break;
				}
				case SaveKeyType.Rotation:
				{
					delete_key(save_key + "R", SaveKeyType.Vector3);
					break;
				}
				case SaveKeyType.Scale:
				{
					delete_key(save_key + "S", SaveKeyType.Vector3);
					break;
				}
			}
		}

		/// <summary>
		/// Removes the same nine keys as delete_key with SaveKeyType.Transform, spelling out the
		/// suffixes directly.
		/// </summary>
		public void delete_transform(string save_key_base_string)
		{
			if (string.IsNullOrEmpty(save_key_base_string)) {
				return;
			}
			delete_transform_position(save_key_base_string);
			delete_transform_rotation(save_key_base_string);
			delete_transform_scale(save_key_base_string);
		}

		public void delete_transform_position(string save_key_base_string)
		{
			if (string.IsNullOrEmpty(save_key_base_string)) {
				return;
			}
			delete_key(save_key_base_string + "TX", SaveKeyType.Other);
			delete_key(save_key_base_string + "TY", SaveKeyType.Other);
			delete_key(save_key_base_string + "TZ", SaveKeyType.Other);
		}

		public void delete_transform_rotation(string save_key_base_string)
		{
			if (string.IsNullOrEmpty(save_key_base_string)) {
				return;
			}
			delete_key(save_key_base_string + "RX", SaveKeyType.Other);
			delete_key(save_key_base_string + "RY", SaveKeyType.Other);
			delete_key(save_key_base_string + "RZ", SaveKeyType.Other);
		}

		public void delete_transform_scale(string save_key_base_string)
		{
			if (string.IsNullOrEmpty(save_key_base_string)) {
				return;
			}
			delete_key(save_key_base_string + "SX", SaveKeyType.Other);
			delete_key(save_key_base_string + "SY", SaveKeyType.Other);
			delete_key(save_key_base_string + "SZ", SaveKeyType.Other);
		}

		/// <summary>
		/// Returns false only when the upgrade has no entry, which Initialize's backfill normally
		/// prevents. Otherwise it clamps the stored level into 0..maxValue and writes the clamped
		/// value back, so a stored 7 with maxValue 5 returns 5 and stays 5 in the dictionary.
		/// </summary>
		public bool GetPlayerUpgradeLevel(UpgradeType upgradeType, int maxValue, out int result) {
			result = 0;
			if (playerUpgradeLevelNoGC.TryGetValue((int)upgradeType, out result)) {
				result = Mathf.Clamp(result, 0, maxValue);
				playerUpgradeLevelNoGC[(int)upgradeType] = result;
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Entry point for loading; must run before anything reads playerSave or playerCoreData.
	/// </summary>
	public static void LoadPlayerData()
	{
		Debuger.Log("PlayerSave", "Load() Path = " + playerSavePath);
		
		byte[] serializedData = FileUtils.ReadFile(playerSavePath);
		// A missing or empty file is treated as a new player: a fresh PlayerSave is initialized
		// with defaults and written at once.
		if (serializedData != null && serializedData.Length > 0) {
			playerSave = PBSerializer.NDeserialize<PlayerSave>(serializedData);
			playerSave.OnAfterDeserialize();
		}
		else {
			playerSave = new PlayerSave();
			playerSave.Initialize();
			// playerCoreData is still null here, so this call writes only the file.
			SavePlayerData();
		}

		playerCoreData = new PlayerCoreData();
		// Load can run TransferPlayerCoreData, which reads playerSave, so this has to come after
		// playerSave is assigned.
		playerCoreData.Load();
	}
	
	/// <summary>
	/// Writes the file first and PlayerPrefs second inside one try block; an exception is logged
	/// locally and to Flurry and is not rethrown, and a failure in the file write also skips the
	/// PlayerPrefs save.
	/// </summary>
	public static void SavePlayerData()
	{
		try
		{
			Debuger.Log("PlayerSave", "Save() Value = " + playerSave);
			
			if (playerSave != null)
			{
				playerSave.OnBeforeSerialize();
				byte[] serializedData = PBSerializer.NSerialize(playerSave);
				FileUtils.SaveFile(playerSavePath, serializedData);
			}

			if (playerCoreData != null)
			{
				playerCoreData.Save();
			}
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogError(e.ToString());
			Platform.FlurryLogError("Error", "SaveData", e.ToString());
		}
	}

	/// <summary>
	/// Deletes only the save file. PlayerPrefs keys, including the migration flags, and the
	/// in-memory playerSave are left as they are, so the next LoadPlayerData starts a fresh file
	/// while PlayerCoreData keeps its stored values.
	/// </summary>
	public static void ClearPlayerSave()
	{
		if (!System.IO.File.Exists(playerSavePath))
		{
			Debuger.Log("already clear: persistentFolderPath");
			return;
		}
		
		System.IO.File.Delete(playerSavePath);
	}
	
}
