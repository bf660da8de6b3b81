/*
 * Drops giant coins into the current machine in two delayed stages. apply waits 0.25 s and then
 * calls apply_immediately. apply_immediately waits 1 s, spawns a giant coin at
 * "GiantItemSpawnTransform", pushes it along z, and 0.1 s later adds speed and a random spin. Each
 * coroutine key is queued so on_machine_close_listener can stop whatever is still pending; init
 * must be called to subscribe to that close event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinEffectDropGiant : MSingletonNormal<CoinEffectDropGiant>
{
   private const float GIANT_COIN_SPAWN_INITIAL_TZ_VELOCITY      = 1.1f;
   private const float GIANT_COIN_SPAWN_INITIAL_VELOCITY_DURATION = 0.1f;
   private const float GIANT_COIN_SPAWN_SPEED_BOOST               = 0.2f;
   private const float GIANT_COIN_SPAWN_ANGULAR_VELOCITY          = 30.0f;
   private const float GIANT_COIN_SPAWN_SFX_DELAY                 = 1.0f;
   private const float GIANT_COIN_SPAWN_SFX_DELAY_IPHONE          = 1.6f;
   private const float GIANT_COIN_SPAWN_DELAY                     = 0.25f;

   public static event Action OnDropGaintCoinApplyEvent;

   /// <summary>
   /// Shared by both stages, so every coroutine key is distinct.
   /// </summary>
   private uint m_coroutine_counter = 0;
   private Queue<string> m_apply_coroutine_queue = new Queue<string>();
   private Queue<string> m_apply_immediately_coroutine_queue = new Queue<string>();

   public void init()
   {
      MachineManager.onMachineCloseEvent += on_machine_close_listener;
   }

   public void apply()
   {
        if (AppMain.Instance.turnOnStatistic)
        {
            PerformanceTracker.Instance.giantCoinCount += 1;
        }

        m_coroutine_counter++;
      string coroutine_key = "drop_giant_coin_coroutine" + m_coroutine_counter;
      m_apply_coroutine_queue.Enqueue(coroutine_key);
      // The coroutine is given the queue itself and dequeues the oldest key when it ends. Every
      // drop coroutine waits the same 0.25 s, so the oldest key is the one finishing.
      CoroutineManager.Instance.start_coroutine(this, coroutine_key, drop_giant_coin_coroutine(m_apply_coroutine_queue));

        // Fires as soon as apply is called, before the coin actually spawns.
        if (OnDropGaintCoinApplyEvent != null)
        {
            OnDropGaintCoinApplyEvent.Invoke();
        }
   }

   private IEnumerator drop_giant_coin_coroutine(Queue<string> coroutine_queue)
   {
      yield return new WaitForSeconds(GIANT_COIN_SPAWN_DELAY);
      apply_immediately();
      coroutine_queue.Dequeue();
   }

    //-----------------------
    // Use in other module
    //-----------------------
    public void apply_immediately()
    {
        // just back in case it's invoked outside of the machine view
        if (!MachineManager.HasCurrentMachine)
        {
            return;
        }

        m_coroutine_counter++;
        string coroutine_key = "spawn_giant_coin_coroutine" + m_coroutine_counter;
        m_apply_immediately_coroutine_queue.Enqueue(coroutine_key);
        CoroutineManager.Instance.start_coroutine(this, coroutine_key, 
            spawn_giant_coin_coroutine(m_apply_immediately_coroutine_queue));
    }

   private IEnumerator spawn_giant_coin_coroutine(Queue<string> coroutine_queue)
   {
      GameObject prefab_giant = MachineManager.CurrentMachine.get_coin_prefab_from_type 
         ("Giant").gameObject;

      if (prefab_giant == null)
      {
          coroutine_queue.Dequeue();
         yield break;
      }

      // The coin spawns only after this 1 second wait.
      yield return new WaitForSeconds(GIANT_COIN_SPAWN_SFX_DELAY);

      Transform dst = MachineManager.CurrentMachine.get_named_transform ("GiantItemSpawnTransform");

      Coin cont  = Coin.spawn(prefab_giant, dst.position, dst.rotation);

      if (cont == null)
      {
          coroutine_queue.Dequeue();
         yield break;
      }   

      Rigidbody rb_cont = cont.GetComponent<Rigidbody>();
      Vector3 vel       = rb_cont.velocity;
      // Only the z component is overwritten; the rigidbody's x and y velocity are kept.
      vel.z = GIANT_COIN_SPAWN_INITIAL_TZ_VELOCITY;
      rb_cont.velocity = vel;
        
      yield return new WaitForSeconds(GIANT_COIN_SPAWN_INITIAL_VELOCITY_DURATION);

      // Unity's overloaded == null is true for destroyed objects, so this skips the boost if the
      // coin was removed during the 0.1 s wait.
      if (rb_cont != null)
      {
         vel = rb_cont.velocity;
         vel.z += GIANT_COIN_SPAWN_SPEED_BOOST;
         rb_cont.velocity = vel;

         Vector3 angularVelocity  = rb_cont.angularVelocity;
         // The int Random.Range(0, 2) returns 0 or 1, so the spin about z is +30 or -30 with equal
         // chance.
         angularVelocity.z = UnityEngine.Random.Range(0, 2) != 0 ? -GIANT_COIN_SPAWN_ANGULAR_VELOCITY 
            : GIANT_COIN_SPAWN_ANGULAR_VELOCITY;
         rb_cont.angularVelocity = angularVelocity;
      }

      coroutine_queue.Dequeue();
   }


    /// <summary>
    /// Stops every coroutine still queued in both stages and empties the queues. A stopped drop
    /// coroutine therefore never reaches apply_immediately.
    /// </summary>
    private void on_machine_close_listener()
    {
        while(m_apply_coroutine_queue.Count > 0)
        {
            string coroutine_key = m_apply_coroutine_queue.Dequeue();
            CoroutineManager.Instance.stop_coroutine(this, coroutine_key);
        }

        while(m_apply_immediately_coroutine_queue.Count > 0)
        {
            string coroutine_key = m_apply_immediately_coroutine_queue.Dequeue();
            CoroutineManager.Instance.stop_coroutine(this, coroutine_key);
        }
    }
}
