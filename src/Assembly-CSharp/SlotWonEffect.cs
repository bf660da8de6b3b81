/*
 * Drives the particles for currency flying into the slot and the coin or cash stack beneath it.
 * Start puts coin systems on layer 5 and cash systems on layer 20, and records the coin stack's
 * gravity. ActivateEffect plays a stack, optionally looping. ActivateCoinsFly places and shows the
 * flying particles, hands the matching stack's Stop to TickTimer with 1f, and hands EndEffect to
 * TickTimer with 2.5f. EndEffect hides the flyers and winds the stacks down.
 */
using UnityEngine;

public class SlotWonEffect : MonoBehaviour 
{
	[SerializeField] ParticleSystem coinsForSlot;			//동전 튀어나오는 Effect
	[SerializeField] ParticleSystem cashForSlot;			//캐시 튀어나오는 Effect
	
	[SerializeField] ParticleSystem coinStackFX;			//동전 쌓이는 Effect
	[SerializeField] ParticleSystem cashStackFX;			//캐시 쌓이는 Effect

	float originalCoinCloudGravity;
	float originalCashCloudGraviry;	
	void Start()
	{
		NGUITools.SetLayer(coinsForSlot.gameObject, 5);
		NGUITools.SetLayer(cashForSlot.gameObject, 20);
		NGUITools.SetLayer(coinStackFX.gameObject, 5);
		NGUITools.SetLayer(cashStackFX.gameObject, 20);

		originalCoinCloudGravity = coinStackFX.gravityModifier;
		originalCashCloudGraviry = cashStackFX.gravityModifier;
	}

	public void ActivateEffect(CurrencyWonType type, bool isLoop)
	{
		//코인은 Slot 아래, 캐쉬는 위쪽에 Effect 보이게함
		switch (type)
		{
		case CurrencyWonType.Coin:				
			coinStackFX.loop = isLoop;
			coinStackFX.gameObject.SetActive(true);
			// Undoes the tenfold gravity EndEffect leaves on the stack, using the value recorded
			// from coinStackFX in Start.
			coinStackFX.gravityModifier = originalCoinCloudGravity;
			coinStackFX.Play();			
		break;
		
		case CurrencyWonType.Cash:
			cashStackFX.loop = isLoop;
			cashStackFX.gameObject.SetActive(true);
			cashStackFX.gravityModifier = originalCoinCloudGravity;
			cashStackFX.Play();			
		break;
		}
	}
	
	public void ActivateCoinsFly(CurrencyWonType type, float xPos)
	{
		//코인은 Slot 아래, 캐쉬는 위쪽에 Effect 보이게함
		switch (type)
		{
		case CurrencyWonType.Coin:
			// Only X moves; the flying coins keep their Y and Z.
			coinsForSlot.transform.SetLocalPosX(xPos);			
			//뭉게구름 LoopOff
			TickTimer.RegisterNoParam(1f, coinStackFX.Stop);
			
			coinsForSlot.gameObject.SetActive(true);
			
		break;
		
		case CurrencyWonType.Cash:
			cashForSlot.transform.SetLocalPosX(xPos);
			
			//뭉게구름 LoopOff
			TickTimer.RegisterNoParam(1f, cashStackFX.Stop);
			
			cashForSlot.gameObject.SetActive(true);
		break;
		}
		
		TickTimer.RegisterNoParam(2.5f, EndEffect);
	}
	
	public void EndEffect()
	{
		coinsForSlot.gameObject.SetActive(false);
		cashForSlot.gameObject.SetActive(false);
		
		//코인 & 캐시 구름 숨김
		if (cashStackFX.gameObject.activeInHierarchy)
		{
			cashStackFX.Stop();
			// Stopping only ends emission; the tenfold gravity pulls live particles down during
			// the one-second wait before the object is hidden.
			cashStackFX.gravityModifier = originalCoinCloudGravity * 10;
			MonoBehaviourProxy.ExecuteAfterDelay(1f, () => {
				cashStackFX.gameObject.SetActive(false);
			});
		}
		
		if (coinStackFX.gameObject.activeInHierarchy)
		{
			coinStackFX.Stop();
			coinStackFX.gravityModifier = originalCoinCloudGravity * 10;
			MonoBehaviourProxy.ExecuteAfterDelay(1f, () => {
				coinStackFX.gameObject.SetActive(false);
			});
		}
	}
}
