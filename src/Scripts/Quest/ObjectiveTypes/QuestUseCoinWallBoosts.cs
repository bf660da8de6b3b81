/// <summary>
/// Quest objective that counts wall raises: connect hooks Machine.OnRaiseWallEvent, each firing
/// adds one to CurrentValue, and disconnect removes the same handler to stop counting.
/// </summary>
public class QuestUseCoinWallBoosts : QuestBase
{
    public QuestUseCoinWallBoosts(QuestData data, int index, int currentValue, bool isAdvance) 
        : base(data, index, currentValue, isAdvance)
    {
    }

    protected override void connect()
    {
        Machine.OnRaiseWallEvent +=OnSkillButtonClickListener;
    }

    protected override void disconnect()
    {
        Machine.OnRaiseWallEvent -=OnSkillButtonClickListener;
    }
    
    private void OnSkillButtonClickListener()
    {
        CurrentValue ++;
    }
}
