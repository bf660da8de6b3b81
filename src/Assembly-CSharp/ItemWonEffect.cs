/*
 * Shows one of five item-won objects with a spin-in and drop-out tween sequence over a shared ring
 * particle effect. Awake puts the five objects on layer 18. ActivateEffect resets the chosen
 * object's transform, then chains DOTween scale, rotate and move tweens that hide the object
 * again.
 */
using UnityEngine;
using DG.Tweening;
public class ItemWonEffect : MonoBehaviour 
{
	[SerializeField] Transform coinDropGiant;
	[SerializeField] Transform coinRaiseWall;
	[SerializeField] Transform coinShower;
	[SerializeField] Transform coinSlotSpins;
	[SerializeField] Transform coinJackport;
	
	[SerializeField] ParticleSystem backgroundFX;		//Ring 만드는 FX
	
	void Awake()
	{
		NGUITools.SetLayer(coinDropGiant.gameObject, 18);
		NGUITools.SetLayer(coinRaiseWall.gameObject, 18);
		NGUITools.SetLayer(coinShower.gameObject, 18);
		NGUITools.SetLayer(coinSlotSpins.gameObject, 18);
		NGUITools.SetLayer(coinJackport.gameObject, 18);
	}
	
	public void ActivateEffect(ItemWonType itemWonType)
	{
		Transform target = null;
		
		switch (itemWonType)
		{
		case ItemWonType.DropGiant: target = coinDropGiant; break;
		case ItemWonType.RaiseWall: target = coinRaiseWall; break;
		case ItemWonType.CoinShower: target = coinShower; break;
		case ItemWonType.SlotSpins: target = coinSlotSpins; break;
		case ItemWonType.Jackport: target = coinJackport; break;
		}
		
		target.gameObject.SetActive(true);
		target.localScale = Vector3.zero;				//scale 0
		target.localPosition = new Vector3(0, 0, target.localPosition.z);	//전면에 위치
		target.localEulerAngles = new Vector3(0, 90, 0);					//90도 회전
	
		backgroundFX.gameObject.SetActive(true);
		backgroundFX.Play();
	
		// SetUpdate(true) runs these tweens regardless of Time.timeScale. Timeline: the scale-in
		// ends at 0.5s, the spin ends at 1.8s, and the drop starts at 2s and ends at 2.5s.
		target.DOScale(1f, 0.5f).SetUpdate(true);
		target.DOLocalRotate(new Vector3(0, -360, 0), 1.8f, RotateMode.FastBeyond360).SetUpdate(true);
		
		//2초동안 딜레이 후 밑으로 사라짐
		target.DOLocalMoveY(-1000, 0.5f, false).SetDelay(2f).SetUpdate(true).OnComplete(() => {
			target.gameObject.SetActive(false);
			backgroundFX.gameObject.SetActive(false);
		});
	} 
}
