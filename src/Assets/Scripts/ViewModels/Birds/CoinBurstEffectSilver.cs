/*
 * Turns random basic coins into silver coins one at a time, 0.2 seconds apart, as many times as
 * the SilverBurst upgrade value. destorySelf is passed as true, so each silver coin replaces the
 * original at the same position.
 */
using System.Collections;
using UnityEngine;

public class CoinBurstEffectSilver : MSingletonNormal<CoinBurstEffectSilver>, IItemBurstEffect
{
   private const int NUM_OF_SPARKLE_SILVER_COINS_FROM_LEVEL_BONUS = 3;
   private const float TIME_BETWEEN_SILVER_COIN_SPAWNS_FROM_SILVER_BURST = 0.2f;

   public IEnumerator burst_spawn_coroutine()
   {
		int count = 0;
		// The limit is re-read on every pass, so a change to the upgrade during the burst changes
		// how many coins convert.
		while (count < Progression.Instance.GetUpgradePropertyByType (UpgradeType.SilverBurst)) 
		{
			GameObject silver_coin_prefab = MachineManager.CurrentMachine.get_coin_prefab_from_type 
				 ("Silver").gameObject;
			// log_data is true only for the first three conversions, when count is 0, 1 or 2.
			CoinConverter.convert_random_coin_to_specific_special( silver_coin_prefab, (count < NUM_OF_SPARKLE_SILVER_COINS_FROM_LEVEL_BONUS), 
				Coin.CoinSpawnType.BurstEffect, true );
			 yield return new WaitForSeconds( TIME_BETWEEN_SILVER_COIN_SPAWNS_FROM_SILVER_BURST );
			count++;
		}
   }
}
