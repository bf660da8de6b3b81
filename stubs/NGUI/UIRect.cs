// Stand-in for NGUI's UIRect (Tasharen NGUI, not available here): base of widgets and panels.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public Transform cachedTransform { get { return transform; } }

	public GameObject cachedGameObject { get { return gameObject; } }

	public abstract float alpha { get; set; }
}
