// Stand-in for NGUI's UIRoot (Tasharen NGUI, not available here): the UI's root, scaled to a fixed virtual screen height.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 1280;

	// Virtual UI pixels per screen pixel.
	public float pixelSizeAdjustment
	{
		get
		{
			int height = Screen.height;
			return height > 0 ? (float)manualHeight / height : 1f;
		}
	}
}
