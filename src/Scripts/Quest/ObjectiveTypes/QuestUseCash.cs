public class QuestUseCash : QuestBase
{
    public QuestUseCash(QuestData data, int index, int currentValue, bool isAdvance) 
        : base(data, index, currentValue, isAdvance)
    {
    }

    protected override void connect()
    {
        PlayerStats.on_player_resource_changed_event +=on_player_resource_changed_listener;
    }

    protected override void disconnect()
    {
        PlayerStats.on_player_resource_changed_event -=on_player_resource_changed_listener;
    }
    
    // counts the cash spent
    private void on_player_resource_changed_listener(PlayerResourceType resource_type, int delta, PlayerResourceChangeType change_type)
    {
        if (resource_type == PlayerResourceType.PremiumCurrency && delta < 0)
        {
            CurrentValue += -delta;
        }
    }
}
