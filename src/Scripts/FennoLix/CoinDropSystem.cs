/*
 * Handles a player's drop request for the current machine. drop_coin turns on accelerometer shake
 * and calls the machine's pause(false, true). It then compares the saved primary currency with the
 * default coin prefab's CostToDrop, and either spends the cost and spawns a coin at the touch
 * point or raises the out-of-coins flag, dialog and event. Spending the last coin opens a
 * one-second window in which the not-enough-coins dialog is held back. A currency listener clears
 * the out-of-coins flag once the balance is positive again.
 */
using UnityEngine;
using System.Collections;
using System;


public class CoinDropSystem : Module<CoinDropSystem> {
    private enum CanDropCoinResult {
        CanDropNormalCoin,
        CanDropGiftCoin,
        NoCoins,
        NoDropIndicators,
    }

    public static event Action<Coin> coin_drop_event;
    public static event Action on_out_of_coins_event;

    private bool m_show_out_of_coins_dialog_cooldown_period_active = false;
    /// <summary>
    /// Static, so all readers share one flag; it is set when a drop fails for lack of coins and
    /// cleared by the currency listener.
    /// </summary>
    private static bool s_out_of_coins_effect_active = false;
    public static bool OutOfCoinsEffectActive
    {
        get { return s_out_of_coins_effect_active; }
        private set { s_out_of_coins_effect_active = value; }
    }

    private static bool s_out_of_drops_effect_active = false;
    public static bool OutOfDropsEffectActive
    {
        get { return s_out_of_drops_effect_active; }
        private set { s_out_of_drops_effect_active = value; }
    }

    private static readonly Vector3 COIN_DROP_OFFSET = new Vector3(0.0f, 0.75f, 0.0f);

    protected override void AttemptToInitialize()
    {
        base.AttemptToInitialize();

        PlayerStats.on_player_resource_changed_event += on_player_resource_changed_listener;
    }

    private void on_player_resource_changed_listener(PlayerResourceType resource_type, int delta, PlayerResourceChangeType change_type)
    {
        // Only primary currency matters; the flag is cleared when the balance is above zero, and
        // this listener never sets it.
        if (resource_type != PlayerResourceType.PrimaryCurrency) return;

        // Coin era code
        if (PlayerStats.Instance.GetAmount(PlayerResourceType.PrimaryCurrency) > 0) {
            OutOfCoinsEffectActive = false;
        }
    }



    private void on_before_coin_drop() {
        ShakeSystem.Instance.ShakeViaAccelerometerEnabled = true;
        // Runs before the affordability check, so a failed drop also turns shake on and calls
        // pause.
        MachineManager.CurrentMachine.pause(false, true);
    }



    private void on_no_coins_left_for_player_to_drop() {
        OutOfCoinsEffectActive = true;
        // The dialog is held back during the cooldown after the last coin was spent or while a
        // tutorial is showing; the event fires regardless.
        if (!m_show_out_of_coins_dialog_cooldown_period_active && !TutorialManager.Instance.IsTutorialShowing) {
            GUIManager.NotEnoughCoinDialog.Show();
        }

        if (on_out_of_coins_event != null) {
            on_out_of_coins_event();
        }
    }



    private void on_player_consumed_all_coins() {
        StartCoroutine(start_out_of_coins_temporary_status_coroutine());
    }



    private bool should_drop_gold_coin_w_box() {
        // Uses the same 0 to 99 roll as Coin.spawn: a BoxColliderDropChance of 20 passes for 21 of
        // the 100 values, and a chance of 99 or more always passes.
        return UnityEngine.Random.Range(0, 100) <= MachineManager.CurrentMachine.BoxColliderDropChance;
    }



    private IEnumerator start_out_of_coins_temporary_status_coroutine() {
		m_show_out_of_coins_dialog_cooldown_period_active = true;

		yield return new WaitForSeconds(1.0f);

		m_show_out_of_coins_dialog_cooldown_period_active = false;
	}



    /// <summary>
    /// Example: a balance of 0 with a cost of 1 returns NoCoins; a balance equal to the cost is
    /// allowed and leaves exactly 0.
    /// </summary>
    private CanDropCoinResult can_user_drop_coin(Vector3 hit_position_vector3, int cost_to_drop) {
       
        // Coin era code
        if (SavedDataManager.playerCoreData.primaryCurrencyAmount < cost_to_drop) {
            return CanDropCoinResult.NoCoins;
		}

        return CanDropCoinResult.CanDropNormalCoin;
    }



    public void drop_coin(Vector3 hit_position_vector) {
        if (!MachineManager.HasCurrentMachine) {
            return;
        }

        on_before_coin_drop();

        GameObject coin_prefab = MachineManager.CurrentMachine.get_default_coin_prefab();
        Coin coin_script = coin_prefab.GetComponent<Coin>();

        CanDropCoinResult can_drop_result = can_user_drop_coin(hit_position_vector, coin_script.CostToDrop);
        switch (can_drop_result) {
            case CanDropCoinResult.NoDropIndicators: {
                OutOfDropsEffectActive = true;
                break;
            }

            case CanDropCoinResult.NoCoins: {
                on_no_coins_left_for_player_to_drop();
                break;
            }

            case CanDropCoinResult.CanDropNormalCoin: {
                if( AppMain.Instance.turnOnStatistic )
                {
                    PerformanceTracker.Instance.coinDropCount ++;
                }

                consume_gold_coin(coin_script.CostToDrop);

                bool has_box_collider = should_drop_gold_coin_w_box();
                // Spawns 0.75 above the hit point with the rotation of the machine's
                // "ItemSpawnTransform", then adds a random turn around the vertical axis; the
                // collider is forced so Coin.spawn does not roll its own.
                Coin newCoin = Coin.spawn(coin_prefab,
                                   hit_position_vector + COIN_DROP_OFFSET,
                                   MachineManager.CurrentMachine.get_named_transform("ItemSpawnTransform").rotation,
                                   Coin.CoinSpawnType.Normal,
                                   force_box_collider: has_box_collider);
                newCoin.gameObject.transform.Rotate(0.0f, UnityEngine.Random.Range(0.0f, 360f), 0.0f);

                if (coin_drop_event != null) {
                    coin_drop_event(newCoin);
                }

                break;
            }

            default: {
                break;
            }
        }
    }


    
    private void consume_gold_coin(int coin_cost) {

        PlayerStats.Instance.AddAmount(PlayerResourceType.PrimaryCurrency, -coin_cost, PlayerResourceChangeType.CoinDrop);

        // Only an exact zero counts, so the spend that empties the balance starts the dialog
        // cooldown and increments the persistent counter.
        if (SavedDataManager.playerCoreData.primaryCurrencyAmount == 0) {
            on_player_consumed_all_coins();
            PlayerConsumeAllGoldCounter ++;
		}
    }

    public int PlayerConsumeAllGoldCounter{
        // Stored in PlayerPrefs under "NoCoin::Counter", so it persists across sessions; it
        // defaults to 0.
        get{return PlayerPrefs.GetInt("NoCoin::Counter", 0);}
        set{PlayerPrefs.SetInt("NoCoin::Counter", value);}
    }
}
