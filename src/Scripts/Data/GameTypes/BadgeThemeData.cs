/*
 * Serializable theme definition. Its badge_id string is split on semicolons into badge ids, and
 * its id enum is mapped to a group name; each value is computed on first read and then cached.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BadgeThemeData
{
	private string[] badges;
	private string groupID;
	
    // Constants -------------

    // Properties --------------
    public string[] Badges
    {
        get
        {
            if(badges == null)
			{
				// Split is called without options, so empty entries are kept: "a;;b" yields three
				// ids, one of them empty.
				badges = badge_id.Split(';');
			}
			
			return badges;
        }
    }
	
	public string GroupID
	{
		get
		{
			if(groupID == null)
			{
				//* Needs update if there's new group id*
				switch(id)
				{
					case BadgeThemeType.Egypt:
						groupID = "Egypt";
						break;
			        case BadgeThemeType.Horse:
						groupID = "Horse";
						break;
			        case BadgeThemeType.Farm:
						groupID = "Farm";
						break;
			        case BadgeThemeType.Roadster:
						groupID = "Roadster";
						break;
			        case BadgeThemeType.Hero:
						groupID = "Hero";
						break;
			        case BadgeThemeType.Aquarium:
						groupID = "Aquarium";
						break;
			        case BadgeThemeType.Cowboy:
						groupID = "Cowboy";
						break;
			        case BadgeThemeType.Gang:
						groupID = "Gang";
						break;
			        case BadgeThemeType.Pirate:
						groupID = "Pirate";
						break;
			        case BadgeThemeType.WeirdScience:
						groupID = "WeirdScience";
						break;		
					default:
						// An unmapped id logs an error and leaves groupID null. The switch then
						// runs and logs again on every read, and BadgeTheme and BadgePiece receive
						// a null group.
						Debug.LogError("Badge Theme Data cannot find. id: " + id);
						break;
				}
			}
			
			return groupID;
		}
	}

    // Fields ---------------------
    public BadgeThemeType id;
    public string description;
    public string badge_id;
	public int unlock_level;
    public string chest_id;

    // Methods ---------------------
    public override string ToString()
    {
        return string.Format("{0} - {1} - {2}", id, description,unlock_level);
    }
}
