// Stand-in for NGUI's UIPanel (Tasharen NGUI, not available here): groups widgets with an alpha, a depth and a clip region; nothing is drawn.
using UnityEngine;

public class UIPanel : UIRect
{
	[HideInInspector] [SerializeField] float mAlpha = 1f;
	[HideInInspector] [SerializeField] int mDepth = 0;
	[HideInInspector] [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[HideInInspector] [SerializeField] Vector2 mClipOffset = Vector2.zero;

	Texture2D mClipTexture;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	// Clip region: centre (x, y) and size (z, w) in the panel's local space.
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	public Texture2D clipTexture
	{
		get { return mClipTexture; }
		set { mClipTexture = value; }
	}

	// Corners of the clip region in world space: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] worldCorners
	{
		get
		{
			float x0 = mClipOffset.x + mClipRange.x - 0.5f * mClipRange.z;
			float y0 = mClipOffset.y + mClipRange.y - 0.5f * mClipRange.w;
			float x1 = x0 + mClipRange.z;
			float y1 = y0 + mClipRange.w;
			return new Vector3[]
			{
				transform.TransformPoint(new Vector3(x0, y0, 0f)),
				transform.TransformPoint(new Vector3(x0, y1, 0f)),
				transform.TransformPoint(new Vector3(x1, y1, 0f)),
				transform.TransformPoint(new Vector3(x1, y0, 0f)),
			};
		}
	}
}
