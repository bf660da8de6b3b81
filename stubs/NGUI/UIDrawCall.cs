// Stand-in for NGUI's UIDrawCall (Tasharen NGUI, not available here): the draw call of a panel's widgets, with its render queue.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public int renderQueue;
}
