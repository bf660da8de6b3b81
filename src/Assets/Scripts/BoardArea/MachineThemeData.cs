/// <summary>
/// Holds two integers, an id and an unlock level, with no behavior.
/// </summary>
public class MachineThemeData
{
	public int id;

	public int unlock_level;
}
