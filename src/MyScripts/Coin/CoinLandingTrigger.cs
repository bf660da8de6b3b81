/*
 * Handles a collider entering the trigger: it skips non-coins and already-landed coins, runs
 * giant-coin effects or lets the current machine convert a basic coin, fires OnLanding activators
 * and a landing sound, then marks the coin landed and raises the static event.
 */
using UnityEngine;

/// <summary>
/// Trigger to detect when coins land
/// </summary>
public class CoinLandingTrigger : MonoBehaviour
{
    public static event System.Action<Coin> on_coin_landed_event;

    [SerializeField]
    private AudioClip coinLandingAudioClip;

    [SerializeField]
    private GameObject fx_GiantCoinLanding;

    private void OnTriggerEnter(Collider other_collider)
    {
        Coin coin = other_collider.GetComponent<Coin>();
        if (coin == null)
            return;

        // HasLanded is set below, so each coin passes this handler once; any later entry returns
        // here.
        if (coin.HasLanded)
			return;

        // Listeners receive final_coin, which the machine conversion may replace, while activators
        // and HasLanded still use the original coin.
        Coin final_coin = coin;

        if (coin.CoinType == "Giant")
        {
            MSingletonMonoBehaviour<EarthquakeSystem>.Instance.do_earthquake_effect();
            coin.do_giant_coin_landing_effects();

            GameObject fx = MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Spawn(fx_GiantCoinLanding) as GameObject;
            ParticleSystem p = fx.GetComponent<ParticleSystem>();
            // Detach the effect so it stays where the coin landed, at the coin's x and z just
            // above the floor.
            p.transform.parent = null;
            p.transform.rotation = Quaternion.identity;
            p.transform.position = new Vector3(other_collider.transform.position.x, 0.1f, other_collider.transform.position.z);
        }
        else if (coin.IsCategoryBasicCoin)
        {
            if (MachineManager.HasCurrentMachine)
            {
                final_coin = MachineManager.CurrentMachine.handle_basic_coin_landing_conversion(coin);
            }
        }

        Active.activate_all_activators(coin, Active.TriggerType.OnLanding);

        if (coin is Coin)
        {
            MachineManager.CurrentMachine.PlayCoinSound(coinLandingAudioClip, 1.0f);
        }

        coin.HasLanded = true;

        if (on_coin_landed_event != null)
            on_coin_landed_event(final_coin);
    }
}
