public class QuestLevelUp : QuestBase
{
    public QuestLevelUp(QuestData data, int index, int currentValue, bool isAdvance) 
        : base(data, index, currentValue, isAdvance)
    {
    }

    protected override void connect()
    {
        Progression.on_level_change_event +=on_level_change_listener;
    }

    protected override void disconnect()
    {
        Progression.on_level_change_event -=on_level_change_listener;
    }
    
    private void on_level_change_listener(int current_level, int prior_level)
    {
        if (current_level > prior_level)
        {
            CurrentValue += current_level - prior_level;
        }
    }
}
