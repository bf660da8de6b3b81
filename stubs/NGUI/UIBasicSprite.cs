// Stand-in for NGUI's UIBasicSprite, UISprite, UITexture and UI2DSprite (Tasharen NGUI, not available here): sprite widgets keeping their sprite name, atlas, texture and fill.
using UnityEngine;

public class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
		Advanced,
	}

	[HideInInspector] [SerializeField] protected Type mType = Type.Simple;
	[HideInInspector] [SerializeField] protected float mFillAmount = 1f;

	public virtual Type type
	{
		get { return mType; }
		set { mType = value; }
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

public class UISprite : UIBasicSprite
{
	UIAtlas mAtlas;
	[HideInInspector] [SerializeField] string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}

public class UITexture : UIBasicSprite
{
	Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}

public class UI2DSprite : UIBasicSprite
{
}
