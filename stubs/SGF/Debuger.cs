// Stand-in for SGF's Debuger and DebugerExtension (Slicol Tang's SGF framework, not available here): tagged log lines written through UnityEngine.Debug.
using System;
using UnityEngine;

namespace SGF
{
	public static class Debuger
	{
		public static bool EnableLog = true;
		public static bool EnableTime = false;

		public static void Log(string message)
		{
			if (EnableLog) Debug.Log(Prefix() + message);
		}

		public static void Log(string format, params object[] args)
		{
			if (EnableLog) Debug.Log(Prefix() + string.Format(format, args));
		}

		public static void Log(string tag, string message)
		{
			if (EnableLog) Debug.Log(Prefix() + tag + "::" + message);
		}

		public static void LogWarning(string message)
		{
			if (EnableLog) Debug.LogWarning(Prefix() + message);
		}

		public static void LogWarning(string format, params object[] args)
		{
			if (EnableLog) Debug.LogWarning(Prefix() + string.Format(format, args));
		}

		public static void LogError(string message)
		{
			Debug.LogError(Prefix() + message);
		}

		public static void LogError(string format, params object[] args)
		{
			Debug.LogError(Prefix() + string.Format(format, args));
		}

		internal static string Prefix()
		{
			return EnableTime ? "[" + DateTime.Now.ToString("HH:mm:ss.fff") + "] " : "";
		}
	}

	public static class DebugerExtension
	{
		public static void Log(this object obj, string message)
		{
			if (Debuger.EnableLog) Debug.Log(Debuger.Prefix() + obj.GetType().Name + "::" + message);
		}

		public static void LogWarning(this object obj, string message)
		{
			if (Debuger.EnableLog) Debug.LogWarning(Debuger.Prefix() + obj.GetType().Name + "::" + message);
		}

		public static void LogError(this object obj, string message)
		{
			Debug.LogError(Debuger.Prefix() + obj.GetType().Name + "::" + message);
		}
	}
}
