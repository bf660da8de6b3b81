public class QuestSpinSlot : QuestBase
{
    public QuestSpinSlot(QuestData data, int index, int currentValue, bool isAdvance) 
        : base(data, index, currentValue, isAdvance)
    {
    }

    protected override void connect()
    {
        SlotMachinePage.OnSpinComplete +=OnSpinCompleteListener;
    }

    protected override void disconnect()
    {
        SlotMachinePage.OnSpinComplete -=OnSpinCompleteListener;
    }
    
    private void OnSpinCompleteListener()
    {
        CurrentValue ++;
    }
}
