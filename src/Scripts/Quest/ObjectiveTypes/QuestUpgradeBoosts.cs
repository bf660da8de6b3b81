// A prize line tier upgrade, which raises the line's upgrade (perk).
public class QuestUpgradeBoosts : QuestBase
{
    public QuestUpgradeBoosts(QuestData data, int index, int currentValue, bool isAdvance) 
        : base(data, index, currentValue, isAdvance)
    {
    }

    protected override void connect()
    {
        GUIPrizeCollectionItem.OnUpgradeSuccessEvent +=OnUpgradeSuccessListener;
    }

    protected override void disconnect()
    {
        GUIPrizeCollectionItem.OnUpgradeSuccessEvent -=OnUpgradeSuccessListener;
    }
    
    private void OnUpgradeSuccessListener()
    {
        CurrentValue ++;
    }
}
