/// <summary>
/// Advances quest progress by one for each coin-attack event raised while the quest is connected.
/// </summary>
public class QuestCoinAttack : QuestBase
{
	public QuestCoinAttack(QuestData data, int index, int currentValue, bool isAdvance)
		: base(data, index, currentValue, isAdvance)
	{
	}

	protected override void connect()
	{
		CoinBonusSystem.OnCoinAttackEvent += OnCoinAttackListener;
	}

	protected override void disconnect()
	{
		CoinBonusSystem.OnCoinAttackEvent -= OnCoinAttackListener;
	}

	private void OnCoinAttackListener()
	{
		base.CurrentValue++;
	}
}
