// Stand-in for the game's variant of NGUI's UICenterOnChild (Tasharen NGUI, not available here): centers the scroll view on one of its children and reports the child's index through OnRecenterEvent.
using System;
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public event Action<int> OnRecenterEvent;

	// Speed of the centering spring (the move itself is immediate here).
	public float springStrength = 8f;

	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	public void CenterOn(Transform target)
	{
		mCenteredObject = target != null ? target.gameObject : null;
		if (target == null) return;

		// The target's place among the children of its parent (the container holding the items, in item order).
		Transform parent = target.parent;
		int index = 0;
		while (parent != null && index < parent.childCount && parent.GetChild(index) != target) ++index;

		if (OnRecenterEvent != null) OnRecenterEvent(index);
	}
}
