public class QuestGameDuration : QuestBase
{
    public QuestGameDuration(QuestData data, int index, int currentValue, bool isAdvance) 
        : base(data, index, currentValue, isAdvance)
    {
    }

    protected override void connect()
    {
        AppMain.OnTimeChangeEvent +=OnTimeChangeListener;
    }

    protected override void disconnect()
    {
        AppMain.OnTimeChangeEvent -=OnTimeChangeListener;
    }
    
    private int secondsPlayed;

    // AppMain raises OnTimeChangeEvent once a second; the quest counts minutes.
    private void OnTimeChangeListener()
    {
        secondsPlayed ++;
        if (secondsPlayed >= 60)
        {
            secondsPlayed = 0;
            CurrentValue ++;
        }
    }
}
