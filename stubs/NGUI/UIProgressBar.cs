// Stand-in for NGUI's UIProgressBar (Tasharen NGUI, not available here): a value in 0..1 shown by a foreground widget over a background widget.
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	[HideInInspector] [SerializeField] protected UIWidget mBG;
	[HideInInspector] [SerializeField] protected UIWidget mFG;
	[HideInInspector] [SerializeField] protected float mValue = 1f;

	public UIWidget foregroundWidget
	{
		get { return mFG; }
		set { mFG = value; }
	}

	public UIWidget backgroundWidget
	{
		get { return mBG; }
		set { mBG = value; }
	}

	public float value
	{
		get { return mValue; }
		set
		{
			mValue = Mathf.Clamp01(value);
			UIBasicSprite sprite = mFG as UIBasicSprite;
			if (sprite != null && sprite.type == UIBasicSprite.Type.Filled) sprite.fillAmount = mValue;
		}
	}
}
