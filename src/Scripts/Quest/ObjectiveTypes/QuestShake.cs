public class QuestShake : QuestBase
{
    public QuestShake(QuestData data, int index, int currentValue, bool isAdvance) 
        : base(data, index, currentValue, isAdvance)
    {
    }

    protected override void connect()
    {
        ShakeSystem.on_shake_applied_event +=on_shake_applied_listener;
    }

    protected override void disconnect()
    {
        ShakeSystem.on_shake_applied_event -=on_shake_applied_listener;
    }
    
    private void on_shake_applied_listener(ShakeSystem.ShakeLevel shake_level)
    {
        CurrentValue ++;
    }
}
