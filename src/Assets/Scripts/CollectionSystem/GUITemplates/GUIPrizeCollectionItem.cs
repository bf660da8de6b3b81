/*
 * Shows one prize collection in the collection page: a skill icon, tier stars, description text,
 * per-prize counts, and either an upgrade or a purchase button. Initialize binds the item to a
 * Collection, spawns the prize displays, and subscribes to collection and player-stat events.
 * Nearly every handler just reruns UpdateDisplay, so the view follows the model. UpdateDisplay
 * also caches the upgrade and purchase flags that the click handlers read. A paid upgrade deducts
 * premium currency, unlocks tiers and animates the stars through UpdateStars.
 */
using UnityEngine;

public class GUIPrizeCollectionItem : MonoBehaviour
{
	/// <summary>
	/// Occurs when on upgrade success event.
	/// </summary>
	public static event System.Action OnUpgradeSuccessEvent;
	
	[Header("Skill Info")]
	[SerializeField]
	private UISprite sprite_Icon;
	[SerializeField]
	private UISprite[] stars;
	
	[Header("Description")]
	[SerializeField]
	private UILabel label_Description;
	[SerializeField]
	private UILabel label_UpgradeDescription;
	[SerializeField]
	private GameObject go_MaxSign;

	[Header("Unlocked")]
	[SerializeField]
	public GameObject gameobject_Unlocked;
	[SerializeField]
	private string activeStarSpriteName;
	[SerializeField]
	private string deactiveStarSpriteName;
	[SerializeField]
	private GUIPrizeSubquestItem[] prizes;
	[SerializeField]
	private UIButton button_Upgrade;
	[SerializeField]
	private UILabel label_UpgradeCost;
	[SerializeField]
	private GameObject go_ActiveUpgrade;
	[SerializeField]
	private GameObject go_DeactiveUpgrade;
	[SerializeField]
	private UIButton button_Purchase;
	[SerializeField]
	private UISprite sprite_newBG;
	[SerializeField]
	private UISprite sprite_newTextBG;
	[SerializeField]
	private UISprite sprite_newBadge;
	[SerializeField]
	private UIFlowLightCtl upgradeButtonFlowLightCtrl;
	
	[Header("Locked")]
	[SerializeField]
	private GameObject gameobject_Locked;
	[SerializeField]
	private UILabel label_UnlockLevel;
	[SerializeField]
	private Transform lockedPrizeLocation;
	
	[Header("Misc")]
	[SerializeField]
	private Transform scrollViewParent;
	[SerializeField]
	private PrizeUpgradeEffect prizeUpgradeEffect;
	/// <summary>
	/// Spawned copy of prize 0, shown under lockedPrizeLocation on the locked panel.
	/// </summary>
	private GameObject lockedPrizeObjectDisplay;
	private Collection collectionTarget;
	/// <summary>
	/// These three flags are set by UpdateDisplay and read by OnUpgradeButtonClick, so a click acts
	/// on the state from the last refresh.
	/// </summary>
	private bool upgradeAvailable = false;
	private bool upgradeAffordable = false;
	private bool purchaseAvailable = false;
	/// <summary>
	/// Number of stars currently drawn; UpdateStars compares Tier against it to decide whether to
	/// play the upgrade effect.
	/// </summary>
	private int displayStarCount = 0;
	
