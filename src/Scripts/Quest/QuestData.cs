public class QuestData
{
    public string id;
    // Quests of one group make up one day's quest list.
    public int group_id;
    public QuestType quest_type;
    public int target;
    // 0 when the quest has no advance stage.
    public int advance_quest_target;
    public string chest_id;
    public string advance_chest_id;
    public string description;

    public override string ToString()
    {
        return string.Format("id: {0}, group: {1}, type: {2}, target: {3}/{4}", id, group_id, quest_type, target, advance_quest_target);
    }
}
