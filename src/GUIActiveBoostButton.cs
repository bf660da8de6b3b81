using UnityEngine;

// The main page's active-boost button: while a timed boost is active it shows how many are, and the icon and time left of
// the one that ends first; a click opens the active boost dialog, where an active boost can be extended for cash.
public class GUIActiveBoostButton : MonoBehaviour {

	[SerializeField]
	UIButton button;
	[SerializeField]
	UISprite sprite_BoostIcon;
	[SerializeField]
	UILabel label_ActiveBoostCount;
	[SerializeField]
	UILabel label_TimeRemaining;
	[SerializeField]
	ActiveBoostDialog activeBoostDialog;

	void Awake() {
		EventDelegate.Add(button.onClick, OnButtonClick);
		BoostManager.OnShorestActiveBoostUpdateEvent += UpdateDisplay;
		button.gameObject.SetActive(false);
	}

	void OnDestroy() {
		BoostManager.OnShorestActiveBoostUpdateEvent -= UpdateDisplay;
	}

	void UpdateDisplay(int activeBoostsCount, string shorestBoostName, string shorestBoostRemainingTime) {
		button.gameObject.SetActive(activeBoostsCount > 0);
		label_ActiveBoostCount.text = activeBoostsCount.ToString();
		sprite_BoostIcon.spriteName = shorestBoostName;
		label_TimeRemaining.text = shorestBoostRemainingTime;
	}

	void OnButtonClick() {
		activeBoostDialog.Show();
	}
}