	//-----------------------------------------------------------------------------------
	//															Initialize
	//-----------------------------------------------------------------------------------
	/// <summary>
	/// Initialize with the specified collection.
	/// </summary>
	public void Initialize (Collection collection)
	{
		for (int i = 0; i < this.prizes.Length; i++) {
			this.prizes [i].Initialize (collection.get_prize_display_prefab (i));
			int index = i;
			// index is copied per iteration so each closure sells its own slot. collectionTarget
			// is read only at click time, after it is assigned further down.
			UIEventListener.Get (this.prizes [i].gameObject).onClick = delegate { this.collectionTarget.sell_trinket (index); };
		
			int tier = collection.Tier;
			// Tier can equal the requirements length once maxed: with 3 entries and Tier 3, index
			// 2 is used.
			if(tier >= collection.Data.TierRequirementsData.Length)
			{
				tier = collection.Data.TierRequirementsData.Length-1; //gets the last element
			}
			
			this.prizes [i].UpdateDisplay (collection.get_prize_count (i),
                                           collection.Data.TierRequirementsData[tier].get_required_prize_count(i),
                                           GUIPrizeSubquestItem.DisplayType.CurrentAndCompleteValue);
		}
					
        // Unlike the per-slot displays, this one is not guarded by IsInitialized, so each
        // Initialize call spawns another.
        this.lockedPrizeObjectDisplay = MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Spawn(collection.get_prize_display_prefab(0), true) as GameObject;
		ClipController clipCtrl = this.lockedPrizeObjectDisplay.GetComponent<ClipController>();
		if( clipCtrl != null )
		{
			clipCtrl.SetState(true);
		}
		this.lockedPrizeObjectDisplay.transform.SetParent (this.lockedPrizeLocation);
		this.lockedPrizeObjectDisplay.transform.reset_locals ();
		
		// Must be assigned before SetIcon, UpdateDisplay and UpdateStars, which all dereference
		// it.
		this.collectionTarget = collection;
		// The first two events belong to this collection only. The Collection static events fire
		// for every collection, and most handlers simply refresh.
		this.collectionTarget.on_prize_count_changed_event += this.on_prize_count_changed_listener;
		this.collectionTarget.on_tier_limit_unlock_event += this.on_tier_limit_unlock_listener;
		Collection.on_collection_unlocked += this.on_collection_unlocked_listener;	
		Collection.on_prize_bonus_level_changed_event += this.on_prize_bonus_level_changed_listener;
		Collection.on_prize_sold_event += this.on_prize_sold_listener;
		Collection.on_update_tier_event += this.on_update_tier_listener;
		Collection.on_prizeline_offer_changed_event += this.on_prizeline_offer_changed_listener;
		PlayerStats.on_player_resource_changed_event += this.OnPremiumCurrencyIncreaseListener;
		
		this.SetIcon();
		this.UpdateDisplay ();
		// Stars are set without the effect here, and displayStarCount is recorded so a later
		// UpdateStars(true) animates only real tier rises.
		this.UpdateStars (false);
		
		EventDelegate.Add (this.button_Upgrade.onClick, this.OnUpgradeButtonClick);
		EventDelegate.Add (this.button_Purchase.onClick, this.OnPurchaseButtonClick);
	}
	
	//-----------------------------------------------------------------------------------
	//															Update
	//-----------------------------------------------------------------------------------
	
