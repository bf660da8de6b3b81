public class QuestCollectPrizes : QuestBase
{
    public QuestCollectPrizes(QuestData data, int index, int currentValue, bool isAdvance) 
        : base(data, index, currentValue, isAdvance)
    {
    }

    protected override void connect()
    {
        PrizeManager.on_prize_collected_event +=on_prize_collected_listener;
    }

    protected override void disconnect()
    {
        PrizeManager.on_prize_collected_event -=on_prize_collected_listener;
    }
    
    private void on_prize_collected_listener(ItemCollectable prize, int value, bool rescued_from_gutter)
    {
        CurrentValue ++;
    }
}
