// Stand-in for NGUI's UITable (Tasharen NGUI, not available here): repositions its children on request; widgets have no measured bounds here, so the children keep their places.
using UnityEngine;

public class UITable : UIWidgetContainer
{
	protected bool mReposition = false;

	public bool repositionNow
	{
		set
		{
			if (value)
			{
				mReposition = true;
				enabled = true;
			}
		}
	}

	protected virtual void Start()
	{
		Reposition();
		enabled = false;
	}

	protected virtual void LateUpdate()
	{
		if (mReposition) Reposition();
		enabled = false;
	}

	public virtual void Reposition()
	{
		mReposition = false;
	}
}
