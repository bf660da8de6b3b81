/*
 * Plays the currency-won particle bursts and their looping cloud effects. Start moves all four
 * particle systems to layer 20, records each cloud's starting gravity, emits one particle from
 * both burst systems and hides them half a second later. ActivateEffect then shows a burst sized
 * by a 0..1 fraction, along with a cloud. DeactivateLoopFX stops the clouds, raises their gravity
 * so remaining particles fall, and hides them a second later. Because ActivateEffect writes the
 * recorded gravity back, the two calls can alternate.
 */
using UnityEngine;
using System.Collections;

public class CurrencyWonEffect : MonoBehaviour
{
	[SerializeField] ParticleSystem coinsForSlot;			//동전 튀어나오는 Effect
	[SerializeField] int maxParticlesCoins;					//Coin Particle 최대치
	[SerializeField] ParticleSystem cashForSlot;			//캐시 튀어나오는 Effect
	[SerializeField] int maxParticlesCash;					//Cash Particle 최대치
	
	[SerializeField] ParticleSystem coinCloudFX;			//코인 뭉게구름 Effect
	[SerializeField] ParticleSystem cashCloudFX;			//캐시 뭉게구름 Effect
	
	/// <summary>
	/// Gravity recorded in Start. DeactivateLoopFX multiplies the live value by 10, and
	/// ActivateEffect writes this value back.
	/// </summary>
	float originalCoinCloudGravity;
	float originalCashCloudGraviry;	
	
	IEnumerator Start()
	{
		NGUITools.SetLayer(coinsForSlot.gameObject, 20);
		NGUITools.SetLayer(cashForSlot.gameObject, 20);
		NGUITools.SetLayer(coinCloudFX.gameObject, 20);
		NGUITools.SetLayer(cashCloudFX.gameObject, 20);
		
		
		originalCoinCloudGravity = coinCloudFX.gravityModifier;
		originalCashCloudGraviry = cashCloudFX.gravityModifier;
		
		coinsForSlot.gameObject.SetActive(true);
		coinsForSlot.Emit(1);
		
		cashForSlot.gameObject.SetActive(true);
		cashForSlot.Emit(1);
				
		yield return new WaitForSeconds(0.5f);
		
		cashForSlot.gameObject.SetActive(false);
		coinsForSlot.gameObject.SetActive(false);
				
		
	}
	
	//돈이 날라가는 Effect
	public void ActivateEffect(float percentOfParticels, CurrencyWonType type, float x = 0, float y = 0)
	{
		switch (type)
		{
		case CurrencyWonType.Coin: 
			if (coinsForSlot != null)
			{
				coinsForSlot.gameObject.SetActive(true);
				coinsForSlot.transform.localPosition = new Vector3(x, y, coinsForSlot.transform.localPosition.z);
				// The count scales the per-type maximum: maxParticlesCoins 50 with
				// percentOfParticels 0.3 emits RoundToInt(15) = 15 coins.
				coinsForSlot.Emit(Mathf.RoundToInt(maxParticlesCoins * percentOfParticels));
				
				coinCloudFX.gameObject.SetActive(true);
				coinCloudFX.gravityModifier = originalCoinCloudGravity;
				coinCloudFX.Play();				
			}		
		break;
	
		case CurrencyWonType.Cash: 			
			if (cashForSlot != null)
			{
				cashForSlot.gameObject.SetActive(true);
				cashForSlot.transform.localPosition = new Vector3(x, y, cashForSlot.transform.localPosition.z);
				cashForSlot.Emit(Mathf.RoundToInt(maxParticlesCash * percentOfParticels));			

				cashCloudFX.gameObject.SetActive(true);
				// Resets gravity to the value recorded from the coin cloud in Start, undoing the
				// tenfold value DeactivateLoopFX leaves behind.
				cashCloudFX.gravityModifier = originalCoinCloudGravity;
				cashCloudFX.Play();		
			}		
		break;
		}
	}
	
	//뭉게구름 멈추기
	public void DeactivateLoopFX()
	{
		if (cashCloudFX.gameObject.activeInHierarchy)
		{
			cashCloudFX.Stop();
			// Stop ends emission only. Raising gravity, e.g. from 0.5 to 5, drags the particles
			// already alive downward before the delayed SetActive(false) hides the object.
			cashCloudFX.gravityModifier = originalCoinCloudGravity * 10;
			MonoBehaviourProxy.ExecuteAfterDelay(1f, () => {
				cashCloudFX.gameObject.SetActive(false);
			});
		}
		
		if (coinCloudFX.gameObject.activeInHierarchy)
		{
			coinCloudFX.Stop();
			coinCloudFX.gravityModifier = originalCoinCloudGravity * 10;
			
			MonoBehaviourProxy.ExecuteAfterDelay(1f, () => {
				coinCloudFX.gameObject.SetActive(false);
			});
		}
	}
}
