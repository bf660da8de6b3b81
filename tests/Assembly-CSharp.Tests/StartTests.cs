using Xunit;

public class StartTests
{
	// A new player starts on the main page with the starting coins; the second start finds the save and welcomes back.
	[Fact]
	public void Start_shows_main_page_and_a_restart_welcomes_back()
	{
		using var game = new Game();
		string first = game.Run("show", "quit");
		Assert.Contains("[screen] page: mainPage", first);
		Assert.Contains("widgetPrimary/m_label: 45", first);
		Assert.DoesNotContain("Exception", first);
		Assert.True(File.Exists(Path.Combine(game.DataPath, "PlayerSave.data")));

		string second = game.Run("wait 1", "show", "quit");
		Assert.Contains("[screen] popup welcomeBakcDialog", second);
		Assert.Contains("widgetPrimary/m_label: 45", second);
	}
}
