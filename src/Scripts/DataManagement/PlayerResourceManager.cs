/*
 * Holds a player resource type's id with its singular and plural display names; ToString renders
 * only the id.
 */
using UnityEngine;

public class PlayerResourceData
{
	public PlayerResourceType id;
	public string name_singular;
	public string name_plural;
	
	public override string ToString()
	{
		return string.Format("{0}", id);
	}
}
