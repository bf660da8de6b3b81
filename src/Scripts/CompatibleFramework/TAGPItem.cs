/*
 * Unity component that only holds a public reference to an ItemCollectable.
 */
using AnimationOrTween;
using UnityEngine;

public class TAGPItem : MonoBehaviour
{
	public ItemCollectable associateItem;
}
