public class DashPointData
{
    public int id;
    // Lowest player level this row applies to.
    public int level;
    public int first_stage_target;
    public string first_stage_chest_id;
    public int second_stage_target;
    public string second_stage_chest_id;
}
