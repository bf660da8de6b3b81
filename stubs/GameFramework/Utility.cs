// Stand-in for Game Framework's GameFramework.Utility.Text (Ellan Jiang's Game Framework, not available here): string formatting helpers.
namespace GameFramework
{
	public static class Utility
	{
		public static class Text
		{
			public static string Format(string format, params object[] args)
			{
				return string.Format(format, args);
			}
		}
	}
}
