/// <summary>
/// Quest objective that counts coin shower uses: connect hooks
/// CoinEffectShower.OnCoinShowerApplyEvent, each firing adds one to CurrentValue, and disconnect
/// removes the same handler so counting stops.
/// </summary>
public class QuestUseCoinShowerBoosts : QuestBase
{
    public QuestUseCoinShowerBoosts(QuestData data, int index, int currentValue, bool isAdvance) 
        : base(data, index, currentValue, isAdvance)
    {
    }

    protected override void connect()
    {
        CoinEffectShower.OnCoinShowerApplyEvent +=OnSkillButtonClickListener;
    }

    protected override void disconnect()
    {
        CoinEffectShower.OnCoinShowerApplyEvent -=OnSkillButtonClickListener;
    }
    
    private void OnSkillButtonClickListener()
    {
        CurrentValue ++;
    }
}
