/// <summary>
/// Quest objective that counts giant coin drops: connect hooks
/// CoinEffectDropGiant.OnDropGaintCoinApplyEvent, every firing adds one to CurrentValue, and
/// disconnect removes that handler so later drops are ignored.
/// </summary>
public class QuestUseGiantCoinBoosts : QuestBase
{
    public QuestUseGiantCoinBoosts(QuestData data, int index, int currentValue, bool isAdvance) 
        : base(data, index, currentValue, isAdvance)
    {
    }

    protected override void connect()
    {
        CoinEffectDropGiant.OnDropGaintCoinApplyEvent +=OnSkillButtonClickListener;
    }

    protected override void disconnect()
    {
        CoinEffectDropGiant.OnDropGaintCoinApplyEvent -=OnSkillButtonClickListener;
    }
    
    private void OnSkillButtonClickListener()
    {
        CurrentValue ++;
    }
}
