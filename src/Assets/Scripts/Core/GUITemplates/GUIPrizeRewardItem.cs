/*
 * Spawns one prize display from the pool under prizeLocation, either from a prize id resolved
 * through PrizeManager or directly from a prefab, and returns it to the pool on Deactuate. Only
 * the latest spawned object is tracked.
 */
using UnityEngine;

public class GUIPrizeRewardItem : MonoBehaviour
{
	[SerializeField]
	private Transform prizeLocation;
	
	
	private GameObject prizeObjectDisplay;
	
	public void Actuate (string prizeID)
	{
		GameObject prefab = MSingletonMonoBehaviour<PrizeManager>.Instance.GetPrizePrefabForDisplay (prizeID);
		
		this.prizeObjectDisplay = MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Spawn(prefab, true) as GameObject;
		
		this.prizeObjectDisplay.transform.SetParent (this.prizeLocation);
		
		this.prizeObjectDisplay.transform.reset_locals ();
	}
	
	public void Actuate (GameObject prizePrefab)
	{
		this.prizeObjectDisplay = MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Spawn(prizePrefab, true) as GameObject;
		
		this.prizeObjectDisplay.transform.SetParent (this.prizeLocation);
		
		this.prizeObjectDisplay.transform.reset_locals ();
	}
	
	public void Deactuate ()
	{
		if(this.prizeObjectDisplay != null)
		{
            MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Despawn(this.prizeObjectDisplay);
		}
	}
}
