/*
 * Front door for the slot reward effects: each public method forwards to one of the serialized
 * effect components. The currency throw path first turns a reward size into a particle fraction
 * and a coin or cash choice. It then calls CurrencyWonEffect.ActivateEffect, which emits at local
 * origin because x and y are left at 0.
 */
using UnityEngine;
using DG.Tweening;

public class EffectManager : Module<EffectManager> 
{
	[Header("Currency Throw FX")]
	[SerializeField] CurrencyWonEffect currencyWonEffect;
	[SerializeField,Header("Item Won FX")] ItemWonEffect itemWonEffect;
	[SerializeField,Header("Slot Won Effect")] SlotWonEffect slotWonEffect;
	[SerializeField] ParticleSystem coinConvertFX;
	
	[SerializeField,Header("Debug")] SlotRewardFXType debugFXType;
	[SerializeField] ItemWonType debugItemType;

	#region Currency Throw
	//========================================================= Reward for Slot
	
	[Header("Coin")]
	[SerializeField] float smallCoinPercent = 0.3f;
	[SerializeField] float mediumCoinPercent = 0.6f;
	[SerializeField] float largeCoinPercent = 1;
	
	[Header("Cash")]
	[SerializeField] float smallCashPercent = 0.5f;
	[SerializeField] float largeCashPercent = 1;
	
	
	//동전 뿌리는 FX Activate
	public void ActivateSlotCurrencyThrowEffect(SlotRewardFXType fxType)
	{
		// An unmatched fxType keeps percent 0 and Coin, so no coins are emitted but the coin cloud
		// still plays.
		float percent = 0;

		CurrencyWonType currencyWonType = CurrencyWonType.Coin;
		
		switch(fxType)
		{
		case SlotRewardFXType.SmallAmountCoin:
			percent = smallCoinPercent;
		break;
		
				
		// MediumAmountCoin gives 0.6; with maxParticlesCoins 40 that is 24 particles.
		case SlotRewardFXType.MediumAmountCoin:
			percent = mediumCoinPercent;
		break;
			
				
		case SlotRewardFXType.LargeAmountCoin:
			percent = largeCoinPercent;
		break;
			
				
		case SlotRewardFXType.SmallAmountCash:
			percent = smallCashPercent;
			currencyWonType = CurrencyWonType.Cash;
		break;
			
				
		case SlotRewardFXType.LargeAmountCash:
			percent = largeCashPercent;
			currencyWonType = CurrencyWonType.Cash;
		break;	
		}
		
		currencyWonEffect.ActivateEffect(percent, currencyWonType);			
	}
	
	//돈 Effect LoopFX Off
	public void DeactivateLoopFX()
	{
		currencyWonEffect.DeactivateLoopFX();
	}
	#endregion
	
	
	#region ItemWon
	
	//아이템 Effect 발동
	public void ActivateSlotItemWonEffect(ItemWonType itemWonType)
	{
		itemWonEffect.ActivateEffect(itemWonType);
	}
	
	#endregion

	#region Won Coin to Slot
	//Slot에 들어가는 동전 Throw Effect 발동
	public void ActivateSlotCoinsThrowEffect(CurrencyWonType type, float xPos)
	{
		slotWonEffect.ActivateCoinsFly(type, xPos);
	}
	
	/// <summary>
	/// isLoop is written to the stack particle system's loop flag before it plays.
	/// </summary>
	public void ActivateCoinStack(CurrencyWonType type, bool isLoop)
	{
		slotWonEffect.ActivateEffect(type, isLoop);
	}
	#endregion

	#region Coin Convert Effect
	public void PlayCoinConvertFX(Vector3 positon)
	{
		// The pooled copy is spawned at positon, rotated -90 degrees about X.
		MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Spawn(coinConvertFX, positon, Quaternion.Euler(-90,0,0), true);
	}
	
	#endregion
}
