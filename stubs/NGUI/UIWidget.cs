// Stand-in for NGUI's UIWidget (Tasharen NGUI, not available here): a rectangle with color, alpha, size and depth; nothing is drawn.
using System;
using UnityEngine;

public class UIWidget : UIRect
{
	public enum AspectRatioSource
	{
		Free,
		BasedOnWidth,
		BasedOnHeight,
	}

	[HideInInspector] [SerializeField] protected Color mColor = Color.white;
	[HideInInspector] [SerializeField] protected int mWidth = 100;
	[HideInInspector] [SerializeField] protected int mHeight = 100;
	[HideInInspector] [SerializeField] protected int mDepth = 0;

	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;

	// The draw call that renders this widget; nothing is drawn here, so it stays null.
	[NonSerialized] public UIDrawCall drawCall;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set
		{
			Color c = mColor;
			c.a = value;
			mColor = c;
		}
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(2, value); }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(2, value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	// Padding inside the rectangle (x = left, y = bottom, z = right, w = top); plain widgets have none.
	public virtual Vector4 border
	{
		get { return Vector4.zero; }
		set { }
	}

	// Corners relative to the widget's own transform (pivot in the centre): bottom-left, top-left, top-right, bottom-right.
	public Vector3[] localCorners
	{
		get
		{
			float x0 = -mWidth * 0.5f;
			float y0 = -mHeight * 0.5f;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector3[]
			{
				new Vector3(x0, y0, 0f),
				new Vector3(x0, y1, 0f),
				new Vector3(x1, y1, 0f),
				new Vector3(x1, y0, 0f),
			};
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] corners = localCorners;
			for (int i = 0; i < 4; ++i) corners[i] = transform.TransformPoint(corners[i]);
			return corners;
		}
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	// There is no texture or atlas to measure here: the widget keeps its size.
	public virtual void MakePixelPerfect() { }
}
