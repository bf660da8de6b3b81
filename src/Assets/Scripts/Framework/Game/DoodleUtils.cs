/*
 * Static helpers for lenient number parsing, time formatting, '#'-separated text forms of int
 * arrays, colors and vectors, and linear range remapping. parseInt and parseFloat never throw on
 * bad text: empty or unparseable input gives 0, and the string-to-value converters build on that.
 */
using UnityEngine;
using Doodle;

public class DoodleUtils
{
	public static bool isNull(string x)
	{
		if (x == null || x.Equals(string.Empty))
		{
			return true;
		}
		return false;
	}

	public static int parseInt(string args)
	{
		if (isNull(args))
		{
			return 0;
		}
		int v = 0;
		// When TryParse fails it leaves v at 0, so non-numeric text also yields 0.
		int.TryParse(args, out v);
		return v;
	}

	public static float parseFloat(string args)
	{
		if (isNull(args))
		{
			return 0;
		}
		float v = 0;
		float.TryParse(args, out v);

		return v;
	}

	public static string formatString(string str)
	{
		if (str == null)
		{
			return string.Empty;
		}
		return str.Trim();
	}

	public static string FormatTimeWithHour(long time)
	{
		// Splits seconds into zero-padded fields. For example, 3725 gives 1 hour with 125 left,
		// then 2 minutes and 5 seconds, so the result is "01:02:05".
		long hour = time / 3600;
		time = time % 3600;
		long min = time / 60;
		long second = time % 60;
		return string.Format("{0:D2}", hour) + ":" + string.Format("{0:D2}", min) + ":" + string.Format("{0:D2}", second);
	}

	public static string FormatTimeWithMinute(int time)
	{
		// Whole hours are dropped first, so 3725 becomes 125 and is formatted as "02:05".
		time = time % 3600;
		int min = time / 60;
		int second = time % 60;
		return string.Format("{0:D2}", min) + ":" + string.Format("{0:D2}", second);
	}

	public static int GetNext(int current, int adder, int total)
	{
		// Adding total before the modulo makes a backward step wrap around. For example, current
		// 0, adder -1 and total 5 give 4.
		return (current + adder + total) % total;
	}

	public static long GetTimeNow()
	{
		// Returns the current local time in whole seconds since DateTime's zero point, because one
		// tick is 100 ns.
		return System.DateTime.Now.Ticks / System.TimeSpan.TicksPerSecond;
	}

	private static int length;
	public static string IntArrayToString(int[] array)
	{
		length = array.Length;
		string result = string.Empty + array[0];
		for (int i = 1; i < length; i++)
		{
			result = result + "#" + array[i];
		}
		return result;
	}

	public static int[] StringToIntArray(string args)
	{
		// Empty or non-numeric tokens become 0, so "1##3" gives [1, 0, 3].
		string[] temp = args.Split('#');
		length = temp.Length;
		int[] result = new int[length];
		for (int i = 0; i < length; i++)
		{
			result[i] = parseInt(temp[i]);
		}
		return result;
	}

	public static string ColorToString(Color color)
	{
		// Each channel is scaled to 0-255 and truncated, so Color(1, 0.5, 0, 1) gives
		// "255#127#0#255". StringToColor divides each value back by 255.
		return string.Empty + (int)(color.r * 255) + "#" + (int)(color.g * 255) + "#" + (int)(color.b * 255) + "#" + (int)(color.a * 255);
	}

	public static Color StringToColor(string str)
	{
		if (str == null || str.Equals(string.Empty))
		{
			return Color.black;
		}
		string[] arr = str.Split('#');
		float r = parseFloat(arr[0]) / 255;
		float g = parseFloat(arr[1]) / 255;
		float b = parseFloat(arr[2]) / 255;
		float a = parseFloat(arr[3]) / 255;
		return new Color(r, g, b, a);
	}

	public static string Vector2ToString(Vector2 val)
	{
		return val.x + "#" + val.y;
	}

	public static Vector2 StringToVector2(string val)
	{
		if (isNull(val))
		{
			return Vector2.zero;
		}
		string[] arr = val.Split('#');
		return new Vector2(parseFloat(arr[0]), parseFloat(arr[1]));
	}

	public static float ClampScale(float ratio, float starta, float enda, float startb, float endb)
	{
		if (starta < enda)
		{
			ratio = Mathf.Clamp(ratio, starta, enda);
		}
		else
		{
			ratio = Mathf.Clamp(ratio, enda, starta);
		}
		// After clamping into the source range (in either order), the value is mapped linearly.
		// For example, ratio 15 in 10..20 mapped to 0..100 gives 50, and 25 is clamped to 20 and
		// gives 100.
		ratio = (ratio - starta) / (enda - starta);
		return (startb + (ratio * (endb - startb)));
	}

	public static float ClampScaleX(float ratio, float starta, float enda, float startb, float endb)
	{
		// This is the same mapping without the clamp, so out-of-range input extrapolates: 25 in
		// 10..20 mapped to 0..100 gives 150.
		ratio = (ratio - starta) / (enda - starta);
		return (startb + (ratio * (endb - startb)));
	}
}
