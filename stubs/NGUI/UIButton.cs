// Stand-in for NGUI's UIButtonColor and UIButton (Tasharen NGUI, not available here): a button runs its onClick list when the "OnClick" message reaches it (sent by NGUI's UICamera, here by the host's click command).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	// Not filled by the scene stand-in: null means the button's own object, as in NGUI.
	[NonSerialized] public GameObject tweenTarget;

	protected State mState = State.Normal;

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	// Enabled and clickable: the collider, when the object has one, must be enabled too
	// (NGUI needs the collider for its raycast; objects made here may have none).
	public virtual bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public virtual void SetState(State state, bool instant)
	{
		mState = state;
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] string mNormalSprite;
	[SerializeField] string mHoverSprite;
	[SerializeField] string mPressedSprite;
	[SerializeField] string mDisabledSprite;

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			if (mState == State.Normal) SetSprite(value);
		}
	}

	public string hoverSprite
	{
		get { return mHoverSprite; }
		set
		{
			mHoverSprite = value;
			if (mState == State.Hover) SetSprite(value);
		}
	}

	public string pressedSprite
	{
		get { return mPressedSprite; }
		set
		{
			mPressedSprite = value;
			if (mState == State.Pressed) SetSprite(value);
		}
	}

	public string disabledSprite
	{
		get { return mDisabledSprite; }
		set
		{
			mDisabledSprite = value;
			if (mState == State.Disabled) SetSprite(value);
		}
	}

	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);

		switch (state)
		{
			case State.Normal: SetSprite(mNormalSprite); break;
			case State.Hover: SetSprite(string.IsNullOrEmpty(mHoverSprite) ? mNormalSprite : mHoverSprite); break;
			case State.Pressed: SetSprite(mPressedSprite); break;
			case State.Disabled: SetSprite(mDisabledSprite); break;
		}
	}

	protected void SetSprite(string sp)
	{
		if (string.IsNullOrEmpty(sp)) return;
		GameObject target = tweenTarget != null ? tweenTarget : gameObject;
		UISprite sprite = target.GetComponent<UISprite>();
		if (sprite != null) sprite.spriteName = sp;
	}

	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onClick);
			}
			finally
			{
				current = null;
			}
		}
	}
}

public class UIButtonScale : MonoBehaviour
{
	[NonSerialized] public Transform tweenTarget;
}
