/*
 * Fills one VIP benefit row with a name and a value, and shows the background texture only when
 * showBG is true.
 */
using UnityEngine;

public class VIPContent : MonoBehaviour
{
	#region Property

	[SerializeField] private UILabel label_name;

	[SerializeField] private UILabel label_value;

	[SerializeField] private UITexture texture_background;

	#endregion Property

	#region Process

	public void SetDisplay(string name, string value, bool showBG)
	{
		label_name.text = name;
		label_value.text = value;

		texture_background.enabled = showBG;
	}

  #endregion Process
}
