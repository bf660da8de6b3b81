/*
 * Replaces one basic coin on the field with a coin spawned from a given prefab. The coin is either
 * the one nearest a point or one picked at random. Both public entry points choose a target with
 * private helpers that search ItemStorage's "Coin"/"Basic" items. They then pass it to
 * convert_coin_to_special, which spawns the new coin, may destroy the old one, plays a convert
 * effect and raises on_special_coin_spawned_event. Random picks prefer coins whose x lies within
 * COIN_ON_EDGE_TX_THRESHOLD of zero.
 */
using System;
using UnityEngine;

public static class CoinConverter
{
   /// <summary>
   /// The edge search takes at most 20 steps, so with many basic coins only the 20 indices after
   /// the starting one are checked.
   /// </summary>
   private const int COIN_SEARCH_MAX_LOOP_FAILSAFE = 20;
   /// <summary>
   /// A coin counts as off the edge when the absolute value of its x is at most 0.75; a coin at x =
   /// -0.8 is on the edge.
   /// </summary>
   private const float COIN_ON_EDGE_TX_THRESHOLD = 0.75f;
    
   public static event Action<string, string, Coin.CoinSpawnType> on_special_coin_spawned_event;
   public static event Action<Coin, Coin> on_before_coin_converted_event;

   /// <summary>
   /// Walks forward from original_index, wrapping to 0 at num_coins, and returns the first coin
   /// within the x threshold. It returns null once it wraps back to the start or the failsafe runs
   /// out. For example, original 4 of 5 coins checks indices 0, 1, 2 and 3, then stops on 4.
   /// </summary>
   private static Coin find_coin_not_on_edge(int original_index, int num_coins)
   {
      int current_index = original_index;
      for (int i = 0; i < COIN_SEARCH_MAX_LOOP_FAILSAFE; ++i)
      {
         current_index++;
         if (current_index >= num_coins)
         {
            current_index = 0;
         }

         if (current_index == original_index)
         {
            break;
         }

         ItemCollectable item = ItemStorage.Instance.get_item_by_index(current_index, "Coin", "Basic");
         if (Mathf.Abs(item.transform.position.x) <= COIN_ON_EDGE_TX_THRESHOLD)
         {
            return item as Coin;
         }
      }

      return null;
   }

   /// <summary>
   /// Linear scan of every collectable on the field that keeps the nearest basic coin, or null when
   /// there is none. Because min_dist starts at 10000, a coin 10000 or more units away is never
   /// picked.
   /// </summary>
   private static Coin get_closest_coin_to_point(Vector3 point)
   {
      float min_dist = 10000.0f;
      Coin min_dist_coin = null;

      foreach(ItemCollectable coin_item in ItemStorage.Instance.CollectablesOnField)
      {
         if (coin_item == null ||
             coin_item.SystemId != "Coin" ||
             coin_item.GroupId != "Basic")
         {
            continue;
         }

            float dist = Vector3.Distance(point, coin_item.gameObject.transform.position);
         if ( dist < min_dist)
         {
            min_dist = dist;
            min_dist_coin = coin_item as Coin;
         }
      }
      return min_dist_coin;
   }

   /// <summary>
   /// Returns null when no basic coin is on the field; otherwise returns whatever
   /// convert_coin_to_special returns.
   /// </summary>
   public static Coin convert_closest_coin_to_specific_special(Vector3 point, GameObject coin_prefab,
      bool log_data, Coin.CoinSpawnType spawn_type = Coin.CoinSpawnType.Normal, int ftue_index = -1,bool destorySelf = false)
   {
      Coin closest = get_closest_coin_to_point(point);
      if (closest == null)
      {
         return null;
      }

      return convert_coin_to_special(closest, coin_prefab, log_data, spawn_type, ftue_index,destorySelf);
   }


