public class QuestLogInGame : QuestBase
{
    public QuestLogInGame(QuestData data, int index, int currentValue, bool isAdvance) 
        : base(data, index, currentValue, isAdvance)
    {
    }

    protected override void connect()
    {
        AppMain.onPlayerLogInEvent +=OnPlayerLogInListener;
    }

    protected override void disconnect()
    {
        AppMain.onPlayerLogInEvent -=OnPlayerLogInListener;
    }
    
    private void OnPlayerLogInListener()
    {
        CurrentValue ++;
    }
}
