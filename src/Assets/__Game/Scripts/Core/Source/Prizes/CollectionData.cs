/*
 * Holds one prize line's configuration and parses its tier strings into PrizeManager.TierData
 * entries. Initialize must run before TierRequirementsData is read. SaveKey maps the 1-based
 * save_key to a fixed name used in save keys.
 */
using UnityEngine;

public class CollectionData
{
    public string id;
    public int save_key;
    public UpgradeType upgrade_type;
    public int unlock_level;
    public int spawn_premium_cost;
    public bool video_offer_allowed;
    public PrizeManager.TierData[] TierRequirementsData { get; private set; }
    public string upgrade_cost;
    public string require_prize_counts;

    string[] keys = new string[]
    {
        "Camera",
        "Car",
        "Ring",
        "Gyro",
        "Pinata",
        "Lipstick",
        "Dagger",
        "Plane",
        "Lighter",
        "Guitar",
        "Hat",
        "Marmot",
        "Headphone",
        "Skateboard",
        "BoxingGloves",
        "Cellphone",
        "Switch",
    };

    public override string ToString()
    {
        return string.Format("{0} - {1} - {2} - {3}", id, unlock_level, spawn_premium_cost, video_offer_allowed);
    }

    /// <summary>
    /// upgrade_cost holds one cost per tier separated by ";". require_prize_counts holds
    /// "|"-separated tiers of four ";"-separated counts. Example: "10;20" with "1;1;1;1|2;2;2;2"
    /// gives two tiers. The number of costs sets the tier count.
    /// </summary>
    public void Initialize()
    {
        string[] costs = upgrade_cost.Split(';');
        string[] Hrs = require_prize_counts.Split('|');
        TierRequirementsData = new PrizeManager.TierData[costs.Length];

        for (int i = 0; i < TierRequirementsData.Length; i++)
        {
            var requirements = new int[4];
            string[] subHr = Hrs[i].Split(';');

            for (int j = 0; j < 4; j++)
            {
                requirements[j] = int.Parse(subHr[j]);
            }
            TierRequirementsData[i] = new PrizeManager.TierData(requirements, int.Parse(costs[i]));
        }
        
        if ( save_key > keys.Length )
        {
            Debug.LogError( "save_key out of range, id: " + id + " save_key:" +save_key );
        }
    }

    /// <summary>
    /// save_key is 1-based: save_key 1 gives keys[0].
    /// </summary>
    public string SaveKey { get { return keys[save_key - 1]; } }
}
