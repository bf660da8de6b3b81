/*
 * Serializable badge record whose level and weight strings are semicolon-separated integer lists.
 * Each list is parsed once and cached, then the two are paired by index to pick the spawn weight
 * for the player's current level.
 */
using System;


[Serializable]
public class BadgeData
{
    // Constants -------------
	
	// Members ------------------
    public string id;
    public string name;
    public int rwd_xp;
    public int rwd_primary;
    public int rwd_shake_points;
	public int star;
	public string level;
	public string weight;
	
	#region Runtime Data
	
	private int[] levelArray;
	private int[] weightArray;

	#endregion
	
	// Methods ---------------
	public int GetCurrentWeight()
	{
		if(levelArray == null)
		{
			string[] level_strings = level.Split(';');
			
			levelArray = new int[level_strings.Length];
			
			for (int i = 0; i < level_strings.Length; i++)
			{
				levelArray[i] = int.Parse(level_strings[i]);	
			}
		}
		
		if(weightArray == null)
		{
			string[] weight_strings = weight.Split(';');
			
			weightArray = new int[weight_strings.Length];
			
			for (int i = 0; i < weight_strings.Length; i++)
			{
				weightArray[i] = int.Parse(weight_strings[i]);	
			}
		}
		
		// Get Player level data
		var playerLevel = MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel;
		
		// Create Index
		int index = 0;
		
		// find weight
		for(int i =0; i < levelArray.Length; i++)
		{
			// Levels must be ascending, because the index moves forward to the last threshold the
			// player meets. With level "1;5;10", weight "10;20;30" and player level 7, the loop
			// stops at index 1 and returns 20. Below the first threshold the index stays 0.
			if(playerLevel >= levelArray[i])
			{
				index = i;
			}
			else
			{
				break;	
			}
		}

		return weightArray[index];
	}
	
    public override string ToString()
    {
        return string.Format("{0} - {1} - {2}", id, name, star);
    }
}
