/*
 * Runs the shop: it loads the cash and coin shop entries, sorts each group by id and builds their
 * display data, and credits premium currency and VIP points when the platform reports a purchase
 * of a matching cash product. It also drives a 12-hour free-coin countdown. A time-sync callback
 * restores the saved start time and subscribes a per-event ticker, which pushes a formatted
 * remaining-time string to the shop dialog until expiry. Claiming coins clears the saved start and
 * re-syncs, so the next callback starts a fresh window.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IAPManager : Module<IAPManager>
{
    /// <summary>
    /// Start of the current 12-hour window, restored from the saved binary value on each time sync;
    /// stays default until the first sync.
    /// </summary>
    private DateTime m_start_date = new DateTime();
    /// <summary>
    /// Local copy of the synced time, advanced one second per time-change event rather than
    /// re-read; default means no sync has happened yet.
    /// </summary>
    private DateTime currentTime = new DateTime();

    private string freeCoinTimeRemaining;

	public List<ShopData> shopData_CashGroup;
	public List<ShopData> shopData_CoinGroup;

	/// <summary>
	/// The setter forwards the string to the shop dialog only while that dialog is the current
	/// popup.
	/// </summary>
	public string FreeCoinTimeRemaining
	{
		get { return freeCoinTimeRemaining; }
		set
		{
			freeCoinTimeRemaining = value;
		
			if (GUIPopup.CurrentPopup is ShopDialog){
					GUIManager.ShopDialog.UpdateFreeCoinTimeRemaining(value);
				}
		}
	}

    public DateTime ExpiryDate
    {
        // For example, a start of 08:00 gives an expiry of 20:00 the same day.
        get { return m_start_date.AddHours(12); }
    }

    public bool IsFreeCoinCountdownOver
    {
        get
        {
            // Before any sync currentTime is default, and that counts as finished.
            return currentTime == default(DateTime) ? true : currentTime >= this.ExpiryDate;
        }
    }

    //=============================================================================

	protected override void AttemptToInitialize()
	{
		base.AttemptToInitialize();


		TimeManager.OnGetNetworkTimeSuccessfully += OnGetNetworkSuccessfullyListener;

		shopData_CashGroup = DataManager.GetShopDataListByShopDataType(ShopDataType.Cash);
		// Ids are strings, so this is a string ordering: "10" sorts before "2". The sorted
		// position becomes each entry's icon index.
		shopData_CashGroup.Sort((ShopData x, ShopData y) => {
			return x.id.CompareTo(y.id);
		});
		
		for (int i = 0; i < shopData_CashGroup.Count; i++) {
			
			shopData_CashGroup[i].Initialize(i);
		}

		// The listener receives every purchased SKU, including SKUs that match no cash entry.
		Platform.Instance.RegisterOnPurchaseListener(OnPurchaseSuccessListener_PurchaseCash);
		
		shopData_CoinGroup = DataManager.GetShopDataListByShopDataType(ShopDataType.Coin);
		shopData_CoinGroup.Sort((ShopData x, ShopData y) => {
			return x.id.CompareTo(y.id);
		});

		for (int i = 0; i < shopData_CoinGroup.Count; i++) {	
			
			shopData_CoinGroup[i].Initialize(i);
		} 

	}

    public void OnFreeCoinClaimedClick()
    {
        // Zero marks "no start time", so the sync listener stamps a new start from the next synced
        // time.
        SavedDataManager.playerSave.freeCoinStartTime = default(long);

		SavedDataManager.playerSave.isFreeCoinClaimed = true;
		GUIManager.ShopDialog.SetFreeCoinCountdownState (ShopDialog.FreeCoinCountdownState.Timing);

		TimeManager.Instance.IsGetNetworkTimeSuccessfully = false;
		// The shown GetTimeSync raises its success event synchronously, so the countdown restarts
		// before this method continues.
		TimeManager.Instance.GetTimeSync();

		// The bonus size comes from the player's current VIP tier.
		PlayerStats.Instance.AddAmount(PlayerResourceType.PrimaryCurrency, Progression.Instance.CurrentVIPData.daily_bonus, PlayerResourceChangeType.BonusEvery12Hours);
	}

    public void OnTimeUpdateListener()
    {
        // Each OnTimeChangeEvent counts as exactly one second.
        currentTime = currentTime.AddSeconds(1);
        FreeCoinTimeRemaining = DateTimeUtilities.get_formatted_time_remaining(currentTime, m_start_date.AddHours(12));

        if (this.IsFreeCoinCountdownOver)
        {
			SavedDataManager.playerSave.isFreeCoinClaimed = false;
			GUIManager.ShopDialog.SetFreeCoinCountdownState(ShopDialog.FreeCoinCountdownState.TimeEnd);

			// Unsubscribing stops the ticking until a later sync subscribes again.
			AppMain.OnTimeChangeEvent -= OnTimeUpdateListener;
		}

    }

    private void OnGetNetworkSuccessfullyListener()
    {
        // check it's already free coin claimed
        if (SavedDataManager.playerSave.isFreeCoinClaimed == false && this.IsFreeCoinCountdownOver == true)
        {
            return;
        }

        // first being called
        if (SavedDataManager.playerSave.freeCoinStartTime == default(long))
        {
            // Stored with ToBinary so FromBinary below can rebuild the same DateTime, kind
            // included.
            SavedDataManager.playerSave.freeCoinStartTime = TimeManager.Instance.DateTime.ToBinary();
        }

        m_start_date = DateTime.FromBinary(SavedDataManager.playerSave.freeCoinStartTime);
        
        currentTime = DateTime.FromBinary(TimeManager.Instance.DateTime.ToBinary());
        AppMain.OnTimeChangeEvent += OnTimeUpdateListener;
    }
    
    /// <summary>
    /// Scans every cash entry, and each entry whose product_id equals the SKU credits its cash and
    /// VIP amounts. A SKU that matches no entry has no effect here.
    /// </summary>
    private void OnPurchaseSuccessListener_PurchaseCash(string skuID)
    {
        for (int i = 0; i < shopData_CashGroup.Count; i++)
        {
			if (shopData_CashGroup[i].product_id == skuID)
            {

				PlayerStats.Instance.AddAmount(PlayerResourceType.PremiumCurrency, shopData_CashGroup[i].cashData.cashAmount, PlayerResourceChangeType.TradeIn);
				PlayerStats.Instance.AddAmount(PlayerResourceType.VIPPoints, shopData_CashGroup[i].cashData.vipPointsAmount, PlayerResourceChangeType.TradeIn);

				// For example, SKU "cash_1" gives the key "FirstRecharge_cash_1", which is logged
				// through the once-only analytics call.
				string Counting = "FirstRecharge_"+skuID;
				FlurryAnalysis.Instance.LogEventOnce ("Recharge","Recharge_Shop",Counting,Counting);

				FlurryAnalysis.Instance.LogCashRechargeEvent ("Recharge_"+skuID);
			}
		}
	}
}

public class ShopData
{
    public string id;
    public ShopDataType type;
    public float dollor_price;
	public string product_id;
    public int cash_price;
	public int reset_cycle;
	public bool ad_free;
	public string chest_id;
	public int level_min;
	public int level_max;
	public int vip_min;
	public int vip_max;

    /// <summary>
    /// Set only by Initialize, and only for Cash entries; it stays null for every other type.
    /// </summary>
    public CashData cashData { get; private set; }
    public CoinData coinData { get; private set; }

	public override string ToString ()
	{
		return string.Format("{0} - {1} - {2} - {3}", id, type, product_id, chest_id);
	}

	/// <summary>
	/// Resolves chest_id to a chest and then to its reward list, and fills the per-type data from
	/// PlayerResource rewards. If a matching resource appears twice, the later SpawnNum overwrites
	/// the earlier one. A reward of any other kind logs an error and returns, leaving the data as
	/// filled so far.
	/// </summary>
	public void Initialize(int index)
	{
		ChestData chestData = DataManager.GetChestDataByID(chest_id);
		List<ChestRewardData> rewardDataList = DataManager.GetChestRewardDataListByChestGroupID(chestData.rewards_group_id);

		switch (type)
		{
			case ShopDataType.Investment:
               
				break;
			case ShopDataType.Cash:
				cashData = new CashData();
				cashData.iconIndex = index;
				cashData.price = dollor_price;
				cashData.isAdFree = ad_free;

				 for (int i = 0; i < rewardDataList.Count; i++)
				{
					if (rewardDataList[i].reward_type != ChestRewardType.PlayerResource)
					{
						Debug.LogError("{0} shouldn't belong to ShopDataType.Cash");
						return;
					}

					// RewardID must be the name of a PlayerResourceType member; Enum.Parse throws
					// on any other text.
					PlayerResourceType playerResourceType = (PlayerResourceType)System.Enum.Parse(typeof(PlayerResourceType), rewardDataList[i].RewardID);

					if (playerResourceType == PlayerResourceType.PremiumCurrency)
					{
						cashData.cashAmount = rewardDataList[i].SpawnNum;												
                    }
					else if (playerResourceType == PlayerResourceType.VIPPoints)
					{
						cashData.vipPointsAmount = rewardDataList[i].SpawnNum;
					}
				}

				break;
			case ShopDataType.Boosts:                
				break;
			case ShopDataType.Coin:
				coinData = new CoinData();
				coinData.iconIndex = index;
				coinData.price = cash_price;

				 for (int i = 0; i < rewardDataList.Count; i++)
				{
					if (rewardDataList[i].reward_type != ChestRewardType.PlayerResource)
					{
						Debug.LogError("{0} shouldn't belong to ShopDataType.Cash");
						return;
					}

					PlayerResourceType playerResourceType = (PlayerResourceType)System.Enum.Parse(typeof(PlayerResourceType), rewardDataList[i].RewardID);

					// Only the PrimaryCurrency reward sets coinAmount; other resource types are
					// skipped.
					if (playerResourceType == PlayerResourceType.PrimaryCurrency)
					{
						coinData.coinAmount = rewardDataList[i].SpawnNum;
					}
				}
				break;
			default:
				break;
		}
	}	

	public class CashData
	{
		public int iconIndex;
		public int cashAmount;
		public int vipPointsAmount;
		public float price;
		public bool isAdFree;
	}
	public class CoinData
	{
		public int iconIndex;
		public int coinAmount;
		public int price;
	}
}
