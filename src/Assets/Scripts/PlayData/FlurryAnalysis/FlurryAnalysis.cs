/*
 * Turns game events into analytics reports by passing a title, name and value to
 * Platform.FlurryLogEventMap, using the shared FlurryAnalysis instance and the string constants
 * below as the title/name/value vocabulary. Most methods are one-line forwards, but several bucket
 * numbers into ranges ("50+", "10s-15s") or use PlayerPrefs markers so an event is reported at
 * most once per install. A daily block keeps per-type rewarded-ad counters in memory and in
 * SavedDataManager.playerSave. CheckToRecord, called once per tick, reports and zeroes those
 * counters when the 24-hour period ends. LoadAdsAnalysics must run first to restore the counters
 * and the period end.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Flurry 相关数据统计
/// </summary>
public class FlurryAnalysis
{
    /// <summary>
    /// Returns the shared instance held by MSingletonNormal&lt;FlurryAnalysis&gt;, so the in-memory
    /// counters and flags below live on that one object.
    /// </summary>
    public static FlurryAnalysis Instance { get { return MSingletonNormal<FlurryAnalysis>.Instance; } }

    /// <summary>
    /// Constants form three layers: Title_ names the event, Name_ is the parameter key, Value_ is
    /// the parameter value passed with it.
    /// </summary>
    public const string Title_Player = "Player";                        //玩家自身相关 

    public const string Name_PlayerLevel = "Player_level";

    /// <summary>
    /// Name_ constants reported here through LogPlayerEvent carry "Level" plus the level number as
    /// their value, for example "Level7".
    /// </summary>
    public const string Name_PlayerFirstNoCoin = "Player_FirstNoCoin";                      // 第一次 Coin 不足时，所在的关卡
    public const string Name_PlayerFirstNoCoinXPRequiredForLevelup = "Player_FirstNoCoin_XPRequiredForLevelup";    // 第一次 Coin 不足时，玩家距离下一关卡还需多少 xp （levelup还需要多少xp）

    public const string Name_PlayerFirstPay = "Player_FirstPay";            // 第一次付费的关卡
    public const string Name_PlayerFirstRewardAds = "Player_FirstRewardAds";// 第一次 Ads 广告成功领取所在的关卡
    public const string Name_PlayerVIPLevel = "Player_VIPLevel";            // Vip 等级

    /// <summary>
    /// Private because only CheckToRecord reports under this name; its values are "{minutes}min" or
    /// "180+min".
    /// </summary>
    private const string Name_PlayerDailyTime = "Player_DailyTime";     //玩家游戏时长分布
    /// <summary>
    /// Used only by LogPlayerSpawnCoinDropBonus, which sends "Level_{n}" as the value for levels 0
    /// to 49.
    /// </summary>
    private const string Name_PlayerSpawnCoinDropBonus = "Player_SpawnCoinDropBonus";   // 玩家在每关刷新掉落币时，其增加的 bonus 量。（鲜花，每隔40s/80s增加4枚银币）

    public const string Title_ADs = "Ads";
    /// <summary>
    /// Reported by LogADsIncentiveEvent when a reward video is offered; the Value_ADs constants
    /// below are passed in as adsType.
    /// </summary>
    public const string Name_ADsReawrd = "Ads_Reward";                                     //广告逻辑触发次数统计
    public const string Value_ADsSum = "Ads_Reward_Sum";
    public const string Value_ADsSkill = "Ads_Reward_Skill";
    public const string Value_ADsWheel = "Ads_Reward_Wheel";
    public const string Value_ADsSlot = "Ads_Reward_Slot";
    public const string Value_ADsMysteryBox = "Ads_Reward_MysteryBox";
    public const string Value_ADsPushEvent = "Ads_Reward_PushEvent";
    public const string Value_ADsShopCash = "Ads_Reward_ShopCash";
    public const string Value_ADsNoCoin = "Ads_Reward_NoCoin";
    public const string Value_ADsNoCash = "Ads_Reward_NoCash";
    public const string Value_ADsWelcomeBackDouble = "Ads_Reward_WelcomeBack_X2";
    public const string Value_ADsWelcomeBackFree = "Ads_Reward_WelcomeBack_Free";
    public const string Value_ADsPrizeLineOffer = "Ads_Reward_Toys";
    public const string Value_ADsFreeCommonKey = "Ads_Reward_Common_Key";
    public const string Value_ADsFreeEgg = "Ads_Reward_Free_Egg";
    public const string Value_ADsFreeEggReplay = "Ads_Reward_Free_Egg_Replay";
    public const string Value_ADsRewardToys = "Ads_Reward_Toys";
    public const string Value_ADsRewardFreeCoinExit = "Ads_Reward_Free_Coin_Exit";

    /// <summary>
    /// Reported by LogADsIncentiveSuccessEvent; ten of the Success values below also drive the
    /// daily counters in SaveAdsWatchTimes.
    /// </summary>
    public const string Name_ADsReawrdSuccess = "Ads_RewardSuccess";                           //广告实际看完的后触发次数统计
    public const string Value_ADsSumSuccess = "Ads_Reward_SumSuccess";
    public const string Value_ADsSkillSuccess = "Ads_Reward_SkillSuccess";
    public const string Value_ADsWheelSuccess = "Ads_Reward_WheelSuccess";
    public const string Value_ADsSlotSuccess = "Ads_Reward_SlotSuccess";
    public const string Value_ADsMysteryBoxSuccess = "Ads_Reward_MysteryBoxSuccess";
    public const string Value_ADsPushEventSuccess = "Ads_Reward_PushEventSuccess";
    public const string Value_ADsShopCashSuccess = "Ads_Reward_ShopCashSuccess";
    public const string Value_ADsNoCoinSuccess = "Ads_Reward_NoCoinSuccess";
    public const string Value_ADsNoCashSuccess = "Ads_Reward_NoCashSuccess";
    public const string Value_ADsWelcomeBackDoubleSuccess = "Ads_Reward_WelcomeBack_X2Success";
    public const string Value_ADsWelcomeBackFreeSuccess = "Ads_Reward_WelcomeBack_FreeSuccess";
    public const string Value_ADsPrizeLineOfferSuccess = "Ads_Reward_ToysSuccess";
    public const string Value_ADsFreeCommonKeySuccess = "Ads_Reward_Common_Key_Success";
    public const string Value_ADsFreeEggSuccess = "Ads_Reward_Free_Egg_Success";
    public const string Value_ADsFreeEggReplaySuceess = "Ads_Reward_Free_Egg_Replay_Success";
    public const string Value_ADsRewardToysSuccess = "Ads_Reward_ToysSuccess";
    public const string Value_ADsRewardFreeCoinExitSuccess = "Ads_Reward_Free_Coin_Exit_Success";

    /// <summary>
    /// Title for the daily per-type ad totals sent by LogAdsFrequency; the Name_...D constants
    /// double as keys of the saved counters in the form "Flurry::{name}::WatchTimes".
    /// </summary>
    public const string Title_ADsDistributed = "Ads_Reward_Distributed";                       //在一天中看Ads的分布
    public const string Name_AdsRewardSumD = "Ads_Reward_Sum_D";
    public const string Name_AdsRewardSkillD = "Ads_Reward_Skill_D";
    public const string Name_AdsRewardWheelD = "Ads_Reward_Wheel_D";
    public const string Name_AdsRewardSlotD = "Ads_Reward_Slot_D";
    public const string Name_AdsRewardMysteryBoxD = "Ads_Reward_MysteryBox_D";
    public const string Name_AdsRewardPushEventD = "Ads_Reward_PushEvent_D";
    public const string Name_AdsRewardShopCashD = "Ads_Reward_ShopCash_D";
    public const string Name_AdsRewardNoCoinD = "Ads_Reward_NoCoin_D";
    public const string Name_AdsRewardWelcomeBackX2D = "Ads_Reward_WelcomeBack_X2_D";
    public const string Name_AdsRewardWelcomeBackFreeD = "Ads_Reward_WelcomeBack_Free_D";

    /// <summary>
    /// Button constants are sent through LogMainButtonEvent, LogEventButtonEvent and
    /// LogFreeCoinButtonEvent, which all share this title and differ only in the name.
    /// </summary>
    public const string Title_Button = "Button";                        //底部按钮点击统计
    public const string Name_ButtonMain = "Button_Main";                //主界面按钮
    public const string Value_ButtonQuest = "MainButton_Quest";
    public const string Value_ButtonPrize = "MainButton_Prize";
    public const string Value_ButtonWheel = "MainButton_Slot";
    public const string Value_GiantCoinFree = "MainButton_GaintCoin_Free";
    public const string Value_GiantCoinCash = "MainButton_GaintCoin_Cash";
    public const string Value_CoinShowerFree = "MainButton_CoinShower_Free";
    public const string Value_CoinShowerCash = "MainButton_CoinShower_Cash";
    public const string Value_CoinWallFree = "MainButton_Wall_Free";
    public const string Value_CoinWallCash = "MainButton_Wall_Cash";
    public const string Value_ButtonLevel = "MainButton_Level";
    public const string Value_ButtonVIP = "MainButton_VIP";
    public const string Value_ButtonPiggyBank = "MainButton_PiggyBank";
    public const string Value_ButtonCraftingKey = "MainButton_CraftingKey";
    public const string Value_ButtonActiveBoost = "MainButton_ActiveBoost";
    public const string Value_ButtonMachineThemeClick = "MainButton_MahcineTheme";

    /// <summary>
    /// Push-event values come in Ready/Click pairs, and some also have ADSuccess, so showing an
    /// offer and acting on it are reported as separate values under the same name.
    /// </summary>
    public const string Name_ButtonPush = "Button_PushEvent";           //推广界面按钮  
    public const string Value_QuestPushReady = "PushEvent_QuestPush_Ready";
    public const string Value_QuestPushClick = "PushEvent_QuestPush_Click";
    public const string Value_GiantCoinADReady = "PushEvent_GaintCoin_ADReady";
    public const string Value_GiantCoinADClick = "PushEvent_GaintCoin_ADClick";
    public const string Value_GiantCoinADSuccess = "PushEvent_GaintCoin_ADSuccess";
    public const string Value_CoinShowerADReady = "PushEvent_CoinShower_ADReady";
    public const string Value_CoinShowerADClick = "PushEvent_CoinShower_ADClick";
    public const string Value_CoinShowerADSuccess = "PushEvent_CoinShower_ADSuccess";
    public const string Value_CoinWallADReady = "PushEvent_Wall_ADReady";
    public const string Value_CoinWallADClick = "PushEvent_Wall_ADClick"; 
    public const string Value_CoinWallADSuccess = "PushEvent_Wall_ADSuccess";       
    public const string Value_PiggyBankReady = "PushEvent_PiggyBank_Ready";
    public const string Value_PiggyBankClick = "PushEvent_PiggyBank_Click";
    public const string Value_FreePremiumCurrencyVideoReady = "PushEvent_FreePremiumCurrencyVideo_Ready";
    public const string Value_FreePremiumCurrencyVideoReadyClick = "PushEvent_FreePremiumCurrencyVideo_Click";
    public const string Value_FreeCoinsShopReady = "PushEvent_FreeCoinsShop_Ready";
    public const string Value_FreeCoinsShopClick = "PushEvent_FreeCoinsShop_Click";
    public const string Value_FreeCoinsVideoReady = "PushEvent_FreeCoinsVideo_Ready";
    public const string Value_FreeCoinsVideoClick = "PushEvent_FreeCoinsVideo_Click";
    public const string Value_BadgeExpenseReady = "PushEvent_BadgeExpense_Ready";
    public const string Value_BadgeExpenseClick = "PushEvent_BadgeExpense_Click";
    public const string Value_SkillPackageReady = "PushEvent_SkillPackage_Ready";
    public const string Value_SkillPackageClick = "PushEvent_SkillPackage_Click";
    public const string Value_WelcomePackageReady = "PushEvent_WelcomePackage_Ready";
    public const string Value_WelcomePackageClick = "PushEvent_WelcomePackage_Click";

    public const string Name_ButtonFreeCoin = "Button_FreeCoin";    // 免费币入口相关
    public const string Value_FreeCoinNotEnoughCoinDialogShow = "FreeCoin_NotEnoughCoinDialog_Show";
    public const string Value_FreeCoinNotEnoughCoinDialogClick = "FreeCoin_NotEnoughCoinDialog_Click";
    public const string Value_FreeCoinVideoNotEnoughCoinDialogShow = "FreeCoinVideo_NotEnoughCoinDialog_Show";
    public const string Value_FreeCoinVideoNotEnoughCoinDialogClick = "FreeCoinVideo_NotEnoughCoinDialog_Click";
    public const string Value_FreeCoinExitDialogShow = "FreeCoin_ExitDialog_Show";
    public const string Value_FreeCoinExitDialogClick = "FreeCoin_ExitDialog_Click";
    public const string Value_FreeCoinVideoExitDialogShow = "FreeCoinVideo_ExitDialog_Show";
    public const string Value_FreeCoinVideoExitDialogClick = "FreeCoinVideo_ExitDialog_Click";

    /// <summary>
    /// Shop and piggy-bank recharges share this title; the caller builds the value, for example by
    /// adding a product id to one of the prefixes.
    /// </summary>
    public const string Title_Reacharge = "Recharge";                   //话费触发统计
    public const string Name_RechargeShop = "Recharge_Shop";            //商城充值
    /// <summary>
    /// Prefixes to which callers append their own text; both recharge names use the same
    /// "Recharge_" prefix, and only the name tells shop and piggy bank apart.
    /// </summary>
    public const string Value_FirstRechargeShopPrefix = "FirstRecharge_";
    public const string Value_RechargeShopPrefix = "Recharge_";

    public const string Name_RechargePiggyBank = "Recharge_PiggyBank";  //限时小猪充值
    public const string Value_RechargePiggyBankPrefix = "Recharge_";

    public const string Title_Quest = "Quest";                          //每日任务触发统计

    public const string Name_QuestFirstDailyComplete = "Quest_FirstDaily_Complete"; // 当天第一次，完成每个 quest type
    public const string Name_QuestRepeatComplete = "Quest_Repeat_Complete";         // 当天非第一次，完成每个 quest type
    /// <summary>
    /// Filled by LogFirstDayQuestCompleteEventByGroupID with string.Format, so group id "3" becomes
    /// "DailyQuest3_Complete".
    /// </summary>
    public const string Value_QuestTemplateGroupID = "DailyQuest{0}_Complete";      // {0}->Quest Group ID即 1、2、3、4、5、6
    /// <summary>
    /// Filled by LogRepeatQuestCompleteEventByType, so type "ActiveBoost" becomes
    /// "Type_ActiveBoost_Complete".
    /// </summary>
    public const string Value_QuestTemplateType = "Type_{0}_Complete";              // {0}->Quest Type 即 CoinIn7min、ActiveBoost

    public const string Title_Prize = "Prize";                          //奖品收集触发统计
    public const string Title_PrizeUpgradable = "Prize_Upgradeable";

    public const string Title_Cash = "Cash";                           //钱包花费充值

    /// <summary>
    /// Values here are passed to LogCashEvent by callers; Value_CashBadgeTemplate needs
    /// string.Format with a theme id first, for example "Cash_Badge_2".
    /// </summary>
    public const string Name_CashConsumptionRoute = "Cash_Consumption_Route";           //钻石消耗大致趋势
    public const string Value_CashSkillGaintCoin = "Cash_Skill_GaintCoin";
    public const string Value_CashSkillCoinShower = "Cash_Skill_CoinShower";
    public const string Value_CashSkillWall = "Cash_Skill_Wall";
    public const string Value_CashShop50 = "Cash_Shop_50";
    public const string Value_CashShop300 = "Cash_Shop_300";
    public const string Value_CashShop1500 = "Cash_Shop_1500";
    public const string Value_CashWelcomebackx3 = "Cash_Welcomeback*3";
    public const string Value_CashToysUpgrade = "Cash_Toys_Upgrade";
    public const string Value_CashToysGetNow = "Cash_Toys_GetNow";
    public const string Value_CashBadgeTemplate = "Cash_Badge_{0}"; // {0}-ThemeID

    public const string Title_Coins = "Coins";                          //玩家投币

    /// <summary>
    /// Bucket names a caller chooses for LogCoinEvent; the level is sent as the value, not the coin
    /// count.
    /// </summary>
    public const string Name_Coin0_20 = "Coin0_20";
    public const string Name_Coin21_50 = "Coin21_50";
    public const string Name_Coin51_100 = "Coin51_100";
    public const string Name_Coin101_300 = "Coin101_300";
    public const string Name_Coin300 = "Coin300+";

    private const string Title_BadgeRate = "BadgeRate";          //徽章掉落产出
    /// <summary>
    /// LogBadgeRateEvent formats this with the theme id and one of the two value templates below
    /// with the drop index, giving pairs such as "BadgeSpawn_2" / "collect4".
    /// </summary>
    private const string Name_BadgeSpawnTemplate = "BadgeSpawn_{0}"; // {0}-ThemeID
    private const string Value_BadgeSpawnTemplate = "spawn{0}";
    private const string Value_BadgeCollectTemplate = "collect{0}";

    private const string Title_BadgeLevel = "BadgeLevel";       // 每套徽章集齐的时间
    /// <summary>
    /// LogBadgeCompleteEventOnce uses "Level_{themeID}" as both the event name and, behind
    /// "BadgeRate-", the PlayerPrefs once-only key.
    /// </summary>
    private const string Name_BadgeLevelTemplate = "Level_{0}";     // {0}->ThemeID
    private const string Value_BadgeLevelTemplate = "Level_{0}-{1}";

    private const string Title_Debug = "Debug";                  //供测试追踪BUG用的事件
    private const string Name_ABTestDebug = "ABTest";   
    /// <summary>
    /// Sent at most once per install by LogOldUserVersionB, with "Debug-ABTest-B_Override_A" as the
    /// PlayerPrefs marker.
    /// </summary>
    private const string Value_OldUserVersionB = "B_Override_A";   

    //触发特殊事件的次数统计        
    public const string Title_SpecialEvent = "SpecialEvent";
    public const string Name_CoinTowerEventFirstTime = "FirstTimeTriggerCoinTower";
    /// <summary>
    /// Callers can format this themselves; LogFirstTimeTriggerCoinTower builds the same "Level_{n}"
    /// value inline.
    /// </summary>
    public const string Value_LevelCoinTower = "Level_{0}";

    private const string Title_Loading = "LoadingAnalyze";      //玩家打开游戏加载次数
    /// <summary>
    /// LogPlayerLoadingEvent reports this name once for each of the two values below, so each
    /// install sends at most two events under it.
    /// </summary>
    private const string Name_PlayerLoading = "PlayerNumberFirstLaunch";
    public const string Value_PlayerEnterLoadingScene = "EnterLoadingScene";
    public const string Value_PlayerEnterMainScene = "EnterMainScene";

    public const string Name_PlayerLoadingDuration = "LoadingDuration"; // 玩家加载时长分布
    /// <summary>
    /// LogPlayerLoadingDuration fills this with the start and end of a 5-second bucket, for example
    /// "10s-15s".
    /// </summary>
    public const string Value_PlayerLoadingDurationTemplate = "{0}s-{1}s";

    private const string Title_CraftingKey = "CraftingKey";     // 兑换页面Key中间页分析
    private const string Name_PurchaseKey = "PurchaseKey";
    private const string Name_PurchaseChest = "PurchaesChest";
    private const string Name_PurchaseBoostOfTheDay = "PurchaseBoostOfTheDay";
    private const string Name_ExtendBoost = "ExtendBoost";

    private const string Title_EggKey = "Egg";                 // 砸蛋相关统计
    private const string Name_EggTimes = "Times";
    private const string Value_EggPlay = "Egg_Play";
    private const string Value_EggFirstPlay = "Egg_FirstPlay";
    private const string Value_EggUpgrade = "Egg_Upgrade";
    private const string Name_EggContinueGame = "Egg_ContinueGame";
    private const string Name_EggRewardLevel = "Egg_RewardLevel";
    /// <summary>
    /// Formatted with the chest level as a string, so chest level 3 gives "Level3" for both the
    /// continue and reward-claim events.
    /// </summary>
    private const string Value_EggChestLevelTemplate = "Level{0}";

    // 出现特殊币统计（出现时，在哪关，计数）
    private const string Title_SpawnSpecialCoin = "SpawnSpecialCoin";

    // Daily Gift测试
    private const string Title_DialyGift_A = "DialyGift";
    /// <summary>
    /// LogDialyGiftCollectEvent sends levels 1-49 under the A title and name template and levels
    /// 50-99 under the B pair.
    /// </summary>
    private const string Title_DialyGift_B = "DialyGift_B";
    private const string Name_Day_Template_A = "Day_{0}_A";
    private const string Name_Day_Template_B = "Day_{0}_B";
    private const string Value_DailyGiftLevelTemplate = "Level_{0}";

    public const string Title_PlayerNoCoin = "PlayerNoCoin";                      // 玩家投币不足的分布（每个level玩家投币不足的计数）
    /// <summary>
    /// LogPlayerNoCoinCounter and LogVideoADsCountPerLevel build the same "Level_{n}" name inline
    /// rather than from this template.
    /// </summary>
    public const string Name_PlayerNoCoinLevelTemplate = "Level_{0}";

    public const string Title_VideoADsCountPerLevel = "VideoADsCountPerLevel";    // 每个level 看的视频次数
  
    public const string Title_Theme = "MachineTheme";    // 机器换皮
    public const string Name_ThemeFirstUse = "FirstUse";    

    /// <summary>
    /// Indexed by themeID - 1, clamped to 0..4, so ids 1-5 map in order and any id outside that
    /// range reads the nearest end.
    /// </summary>
    public static string[] ThemeNames = new string[] { "Base", "Pirate", "Castle", "Christmas", "Ocean"};

    public const string Title_NoCoinAction = "NoCoinAction"; // 第一次、任意一次投币不足时，出现任意一个出现 任意推广界面的按钮 or 退出
    public const string Name_FirstNoCoin = "FirstNoCoin";
    public const string Name_EveryTimeNoCoin = "EveryTimeNoCoin";
    /// <summary>
    /// Sent by LogFistNoCounCounter and LogEveryTimeNoCounCounter to count no-coin moments, so the
    /// later action values under the same names can be compared to it.
    /// </summary>
    public const string Value_NoCoinCounter = "Counter";

    private static Dictionary<string, int> hi;

    // 统计类别，运行时替换名字
    string moreThan180MinSaveKey = string.Format(Title_Player + "_" + Name_PlayerDailyTime + "_{0}", "180+min");

    /// <summary>
    /// 每关出现心枚币的奖励
    /// </summary>
    public void LogPlayerSpawnCoinDropBonus(int level)
    {
        // Only levels 0 to 49 are reported; anything else returns without logging.
        if (level < 0 || level > 49) {
            return;
        }
        Platform.FlurryLogEventMap(Title_Player, Name_PlayerSpawnCoinDropBonus, string.Format("Level_{0}", level));
    }


    /// <summary>
    /// End of the current ads-counting period, restored and saved under
    /// "FlurryAnalysis::AdsAnalysicsResetDate"; CheckToRecord compares DateTime.Now to it.
    /// </summary>
    System.DateTime AdsAnalysicsResetDate;//最后一次固计得范围
    /// <summary>
    /// Per-type rewarded-ad completions in the current period; each is kept equal to its
    /// "Flurry::{Name_...D}::WatchTimes" saved int by LoadAdsAnalysics, SaveAdsWatchTimes and
    /// CheckToRecord.
    /// </summary>
    int totalAdsTimes = 0;
    int skillAdsTimes = 0;
    int wheelAdsTimes = 0;
    int slotAdsTimes = 0;
    int mysteryBoxAdsTimes = 0;
    int pushEventAdsTimes = 0;
    int shopCashAdsTimes = 0;
    int noCoinAdsTimes = 0;
    int welcomeBackX2Times = 0;
    int welcomeBackFreeTimes = 0;

    /// <summary>
    /// Must run before the first CheckToRecord: until then AdsAnalysicsResetDate is
    /// default(DateTime), which is earlier than any DateTime.Now, so the period would be treated as
    /// over and zero counters would be reported and the saved ones reset.
    /// </summary>
    public void LoadAdsAnalysics()
    {
        AdsAnalysicsResetDate = SavedDataManager.playerSave.get_date("FlurryAnalysis::AdsAnalysicsResetDate", System.DateTime.MinValue);
        // MinValue is the fallback for a missing saved date, so a first launch starts a new
        // 24-hour period from now and saves it at once.
        if (AdsAnalysicsResetDate == System.DateTime.MinValue)
        {
            AdsAnalysicsResetDate = System.DateTime.Now.AddHours(24);
            SavedDataManager.playerSave.set_date("FlurryAnalysis::AdsAnalysicsResetDate", AdsAnalysicsResetDate);
        }
        // Each counter reads back from the same key format SaveAdsWatchTimes writes, defaulting to
        // 0, so counts survive restarts within a period.
        totalAdsTimes = SavedDataManager.playerSave.get_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardSumD), 0);
        skillAdsTimes = SavedDataManager.playerSave.get_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardSkillD), 0);
        wheelAdsTimes = SavedDataManager.playerSave.get_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardWheelD), 0);
        slotAdsTimes = SavedDataManager.playerSave.get_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardSlotD), 0);
        mysteryBoxAdsTimes = SavedDataManager.playerSave.get_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardMysteryBoxD), 0);
        pushEventAdsTimes = SavedDataManager.playerSave.get_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardPushEventD), 0);
        shopCashAdsTimes = SavedDataManager.playerSave.get_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardShopCashD), 0);
        noCoinAdsTimes = SavedDataManager.playerSave.get_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardNoCoinD), 0);
        welcomeBackX2Times = SavedDataManager.playerSave.get_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardWelcomeBackX2D), 0);
        welcomeBackFreeTimes = SavedDataManager.playerSave.get_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardWelcomeBackFreeD), 0);
    }

    /// <summary>
    /// Writes each daily counter to the Unity console with its Name_...D label; it sends nothing to
    /// analytics.
    /// </summary>
    private void DebugLogAdsFrequency()
    {
        Debug.Log($"{Name_AdsRewardSumD} - {totalAdsTimes}");
        Debug.Log($"{Name_AdsRewardSkillD} - {skillAdsTimes}");
        Debug.Log($"{Name_AdsRewardWheelD} - {wheelAdsTimes}");
        Debug.Log($"{Name_AdsRewardSlotD} - {slotAdsTimes}");
        Debug.Log($"{Name_AdsRewardMysteryBoxD} - {mysteryBoxAdsTimes}");
        Debug.Log($"{Name_AdsRewardPushEventD} - {pushEventAdsTimes}");
        Debug.Log($"{Name_AdsRewardShopCashD} - {shopCashAdsTimes}");
        Debug.Log($"{Name_AdsRewardNoCoinD} - {noCoinAdsTimes}");
        Debug.Log($"{Name_AdsRewardWelcomeBackX2D} - {welcomeBackX2Times}");
        Debug.Log($"{Name_AdsRewardWelcomeBackFreeD} - {welcomeBackFreeTimes}");
    }

    /// <summary>
    /// Expected once per second: dailyPlayDuration is treated as seconds, so 1200 calls are 20
    /// minutes and 180 * 60 is three hours.
    /// </summary>
    public void CheckToRecord()
    {
        SavedDataManager.playerSave.dailyPlayDuration++;
        // 每 tick 1200 次（20min）触发一次检测
        if (SavedDataManager.playerSave.dailyPlayDuration % 1200 == 0) {
            // At 10800 seconds the modulo check passes but the value is not greater than 10800, so
            // "180min" is still reported; the "180+min" branch first fires at 12000.
            bool moreThan180Min = SavedDataManager.playerSave.dailyPlayDuration > 180 * 60;
            if (moreThan180Min) {
                // The PlayerPrefs marker, named by moreThan180MinSaveKey, limits "180+min" to one
                // report per period, while under three hours every 20-minute mark is reported.
                if (!PlayerPrefs.HasKey(moreThan180MinSaveKey)) {
                    PlayerPrefs.SetInt(moreThan180MinSaveKey, 1);
                    Platform.FlurryLogEventMap(Title_Player, Name_PlayerDailyTime, "180+min");
                }
            }
            else {
                // Integer division turns seconds into whole minutes, so 2400 calls report "40min".
                Platform.FlurryLogEventMap(Title_Player, Name_PlayerDailyTime, SavedDataManager.playerSave.dailyPlayDuration / 60 + "min");
            }
        }

        // 到达统计截止时间，发送统计数据，重置计数器
        if (System.DateTime.Now > AdsAnalysicsResetDate)
        {
            if (PlayerPrefs.HasKey(moreThan180MinSaveKey)) {
                PlayerPrefs.DeleteKey(moreThan180MinSaveKey);
            }
            SavedDataManager.playerSave.dailyPlayDuration = 0;
            LogAdsFrequency(Name_AdsRewardSumD, totalAdsTimes);
            LogAdsFrequency(Name_AdsRewardSkillD, skillAdsTimes);
            LogAdsFrequency(Name_AdsRewardWheelD, wheelAdsTimes);
            LogAdsFrequency(Name_AdsRewardSlotD, slotAdsTimes);
            LogAdsFrequency(Name_AdsRewardMysteryBoxD, mysteryBoxAdsTimes);
            LogAdsFrequency(Name_AdsRewardPushEventD, pushEventAdsTimes);
            LogAdsFrequency(Name_AdsRewardShopCashD, shopCashAdsTimes);
            LogAdsFrequency(Name_AdsRewardNoCoinD, noCoinAdsTimes);
            LogAdsFrequency(Name_AdsRewardWelcomeBackX2D, welcomeBackX2Times);
            LogAdsFrequency(Name_AdsRewardWelcomeBackFreeD, welcomeBackFreeTimes);

            // The next period is measured from when this check runs, not from the old end date, so
            // any delay before this tick moves every later period by that delay.
            AdsAnalysicsResetDate = System.DateTime.Now.AddHours(24);
            SavedDataManager.playerSave.set_date("FlurryAnalysis::AdsAnalysicsResetDate", AdsAnalysicsResetDate);
            totalAdsTimes = 0;
            skillAdsTimes = 0;
            wheelAdsTimes = 0;
            slotAdsTimes = 0;
            mysteryBoxAdsTimes = 0;
            pushEventAdsTimes = 0;
            shopCashAdsTimes = 0;
            noCoinAdsTimes = 0;
            welcomeBackX2Times = 0;
            welcomeBackFreeTimes = 0;

            SavedDataManager.playerSave.set_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardSumD), 0);
            SavedDataManager.playerSave.set_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardSkillD), 0);
            SavedDataManager.playerSave.set_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardWheelD), 0);
            SavedDataManager.playerSave.set_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardSlotD), 0);
            SavedDataManager.playerSave.set_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardMysteryBoxD), 0);
            SavedDataManager.playerSave.set_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardPushEventD), 0);
            SavedDataManager.playerSave.set_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardShopCashD), 0);
            SavedDataManager.playerSave.set_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardNoCoinD), 0);
            SavedDataManager.playerSave.set_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardWelcomeBackX2D), 0);
            SavedDataManager.playerSave.set_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardWelcomeBackFreeD), 0);
        }
    }

    private void LogAdsFrequency(string type, int times)
    {
        // Counts from 0 to 40 are sent as their number; anything above 40, or any negative count,
        // is sent as "more than 40".
        Platform.FlurryLogEventMap(Title_ADsDistributed, type, times >= 0 && times <= 40 ? times.ToString() : "more than 40");
    }

    private void SaveAdsWatchTimes(string adsType)
    {
        // Only the ten Success values listed here have counters; any other adsType, including
        // Success values such as Value_ADsFreeEggSuccess, falls to default and is not counted.
        switch (adsType) {
            // The total counter moves only when Value_ADsSumSuccess itself is passed; a
            // type-specific success does not add to it.
            case Value_ADsSumSuccess:
                totalAdsTimes++;
                // Writing the new value straight away keeps the saved count equal to the in-memory
                // one.
                SavedDataManager.playerSave.set_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardSumD), totalAdsTimes);
                break;
            case Value_ADsSkillSuccess:
                skillAdsTimes++;
                SavedDataManager.playerSave.set_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardSkillD), skillAdsTimes);
                break;
            case Value_ADsWheelSuccess:
                wheelAdsTimes++;
                SavedDataManager.playerSave.set_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardWheelD), wheelAdsTimes);
                break;
            case Value_ADsSlotSuccess:
                slotAdsTimes++;
                SavedDataManager.playerSave.set_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardSlotD), slotAdsTimes);
                break;
            case Value_ADsMysteryBoxSuccess:
                mysteryBoxAdsTimes++;
                SavedDataManager.playerSave.set_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardMysteryBoxD), mysteryBoxAdsTimes);
                break;
            case Value_ADsPushEventSuccess:
                pushEventAdsTimes++;
                SavedDataManager.playerSave.set_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardPushEventD), pushEventAdsTimes);
                break;
            case Value_ADsShopCashSuccess:
                shopCashAdsTimes++;
                SavedDataManager.playerSave.set_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardShopCashD), shopCashAdsTimes);
                break;
            case Value_ADsNoCoinSuccess:
                noCoinAdsTimes++;
                SavedDataManager.playerSave.set_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardNoCoinD), noCoinAdsTimes);
                break;
            case Value_ADsWelcomeBackDoubleSuccess:
                welcomeBackX2Times++;
                SavedDataManager.playerSave.set_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardWelcomeBackX2D), welcomeBackX2Times);
                break;
            case Value_ADsWelcomeBackFreeSuccess:
                welcomeBackFreeTimes++;
                SavedDataManager.playerSave.set_int(string.Format("Flurry::{0}::WatchTimes", Name_AdsRewardWelcomeBackFreeD), welcomeBackFreeTimes);
                break;
            default:
                break;
        }
    }

    public void LogDialyGiftCollectEvent(int day, int level)
    {
        // Only levels 1 to 99 are reported; 0, negative or 100+ return early.
        if (level <= 0 || level >= 100) {
            return;
        }

        // Example: day 3 at level 60 goes to the B branch as "DialyGift_B" / "Day_3_B" /
        // "Level_60".
        if (level <= 49) {
            // A
            Platform.FlurryLogEventMap(Title_DialyGift_A, string.Format(Name_Day_Template_A, day), string.Format(Value_DailyGiftLevelTemplate, level));
        }
        else {
            // B
            Platform.FlurryLogEventMap(Title_DialyGift_B, string.Format(Name_Day_Template_B, day), string.Format(Value_DailyGiftLevelTemplate, level));
        }
    }

    public void LogPlayerNoCoinCounter(int level, int count)
    {
        // Only levels 30 and below are reported; no lower bound is checked, so a negative level
        // would still be sent.
        if (level > 30) {
            return;
        }

        // Counts of 50 or more collapse to the single value "50+"; lower counts are sent as their
        // number.
        string counterStr = count >= 50 ? "50+" : count.ToString();
        Platform.FlurryLogEventMap(Title_PlayerNoCoin, string.Format("Level_{0}", level), counterStr);
    }

    public void LogVideoADsCountPerLevel(int level, int count)
    {
        // Same level cut-off and "50+" bucketing as LogPlayerNoCoinCounter, under the per-level
        // video title.
        if (level > 30) {
            return;
        }

        string counterStr = count >= 50 ? "50+" : count.ToString();
        Platform.FlurryLogEventMap(Title_VideoADsCountPerLevel, string.Format("Level_{0}", level), counterStr);
    }

    public void LogMachineThemeFirstUse(int themeID)
    {
        // Clamping keeps the index inside ThemeNames; themeID 2 gives "Pirate" and the key
        // "MachineTheme::FirstUse::Pirate".
        string value = ThemeNames[Mathf.Clamp(themeID - 1, 0, 4)];
        string key = $"{Title_Theme}::{Name_ThemeFirstUse}::{value}";
        // Only the presence of the key is checked, so the stored 0 still marks the theme as
        // already reported.
        if (PlayerPrefs.HasKey(key)) {
            return;
        }

        PlayerPrefs.SetInt(key, 0);
        Platform.FlurryLogEventMap(Title_Theme, Name_ThemeFirstUse, value);
    }

    /// <summary>
    /// Keeps a per-theme use count in PlayerPrefs under "MachineThemeUseCount::{name}" and reports
    /// it under the theme's name.
    /// </summary>
    public void LogMachineThemeUseCount(int themeID)
    {
        string name = ThemeNames[Mathf.Clamp(themeID - 1, 0, 4)];
        string key = $"MachineThemeUseCount::{name}";
        int count = PlayerPrefs.GetInt(key, 0);

        // The count stops at 49: a stored 48 becomes 49 and sends "49", and every later call sends
        // "49+" without writing again.
        if (count >= 49) {
            Platform.FlurryLogEventMap(Title_Theme, name, "49+");
            return;
        }

        count++;
        PlayerPrefs.SetInt(key, count);
        Platform.FlurryLogEventMap(Title_Theme, name, count.ToString());
    }

    /// <summary>
    /// Set only by LogFistNoCounCounter and cleared by whichever of LogFirstNoCoinAction or
    /// LogFirstTimeNoCoinExit runs first, so exactly one first-time follow-up can be reported; it
    /// is not saved, so it is lost on restart.
    /// </summary>
    bool IsFirstNoCoinAction = false;

    /// <summary>
    /// The PlayerPrefs marker makes this report once per install; any later call clears the flag,
    /// so the first-time follow-ups stay silent.
    /// </summary>
    public void LogFistNoCounCounter()
    {
        if (PlayerPrefs.HasKey("FirstTimePlayerNoCoinCounter")) {
            IsFirstNoCoinAction = false;
            return;
        }

        PlayerPrefs.SetInt("FirstTimePlayerNoCoinCounter", 1);
        Platform.FlurryLogEventMap(Title_NoCoinAction, Name_FirstNoCoin, Value_NoCoinCounter);
        IsFirstNoCoinAction = true;
    }

    public void LogEveryTimeNoCounCounter()
    {
        Platform.FlurryLogEventMap(Title_NoCoinAction, Name_EveryTimeNoCoin, Value_NoCoinCounter);
    }

    public void LogFirstNoCoinAction(PlayerResourceChangeType changeType)
    {
        // Reports only if the first no-coin counter event was just sent in this session and no
        // follow-up has used it yet.
        if (!IsFirstNoCoinAction) {
            return;
        }
        // Cleared before logging so a second resource change or an exit cannot also be reported as
        // the first action.
        IsFirstNoCoinAction = false;
        // The enum member's name becomes the value, so the first action is reported as text such
        // as the change type's identifier.
        Platform.FlurryLogEventMap(Title_NoCoinAction, Name_FirstNoCoin, changeType.ToString());
    }

    public void LogEveryTimeNoCoinAction(PlayerResourceChangeType changeType)
    {
        Platform.FlurryLogEventMap(Title_NoCoinAction, Name_EveryTimeNoCoin, changeType.ToString());   
    }

    public void LogFirstTimeNoCoinExit()
    {
        // Shares the flag with LogFirstNoCoinAction; whichever runs first after
        // LogFistNoCounCounter reports, the other returns.
        if (!IsFirstNoCoinAction) {
            return;
        }
        IsFirstNoCoinAction = false;
        Platform.FlurryLogEventMap(Title_NoCoinAction, Name_FirstNoCoin, "Exit");
    }

    public void LogEveryTimeNoCoinExit()
    {
        Platform.FlurryLogEventMap(Title_NoCoinAction, Name_EveryTimeNoCoin, "Exit");
    }

    /// <summary>
    /// 特殊币的出现统计
    /// </summary>
    public void LogSpawnSpecialCoin(string coinName, int level)
    {
        // The caller's coin name becomes the event name, so each special coin type gets its own
        // name with "Level_{n}" values.
        Platform.FlurryLogEventMap(Title_SpawnSpecialCoin, coinName, $"Level_{level}");
    }
    
    public void LogPurchaseKey(string id)
    {
        Platform.FlurryLogEventMap(Title_CraftingKey, Name_PurchaseKey, id);
    }

    public void LogPurchaseChest(string id)
    {
        Platform.FlurryLogEventMap(Title_CraftingKey, Name_PurchaseChest, id);
    }

    public void LogPurchaseBoostOfTheDay(string id)
    {
        Platform.FlurryLogEventMap(Title_CraftingKey, Name_PurchaseBoostOfTheDay, id);
    }

    public void LogExtendBoost(string id)
    {
        Platform.FlurryLogEventMap(Title_CraftingKey, Name_ExtendBoost, id);
    }

    public void LogFirstTimeTriggerCoinTower(int level)
    {
        // The marker "SpecialEvent-FirstTimeTriggerCoinTower" limits this to the first trigger per
        // install.
        string saveKey = $"{Title_SpecialEvent}-{Name_CoinTowerEventFirstTime}";
        if (!PlayerPrefs.HasKey(saveKey)) {
            PlayerPrefs.SetInt(saveKey, 1);
            // Levels above 58 are grouped as "Level_58+"; 58 and below are sent as "Level_{n}".
            Platform.FlurryLogEventMap(Title_SpecialEvent, Name_CoinTowerEventFirstTime, level > 58 ? "Level_58+" : $"Level_{level}");
        }
    }

    public void LogOldUserVersionB()
    {
        string saveKey = $"{Title_Debug}-{Name_ABTestDebug}-{Value_OldUserVersionB}";
        if (!PlayerPrefs.HasKey(saveKey)) {
            PlayerPrefs.SetInt(saveKey, 1);
            Platform.FlurryLogEventMap(Title_Debug, Name_ABTestDebug, Value_OldUserVersionB);
        }
    }
    
    /// <summary>
    /// 钱花在了哪儿
    /// </summary>
    public void LogCashEvent(string value)
    {
        Platform.FlurryLogEventMap(Title_Cash, Name_CashConsumptionRoute, value);
    }
    /// <summary>
    /// 玩家投币逻辑统计
    /// </summary>
    /// <param name="name"></param>
    /// <param name="level"></param>
    public void LogCoinEvent(string name, int level)
    {
        // Level is added with no separator, so level 7 is sent as "Level7", unlike the "Level_7"
        // form used by other methods.
        Platform.FlurryLogEventMap(Title_Coins, name, "Level" + level);
    }
    /// <summary>
    /// 玩家每关统计逻辑
    /// </summary>
    /// <param name="name"></param>
    /// <param name="level"></param>
    public void LogPlayerEvent(string name, int level)
    {
        Platform.FlurryLogEventMap(Title_Player, name, "Level" + level);
    }
    /// <summary>
    /// 玩家加载此时数相关
    /// </summary>
    /// <param name="isEnterLoading"></param>
    public void LogPlayerLoadingEvent(bool isEnterLoading)
    {
        // Each of the two scene values has its own PlayerPrefs marker, so the loading-scene and
        // main-scene events are each reported once per install.
        string value =  isEnterLoading ? Value_PlayerEnterLoadingScene : Value_PlayerEnterMainScene;
        string saveKey = $"{Title_Loading}-{Name_PlayerLoading}-{value}";
        if (!PlayerPrefs.HasKey(saveKey)) {
            // Duration logging is switched on only in the session that first reports entering the
            // loading scene; later launches skip the duration.
            if (isEnterLoading) {
                recordLoadingDuration = true;
            }
            PlayerPrefs.SetInt(saveKey, 1);
            Platform.FlurryLogEventMap(Title_Loading, Name_PlayerLoading, value);
        }
    }

    /// <summary>
    /// Only ever set to true, so once on it stays on for the rest of the session and each later
    /// LogPlayerLoadingDuration call reports again.
    /// </summary>
    bool recordLoadingDuration = false;
    public void LogPlayerLoadingDuration()
    {
        if (!recordLoadingDuration) {
            return;
        }
        
        // Time.realtimeSinceStartup is time since the app started, so the reported duration is
        // measured from launch to this call.
        int value = Mathf.RoundToInt(Time.realtimeSinceStartup);
        string valueStr = string.Empty;

        int unitTime = 30;

        // Durations of 30 seconds or more share one "30s+" bucket; shorter ones fall into 5-second
        // buckets.
        if (value >= unitTime) {
            valueStr = $"{unitTime}s+";
        } else {
            // Example: 12.6 seconds rounds to 13, rate 13 / 5 = 2, giving "10s-15s"; exactly 15
            // gives "15s-20s".
            int rate = value / 5;
            int beginNum = rate * 5;
            int endNum = (rate + 1) * 5;
            valueStr = string.Format(Value_PlayerLoadingDurationTemplate, beginNum, endNum);
        }

        Platform.FlurryLogEventMap(Title_Loading, Name_PlayerLoadingDuration, valueStr);
    }

    /// <summary>
    /// 广告事件统计（视频出现可以拿奖励的时候时候被触发）
    /// </summary>
    /// <param name="adsType"></param>
    public void LogADsIncentiveEvent(string adsType)
    {
        Platform.FlurryLogEventMap(Title_ADs, Name_ADsReawrd, adsType);
    }

    public void LogADsIncentiveSuccessEvent(string adsType)
    {
        Platform.FlurryLogEventMap(Title_ADs, Name_ADsReawrdSuccess, adsType);
        // After the success event is sent, the daily per-type counter is advanced; adsType must be
        // one of the Success values for a counter to change.
        SaveAdsWatchTimes(adsType);
    }

    /// <summary>
    /// 主界面按钮事件统计
    /// </summary>
    /// <param name="buttonType"></param>
    public void LogMainButtonEvent(string buttonType)
    {
        Platform.FlurryLogEventMap(Title_Button, Name_ButtonMain, buttonType);
    }

    /// <summary>
    /// Push界面按钮事件统计
    /// </summary>
    /// <param name="buttonType"></param>
    public void LogEventButtonEvent(string buttonType)
    {
        Platform.FlurryLogEventMap(Title_Button, Name_ButtonPush, buttonType);
    }

    /// <summary>
    /// 商城界面购买钻石
    /// </summary>
    /// <param name="cashType"></param>
    public void LogCashRechargeEvent(string cashType)
    {
        Platform.FlurryLogEventMap(Title_Reacharge, Name_RechargeShop, cashType);
    }

    /// <summary>
    /// 小猪界面充值统计
    /// </summary>
    /// <param name="pigType"></param>
    public void LogPiggyBankRechargeEvent(string pigType)
    {
        Platform.FlurryLogEventMap(Title_Reacharge, Name_RechargePiggyBank, pigType);
    }

    /// <summary>
    /// 每日任务统计
    /// </summary>
    /// <param name="groupid"></param>
    public void LogFirstDayQuestCompleteEventByGroupID(string groupid)
    {
        Platform.FlurryLogEventMap(Title_Quest, Name_QuestFirstDailyComplete, string.Format(Value_QuestTemplateGroupID, groupid));
    }

    /// <summary>
    /// 每日任务统计(按任务类型)
    /// </summary>
    /// <param name="QuestType"></param>
    public void LogRepeatQuestCompleteEventByType(string QuestType)
    {
        Platform.FlurryLogEventMap(Title_Quest, Name_QuestRepeatComplete, string.Format(Value_QuestTemplateType, QuestType));
    }

    /// <summary>
    /// 奖品收集统计
    /// </summary>
    /// <param name="collectionName"></param>
    /// <param name="tier"></param>
    public void LogCollectionTierEvent(string collectionName, int tier)
    {
        Platform.FlurryLogEventMap(Title_Prize, collectionName, "Level" + tier);
    }

    public void LogCollectionUpgradableEventOnce(string collectionName, int tier)
    {
        // The key "Prize_Upgradeable-{collection}-{tier}" lets each collection and tier pair be
        // reported once per install, while other tiers of the same collection still report.
        string saveKey = $"{Title_PrizeUpgradable}-{collectionName}-{tier}";
        if (!PlayerPrefs.HasKey(saveKey)) {
            PlayerPrefs.SetInt(saveKey, 1);
            Platform.FlurryLogEventMap(Title_PrizeUpgradable, collectionName, "Level" + tier);
        }
    }

    /// <summary>
    /// Generic once-per-install report: the caller chooses saveKey, and any key already in
    /// PlayerPrefs, from this class or elsewhere, stops the event.
    /// </summary>
    public void LogEventOnce(string title, string name, string value, string saveKey)
    {
        if (!PlayerPrefs.HasKey(saveKey)) {
            PlayerPrefs.SetInt(saveKey, 1);
            Platform.FlurryLogEventMap(title, name, value);
        }
    }

    /// <summary>
    /// 徽章掉落统计
    /// </summary>
    /// <param name="themeID">主题ID</param>
    /// <param name="index">掉落位置</param>
    /// <param name="isCollectEvent">是否收集时统计</param>
    public void LogBadgeRateEvent(string themeID, string index, bool isCollectEvent)
    {
        string itemName = string.Format(Name_BadgeSpawnTemplate, themeID);
        // The flag picks the collect or spawn template, so index "4" becomes "collect4" or
        // "spawn4" under the theme's "BadgeSpawn_{id}" name.
        string value = string.Format(isCollectEvent ? Value_BadgeCollectTemplate : Value_BadgeSpawnTemplate, index);
        Platform.FlurryLogEventMap(Title_BadgeRate, itemName, value);
    }

    /// <summary>
    /// 徽章集齐统计
    /// </summary>
    public void LogBadgeCompleteEventOnce(string themeID, int currentLevel, int unlockLevel)
    {
        string itemName = string.Format(Name_BadgeLevelTemplate, themeID);
        // Uses the "BadgeRate-" prefix, so the key for theme 3 is "BadgeRate-Level_3" and each
        // theme reports its completion once.
        string saveKey = $"{Title_BadgeRate}-{itemName}";
        if (PlayerPrefs.HasKey(saveKey)) {
            return;
        }
        PlayerPrefs.SetInt(saveKey, 1);

        string value = string.Empty;
        // Levels played after unlock are bucketed in fives, and anything from 105 past the unlock
        // level up is reported as "{unlock + 105}+", for example "115+" when unlocked at 10.
        int clampLevel = unlockLevel + 105;
        if (currentLevel >= clampLevel) {
            value = $"{clampLevel}+";
        }
        else {
            // Example: unlock 10, current 23 gives (13) / 5 = 2, so "Level_15-20"; the bucket
            // labels run one step above the raw difference, and a current below unlock truncates
            // toward zero into "Level_5-10".
            int clampCount = (currentLevel - unlockLevel) / 5;
            int level1 = (clampCount + 1) * 5;
            int level2 = (clampCount + 2) * 5;
            value = string.Format(Value_BadgeLevelTemplate, level1, level2);
        }
        Platform.FlurryLogEventMap(Title_BadgeRate, itemName, value);
    }

    public void LogEggGameFirstPlay()
    {
        Platform.FlurryLogEventMap(Title_EggKey, Name_EggTimes, Value_EggFirstPlay);
    }

    public void LogEggGameStartEvent()
    {
        Platform.FlurryLogEventMap(Title_EggKey, Name_EggTimes, Value_EggPlay);   
    }

    /// <summary>
    /// Reported under the same Times name as play starts, with the upgrade value telling the two
    /// apart.
    /// </summary>
    public void LogEggGameBuyDoublePointsEvent() {
        Platform.FlurryLogEventMap(Title_EggKey, Name_EggTimes, Value_EggUpgrade);   
    }

    public void LogEggContinueGameEvent(int chestLevel) {
        // Chest level 3 is sent as "Level3" under the continue-game name; the reward-claim method
        // uses the same format under its own name.
        Platform.FlurryLogEventMap(Title_EggKey, Name_EggContinueGame, string.Format(Value_EggChestLevelTemplate, chestLevel.ToString()));
    }

    public void LogEggRewardClaimEvent(int chestLevel) {
        Platform.FlurryLogEventMap(Title_EggKey, Name_EggRewardLevel, string.Format(Value_EggChestLevelTemplate, chestLevel.ToString()));   
    }

    public void LogFreeCoinButtonEvent(string value) {
        // Shares the Button title with the main and push button events and differs only by this
        // name.
        string name = Name_ButtonFreeCoin;
        Platform.FlurryLogEventMap(Title_Button, name, value);
    }
}
