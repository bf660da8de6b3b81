/*
 * Turns coin collections into progress toward a special coin. Each coin collected in the main GUI
 * mode extends a streak, stamps the time and requests a popup sized to the streak. Update closes
 * the streak once a second passes with no new coin, adding a table-based amount scaled by the
 * timed boost factor to BonusCounter. When BonusCounter reaches its requirement it resets to 0 and
 * on_spawn_special_event fires. Every time the counter is set, it is saved and shown on the
 * machine's indicator.
 */
using System;
using UnityEngine;
using SelveVioHelpers;

public class CoinBonusSystem : Module<CoinBonusSystem>
{
    public int BonusCounter
    {
        get
        {
            return this.m_bonus_counter;
        }
        set
        {
            this.m_bonus_counter = value;

            // Only the indicator value is clamped, not the stored counter; for example, 20 of 40
            // shows 0.5 and 60 of 40 shows 1.
            var ratio = Mathf.Clamp01((float)this.m_bonus_counter / (float)this.BonusCounterRequirement);

            MachineManager.CurrentMachine.SpecialCoinIndicator.UpdateProgressIndicator(ratio);
            SavedDataManager.playerSave.bonusCounter = value;
        }
    }

    private int BonusCounterRequirement
    {
        get
        {
            // Until a prize has spawned once, the requirement is a fixed 40; after that it comes
            // from the upgrade property, truncated to int.
            if (MSingletonMonoBehaviour<PrizeManager>.Instance.HasSpawnedBefore)
                return (int)MSingletonMonoBehaviour<Progression>.Instance.GetUpgradePropertyByType(UpgradeType.SpecialCoinAppearFrequency);
            else
                return 40;
        }
    }

    public static event Action on_spawn_special_event = null;
    public static event Action on_silver_bonus_event = null;
    public static event Action<int> on_multicoin_bonus_event = null;
    public static event Action OnCoinAttackEvent;
    protected override void AttemptToInitialize()
    {
        base.AttemptToInitialize();
        PrizeManager.on_prize_spawned_event += this.on_prize_spawned_listener;
        CoinManager.on_coin_collected_event += coin_collected_listener;
        
        s_timed_boost_bonus_mode = (TimedBoostBonusMode)BoostManager.get_timed_boost(BoostType.TimedBoostBonusMode);

        PopupManager.on_popup_animation_done_event += this.popup_animation_done_listener;
        // Restoring the saved counter goes through the setter, so the indicator updates at start;
        // CurrentMachine must already exist at this point.
        BonusCounter = SavedDataManager.playerSave.bonusCounter;
    }

    private void coin_collected_listener(Coin coin, int coins_earned, bool rescued_from_gutter)
    {
        // Coins collected outside the main GUI mode do not count toward streaks.
        if (GUIManager.CurrentGUIMode != GUIMode.Main) { return; }
        this.track_coin_collection_for_bonus(coin);
    }

    private void Update()
    {
        if (!MachineManager.HasCurrentMachine) { return; }
        // A streak closes only after more than one second without a collection; coins that arrive
        // closer together keep adding to the same streak.
        if (this.m_coins_collected_since_last_bonus > 0 && Time.time - this.m_time_of_last_coin_bonus > 1f)
        {
            this.increment_bonus_counter(this.m_coins_collected_since_last_bonus);
            // Streaks of four or more coins also raise OnCoinAttackEvent.
            if (this.m_coins_collected_since_last_bonus > 3 && CoinBonusSystem.OnCoinAttackEvent != null)
            {
                CoinBonusSystem.OnCoinAttackEvent();
            }
            this.m_coins_collected_since_last_bonus = 0;
        }
    }

