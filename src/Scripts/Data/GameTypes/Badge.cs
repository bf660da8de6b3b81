/*
 * Collectable badge item that looks up its BadgeData by DataID on Initialize and reports that
 * data's level-based weight, or 0 until the data is found.
 */
using UnityEngine;

public class Badge : ItemCollectable, IWeightedObject
{
    // Properties -----------------------
	public float Weight 
	{ 
		get 
		{ 
			return (BadgeData == null) ? (0) : (BadgeData.GetCurrentWeight()); 
		} 
	}
	
    public BadgeData BadgeData { get; private set; }

    // Methods ------------------------
    public override void Initialize()
    {
        base.Initialize();

        // one time setup
        BadgeData = DataManager.GetBadgeDataByID(DataID);
    }
}
