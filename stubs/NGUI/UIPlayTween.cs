// Stand-in for NGUI's UIPlayTween (Tasharen NGUI, not available here): plays the tweens of a target object forward or back.
using System;
using AnimationOrTween;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	// Not filled by the scene stand-in: null means this object, as in NGUI.
	[NonSerialized] public GameObject tweenTarget;
	public int tweenGroup = 0;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay = false;
	public bool includeChildren = false;

	public void Play(bool forward)
	{
		GameObject go = (tweenTarget == null) ? gameObject : tweenTarget;
		if (!go.activeInHierarchy) return;

		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();

		for (int i = 0; i < tweens.Length; ++i)
		{
			UITweener tw = tweens[i];
			if (tw.tweenGroup != tweenGroup) continue;

			if (playDirection == Direction.Toggle)
			{
				tw.Toggle();
			}
			else
			{
				Direction dir = forward ? playDirection : (Direction)(-(int)playDirection);
				if (resetOnPlay) tw.ResetToBeginning();
				tw.Play(dir == Direction.Forward);
			}
		}
	}
}
