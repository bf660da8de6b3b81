/*
 * Abstract base for boosts bought with premium currency: subclasses supply a base price and an
 * effect, and this class adds sale pricing, affordability checks, a persisted activation counter
 * and the rewarded-video path. init caches cost and video availability and subscribes to video
 * events. A video purchase starts in apply_effects_with_video_watching, which hands this item to
 * IncentiveManager, and on_video_complete_listener then applies the effect and logs analytics for
 * the concrete type.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PremiumItem : MonoBehaviour
{
	/// <summary>
	/// Static, and raised once by each live item's listener, so with three items alive one currency
	/// change fires it three times.
	/// </summary>
	static public event System.Action on_premium_currency_updated_event;
	
	[SerializeField] protected string			m_identifier							= string.Empty;
	/// <summary>
	/// Null or empty means the item is valid on every machine.
	/// </summary>
	[SerializeField] private MachineNames[]		m_valid_machines						= null;
	[SerializeField] private PlayerResourceChangeType	m_player_resource_change_type	= PlayerResourceChangeType.ActivateBonusItem;
	[SerializeField] private ResourceID			m_confirmation_dialog_resource_id		= null;
	[SerializeField] private ResourceID			m_video_failed_dialog					= null;
	[SerializeField] private bool				m_can_be_on_sale						= true;
	[SerializeField] private IncentVideoPlacement placement;
	protected int m_cost;
	protected int m_base_cost;
	/// <summary>
	/// -1 means the count has not yet been read from the save; the getter loads it on first use.
	/// </summary>
	protected int m_activations_lifetime = -1;
	protected bool m_video_enabled;

	protected PremiumItem() { }
	
	public abstract int PremiumCurrencyBaseCost { get; }
	/// <summary>
	/// The key is built from the identifier, so items sharing an identifier share one saved count.
	/// </summary>
	string ActivationsLifetimeTag { get { return "PremiumItem::ActivationsLifetime" + m_identifier; } }
	string ActivationsLifetimeDebugOutput { get { return (m_identifier + ":ActivationsLifetime reached int max for m_activations_lifetime: "); } }
	public int ActivationsLifetime
	{
		get
		{
			if (m_activations_lifetime == -1)
				m_activations_lifetime = SavedDataManager.playerSave.get_int(ActivationsLifetimeTag, 0);
			return m_activations_lifetime;
		}
		set
		{
			// The assigned value is ignored and one is added, so ++ and x = x + 1 both raise the
			// count by one; those forms call the getter first, which loads the saved count. At
			// int.MaxValue the checked add throws and the count stays at int.MaxValue.
			try { m_activations_lifetime = checked(m_activations_lifetime + 1); }
			catch(System.Exception e)
			{
				m_activations_lifetime = int.MaxValue;
				Debug.Log(e.Message);
			}
			SavedDataManager.playerSave.set_int(ActivationsLifetimeTag, m_activations_lifetime);
		}
	}
	public string Identifier		{ get { return m_identifier; } }
	public PlayerResourceChangeType ChangeType { get { return m_player_resource_change_type; } }
	public virtual Dictionary<DialogParamType, object> DialogDisplayParams { get { return null; } }
	public ResourceID ConfirmationDialogResourceID	{ get { return m_confirmation_dialog_resource_id; } }
	public virtual int  PremiumCurrencyCost			{ get { 
			int cost = PremiumCurrencyBaseCost;
			// Example: base 10 at BoostSalePercentage 0.25 gives floor(7.5) = 7, and base 1 at 0.9
			// gives floor(0.1) = 0, raised to 1; at 0.25 a base of 0 or -1 also comes out as 1.
			if (m_can_be_on_sale && BonusItemsSale.Instance.IsBoostSaleActive)
			{
				cost = Mathf.FloorToInt(PremiumCurrencyBaseCost * (1-BonusItemsSale.Instance.BoostSalePercentage));
				if (cost < 1)
					cost = 1;
			}
			return  cost;
		} }
	public virtual bool IsVideoAvailable { get { return false; } }
	
	public bool is_valid_for_machine(MachineNames machine_name)
	{
		if (m_valid_machines.is_null_or_empty())
			return true;

		foreach(MachineNames valid_machine in m_valid_machines)
		{
			if (valid_machine == machine_name)
				return true;
		}
		return false;
	}

	protected virtual void Awake()
	{
		PlayerStats.on_player_resource_changed_event += on_player_resource_changed_listener;
		BonusItemsSale.on_boost_sale_changed_event += on_boost_sale_updated_listener;
	}

	protected virtual void OnDestroy()
	{
		PlayerStats.on_player_resource_changed_event -= on_player_resource_changed_listener;
	}

	public virtual bool can_activate()
	{
		return can_afford();
	}

	public virtual bool can_afford()
	{
		// A cost of zero or less counts as free and skips the balance check.
		int premium_currency_cost = PremiumCurrencyCost;
		return	premium_currency_cost <= 0 ||
				PlayerStats.Instance.HasAmount(PlayerResourceType.PremiumCurrency, premium_currency_cost);
	}

	public void on_player_resource_changed_listener(PlayerResourceType resource_type, int delta, PlayerResourceChangeType change_type)
	{
		if (resource_type != PlayerResourceType.PremiumCurrency)
			return;

		if (on_premium_currency_updated_event != null)
			on_premium_currency_updated_event();
	}
	
	void on_boost_sale_updated_listener()
	{
		update_cost();
	}

	public void apply_effects_with_video_watching()
	{
		// Without network the failure hook runs and a toast is shown, and no video is requested.
		if(!Platform.CheckNetworkAccess())
		{
			on_video_failed_listener();
			ToastHelper.Instance.ShowToast("8");
			return;
		}

		// The string id depends on the concrete subclass; the serialized placement is passed
		// alongside it.
		string placementId = "default";

		if(this is CoinShowerPremiumItem || this is CoinWallsPremiumItem || this is GiantCoinPremiumItem)
		{
			placementId = "Ads_Reward_Skill";
		}
		else if(this is FreeCoinPremiumItem || this is FreePremiumCurrencyPremiumItem)
		{
			placementId = "Ads_Reward_PushEvent";

			FlurryAnalysis.Instance.LogEventButtonEvent(this is FreeCoinPremiumItem ? "PushEvent_FreeCoinsVideo_Click" : "PushEvent_FreePremiumCurrencyVideo_Click");
		}

		IncentiveManager.Instance.show_incentivized(placement, this, placementId);
	}

	public virtual void on_video_complete_listener()
	{
		apply_effects();

		if(this is CoinShowerPremiumItem || this is CoinWallsPremiumItem || this is GiantCoinPremiumItem)
		{
			FlurryAnalysis.Instance.LogADsIncentiveSuccessEvent("Ads_Reward_SkillSuccess");

			if(this is CoinShowerPremiumItem)
			{
				FlurryAnalysis.Instance.LogEventButtonEvent("PushEvent_CoinShower_ADSuccess");
			}
			else if(this is CoinWallsPremiumItem)
			{
				FlurryAnalysis.Instance.LogEventButtonEvent("PushEvent_Wall_ADSuccess");
			}
			else if(this is GiantCoinPremiumItem)
			{
				FlurryAnalysis.Instance.LogEventButtonEvent("PushEvent_GaintCoin_ADSuccess");
			}
		}
		else if(this is FreeCoinPremiumItem || this is FreePremiumCurrencyPremiumItem)
		{
			FlurryAnalysis.Instance.LogADsIncentiveSuccessEvent("Ads_Reward_PushEventSuccess");
		}
	}

	public virtual void on_video_failed_listener() { }

	public virtual void apply_effects() { }

	public virtual void init()
	{
		// These cached values change afterwards only through update_cost, which runs when the
		// boost sale changes.
		m_cost			= PremiumCurrencyCost;
		m_base_cost	= PremiumCurrencyBaseCost;

		m_video_enabled	= IsVideoAvailable;
		IncentiveManager.on_video_available_updated_event += on_video_available_updated_listener;
		IncentiveManager.on_video_complete_event += on_video_complete_listener;
	}

	void on_boosts_button_clicked_listener()
	{
		m_video_enabled = IsVideoAvailable;
	}

	void on_video_complete_listener(IncentVideoPlacement placement)
	{
		m_video_enabled = IsVideoAvailable;
	}

	void on_video_available_updated_listener()
	{
		m_video_enabled = IsVideoAvailable;
	}

	public virtual void purchase_completed()
	{
	}

	protected virtual void update_cost()
	{
		m_base_cost = PremiumCurrencyBaseCost;
		m_cost = PremiumCurrencyCost;
	}
}
