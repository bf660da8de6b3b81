// Side of the main page where a slide-in bonus button appears.
public enum BonusToastPlacement
{
    Left,
    Right,
}
