/*
 * Moves one reward box between four anchors and keeps the prize models shown inside it. Each state
 * method reparents the box to its anchor and tweens it to local zero, recording where it rests in
 * currentState. AddPrizeToDisplay and RemovePrize share prizeDic, which holds the spawned prize
 * objects for each prize ID and is drained oldest first.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Reward box manager.
/// This class handle all the GUI stuffs for reward box when player collecting prizes
/// </summary>
public class RewardBoxManager : Module<RewardBoxManager>
{
	public enum RewardBoxState
	{
		None,
		Hang,
		CollectReward,
		SpawnReward
	}

	[SerializeField] private RewardBoxBehaviour rewardBox;
	
	[Header("Location")]
	[SerializeField] private Transform hangingLocation;
	[SerializeField] private Transform collectLocation;
	[SerializeField] private Transform spawnLocation;
	[SerializeField] private Transform defaultLocation;

	private float scaleMultiplier;
	private RewardBoxState currentState;

	/// <summary>
	/// Created on the first add. An ID is removed once its list empties, so every listed ID still
	/// has at least one object.
	/// </summary>
	private Dictionary<string, List<GameObject>> prizeDic;

	public bool HasPendingPrize { get { return prizeDic != null && prizeDic.Count != 0; } }

	protected override void AttemptToInitialize()
	{
		base.AttemptToInitialize();

		currentState = RewardBoxState.None;
		rewardBox.transform.SetParent(defaultLocation);
		
		GameHelperCD.reset_locals(rewardBox.transform);
		
		//Calculate the actual spawn position
		Vector3 worldPos = Camera.main.WorldToScreenPoint(MachineManager.CurrentMachine.RewardBoxPosition);
		// The machine's reward box point goes from world to screen through the main camera, back
		// to world through the NGUI camera, and then into local space here. The result lands on
		// the spawn anchor's parent, so that parent must be a direct child of this transform for
		// it to line up.
		Vector3 converted = GUIManager.NGUICamera.ScreenToWorldPoint(worldPos);
    	Vector3 rewardPos = transform.InverseTransformPoint(converted);
		
    	spawnLocation.parent.localPosition = rewardPos;
	}

	public void PrepareToCollect()
	{
		switch (currentState)
		{
			case RewardBoxState.None:
				// Only from None does the box first jump to one unit above the collect anchor;
				// from the other states it tweens from wherever it already is.
				rewardBox.transform.position = collectLocation.position + Vector3.up;
				break;
			case RewardBoxState.Hang:
				break;
			case RewardBoxState.CollectReward:
				break;
			case RewardBoxState.SpawnReward:
				break;
			default:
				break;
		}
		
		currentState = RewardBoxState.CollectReward;
		// SetParent keeps the world position, so the move to local zero below animates the box
		// from its old spot onto the anchor over half a second.
		rewardBox.transform.SetParent(collectLocation);
		rewardBox.transform.localScale = Vector3.one;
		
		rewardBox.transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.OutBack);
		rewardBox.transform.DOLocalRotate(Vector3.zero, 0.5f);
		rewardBox.PlayOpenForSpawn();
	}

	public void BackToHanging()
	{
		rewardBox.transform.SetParent(hangingLocation);
		rewardBox.transform.localScale = Vector3.one;
		
		// Reparenting happens at once, but the tweens start half a second later, and currentState
		// keeps its old value until this callback runs.
		AK.Timer.Register(0.5f, () =>
		{
			rewardBox.transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.InBack);
			rewardBox.transform.DOLocalRotate(Vector3.zero, 0.5f);
		
			rewardBox.PlayCloseForSpawn();
			currentState = RewardBoxState.Hang;
		});
	}

	public void PrepareToSpawn()
	{
		switch (currentState)
		{
			case RewardBoxState.None:
				rewardBox.transform.position = collectLocation.position + Vector3.up;
				break;
			case RewardBoxState.Hang:
				break;
			case RewardBoxState.CollectReward:
				break;
			case RewardBoxState.SpawnReward:
				// The box is already spawning, so a repeated call returns here without restarting
				// the tweens or the open animation.
				return;
			default:
				break;
		}
		
		currentState = RewardBoxState.SpawnReward;
		rewardBox.transform.SetParent(spawnLocation);
		rewardBox.transform.localScale = Vector3.one;
		
		rewardBox.transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.OutBounce);
		rewardBox.transform.DOLocalRotate(Vector3.zero, 0.5f);
		rewardBox.PlayOpenForSpawn();
	}

	public void BackToDefault()
	{
		rewardBox.transform.SetParent(defaultLocation);
		
		AK.Timer.Register(0.5f, () =>
		{
			
			rewardBox.transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.InBack);
			// The scale goes back to one only after this rotation tween finishes.
			rewardBox.transform.DOLocalRotate(Vector3.zero, 0.5f).OnComplete(() =>
			{
				rewardBox.transform.localScale = Vector3.one;
			});
		
			rewardBox.PlayCloseForSpawn();
			currentState = RewardBoxState.None;
		});
	}
	
	/// <summary>
	/// Spawns a prize model and parks it at EnterPosition[specificIndex], so specificIndex must be
	/// valid for that array. The spawned object needs an Animation component, which is disabled
	/// here.
	/// </summary>
	public void AddPrizeToDisplay(string prizeDataID, GameObject prizeToDisplay, Vector3 original = default(Vector3), int specificIndex = 0, bool skipAnimation = false)
	{
		if (prizeDic == null)
		{
			prizeDic = new Dictionary<string, List<GameObject>>();
		}
		if (!prizeDic.ContainsKey(prizeDataID))
		{
			prizeDic.Add(prizeDataID, new List<GameObject>());
		}
		
		var prizeObjectDisplay = MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Spawn(prizeToDisplay, true) as GameObject;
		prizeObjectDisplay.GetComponent<Animation>().enabled = false;
		
		if (skipAnimation)
		{
			// Rotation and scale are set under this transform first. SetParent below keeps world
			// values, so the 180 degree turn and the double scale carry over to the enter anchor.
			prizeObjectDisplay.transform.SetParent(transform);
    		prizeObjectDisplay.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
    		prizeObjectDisplay.transform.localScale = Vector3.one * 2f;
			
			prizeObjectDisplay.transform.SetParent(rewardBox.EnterPosition[specificIndex]);
			prizeObjectDisplay.transform.localPosition = Vector3.zero;
		}
		else
		{
			prizeObjectDisplay.transform.SetParent(transform);
	    	prizeObjectDisplay.transform.localPosition = new Vector3(original.x, original.y, -1000);
	    	prizeObjectDisplay.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
	    	prizeObjectDisplay.transform.localScale = Vector3.one * 2f;
			
			Vector3 targetLocation = MSingletonMonoBehaviour<GUIManager>.Instance.transform.InverseTransformPoint(rewardBox.EnterPosition[specificIndex].position);
			// The prize makes one jump of height 200 over 0.8 seconds while its scale shrinks from
			// 2 to 1 in the same time. The target is the anchor expressed in GUIManager's local
			// space.
			prizeObjectDisplay.transform.DOLocalJump(targetLocation, 200f, 1, 0.8f, false);
			
			prizeObjectDisplay.transform.DOScale(1f, 0.8f).OnComplete(() =>
			{
				// Parenting to the anchor at the end lets the prize follow the box's later moves.
				prizeObjectDisplay.transform.SetParent(rewardBox.EnterPosition[specificIndex]);
				prizeObjectDisplay.transform.localPosition = Vector3.zero;
			});	
		}

		prizeDic[prizeDataID].Add(prizeObjectDisplay);
	}
	
	/// <summary>
	/// Takes the oldest displayed object for the ID, jumps it to targetPosition converted to GUI
	/// space, and despawns it when it lands. Returns false and does nothing when no object is shown
	/// for that ID.
	/// </summary>
	public bool RemovePrize(string prizeDataID, Vector3 targetPosition)
	{
		if (prizeDic == null || !prizeDic.ContainsKey(prizeDataID))
		{
			return false;
		}

		var prizeInDisplay = prizeDic[prizeDataID];
		var currentPrize = prizeInDisplay[0];
		prizeInDisplay.RemoveAt(0);
		if (prizeInDisplay.Count == 0)
		{
			prizeDic.Remove(prizeDataID);
		}
		
		currentPrize.transform.SetParent(transform);
		// The start point and the converted target are both fixed at z 700, so the jump of height
		// 150 stays on one plane while the scale grows to 2.
		currentPrize.transform.SetLocalZ(700f);
		
		Vector3 result = MSingletonMonoBehaviour<GUIManager>.Instance.WordToNGUIPosition(targetPosition);
		result.z = 700f;

		currentPrize.transform.DOScale(2f, 0.5f);
		currentPrize.transform.DOLocalJump(result, 150f, 1, 0.5f, false).OnComplete(() =>
			{
				MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Despawn(currentPrize);
			});
		return true;
	}
}