	/// <summary>
	/// Updates the display.
	/// </summary>
	public void UpdateDisplay ()
	{
		// The description is refreshed in both locked and unlocked states.
		this.UpgradeDescription();
		
		if (this.collectionTarget.IsLocked) {
			this.gameobject_Locked.SetActive (true);
			this.gameobject_Unlocked.SetActive (false);			
			this.label_UnlockLevel.text = string.Format ("Level {0} Unlock", this.collectionTarget.UnlockLevel);
		}
		else {
			this.gameobject_Locked.SetActive (false);
			this.gameobject_Unlocked.SetActive (true);
						
			// show prizes
			int tier = this.collectionTarget.Tier;
			if(tier >= this.collectionTarget.Data.TierRequirementsData.Length)
			{
				tier = this.collectionTarget.Data.TierRequirementsData.Length-1; //gets the last element
			}
			
			PrizeManager.TierData curTierData = this.collectionTarget.Data.TierRequirementsData [tier];
			for (int i = 0; i < this.prizes.Length; i++) {
				this.prizes [i].UpdateDisplay (this.collectionTarget.get_prize_count (i),
				                               curTierData.get_required_prize_count (i),
											   GUIPrizeSubquestItem.DisplayType.CurrentAndCompleteValue,
											   this.collectionTarget.ShowNewBadge);
			}
			
			// upgrade status and cost			
			this.label_UpgradeCost.text = curTierData.PremiumUpgradeTierCost.ToString ();			
			// These three results decide which button the state chain below shows.
			this.upgradeAvailable = this.collectionTarget.is_tier_limit_increase_available();
			this.upgradeAffordable = this.collectionTarget.IsAffordable();
			this.purchaseAvailable = this.collectionTarget.IsPrizeSpawnOfferActive;
			
			sprite_newBG.gameObject.SetActive(collectionTarget.ShowNewBadge);
			sprite_newBadge.gameObject.SetActive(collectionTarget.ShowNewBadge);
			// Max means Tier has passed the last requirement entry; e.g. with 3 entries, Tier 3 is
			// max.
			bool isMax = collectionTarget.Tier >= collectionTarget.Data.TierRequirementsData.Length;
			
			go_MaxSign.SetActive(false);
			// Priority runs max, then upgradable, then purchase offer, then a greyed upgrade
			// button.
			if( isMax )
			{
				go_MaxSign.SetActive(true);
				button_Upgrade.gameObject.SetActive(false);
				button_Purchase.gameObject.SetActive(false);
			}
			else if (upgradeAvailable)
			{
				upgradeButtonFlowLightCtrl.Initialize();
				button_Upgrade.gameObject.SetActive (true);
				button_Purchase.gameObject.SetActive (false);
				
				go_ActiveUpgrade.SetActive (true);
				go_DeactiveUpgrade.SetActive (false);
				if( upgradeAffordable )
				{
					upgradeButtonFlowLightCtrl.PlayFlow();
				}
				else
				{
					// go_ActiveUpgrade ends up visible either way; only the flow light differs
					// between affordable and unaffordable.
					go_ActiveUpgrade.SetActive (false);
					upgradeButtonFlowLightCtrl.StopFlow();
					go_ActiveUpgrade.SetActive (true);
				}
			}
			else if(purchaseAvailable)
			{
				button_Upgrade.gameObject.SetActive (false);
				button_Purchase.gameObject.SetActive (true);
			}
			else
			{
				// The greyed button stays clickable; because upgradeAvailable is false here, a
				// click only shows toast "4".
				button_Upgrade.gameObject.SetActive (true);
				button_Purchase.gameObject.SetActive (false);
				
				go_ActiveUpgrade.SetActive (false);
				go_DeactiveUpgrade.SetActive (true);
			}
		}
	}
	
	/// <summary>
	/// Maps the collection's upgrade type to an icon sprite and a local y offset; unlisted types
	/// keep "skill_icon02" at 35.
	/// </summary>
	private void SetIcon ()
	{
		float uitexture_height = 35f;
		string sprite_name = "skill_icon02";
		switch(this.collectionTarget.Data.upgrade_type)
		{
			case UpgradeType.CoinDouble:
				sprite_name = "skill_icon01";
				uitexture_height = 30f;
				break;
			case UpgradeType.PrizesGiveMoreXP:
				sprite_name = "skill_icon02";
				uitexture_height = 32f;
				break;
			case UpgradeType.SpecialCoinExtraXP:
				sprite_name = "skill_icon03";
				uitexture_height = 32f;
				break;
			case UpgradeType.XPCoinExtraXP:
				sprite_name = "skill_icon04";
				uitexture_height = 32f;
				break;
			case UpgradeType.DailyQuestExtraCoin:
				sprite_name = "skill_icon05";
				uitexture_height = 30f;
				break;
			case UpgradeType.CoinsTurnIntoSilverCoins:
				sprite_name = "skill_icon06";
				uitexture_height = 31f;
				break;
			case UpgradeType.SpecialCoinAppearFrequency:
				sprite_name = "skill_icon07";
				uitexture_height = 30f;
				break;
			case UpgradeType.MegaCoinHitPower:
				sprite_name = "skill_icon08";
				uitexture_height = 35f;
				break;
			case UpgradeType.GiantCoinExtraPrize:
				sprite_name = "skill_icon09";
				uitexture_height = 30f;
				break;
			case UpgradeType.CoinShowerExtraCoin:
				sprite_name = "skill_icon10";
				uitexture_height = 27f;
				break;
			case UpgradeType.CoinWallsTimeLimit:
				sprite_name = "skill_icon11";
				uitexture_height = 30f;
				break;
			case UpgradeType.ShakePower:
				sprite_name = "skill_icon12";
				uitexture_height = 26f;
				break;
			case UpgradeType.OfflineCoinsRegenRate:
				sprite_name = "skill_icon13";
				uitexture_height = 32f;
				break;
			case UpgradeType.OnlineCoinsRegenRate:
				sprite_name = "skill_icon14";
				uitexture_height = 33f;
				break;
			case UpgradeType.CoinRegenLimit:
				sprite_name = "skill_icon15";
				uitexture_height = 33f;
				break;
			case UpgradeType.PremiumCoinAppearMoreOften:
				sprite_name = "skill_icon16";
				uitexture_height = 30f;
				break;
			case UpgradeType.MysteryBoxAppearMoreOften:
				sprite_name = "daily_q";
				uitexture_height = 27f;
				break;
			case UpgradeType.PrizeCountOnField:
				sprite_name = "skill_icon18";
				uitexture_height = 35f;
				break;
			case UpgradeType.SpecialCoinOnFieldExtra:
				sprite_name = "daily_daoJu";
				uitexture_height = 29f;
				break;
			case UpgradeType.SpecialCoinExtraCoin:
				sprite_name = "skill_icon20";
				uitexture_height = 27f;
				break;
			case UpgradeType.SilverBurst:
				sprite_name = "skill_icon21";
				uitexture_height = 30f;
				break;
			default:
				break;
		}
		
		this.sprite_Icon.spriteName = sprite_name;
		
		// Only y is replaced; x and z stay as laid out in the prefab.
		Vector3 localpos = this.sprite_Icon.transform.localPosition;
		this.sprite_Icon.transform.localPosition = new Vector3(localpos.x,uitexture_height,localpos.z);
		
		this.sprite_Icon.MakePixelPerfect();
	}
	
