/// <summary>
/// Quest objective that counts completed videos: connect hooks
/// IncentiveManager.on_video_complete_event, each completion adds one to CurrentValue whatever its
/// placement, and disconnect removes the handler again.
/// </summary>
public class QuestWatchVideo : QuestBase
{
    public QuestWatchVideo(QuestData data, int index, int currentValue, bool isAdvance) 
        : base(data, index, currentValue, isAdvance)
    {
    }

    protected override void connect()
    {
        IncentiveManager.on_video_complete_event +=on_video_complete_listener;
    }

    protected override void disconnect()
    {
        IncentiveManager.on_video_complete_event -=on_video_complete_listener;
    }
    
    private void on_video_complete_listener(IncentVideoPlacement placement)
    {
        CurrentValue ++;
    }
}
