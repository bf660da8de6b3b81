public class QuestCollectMysteryBoxes : QuestBase
{
    public QuestCollectMysteryBoxes(QuestData data, int index, int currentValue, bool isAdvance) 
        : base(data, index, currentValue, isAdvance)
    {
    }

    protected override void connect()
    {
        MysteryBoxManager.on_mystery_box_collected_event +=on_mystery_box_collected_listener;
    }

    protected override void disconnect()
    {
        MysteryBoxManager.on_mystery_box_collected_event -=on_mystery_box_collected_listener;
    }
    
    private void on_mystery_box_collected_listener(ChestRewardData reward)
    {
        CurrentValue ++;
    }
}
