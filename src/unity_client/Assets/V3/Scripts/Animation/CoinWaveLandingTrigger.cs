/*
 * Marks a Coin as landed the first time it enters this trigger. For coins whose DataID is "1005",
 * it also plays the serialized landing clip through the current machine.
 */
using UnityEngine;

public class CoinWaveLandingTrigger : MonoBehaviour
{
    [SerializeField] AudioClip coinLandingAudioClip;

    void OnTriggerEnter(Collider other_collider)
    {
        Coin l_coin = other_collider.GetComponent<Coin>();

        if (l_coin == null)
        {
            return;
        }

        // Coins that have already landed return early, so entering the trigger again neither
        // replays the sound nor rewrites the flag.
        if (l_coin.HasLanded)
        {
            return;
        }

        if (l_coin.DataID == "1005")
        {
            //Do Special Audio if the landed coin is special
            MachineManager.CurrentMachine.PlayCoinSound(coinLandingAudioClip, 1f);
        }

        l_coin.HasLanded = true;
    }
}
