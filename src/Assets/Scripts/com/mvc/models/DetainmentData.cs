/// <summary>
/// Plain data holder for one detainment entry: an id, a type, a level and two integer reward
/// amounts.
/// </summary>
public class DetainmentData
{
    public int id;
    public DetainmentType type;
    public int level;
    public int video_reward;
    public int free_reward;
}
