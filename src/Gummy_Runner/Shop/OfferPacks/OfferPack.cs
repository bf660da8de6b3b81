using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Base for shop offer packs: it keeps a per-type reset date and a purchased flag in the player
/// save. Subclasses decide how payment happens and then call GiveReward, which writes both values,
/// raises the success event and grants the configured resources.
/// </summary>
public abstract class OfferPack : MonoBehaviour
{
    [Serializable]
    public class OfferPackReward
    {
        public PlayerResourceType rewardType;
        public int amount;
    }

    public event Action OnPurchaseSuccessEvent;

    public DateTime ResetDate { get; private set; }

    [SerializeField]
    private OfferPackType offerPackType;

    public OfferPackType Type
    {
        get
        {
            return offerPackType;
        }
    }

    [SerializeField]
    private int resetTime;
    [SerializeField]
    protected List<OfferPackReward> rewards;

    private bool isPurchasedToday;

    public virtual void Init()
    {
        // Saved state is keyed by Type, so two packs with the same OfferPackType share one reset
        // date and one purchased flag.
        ResetDate = SavedDataManager.playerSave.get_date(string.Format("OfferPack::{0}::ResetDate", Type), DateTime.MinValue);
        isPurchasedToday = SavedDataManager.playerSave.get_bool(string.Format("OfferPack::{0}::IsPurchasedToday", Type), false);
    }

    public virtual void LaunchPurchase()
    {

    }

    protected virtual void GiveReward()
    {
        // resetTime is in hours; with 24, IsAvailable turns true again one day after purchase.
        ResetDate = DateTime.Now + TimeSpan.FromHours(resetTime);
        SavedDataManager.playerSave.set_date(string.Format("OfferPack::{0}::ResetDate", Type), ResetDate);
        isPurchasedToday = true;
        SavedDataManager.playerSave.set_bool(string.Format("OfferPack::{0}::IsPurchasedToday", Type), isPurchasedToday);
        if (OnPurchaseSuccessEvent != null)
        {
            // Listeners are notified before the resources are added.
            OnPurchaseSuccessEvent();
        }
        for (int i = 0; i < rewards.Count; i++)
        {
            PlayerStats.Instance.AddAmount(rewards[i].rewardType, rewards[i].amount, PlayerResourceChangeType.OfferPack, null);
        }
    }

    public bool IsAvailable()
    {
        // True when the reset date has passed or the pack has never been bought.
        return DateTime.Now >= ResetDate || isPurchasedToday == false;
    }
}
