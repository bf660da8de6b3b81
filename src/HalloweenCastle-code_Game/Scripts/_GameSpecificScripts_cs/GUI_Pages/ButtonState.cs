// State of the slot machine spin button.
public enum ButtonState
{
    Idle,
    Auto,
    StartHalf,
    StartFull,
}
