// Any of the three skill boosts: coin shower, coin walls, giant coin.
public class QuestUseBoosts : QuestBase
{
    public QuestUseBoosts(QuestData data, int index, int currentValue, bool isAdvance) 
        : base(data, index, currentValue, isAdvance)
    {
    }

    protected override void connect()
    {
        CoinEffectShower.OnCoinShowerApplyEvent +=OnSkillButtonClickListener;
        Machine.OnRaiseWallEvent +=OnSkillButtonClickListener;
        CoinEffectDropGiant.OnDropGaintCoinApplyEvent +=OnSkillButtonClickListener;
    }

    protected override void disconnect()
    {
        CoinEffectShower.OnCoinShowerApplyEvent -=OnSkillButtonClickListener;
        Machine.OnRaiseWallEvent -=OnSkillButtonClickListener;
        CoinEffectDropGiant.OnDropGaintCoinApplyEvent -=OnSkillButtonClickListener;
    }
    
    private void OnSkillButtonClickListener()
    {
        CurrentValue ++;
    }
}
