public class QuestCollectCoins : QuestBase
{
    public QuestCollectCoins(QuestData data, int index, int currentValue, bool isAdvance) 
        : base(data, index, currentValue, isAdvance)
    {
    }

    protected override void connect()
    {
        CoinManager.on_coin_collected_event +=on_coin_collected_listener;
    }

    protected override void disconnect()
    {
        CoinManager.on_coin_collected_event -=on_coin_collected_listener;
    }
    
    private void on_coin_collected_listener(Coin coin, int coins_gained, bool rescued_from_gutter)
    {
        if (coins_gained > 0)
        {
            CurrentValue += coins_gained;
        }
    }
}
