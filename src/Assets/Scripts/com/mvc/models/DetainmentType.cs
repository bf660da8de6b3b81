/// <summary>
/// Where a detainment reward is offered: the exit dialog or the not-enough-coin dialog.
/// </summary>
public enum DetainmentType
{
	Exit,
	NotEnoughCoin,
}