	/// <summary>
	/// With doFX and a Tier above the drawn count, an effect flies from the upgrade button to the
	/// newest star and fills the stars when it ends; otherwise they fill at once. Example: Tier 2
	/// with 5 stars targets star index Clamp(1, 0, 4) = 1.
	/// </summary>
	public void UpdateStars (bool doFX)
	{
		int level = this.collectionTarget.Tier;
		if (doFX && level > displayStarCount) {
			// Set before the effect finishes, so a repeated call during the animation does not
			// start a second one.
			displayStarCount = level;
			// Both endpoints are converted into scrollViewParent's local space for the effect.
			Vector3 btn_upgrade_loc = this.scrollViewParent.transform.InverseTransformPoint(this.button_Upgrade.transform.position);
			Vector3 star_loc = this.scrollViewParent.transform.InverseTransformPoint(this.stars[Mathf.Clamp(level - 1, 0, this.stars.Length - 1)].transform.position);
			this.prizeUpgradeEffect.DoPrizeUpgradeEffect(btn_upgrade_loc, star_loc, () => {
				UpdateStarsImmediately(level);
            });
			
			return;
		}
		
		UpdateStarsImmediately(level);
	}
	
	private void UpdateStarsImmediately(int level)
	{
		displayStarCount = level;

        for (int i = 0; i < this.stars.Length; i++)
        {
			// The first level stars are active: level 2 with 5 stars lights indices 0 and 1.
			this.stars[i].spriteName = (i < level)? this.activeStarSpriteName : this.deactiveStarSpriteName;
		}
	}
	
	//-----------------------------------------------------------------------------------
	//															Event
	//-----------------------------------------------------------------------------------
	private void on_prize_count_changed_listener ()
	{
		this.UpdateDisplay ();
		// Prize counts also feed the main page's count of tiers ready to unlock.
		GUIManager.MainPage.UpdateAvailableTierCount();
	}
	
	private void on_collection_unlocked_listener (string prize_line_identifier)
	{
		this.UpdateDisplay ();
	}
	
	private void on_tier_limit_unlock_listener (int tier)
	{
		this.UpdateDisplay ();
	}
	
	private void on_prize_sold_listener (int sell_value)
	{
		this.UpdateDisplay ();
	}
	
	private void on_update_tier_listener ()
	{
		this.UpdateDisplay ();
	}
	
	private void on_prizeline_offer_changed_listener()
	{
		this.UpdateDisplay();
	}
	
	public void OnPrizeCollectionPageCloseListener()
	{
		// Can run before Initialize has bound a collection; the badge is cleared before redrawing
		// so it disappears.
		if(this.collectionTarget != null)
		{
			this.collectionTarget.ShowNewBadge = false;
			this.UpdateDisplay();
		}
	}
	
