/*
 * Shared constants: preference key names for sound and music settings, a mutable orientation flag,
 * and an 800 by 480 reference screen size.
 */
using UnityEngine;

namespace Doodle
{
	public class DConsts
	{
		public const string IsSoundOnKey = "IsSoundOn";
		public const string IsMusicOnKey = "IsMusicOn";

		public static bool isPortrait = true;
		public const float STANDARD_SCREEN_WIDTH = 800f;
		public const float STANDARD_SCREEN_HEIGHT = 480F;
	}
}
