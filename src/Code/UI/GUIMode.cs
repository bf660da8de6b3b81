public enum GUIMode
{
	Invalid,
	Main,
}
