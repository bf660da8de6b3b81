// Stand-in for NGUI's UILabel (Tasharen NGUI, not available here): a widget keeping its text.
using UnityEngine;

public class UILabel : UIWidget
{
	[HideInInspector] [SerializeField] string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
