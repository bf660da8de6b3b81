/*
 * Shows a scale-animated dialog of timed boosts, building the item widgets on the first Show only
 * and reusing them afterwards. Each Show actuates and refreshes every item, then subscribes to the
 * boost manager's shortest-boost update so all items refresh on each update. HideGUIPopup
 * unsubscribes before the closing tween, and the base hide runs only once that tween completes.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class ActiveBoostDialog : GUIPopup {
	
	[SerializeField]
	Transform window;
	[SerializeField]
	UIGrid grid;
	[SerializeField]
	GUITimedBoostItem guiTimedBoostTemplate;
	[SerializeField]
	GameObject comingSoon;

	bool isSpawnedBefore;	

	List<GUITimedBoostItem> guiTimedBoostItems;

	protected override void AttemptInitializeGUIPopup ()
	{
		base.AttemptInitializeGUIPopup ();


	}

	public void Show()
	{
		ShowInternal(null);

		//make sure it shows banner
		Platform.ShowAdsBanner();

		//reset it to zero scale
		window.localScale = Vector3.zero;
		window.DOScale(1f, 0.4f).SetEase(Ease.OutBack);

		if (!isSpawnedBefore) {
			guiTimedBoostItems = new List<GUITimedBoostItem> ();
			TimedBoostBase[] timedBoosts = BoostManager.get_timed_boosts ();

			// Starts at 1 because the template instance takes boost 0; e.g. 3 boosts spawn two
			// clones for boosts 1 and 2, and the template, added last to the list, shows boost 0.
			// At least one boost is needed, since index 0 is read unconditionally.
			for (int i = 1; i < timedBoosts.Length; i++) {
				GUITimedBoostItem guiTimedBoostItem = NGUITools.AddChild (grid.gameObject, guiTimedBoostTemplate.gameObject).GetComponent<GUITimedBoostItem> ();
				guiTimedBoostItem.Initialize (timedBoosts [i]);
				guiTimedBoostItems.Add (guiTimedBoostItem);
			}

			guiTimedBoostItems.Add (guiTimedBoostTemplate);
			guiTimedBoostTemplate.Initialize (timedBoosts [0]);	//assign first boost data to template

			//move coming soon image to the last item
			comingSoon.transform.SetAsLastSibling ();
		
			grid.Reposition ();

			isSpawnedBefore = true;
		}

		for (int i = 0; i < guiTimedBoostItems.Count; i ++) {
			guiTimedBoostItems [i].Actuate ();
			guiTimedBoostItems [i].UpdateDisplay ();
		}

		BoostManager.OnShorestActiveBoostUpdateEvent += UpdateDisplay;
	}

	void UpdateDisplay(int activeBoostsCount, string shorestBoostName, string shorestBoostRemainingTime){
		for (int i = 0; i < guiTimedBoostItems.Count; i ++) {
			guiTimedBoostItems [i].UpdateDisplay ();
		}
	}

	public override void HideGUIPopup (System.Action onHideComplete = null)
	{
		BoostManager.OnShorestActiveBoostUpdateEvent -= UpdateDisplay;
		//reset it to zero scale
		window.DOScale(0, 0.3f).SetEase(Ease.InBack).OnComplete(()=>{
			base.HideGUIPopup(onHideComplete);
		});
	}

	void Hide() {
		HideGUIPopup();
	}
}
