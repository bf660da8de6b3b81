/*
 * Shows one prize slot: a pooled prize model under prizeLocation and an amount label in one of
 * three formats. Initialize spawns at most once until Teardown despawns and clears IsInitialized,
 * so a second Initialize keeps the first model.
 */
using UnityEngine;

public class GUIPrizeSubquestItem : MonoBehaviour
{
	public enum DisplayType
	{
		CurrentAndCompleteValue,	// ex: currentValue/completeValue
		CurrentValue,				// ex: currentValue
		LackValue					// ex: completeValue-currentValue
	}
	
	[SerializeField]
	private UILabel label_Amount;
	[SerializeField]
	private Transform prizeLocation;
	[SerializeField]
	private UISprite textBackground;
	[SerializeField]
	private UISprite prizeBackground;
	
	
	private GameObject prizeObjectDisplay;
	
	public bool IsInitialized { get; private set; }
	
	//-----------------------------------------------------------------------------------
	//															Initialize
	//-----------------------------------------------------------------------------------
	public void Initialize (GameObject prefab)
	{
		if(this.IsInitialized)
		{
			return;
		}
		
		this.prizeObjectDisplay = MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Spawn (prefab, true) as GameObject;	
		ClipController clipCtrl = this.prizeObjectDisplay.GetComponent<ClipController>();
		if( clipCtrl != null )
		{
			clipCtrl.SetState(true);
		}
		this.prizeObjectDisplay.transform.SetParent (this.prizeLocation);
		this.prizeObjectDisplay.transform.reset_locals ();
		
		this.IsInitialized = true;
	}
		
	public void Teardown ()
	{
		if(!this.IsInitialized)
		{
			return;
		}
		
		if(this.prizeObjectDisplay != null)
		{
			MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Despawn(this.prizeObjectDisplay);
		}
		
		this.IsInitialized = false;
	}
	
	//-----------------------------------------------------------------------------------
	//															Update
	//-----------------------------------------------------------------------------------
	public void UpdateDisplay (int currentValue, int completeValue,DisplayType displayType,bool showNewBadge = false)
	{
		switch(displayType)
		{
		case DisplayType.CurrentAndCompleteValue:
			// Example: 3 of 5 shows "[ffffff]3/5[-]" in white. 5 of 5 shows green, and the prize
			// background is lit unless a new badge is shown.
			bool isLack = currentValue<completeValue;
			string colorCode = isLack?"ffffff":"0cff00";
			this.prizeBackground.enabled = !showNewBadge && !isLack;
			this.label_Amount.text = string.Format("[{0}]{1}[-]",colorCode,currentValue+"/"+completeValue);
			break;
		case DisplayType.CurrentValue:
			this.label_Amount.text = currentValue.ToString();
			break;
		case DisplayType.LackValue:
			// Not clamped: 7 collected against 5 shows "-2".
			this.label_Amount.text = (completeValue-currentValue).ToString();
			break;
		}
	}
}
