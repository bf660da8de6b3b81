public class BoostData
{
    public string id;
    public string display_name;
    public string info;
    public BoostRarity rarity;
    // Premium currency price.
    public int cost;
    // Seconds a timed boost adds.
    public float duration;
    public string display_duration;
}
