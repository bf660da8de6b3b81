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

	// As NGUI's: inside a scroll view it recenters when enabled.
	void OnEnable()
	{
		if (GetComponentInParent<UIScrollView>() != null) Recenter();
	}

	// NGUI centers on the active child closest to the panel's center; without layout here, the first active child.
	public void Recenter()
	{
		for (int i = 0; i < transform.childCount; ++i)
		{
			if (transform.GetChild(i).gameObject.activeSelf)
			{
				CenterOn(transform.GetChild(i));
				return;
			}
		}
	}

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