	private void on_prize_bonus_level_changed_listener(string prize_line_identifier, int bonus_level_before, int bonus_level_now)
	{
		// The static event fires for every collection, so only changes to this prize line trigger
		// a redraw.
		if(this.collectionTarget.PrizeLineIdentifier == prize_line_identifier)
		{
			this.UpdateDisplay();
		}
	}
	
	// upgrade description
	private void UpgradeDescription()
	{
		// At max, final_desc uses DisplayAmounts at Tier, clamped to the last entry. Otherwise
		// upgrade_desc uses the current and next amounts, e.g. Tier 1 reads entries 1 and 2, so
		// DisplayAmounts needs at least Tier + 2 entries.
		UpgradeData data = DataManager.GetUpgradeDataByType(collectionTarget.Data.upgrade_type);
		bool isMax = collectionTarget.Tier >= collectionTarget.Data.TierRequirementsData.Length;
		
		label_Description.text = data.description;
		label_UpgradeDescription.text = isMax ? string.Format(data.final_desc,data.DisplayAmounts[(collectionTarget.Tier >= data.DisplayAmounts.Length) ? data.DisplayAmounts.Length-1 : collectionTarget.Tier]) 
								: string.Format(data.upgrade_desc,data.DisplayAmounts[collectionTarget.Tier],data.DisplayAmounts[collectionTarget.Tier+1]);
	}
	
	private void OnUpgradeButtonClick ()
	{
		// Checked before the null check, using the flag cached by the last UpdateDisplay.
		if(!this.upgradeAvailable)
		{
			MSingletonMonoBehaviour<ToastHelper>.Instance.ShowToast("4");
			return;
		}
		
		if(this.collectionTarget == null)
		{
			return;
		}
		
		if(this.collectionTarget.Tier >= this.collectionTarget.Data.TierRequirementsData.Length)
		{
			// max level unlocked
			return;
		}
		
		// The same per-tier cost that UpdateDisplay shows in label_UpgradeCost.
		int upgradeCost = this.collectionTarget.Data.TierRequirementsData[this.collectionTarget.Tier].PremiumUpgradeTierCost;
				
		if (this.upgradeAffordable)
		{
			MSingletonNormal<FlurryAnalysis>.Instance.LogCashEvent("Cash_Toys_Upgrade");
			// A negative amount deducts the cost, tagged as a tier unlock.
			MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount (PlayerResourceType.PremiumCurrency,
			                                                         -upgradeCost,
			                                                         PlayerResourceChangeType.UnlockPrizeLineTier);
			this.collectionTarget.IsPrizeSpawnOfferActive = true;
			this.collectionTarget.unlock_available_tiers ();
			if(OnUpgradeSuccessEvent != null)
			{
				OnUpgradeSuccessEvent();
			}
			// Tier is clamped to 1..entry count for the analytics event.
			MSingletonNormal<FlurryAnalysis>.Instance.LogCollectionTierEvent(this.collectionTarget.PrizeLineIdentifier, Mathf.Clamp(this.collectionTarget.Tier, 1, this.collectionTarget.Data.TierRequirementsData.Length));
			// Plays the star effect if the unlock raised Tier above the drawn count.
			UpdateStars(true);
		}
		else
		{
			// Reached when an upgrade exists but was not affordable at the last refresh.
			MSingletonMonoBehaviour<ToastHelper>.Instance.ShowToast("2");
		}
	}
	
	private void OnPurchaseButtonClick()
	{
		GUIManager.PrizeOfferDialog.Show(this.collectionTarget);
	}
	
	public void OnPremiumCurrencyIncreaseListener(PlayerResourceType resourceType, int delat, PlayerResourceChangeType changeType)
	{
		// Only premium currency changes matter, since they alter affordability.
		if(resourceType == PlayerResourceType.PremiumCurrency)
		{
			this.UpdateDisplay();
		}
	}
	
	/// <summary>
	/// Lets the star effect be triggered from the Inspector context menu.
	/// </summary>
	[ContextMenu("Debug Upgrade FX")]
	private void DebugUpgradeFX()
	{
		this.UpdateStars(true);
	}
}
