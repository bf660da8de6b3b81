/*
 * Offers a collection's prizes either by premium purchase, which gives all four prizes, or by
 * video, which gives one random prize. Show picks the mode from the collection and stores the
 * matching handler in currentOfferAction, which both offer buttons call. In video mode the popup
 * subscribes to the collection's video-complete event; it then swaps in the affirmative button,
 * which records the prize index and hands the prize to RewardBoxManager. The purchase path runs
 * CollectRoutine once the purchase callback fires. HideGUIPopup unsubscribes, shrinks the window
 * and returns the items to the unused parent.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class PrizeOfferDialog : GUIPopup 
{
	[SerializeField]
	private UIButton button_Purchase;
	[SerializeField]
	private UIButton button_Video;
	[SerializeField]
	private UILabel label_Price;
	[SerializeField]
	private GUIPrizeRewardItem[] items;
	[SerializeField]
	private Transform unused;
	[SerializeField]
	private UIGrid grid;
	[SerializeField]
	private UILabel label_Purchase;
	[SerializeField]
	private UILabel label_Video;
	[SerializeField]
	private UIButton button_Affirmative;
	[SerializeField]
	[Header("Animation")]
	private Transform window;

	/// <summary>
	/// The handler for whichever offer button is visible, chosen in Show.
	/// </summary>
	System.Action currentOfferAction;

	bool isVideoOfferAvailable = false;

	Collection currentCollection;

	/// <summary>
	/// The prize index picked in video mode; OnAffirmativeButtonClick reads it.
	/// </summary>
	int currentRandomPrizeIndex;

	protected override void AttemptInitializeGUIPopup ()
	{
		base.AttemptInitializeGUIPopup ();

		EventDelegate.Add (button_Video.onClick, OnOfferButtonClickListener);
		EventDelegate.Add (button_Purchase.onClick, OnOfferButtonClickListener);

		EventDelegate.Add (button_Affirmative.onClick, OnAffirmativeButtonClick);
	}

	public void Show (Collection collection)
	{
		SetButtonLockState (false);
		currentCollection = collection;

		ShowInternal ();

		backButton.gameObject.SetActive (true);
		button_Affirmative.gameObject.SetActive (false);

		window.localScale = Vector3.zero;
		// SetUpdate(true) makes the DOTween scale-in ignore Time.timeScale.
		window.DOScale (Vector3.one, 0.4f).SetEase (Ease.OutBack).SetUpdate (true);

		isVideoOfferAvailable = collection.IsPrizeSpawnVideoOfferAvailable;

		button_Purchase.gameObject.SetActive (!isVideoOfferAvailable);
		button_Video.gameObject.SetActive (isVideoOfferAvailable);
		label_Video.gameObject.SetActive (isVideoOfferAvailable);
		label_Purchase.gameObject.SetActive (!isVideoOfferAvailable);

		label_Price.text = collection.PrizelineSpawnPremiumCost.ToString ();

		if (isVideoOfferAvailable) {
			currentOfferAction = collection.on_prizeline_spawn_watch_video;
			collection.OnVideoCompleteEvent += OnVideoCompleteListener;
		} else {
			currentOfferAction = OnPurchaseButtonClick;
		}

		if (collection != null) {

			if (!isVideoOfferAvailable) {
				// Purchase mode displays the first four prizes, so items and ItemPrefabs need at
				// least four entries. Each item is moved under the grid and its local transform
				// reset before the grid repositions.
				for (int i = 0; i < 4; i++) {
					var prize = collection.ItemPrefabs [i];
					items [i].gameObject.SetActive (true);
					items [i].Actuate (collection.get_prize_display_prefab (i));
					items [i].transform.SetParent (grid.transform);
					
					items [i].transform.reset_locals ();
				}
			} else {
				
				// Random.Range with ints excludes the upper bound, so the index is 0 to 3.
				var randomPrizeIndex = Random.Range (0, 4);

				items [0].gameObject.SetActive (true);
				items [0].Actuate (collection.get_prize_display_prefab (randomPrizeIndex));
				items [0].transform.SetParent (grid.transform);

				items [0].transform.reset_locals ();

				currentRandomPrizeIndex = randomPrizeIndex;
			}

			grid.repositionNow = true;
		}
	}

	public override void HideGUIPopup (System.Action onHideComplete = null)
	{
		if (isVideoOfferAvailable) {
			// Removes the handler added in Show for the video mode, so a later video completion
			// does not reach this popup.
			currentCollection.OnVideoCompleteEvent -= OnVideoCompleteListener;
		}

		window.DOScale (0f, 0.3f).SetEase (Ease.InBack).OnComplete (() => {
			base.HideGUIPopup (onHideComplete);

			// The items go back under the unused parent only after the shrink finishes, so they
			// stay visible during the animation.
			for (int i = 0; i < items.Length; i++) {
				items [i].Deactuate ();
				items [i].gameObject.SetActive (false);
				items [i].transform.SetParent (unused);
			}
		});
	}

	void OnOfferButtonClickListener ()
	{
		if (currentOfferAction != null) {
			currentOfferAction ();
		}
	}

	/// <summary>
	/// After the video, back is hidden so the player can only claim through the affirmative button,
	/// which scales in over 0.5 s.
	/// </summary>
	void OnVideoCompleteListener ()
	{
		backButton.gameObject.SetActive (false);

		label_Video.gameObject.SetActive (false);
		button_Video.gameObject.SetActive (false);

		button_Affirmative.transform.localScale = Vector3.zero;
		button_Affirmative.gameObject.SetActive (true);
		button_Affirmative.transform.DOScale (Vector3.one, 0.5f).SetEase (Ease.OutBack);
	}

	void OnAffirmativeButtonClick ()
	{
		MSingletonMonoBehaviour<RewardBoxManager>.Instance.PrepareToCollect ();
		SetButtonLockState (true);

		AK.Timer.Register (0.5f, () => {
			// The 0.5 s delay comes after PrepareToCollect; the prize is hidden by BackToHanging
			// and hide at 1.0 s.
			MSingletonMonoBehaviour<RewardBoxManager>.Instance.AddPrizeToDisplay (currentCollection.ItemPrefabs [currentRandomPrizeIndex].DataID, currentCollection.get_prize_display_prefab (currentRandomPrizeIndex));
		});

        // Add the prize to the save data with its index
        SavedDataManager.playerSave.prizeToSpawn.Add(currentRandomPrizeIndex);

		// Wait to hide 
		AK.Timer.Register (1.0f, () => {
			MSingletonMonoBehaviour<RewardBoxManager>.Instance.BackToHanging ();
			HideGUIPopup ();
		});
	}

	void OnPurchaseButtonClick ()
	{
		// The collection runs the purchase and calls PurchaseCollect afterward.
		currentCollection.on_prizeline_spawn_purchase (PurchaseCollect);
	}

	void PurchaseCollect ()
	{
		StartCoroutine (CollectRoutine ());
	}

	IEnumerator CollectRoutine ()
	{
		SetButtonLockState (true);

		MSingletonMonoBehaviour<RewardBoxManager>.Instance.PrepareToCollect ();
		yield return new WaitForSeconds (0.1f);

		// Hands over the four prizes 0.5 s apart, each starting from its item's local position,
		// then waits 0.5 s more before hiding.
		for (int i = 0; i < 4; i++) {
			yield return new WaitForSeconds (0.5f);

			MSingletonMonoBehaviour<RewardBoxManager>.Instance.AddPrizeToDisplay (currentCollection.ItemPrefabs [i].DataID, currentCollection.get_prize_display_prefab (i), items [i].transform.localPosition, i);
		}

		yield return new WaitForSeconds (0.5f);

		MSingletonMonoBehaviour<RewardBoxManager>.Instance.BackToHanging ();
		HideGUIPopup ();
	}

	void SetButtonLockState (bool isLock) {
		backButton.enabled = !isLock;
		button_Affirmative.enabled = !isLock;
		button_Video.enabled = !isLock;
		button_Purchase.enabled = !isLock;
		backButton.enabled = !isLock;
	}
}