   /// <summary>
   /// The strategy depends on the player's primary currency. At or above the balance threshold, it
   /// takes the coin nearest a random point (x in -0.75..0.75, z between a tunable lower bound and
   /// 0). Below it, it picks a random index and falls back to the edge search if that coin is on
   /// the edge.
   /// </summary>
   private static Coin get_random_coin_to_convert()
   {
      int num_coins = ItemStorage.Instance.count_items("Coin", "Basic");
      if ( num_coins == 0)
      {
         return null;
      }   

      int coin_count = PlayerStats.Instance.GetAmount (PlayerResourceType.PrimaryCurrency);
      if (coin_count >= ABVariables.GAME_BALANCE_COIN_THRESHOLD.Value)
      {
         float x = UnityEngine.Random.Range(-0.75f, COIN_ON_EDGE_TX_THRESHOLD);
         float z = UnityEngine.Random.Range(ABVariables.GAME_BALANCE_COIN_TRANSFORM_Z_LOWER_BOUND.Value, 0.0f);
         ItemCollectable item = CoinConverter.get_closest_coin_to_point(new Vector3(x, 0.0f, z));
         return item as Coin;
      }
      else
      {
         // The int overload's upper bound is exclusive, so the index runs from 0 to num_coins - 1.
         int coin_index = UnityEngine.Random.Range(0, num_coins);
         ItemCollectable item = ItemStorage.Instance.get_item_by_index(coin_index, "Coin", "Basic");

         if (item == null)
         {
            return null;
         }

         if (Mathf.Abs(item.transform.position.x) > COIN_ON_EDGE_TX_THRESHOLD)
         {
            // Can return null when no off-edge coin turns up within the search.
            return find_coin_not_on_edge(coin_index, num_coins);
         }
         else
         {
            return item as Coin;
         }
      }
   }

   public static Coin convert_random_coin_to_specific_special(GameObject coin_prefab,
      bool log_data, Coin.CoinSpawnType spawn_type = Coin.CoinSpawnType.Normal, bool destorySelf = false)
   {
      Coin random = get_random_coin_to_convert();

      if (random == null)
      {
         return null;
      }
      // ftue_index is always -1 on this path.
      return convert_coin_to_special(random, coin_prefab, log_data, spawn_type, -1, destorySelf);
   }

   /// <summary>
   /// Returns null only when coin_to_convert is null. When the prefab is null or Coin.spawn returns
   /// null, coin_to_convert itself is returned, so callers cannot assume the result is a new coin.
   /// </summary>
   public static Coin convert_coin_to_special(Coin coin_to_convert, GameObject coin_prefab,
      bool log_data, Coin.CoinSpawnType spawn_type, int ftue_index = -1, bool destorySelf = false)
   {
      if (coin_to_convert == null)
      {
         return null;
      }   

      if (coin_prefab == null)
      {
         return coin_to_convert;
      }   

      Transform src = coin_to_convert.transform;
      
      Coin converted = null;
      // With destorySelf, the new coin takes the old coin's exact position and rotation and the
      // old coin is destroyed. Otherwise the old coin stays, and the new one appears 0.5 units
      // above it with the rotation of the "SpawnTargetRandom" transform.
      if (destorySelf)
      {
          converted = Coin.spawn(coin_prefab, src.position, src.rotation, spawn_type, true, false, ftue_index);
          ItemStorage.Instance.destroy_item(coin_to_convert.gameObject);
      }
      else
      {
          Transform dst = MachineManager.CurrentMachine.get_named_transform("SpawnTargetRandom");
          converted = Coin.spawn(coin_prefab, src.position + Vector3.up * 0.5f, dst.rotation, spawn_type, true, false, ftue_index);
      }
      
      if (converted == null)
      {
         return coin_to_convert;
      }

      // The convert effect is skipped for coins whose DataID is "1010".
      if(converted.DataID != "1010")
      {
          EffectManager.Instance.PlayCoinConvertFX(coin_to_convert.transform.position);
      }

      // Subscribers get the new coin's CoinType, its GroupId and the spawn type that was passed
      // in.
      if (on_special_coin_spawned_event != null)
      {
         on_special_coin_spawned_event(converted.CoinType, converted.GroupId, spawn_type);
      }
      return converted;
   }
}
