public class QuestDropCoins : QuestBase
{
    public QuestDropCoins(QuestData data, int index, int currentValue, bool isAdvance) 
        : base(data, index, currentValue, isAdvance)
    {
    }

    protected override void connect()
    {
        CoinDropSystem.coin_drop_event +=coin_drop_listener;
    }

    protected override void disconnect()
    {
        CoinDropSystem.coin_drop_event -=coin_drop_listener;
    }
    
    private void coin_drop_listener(Coin coin)
    {
        CurrentValue ++;
    }
}
