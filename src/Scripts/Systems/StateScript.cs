using SGF;

/// <summary>
/// The player's state at start-up. A player is new when the loaded save holds no progress yet
/// (Progression has never saved a level or XP); this is fixed for the session when first asked
/// (DataManager.LoadData, right after the save is loaded), before the first level is saved.
/// </summary>
public class StateScript : Module<StateScript>
{
	private static bool? s_is_new_player;

	public static bool IsNewPlayer
	{
		get
		{
			if (s_is_new_player == null)
			{
				s_is_new_player = SavedDataManager.playerCoreData.PlayerLevel == 0 && SavedDataManager.playerCoreData.PlayerXp == 0;
			}
			return s_is_new_player.Value;
		}
	}

	protected override void AttemptToInitialize()
	{
		base.AttemptToInitialize();
		this.Log("IsNewPlayer = " + IsNewPlayer);
	}
}