    private void increment_bonus_counter(int count)
    {
        // Counts are capped at index 6, the last table entry, so ten coins score the same as six.
        count = Mathf.Clamp(count, 0, CoinBonusSystem.MULTICOIN_BONUS_INCREMENTS.Length - 1);

        int num;
        // With a ride piece on the board the smaller table is used; for example, 3 coins give 25
        // instead of 36.
        if (MSingletonMonoBehaviour<ItemStorage>.Instance.IsRidePieceOnBoard)
        {
            num = CoinBonusSystem.RIDE_PIECE_MULTICOIN_BONUS_INCREMENTS[count];
        }
        else
        {
            num = CoinBonusSystem.MULTICOIN_BONUS_INCREMENTS[count];
        }
        // Example: 4 coins with no ride piece and a factor of 1.0 give 50; a factor of 1.5 gives
        // 75.
        this.BonusCounter += (int)Mathf.Round((float)num * s_timed_boost_bonus_mode.ActiveFactorSpecialPoints);
        if (count > 3 && CoinBonusSystem.on_silver_bonus_event != null)
        {
            CoinBonusSystem.on_silver_bonus_event();
        }
        // Any excess over the requirement is dropped: a counter of 30 plus 23 reaches 53, which
        // meets 40, so it goes back to 0.
        if (this.BonusCounter >= this.BonusCounterRequirement)
        {
            this.BonusCounter = 0;
            if (CoinBonusSystem.on_spawn_special_event != null)
            {
                CoinBonusSystem.on_spawn_special_event();
            }
        }


        
    }

    public void on_prize_spawned_listener(string prize_name, PrizeManager.PrizeSpawnType spawn_type, int ftue_index)
    {
        
    }

    private void track_coin_collection_for_bonus(Coin coin)
    {
        this.m_time_of_last_coin_bonus = Time.time;
        this.m_coins_collected_since_last_bonus++;
        this.play_coin_bonus(this.m_coins_collected_since_last_bonus, coin);
    }

    /// <summary>
    /// A single coin shows a popup only if it is a basic coin; 2 and 3 coins have their own popups,
    /// and 4 or more show CoinAttack. on_multicoin_bonus_event fires on every collection once the
    /// streak is above 1.
    /// </summary>
    private void play_coin_bonus(int count, Coin coin)
    {
        if (GUIManager.CurrentGUIMode != GUIMode.Main) { return; }
        if (count > 0)
        {
            if (count == 1)
            {
                if (coin.IsCategoryBasicCoin)
                {
                    MSingletonMonoBehaviour<PopupManager>.Instance.request_popup(true, PopupManager.PopupLocations.BottomRight, "SingleCoin", "OriginalMachine", null, 0);
                }
            }
            else if (count == 2)
            {
                MSingletonMonoBehaviour<PopupManager>.Instance.request_popup(true, PopupManager.PopupLocations.BottomRight, "DoubleCoin", "OriginalMachine", null, 0);
            }
            else if (count == 3)
            {
                MSingletonMonoBehaviour<PopupManager>.Instance.request_popup(true, PopupManager.PopupLocations.BottomRight, "TripleCoin", "OriginalMachine", null, 0);
            }
            else
            {
                MSingletonMonoBehaviour<PopupManager>.Instance.request_popup(true, PopupManager.PopupLocations.BottomRight, "CoinAttack", "OriginalMachine", null, 0);
            }
            
            if (count > 1 && CoinBonusSystem.on_multicoin_bonus_event != null)
            {
                CoinBonusSystem.on_multicoin_bonus_event(count);
            }
        }
    }

    private void popup_animation_done_listener(string type)
    {
        // When a CoinAttack popup finishes animating, the coin attack tutorial is shown unless it
        // has already been shown.
        if (type == "CoinAttack" && !MSingletonMonoBehaviour<TutorialManager>.Instance.get_has_been_shown(TutorialManager.CoinAttackTutorial))
        {
            MSingletonMonoBehaviour<TutorialManager>.Instance.show_tutorial(TutorialManager.CoinAttackTutorial);
        }
    }

    private int m_bonus_counter;

    [SerializeField]
    private AudioSource popupAudio;

    /// <summary>
    /// Bonus points per streak length, indexed by coin count from 0 to 6.
    /// </summary>
    private static readonly int[] MULTICOIN_BONUS_INCREMENTS = new int[]
    {
        0, 11, 23, 36, 50, 65, 81
    };

    private static readonly int[] RIDE_PIECE_MULTICOIN_BONUS_INCREMENTS = new int[]
    {
        0, 7, 16, 25, 35, 45, 56
    };

    /// <summary>
    /// Static reference to the timed boost, fetched in AttemptToInitialize and used to scale each
    /// increment.
    /// </summary>
    private static TimedBoostBonusMode s_timed_boost_bonus_mode;

    /// <summary>
    /// Time of the latest coin in the current streak, compared against Time.time in Update.
    /// </summary>
    private float m_time_of_last_coin_bonus;

    /// <summary>
    /// Coins in the current streak; 0 means no streak is pending.
    /// </summary>
    private int m_coins_collected_since_last_bonus;
}
