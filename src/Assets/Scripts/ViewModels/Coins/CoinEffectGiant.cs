/*
 * Extra rewards tied to giant coins. apply rolls a chance from the GiantCoinExtraPrize upgrade, or
 * always succeeds in test mode, and on success spawns a random Prize or Treasure prize line.
 * spawn_coins_after_earthquake starts a coroutine that drops ExtraCoinsAfterGiantBonus default
 * coins 0.25 s apart at random x. Its key is queued so closing the machine stops it;
 * AttemptToInitialize subscribes to that close event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinEffectGiant : Module<CoinEffectGiant>
{
   private const float GIANT_COIN_SPAWN_OBJECT_INTERVAL_IN_SEC    = 0.25f;

   private static readonly Vector2[] BONUS_COINS_FROM_GIANT_COIN_OFFSETS = new Vector2[]
   {
      new Vector2( -0.45f, 0.1f),
      new Vector2( 0.45f, 0.1f ),
      new Vector2( 0f,0.1f)
   };
        
   [SerializeField] private GameObject m_fx_for_giant_coin_bonus_coins;
   private Queue<string> m_coroutine_queue = new Queue<string>();
        
   // gives each coroutine consumer a unique way to identify themselves
   private static uint s_coroutine_counter = 0;
   /// <summary>
   /// The postfix increment returns the value before incrementing, so the first key ends in 0. The
   /// counter is static, so it is shared by every instance.
   /// </summary>
   private static uint AutoIncrementCoroutineCounter
   {
      get
      {
         return s_coroutine_counter++;
      }
   }
   protected override void AttemptToInitialize()
   {
      base.AttemptToInitialize();
      MachineManager.onMachineCloseEvent += on_machine_close_listener;
   }

   public void apply()
   {
      // In test mode the chance roll is skipped by short-circuit evaluation. The flags combine
      // Prize and Treasure as allowed prize line types.
      if (AppMain.Instance.testMode || Utility.get_random_chance_from_0_to_1(MSingletonMonoBehaviour<Progression>.Instance.GetUpgradePropertyByType(UpgradeType.GiantCoinExtraPrize)))
      {
         // reward the player with chance to drop prizeline
         var prize_line = PrizeManager.Instance.spawn_random_prize(MachineManager.CurrentMachineIdentifier, PrizeManager.PrizeSpawnType.GiantCoinPrizeLineBonus,
             PrizeLineType.Prize | PrizeLineType.Treasure);
      }
   }

   private void spawn_bonus_special_coins_from_giant_coin(List<GameObject> spawned_coins_out)
   {
   }

   #region Public Methods

   public void spawn_coins_after_earthquake()
   {
      if (!MachineManager.HasCurrentMachine)
      {
         return;
      }

      int bonus_coins = Progression.Instance.ExtraCoinsAfterGiantBonus;
      // y and z are fixed for every bonus coin; only x is re-randomized per coin.
      Vector3 spawn_location = new Vector3(-1.0f, 1.5f, 1.4f);
      string coroutine_key = "spawn_extra_bonus_coins_coroutine" + AutoIncrementCoroutineCounter;
      m_coroutine_queue.Enqueue(coroutine_key);
      CoroutineManager.Instance.start_coroutine(this, 
         coroutine_key, 
         spawn_extra_bonus_coins_coroutine(bonus_coins, spawn_location));
   }

   #endregion


   /// <summary>
   /// The wait comes before each coin, so 3 coins finish after 0.75 s. With zero or negative
   /// bonus_coins, no coin spawns and the key is dequeued at once. spawn_location is a struct copy,
   /// so changing x here does not affect the caller.
   /// </summary>
   private IEnumerator spawn_extra_bonus_coins_coroutine(int bonus_coins, Vector3 spawn_location)
   {
      for (int i = 0; i < bonus_coins; i++)
      {
         yield return new WaitForSeconds(GIANT_COIN_SPAWN_OBJECT_INTERVAL_IN_SEC);
         spawn_location.x = UnityEngine.Random.Range(-1f, 1f);
         spawn_coin_at_location(spawn_location);
      }
      // Dequeues the oldest key, not necessarily this coroutine's own.
      m_coroutine_queue.Dequeue();
   }

   private void spawn_coin_at_location(Vector3 spawn_location)
   {
      Coin coin = Coin.spawn(MachineManager.CurrentMachine.get_default_coin_prefab(),
         spawn_location, 
         MachineManager.CurrentMachine.get_named_transform("ItemSpawnTransform").rotation,
         Coin.CoinSpawnType.GiantCoinBonus);

      if (coin != null)
      {
         // arrive_from_shower is called only when Coin.spawn returned a coin.
         coin.arrive_from_shower();
      }
   }

   /// <summary>
   /// Stops every queued bonus coin coroutine and empties the queue, so no further coins drop after
   /// the machine closes.
   /// </summary>
   private void on_machine_close_listener()
   {
      while(m_coroutine_queue.Count > 0)
      {
         string coroutine_key = m_coroutine_queue.Dequeue();
         CoroutineManager.Instance.stop_coroutine(this, coroutine_key);
      }
   }
}
