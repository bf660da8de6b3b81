/// <summary>
/// What raises an upgrade: prizes (collection tiers), or nothing the player can buy (sweeptickets: always level 0).
/// </summary>
public enum UpgradeCostType
{
	Prize,
	sweeptickets,
}
