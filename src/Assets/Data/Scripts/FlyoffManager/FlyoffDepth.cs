// The panel a flyoff flies in: over the screens or over the popups.
public enum FlyoffDepth
{
	Screens,
	Popups,
}
