public class QuestCollectRarePrize : QuestBase
{
    public QuestCollectRarePrize(QuestData data, int index, int currentValue, bool isAdvance) 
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
        if ((prize.Rarity & (Rarity.Rare | Rarity.SuperRare)) != 0)
        {
            CurrentValue ++;
        }
    }
}
