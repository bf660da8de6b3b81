/*
 * Serializable confirmation dialog settings: button resource id and two header texts.
 */
using System;

[Serializable]
public class BonusItemConfirmationInfo
{
	public ResourceID button_resource_id;

	public string header_text;
	public string secondary_header_text;
}
