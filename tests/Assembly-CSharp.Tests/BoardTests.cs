using Xunit;

public class BoardTests
{
	// J2 + J3: a tap on the board drops a coin for one coin; the coin falling into the collection detector pays it back.
	[Fact]
	public void Tapped_coin_costs_one_and_pays_when_collected()
	{
		using var game = new Game();
		string output = game.Run("tap CoinDropButton", "wait 1", "show", "trigger Coin1005(Clone) DetectorCollection", "wait 2", "show", "quit");
		int dropped = output.IndexOf("widgetPrimary/m_label: 44");
		Assert.True(dropped > 0, output);
		Assert.Contains("widgetPrimary/m_label: 45", output.Substring(dropped));
		Assert.Contains("label_CoinIncrement: +1", output);
	}
}
