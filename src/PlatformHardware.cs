public enum PlatformHardware
{
	Android,
	iPad,
	iPhone,
	iPadRetina,
	iPhoneRetina,
	Standalone,
	FlashPlayer,
	NaCl,
}
