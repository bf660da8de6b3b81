/// <summary>
/// Module declaring screen sides for toasts; Invalid (-1) marks an unset side.
/// </summary>
public class ToastManager : Module<ToastManager>
{
	public enum Side
	{
		Invalid = -1,
		Left,
		Right,
		Bottom
	}
}
