/*
 * Drives an animated reward popup: Initialize places a model instance and badge stars, and
 * StartPopup resets the model and the mystery-box animator, then runs two coroutines. popup_timer
 * marks the popup active, spawns the pooled tail effect a frame later and completes the popup
 * after the display time, while animation_timer raises the default-animation event halfway through
 * the clip. Animation events call OnDisplayShowupFXListener and OnAnimationCompleteListener; the
 * latter flies a prize or badge model to its button before completing. The active flag lets
 * completion fire at most once.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;

public class Popup : MonoBehaviour {

	//components
	[SerializeField]
	Transform modelObject;
	[SerializeField]
	Animation popupAnimation;
	[SerializeField]
	Transform[] pathPoints;
	[SerializeField]
	Transform prefabLocation;
	[SerializeField]
	bool isPrize;
	[SerializeField]
	bool isBadge;
	[SerializeField]
	bool isKey;
	[SerializeField]
	AudioSource popupAudio;
	[Header("Misc")]
	[SerializeField]
	Animator extraAnimationForMysteryBox;
	[Header("FX")]
	[SerializeField]
	Transform location_ShowUp;
	[SerializeField]
	Transform location_Tail;
	[SerializeField]
	ParticleSystem fx_ShowUpPrefab;
	[SerializeField]
	ParticleSystem fx_TailPrefab;
	[Header("Badge popup")]
	[SerializeField]
	UISprite[] stars;
	[SerializeField]
	Transform unusedContainer;
	[SerializeField]
	UIGrid grid;

	public event Action<string> on_popup_complete_event;			//Event when timed out
	public event Action<string> on_popup_default_animation_done_event;			//Event when done with default animation

	//get set
	public string PopupId 						{ get { return m_popup_id; } }
	[SerializeField]
	float m_cooldown_time;
	public float CooldownTime 					{ get { return m_cooldown_time; } }
	[SerializeField]
	bool m_always_animate_from_beginning;
	public bool AlwaysAnimateFromBeginning		{ get { return m_always_animate_from_beginning; } }
	//Priority over other popups. 1 is most important to 5 which is least important
	[SerializeField]
	int m_override_priority;
	public int OverridePriority					{ get { return m_override_priority; } }

	[HideInInspector]
	public bool alreadyRegisterEvent;

	//vars
	[SerializeField]
	float m_popup_display_time = 4.0f;
	[SerializeField]
	string m_popup_id = string.Empty;
	bool m_popup_active = false;

	
	GameObject currentChildObject;

	ParticleSystem tailObject;
	ParticleSystem showUpObject;

	/// <summary>
	/// Replaces any previous instance with a fresh prefab copy under prefabLocation with its local
	/// transform reset; a null prefab keeps the current one.
	/// </summary>
	public void Initialize(GameObject objectPrefab, int badgeSatrs){
		if(objectPrefab != null){
			//destroy previous item if exists
			if(currentChildObject != null)
				Destroy(currentChildObject);

			//instantiate new item
			currentChildObject = Instantiate(objectPrefab) as GameObject;
			currentChildObject.transform.SetParent(prefabLocation);

			GameHelperCD.reset_locals(currentChildObject.transform);

			if(isPrize)
				GameHelper.ChangeChildLayer(currentChildObject.transform, 29);
			else{
				if(currentChildObject.layer != 18)
					GameHelper.ChangeChildLayer(currentChildObject.transform, 5);

				GameHelper.ChangeChildLayer(currentChildObject.transform, 18);
			}
		}

		if(isBadge){
			for(int i = 0; i < stars.Length; i ++){
				// Stars below the count move into the grid and are enabled, and the rest are
				// parked in unusedContainer. For example, with 5 stars and a count of 2, stars 0
				// and 1 show, and Reposition then lays out only those.
				stars[i].transform.SetParent(i < badgeSatrs ? grid.transform : unusedContainer);
				stars[i].gameObject.SetActive(i < badgeSatrs);
			}

			grid.Reposition();
		}
	}

	public void StartPopup()
	{	
		//prepare prize
		if(modelObject != null)
		{		
			modelObject.transform.localScale = Vector3.one;
		}

		//reset misc animator
		if(extraAnimationForMysteryBox != null)
			ResetMysteryAnimator();

		//normal popup
		StartCoroutine(popup_timer());

		StartCoroutine(animation_timer());

		OnPopupStart();
	}

	protected virtual void OnPopupStart(){}
	
	void OnDisable()
	{
		m_popup_active = false;

		// Effects go back to the pool only if the pool manager still exists, and the references
		// are cleared either way.
		if (tailObject != null && MSingletonMonoBehaviour<SpawnPoolManager>.Instance != null)
			MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Despawn(tailObject.gameObject);
		if (showUpObject != null && MSingletonMonoBehaviour<SpawnPoolManager>.Instance != null)
			MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Despawn(showUpObject.gameObject);

		tailObject = null;
		showUpObject = null;
	}

	IEnumerator animation_timer()
	{
		//Default animation done event
		if(popupAnimation != null && popupAnimation.clip.length > 0)
		{
			// Fires at half the clip length, e.g. after 1 second for a 2-second clip; a clip of
			// length 0 raises no event.
			yield return new WaitForSeconds(popupAnimation.clip.length / 2.0f);

			//make sure popup is still active
			if(m_popup_active && on_popup_default_animation_done_event != null)
				on_popup_default_animation_done_event(m_popup_id);
		}
	}

	IEnumerator popup_timer()
	{
		// A second StartPopup while the popup is already active exits here, so only one timer runs
		// and completion is not rescheduled.
		if (m_popup_active)
			yield break;
		m_popup_active = true;
		
		yield return null;

		if(fx_TailPrefab != null)
		{
			tailObject = MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Spawn(fx_TailPrefab, location_Tail.position, location_Tail.rotation, false) as ParticleSystem;
			if(tailObject != null)
			{
				tailObject.transform.SetParent(location_Tail);
				GameHelperCD.reset_locals(tailObject.transform);
				tailObject.gameObject.SetActive(true);
				tailObject.Clear();
				tailObject.Play();
			}
		}

		// The display time defaults to 4 seconds; OnPopupComplete then does nothing if the
		// animation path already completed the popup.
		yield return new WaitForSeconds(m_popup_display_time);

		OnPopupComplete();
	}

	//Add this as a listener in your animation
	void OnPopupComplete()
	{
		//Popup timed out
		if(m_popup_active)
		{
			// Clearing the flag first means the timer and the delayed call from
			// OnAnimationCompleteListener produce only one completion event and one collect
			// effect.
			m_popup_active = false;
			
			if(on_popup_complete_event != null)
				on_popup_complete_event(m_popup_id);

			//display collect fx
			if(isPrize)
				GUIManager.MainPage.ShowCollectPrizeFX();
			else if(isBadge)
				GUIManager.MainPage.ShowCollectBadgeFX();
		}
	}

	public void OnAnimationCompleteListener()
	{
		Transform resourceLocation = null;
		// Only the popup id CashCoin counts as consumable and grants one premium currency below.
		bool isConsumable = m_popup_id == "CashCoin";
		
		if(isPrize)
			resourceLocation = GUIManager.MainPage.PrizeButtonLocation;
		else if(isBadge)
			resourceLocation = GUIManager.MainPage.BadgeButtonLocation;

		if(resourceLocation != null)
		{		
			// The path is the authored points followed by the button position; e.g. two points
			// give a three-entry path ending at the button.
			Vector3[] path = new Vector3[pathPoints.Length + 1];
			for(int i = 0; i < pathPoints.Length; ++i)
			{
				path[i] = pathPoints[i].position;
			}
			path[pathPoints.Length] = resourceLocation.position;
			
			//pop to corner
			modelObject.DOPath(path, 1.0f, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.Linear);

			//Rotation aniamtion only available for badge
			if(isBadge){
				modelObject.DORotate(new Vector3(0, 360, 0), 1.0f, RotateMode.WorldAxisAdd).SetUpdate(true);
			}

			// The shrink to zero starts when the 1-second path ends and lasts 0.1 seconds, so the
			// completion delayed by 1.1 seconds lands as the model vanishes.
			modelObject.DOScale(0.0f, 0.1f).SetDelay(1.0f);

			MonoBehaviourProxy.ExecuteAfterDelay (1.1f, OnPopupComplete);
			
			//prize pop
			modelObject.DOScale(0.8f, 1.0f);
		}

		//Open box animation
		if(m_popup_id == "MysteryBox")
		{
			// Re-enables the animator that ResetMysteryAnimator disabled when the popup started.
			extraAnimationForMysteryBox.enabled = true;
			extraAnimationForMysteryBox.Play("Open");
		}

		if(m_popup_id == "BonusXP")
		{
			//XP Coins Animate
			MSingletonMonoBehaviour<CollectResourcesManager>.Instance.CollectResources(PlayerResourceType.XP, Mathf.RoundToInt(MSingletonMonoBehaviour<Progression>.Instance.GetUpgradePropertyByType(UpgradeType.XPCoinExtraXP)), transform.parent.localPosition, GUIManager.MainPage.LevelProgressLocation, null, false, null, 31);
		}

		if(isConsumable)
		{
			//Fill premium currency
			MSingletonMonoBehaviour<CollectResourcesManager>.Instance.CollectResources(PlayerResourceType.PremiumCurrency, 1, transform.parent.localPosition, GUIManager.MainPage.PremiumCurrencyIconLocation, GUIManager.MainPage.WidgetPremium, true, null, 31);
		}
	}

	public void OnDisplayShowupFXListener()
	{
		if(fx_ShowUpPrefab != null)
		{
			// Spawned without a position; parenting it to location_ShowUp and resetting its locals
			// below place it.
			showUpObject = MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Spawn(fx_ShowUpPrefab, false) as ParticleSystem;
		}

		if (showUpObject != null)
		{
			showUpObject.transform.SetParent(location_ShowUp);
			GameHelperCD.reset_locals(showUpObject.transform);
			showUpObject.gameObject.SetActive(true);
			showUpObject.Play();
		}
	}

	void ResetMysteryAnimator()
	{
		// Jumps to the start of Open and applies that pose with a zero-time Update. It then
		// disables the animator so the pose holds until OnAnimationCompleteListener re-enables it.
		extraAnimationForMysteryBox.Play("Open", 0, 0.0f);
		extraAnimationForMysteryBox.Update(0.0f);
		extraAnimationForMysteryBox.enabled = false;
	}
}
