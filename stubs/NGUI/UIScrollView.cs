// Stand-in for NGUI's UIScrollView (Tasharen NGUI, not available here): keeps the scroll (drag) amount of a clipped panel; nothing is dragged by a finger here.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public Movement movement = Movement.Horizontal;
	public Vector2 customMovement = new Vector2(1f, 0f);

	Vector2 mDragAmount = Vector2.zero;

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
	}

	// x and y in 0..1: how far the content is scrolled.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		mDragAmount = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
	}

	public float GetDragAmountY()
	{
		return mDragAmount.y;
	}

	public void ResetPosition()
	{
		SetDragAmount(0f, 0f, false);
	}
}
